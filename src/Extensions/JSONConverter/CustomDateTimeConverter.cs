/*
 * Lets System.Text.Json read and write nullable DateTime values as strings, where empty or
 * whitespace text reads as null.
 */
using System;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GALTEBEX.CheckInApp.Extensions.JSONConverter
{
    public sealed class CustomDateTimeConverter : JsonConverter<DateTime?>
    {
        public override DateTime? Read(
            ref Utf8JsonReader reader,
            Type typeToConvert,
            JsonSerializerOptions options)
        {
            var input = reader.GetString();

            if (string.IsNullOrWhiteSpace(input))
            {
                return null;
            }

            // Any non-blank text goes to DateTime.Parse under the current culture, which throws a
            // FormatException when the text is not a date.
            return DateTime.Parse(input);
        }

        public override void Write(
            Utf8JsonWriter writer,
            DateTime? value,
            JsonSerializerOptions options)
        {
            // A set value is written as an ISO 8601 string, and an unset one as JSON null.
            if (value.HasValue)
                writer.WriteStringValue(value.Value);
            else
                writer.WriteNullValue();
        }
    }
}
