// Stand-in for the MoMoYu SDK's interstitial callback type, which is an AnyThink interstitial listener.
using AnyThinkAds.Api;

namespace MOMOSDK
{
    public interface InterstitalCallback : ATInterstitialAdListener { }
}
