// Stand-in helper shared by the SDK stand-ins (Facebook.MiniJSON, Prime31's JSON extensions): JSON text to and from plain .NET values, handed on to System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

/// <summary>
/// JSON as MiniJSON-style values: an object is a Dictionary&lt;string, object&gt;, an array a
/// List&lt;object&gt;, a whole number a long, any other number a double, then string, bool and null.
/// </summary>
internal static class JsonValues
{
	/// <summary>The value of the JSON text, or null when the text is null or not valid JSON.</summary>
	internal static object Parse(string json)
	{
		if (json == null)
		{
			return null;
		}
		try
		{
			using (JsonDocument document = JsonDocument.Parse(json))
			{
				return FromElement(document.RootElement);
			}
		}
		catch (JsonException)
		{
			return null;
		}
	}

	static object FromElement(JsonElement element)
	{
		switch (element.ValueKind)
		{
		case JsonValueKind.Object:
			Dictionary<string, object> dict = new Dictionary<string, object>();
			foreach (JsonProperty property in element.EnumerateObject())
			{
				dict[property.Name] = FromElement(property.Value);
			}
			return dict;
		case JsonValueKind.Array:
			List<object> list = new List<object>();
			foreach (JsonElement item in element.EnumerateArray())
			{
				list.Add(FromElement(item));
			}
			return list;
		case JsonValueKind.String:
			return element.GetString();
		case JsonValueKind.Number:
			long whole;
			if (element.TryGetInt64(out whole))
			{
				return whole;
			}
			return element.GetDouble();
		case JsonValueKind.True:
			return true;
		case JsonValueKind.False:
			return false;
		default:
			return null;
		}
	}

	/// <summary>JSON text of a value built from dictionaries, lists, strings, numbers, bools and null.</summary>
	internal static string Write(object value)
	{
		return JsonSerializer.Serialize<object>(value);
	}
}
