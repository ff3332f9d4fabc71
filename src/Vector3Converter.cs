/*
 * Json.NET write-only converter that emits a Vector3 as x, y and z, each rounded to three
 * decimals; RaycastHitConverter uses it for its vectors.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
public class Vector3Converter : JsonConverter
{
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        Vector3 vector3 = (Vector3)value;
        writer.WriteStartObject();

        writer.WritePropertyName("x");
        // For example, x = 1.23456 is written as 1.235.
        writer.WriteValue(Math.Round(vector3.x, 3));

        writer.WritePropertyName("y");
        writer.WriteValue(Math.Round(vector3.y, 3));

        writer.WritePropertyName("z");
        writer.WriteValue(Math.Round(vector3.z, 3));

        writer.WriteEndObject();
    }

    public override bool CanConvert(Type objectType)
    {
        return objectType == typeof(Vector3);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        throw new NotImplementedException("Unnecessary because CanRead is false. The type will skip the converter.");
    }
    /// <summary>
    /// False keeps Json.NET from using this converter when reading.
    /// </summary>
    public override bool CanRead
    {
        get
        {
            return false;
        }
    }
}
