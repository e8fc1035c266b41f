/*
 * Redirects deserialization of the types that Velrono marks as having a transition. The token is
 * read whole and deserialized again as the type that Velrono.TypeTransition returns for the
 * requested type. Writing is turned off.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace TorroVel
{
  public class TypeTransitionConverter : JsonConverter
  {
    public TypeTransitionConverter()
    {
    }

    public override bool CanConvert(Type objectType)
    {
      return Velrono.HasTypeTransition(objectType);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
      JToken token = JToken.Load(reader);
      using (var jTokenReader = new JTokenReader(token))
      {
        // The object built here has the mapped type and is returned as it is, so it must fit the
        // member being filled.
        return serializer.Deserialize(jTokenReader, Velrono.TypeTransition(objectType));
      }
    }

    public override bool CanWrite
    {
      get { return false; }
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
      throw new NotImplementedException();
    }
  }
}
