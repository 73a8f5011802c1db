/*
 * Callback that delivers the user location to its listener as an integer.
 */
namespace AnyThinkAds.Api
{	
	public interface ATGetUserLocationListener{
		void didGetUserLocation(int location);
	}
}
