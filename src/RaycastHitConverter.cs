/*
 * Json.NET write-only converter that turns a RaycastHit into an object holding only
 * barycentricCoordinate, distance, normal and point; the vectors go through Vector3Converter and
 * the distance is rounded to three decimals.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
public class RaycastHitConverter : JsonConverter
{
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        const int precision = 3;
        RaycastHit raycastHit = (RaycastHit)value;
        writer.WriteStartObject();

        writer.WritePropertyName("barycentricCoordinate");
        // Each vector is serialized to a separate JSON string with its own Vector3Converter and
        // inserted raw, so the outer serializer's settings are not used for it.
        writer.WriteRawValue(JsonConvert.SerializeObject(raycastHit.barycentricCoordinate, new Vector3Converter()));

        writer.WritePropertyName("distance");
        writer.WriteValue(Math.Round(raycastHit.distance, precision));

        writer.WritePropertyName("normal");
        writer.WriteRawValue(JsonConvert.SerializeObject(raycastHit.normal, new Vector3Converter()));

        writer.WritePropertyName("point");
        writer.WriteRawValue(JsonConvert.SerializeObject(raycastHit.point, new Vector3Converter()));

        writer.WriteEndObject();
    }

    public override bool CanConvert(Type objectType)
    {
        return objectType == typeof(RaycastHit);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        throw new NotImplementedException("Unnecessary because CanRead is false. The type will skip the converter.");
    }
    public override bool CanRead
    {
        get
        {
            return false;
        }
    }
}
