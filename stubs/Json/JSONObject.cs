// Stand-in for JSONObject (the global JSON class shipped with Soomla's core), backed by
// Newtonsoft.Json: parse a string, ask whether a top-level field exists, write it back as text.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
	private readonly JToken token;

	/// <summary>Text that is not JSON gives an empty (null) object, as JSONObject does.</summary>
	public JSONObject (string str)
	{
		try {
			token = JToken.ReadFrom (new JsonTextReader (new System.IO.StringReader (str)) { DateParseHandling = DateParseHandling.None });
		} catch (JsonException) {
			token = null;
		}
	}

	public bool HasField (string name)
	{
		JObject o = token as JObject;
		return o != null && o.Property (name) != null;
	}

	public override string ToString ()
	{
		return token == null ? "null" : token.ToString (Formatting.None);
	}
}
