/*
 * Json.NET converter that replaces every value deriving from UnityEngine.Object with null when
 * writing, and logs each one as an error if error is set.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace TalvaTix.Utilities
{
    class UnityEngineObjectConverter : JsonConverter
    {
        public bool error;
        public override bool CanConvert(Type objectType)
        {
            // IsSubclassOf is false for UnityEngine.Object itself, so only derived types such as
            // components and assets are caught.
            return objectType.IsSubclassOf(typeof(UnityEngine.Object));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return null;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if(error)
            {
                Debug.LogError("trying to serialize unity engine objec type: " + value, value as UnityEngine.Object);
            }
            writer.WriteNull();
        }
        public override bool CanRead
        {
            get
            {
                return false;
            }
        }
    }

}
