/*
 * Parser conditions covering array or object context, property positions and value positions.
 */
namespace AnyThinkAds.ThirdParty.LitJson
{
	enum Condition
	{
		InArray,
		InObject,
		NotAProperty,
		Property,
		Value
	}
}
