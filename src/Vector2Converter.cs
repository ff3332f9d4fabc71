/*
 * Json.NET write-only converter that emits a Vector2 as an object with x and y floats, unrounded,
 * unlike the three-decimal rounding in Vector3Converter.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
public class Vector2Converter : JsonConverter
{
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        Vector2 vector2 = (Vector2)value;
        writer.WriteStartObject();

        writer.WritePropertyName("x");
        writer.WriteValue(vector2.x);

        writer.WritePropertyName("y");
        writer.WriteValue(vector2.y);

        writer.WriteEndObject();
    }

    public override bool CanConvert(Type objectType)
    {
        return objectType == typeof(Vector2);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        throw new NotImplementedException("Unnecessary because CanRead is false. The type will skip the converter.");
    }
    /// <summary>
    /// False tells Json.NET to skip this converter on read, so ReadJson is not called through it.
    /// </summary>
    public override bool CanRead
    {
        get
        {
            return false;
        }
    }
}
