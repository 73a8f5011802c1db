/*
 * Download client contract that only registers a listener for download ad events.
 */
using UnityEngine;
using AnyThinkAds.Api;

namespace AnyThinkAds.Common
{
	public interface IATDownloadClient {

		void setListener(ATDownloadAdListener listener);
	}
}
