// Stand-in for the fastJSON library: JSON.ToObject hands on to System.Text.Json, with public fields
// read, names matched without regard to case, enums as names or numbers, and a number accepted where a
// string field stands (card data such as an effect's value).
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace fastJSON
{
	public static class JSON
	{
		private static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			IncludeFields = true,
			PropertyNameCaseInsensitive = true,
			AllowTrailingCommas = true,
			ReadCommentHandling = JsonCommentHandling.Skip,
			NumberHandling = JsonNumberHandling.AllowReadingFromString,
			Converters = { new JsonStringEnumConverter(), new TextConverter() }
		};

		public static T ToObject<T>(string json)
		{
			return JsonSerializer.Deserialize<T>(json, options);
		}

		private class TextConverter : JsonConverter<string>
		{
			public override string Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
			{
				switch (reader.TokenType)
				{
				case JsonTokenType.String:
					return reader.GetString();
				case JsonTokenType.Number:
					return System.Text.Encoding.UTF8.GetString(reader.ValueSpan);
				case JsonTokenType.Null:
					return null;
				}
				throw new JsonException("fastJSON: expected a string, got " + reader.TokenType);
			}

			public override void Write(Utf8JsonWriter writer, string value, JsonSerializerOptions options)
			{
				writer.WriteStringValue(value);
			}
		}
	}
}
