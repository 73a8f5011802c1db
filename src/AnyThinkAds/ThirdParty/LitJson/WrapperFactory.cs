/*
 * Delegate with no arguments that returns an IJsonWrapper to its caller.
 */
namespace AnyThinkAds.ThirdParty.LitJson
{
	public delegate IJsonWrapper WrapperFactory();
}
