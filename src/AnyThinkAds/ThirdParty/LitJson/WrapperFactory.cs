/*
 * Delegate with no arguments that returns an IJsonWrapper to its caller.
 */
using LitJson;
namespace AnyThinkAds.ThirdParty.LitJson
{
	public delegate IJsonWrapper WrapperFactory();
}
