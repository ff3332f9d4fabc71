/*
 * Json.NET converter that writes a Unity Color as an object with r, g, b and a floats, unrounded;
 * it is used for writing only.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

public class ColorConverter : JsonConverter
{
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        Color color = (Color)value;
        writer.WriteStartObject();

        writer.WritePropertyName("r");
        writer.WriteValue(color.r);

        writer.WritePropertyName("g");
        writer.WriteValue(color.g);

        writer.WritePropertyName("b");
        writer.WriteValue(color.b);

        writer.WritePropertyName("a");
        writer.WriteValue(color.a);

        writer.WriteEndObject();
    }

    /// <summary>
    /// With CanRead false, Json.NET does not call ReadJson, so reading falls back to its default
    /// handling.
    /// </summary>
    public override bool CanRead => false;

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        throw new NotImplementedException();
    }
    public override bool CanConvert(Type objectType)
    {
        return objectType == typeof(Color);
    }
}
