/*
 * Delegates that write an object to a JsonWriter, in untyped internal and typed public forms.
 */
using LitJson;
namespace AnyThinkAds.ThirdParty.LitJson
{
	internal delegate void ExporterFunc (object obj, JsonWriter writer);
	public delegate void ExporterFunc<T> (T obj, JsonWriter writer);
}
