/*
 * Callback for an area lookup: onArea receives the area string on success, and onError receives a
 * message on failure.
 */
using System;

namespace AnyThinkAds.Api
{	
	public interface ATGetAreaListener{
		void onArea(String area);
		void onError(String message);
	}
}
