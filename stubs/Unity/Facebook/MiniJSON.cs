// Stand-in for MiniJSON as the Facebook SDK ships it: Json.Deserialize gives dictionaries, lists,
// strings, longs, doubles, bools and nulls, or null for text that is not JSON. The parsing is
// handed on to System.Text.Json.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string _json)
		{
			if (_json == null) return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(_json)) return Convert(doc.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object Convert(JsonElement _e)
		{
			switch (_e.ValueKind)
			{
				case JsonValueKind.Object: return _e.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value));
				case JsonValueKind.Array: return _e.EnumerateArray().Select(Convert).ToList();
				case JsonValueKind.String: return _e.GetString();
				case JsonValueKind.Number: return _e.TryGetInt64(out long l) ? (object)l : _e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
