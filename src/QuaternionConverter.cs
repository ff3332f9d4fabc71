/*
 * Json.NET write-only converter for Quaternion that emits x, y, z and w, each rounded to three
 * decimals.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
public class QuaternionConverter : JsonConverter
{
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        // Rounding keeps the output short; for example, a component of 0.70710677 is written as
        // 0.707, so any digits past the third decimal are lost.
        const int precision = 3;
        Quaternion quaternion = (Quaternion)value;
        writer.WriteStartObject();

        writer.WritePropertyName("x");
        writer.WriteValue(Math.Round(quaternion.x, precision));

        writer.WritePropertyName("y");
        writer.WriteValue(Math.Round(quaternion.y, precision));

        writer.WritePropertyName("z");
        writer.WriteValue(Math.Round(quaternion.z, precision));

        writer.WritePropertyName("w");
        writer.WriteValue(Math.Round(quaternion.w, precision));

        writer.WriteEndObject();
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        throw new NotImplementedException();
    }

    public override bool CanConvert(Type objectType)
    {
        return objectType == typeof(Quaternion);
    }
    /// <summary>
    /// False makes Json.NET skip this converter when reading, so ReadJson is never reached through
    /// it.
    /// </summary>
    public override bool CanRead
    {
        get
        {
            return false;
        }
    }
}
