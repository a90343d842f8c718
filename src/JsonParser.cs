using System.Collections;
using System.Text.Json;

/*
 * Decodes JSON text (the sprite atlas coordinate files) into the shapes the callers walk:
 * objects become Hashtable, arrays ArrayList, numbers double, and strings, booleans and null
 * stay as they are. Text that is not valid JSON gives null.
 */
public static class JsonParser
{
	public static object jsonDecode(string json)
	{
		if (json == null)
		{
			return null;
		}

		try
		{
			using (JsonDocument document = JsonDocument.Parse(json))
			{
				return ToValue(document.RootElement);
			}
		}
		catch (JsonException)
		{
			return null;
		}
	}

	private static object ToValue(JsonElement element)
	{
		switch (element.ValueKind)
		{
			case JsonValueKind.Object:
				Hashtable table = new Hashtable();
				foreach (JsonProperty property in element.EnumerateObject())
				{
					table[property.Name] = ToValue(property.Value);
				}
				return table;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in element.EnumerateArray())
				{
					list.Add(ToValue(item));
				}
				return list;
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
				return element.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
		}
	}
}
