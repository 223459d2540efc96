/*
 * Newtonsoft.Json converter for Datum and Datum?. It writes the value by casting it to DateTime
 * and reads it back as a DateTime cast to Datum.
 */
using System;
using Newtonsoft.Json;

namespace de.BrileTia.Infoman.JSONSerializer
{
    /// <summary>
    /// Writes a <see cref="Datum"/> as its date and reads it back from a date.
    /// </summary>
    public class DatumToJson : JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(Datum) || objectType == typeof(Datum?);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // JSON null becomes the default Datum for the plain type and null for the nullable
            // one.
            if (reader.TokenType == JsonToken.Null)
                return objectType == typeof(Datum) ? (object)default(Datum) : null;
            return (Datum)serializer.Deserialize<DateTime>(reader);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            => serializer.Serialize(writer, (DateTime)(Datum)value);
    }
}
