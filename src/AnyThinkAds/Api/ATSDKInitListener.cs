/*
 * Callback for SDK startup, with initSuccess on success and initFail carrying a message.
 */
using System;

namespace AnyThinkAds.Api
{	
	public interface ATSDKInitListener{
		void initSuccess();
		void initFail(String message);
	}
}
