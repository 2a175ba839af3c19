using System.Collections.Generic;
using System.Text.Json;

/// <summary>
/// Decodes the receipt server's JSON: objects as Dictionary&lt;string, object&gt;, arrays as
/// List&lt;object&gt;, strings, numbers as double, booleans and null. Invalid JSON gives null.
/// </summary>
public class MiniJSON_InAPP
{
	public static object jsonDecode (string json)
	{
		if (json == null) {
			return null;
		}
		try {
			using (JsonDocument doc = JsonDocument.Parse (json)) {
				return convert (doc.RootElement);
			}
		} catch (JsonException) {
			return null;
		}
	}

	static object convert (JsonElement element)
	{
		switch (element.ValueKind) {
		case JsonValueKind.Object:
			Dictionary<string, object> table = new Dictionary<string, object> ();
			foreach (JsonProperty property in element.EnumerateObject ()) {
				table [property.Name] = convert (property.Value);
			}
			return table;
		case JsonValueKind.Array:
			List<object> list = new List<object> ();
			foreach (JsonElement item in element.EnumerateArray ()) {
				list.Add (convert (item));
			}
			return list;
		case JsonValueKind.String:
			return element.GetString ();
		case JsonValueKind.Number:
			return element.GetDouble ();
		case JsonValueKind.True:
			return true;
		case JsonValueKind.False:
			return false;
		default:
			return null;
		}
	}
}
