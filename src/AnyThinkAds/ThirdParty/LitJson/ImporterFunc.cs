/*
 * Delegates that turn an input into another value, in untyped internal and typed public forms.
 */
namespace AnyThinkAds.ThirdParty.LitJson
{
	internal delegate object ImporterFunc (object input);
	public delegate TValue ImporterFunc<TJson, TValue> (TJson input);
}
