// Stands in for Prime31's JSON helper: string.dictionaryFromJson reads a JSON object's members
// (strings, numbers and flags; nested values as their JSON text), parsed by System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

namespace Prime31
{
	public static class JsonExtensions
	{
		public static Dictionary<string, object> dictionaryFromJson(this string json)
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				foreach (JsonProperty p in doc.RootElement.EnumerateObject())
				{
					JsonElement v = p.Value;
					result[p.Name] = v.ValueKind == JsonValueKind.String ? v.GetString()
						: v.ValueKind == JsonValueKind.Number ? (object)v.GetDouble()
						: v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False ? (object)v.GetBoolean()
						: v.ValueKind == JsonValueKind.Null ? null : v.GetRawText();
				}
			}
			return result;
		}
	}
}
