/*
 * Native banner client contract: load a placement with a JSON options string, check adReady, show
 * the banner, then remove it.
 */
using UnityEngine;
using AnyThinkAds.Api;
using System;
using System.Collections.Generic;

namespace AnyThinkAds.Common{
	public interface IATNativeBannerAdClient {

		void loadAd(String placementId,String mapJson);

		Boolean adReady(String placementId);

		void setListener(ATNativeBannerAdListener listener);

		/// <summary>
		/// The ad is placed within rect, and pairs carries extra string key and value settings.
		/// </summary>
		void showAd(String placementId,ATRect rect,Dictionary<string,string>pairs);

		void removeAd(String placementId);


	}
}
