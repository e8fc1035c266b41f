/*
 * Lets Json.NET read a List<T> field whose JSON holds either an array or one lone value.
 * CanConvert claims only List<T>, ReadJson loads the token and wraps a lone value in a one-item
 * list, and writing is turned off so output follows default serialization.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TorroVel
{
  public class SingleOrArrayConverter<T> : JsonConverter
  {
    public SingleOrArrayConverter()
    {
    }

    public override bool CanConvert(Type objectType)
    {
      return objectType == typeof(List<T>);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
      JToken token = JToken.Load(reader);
      // A JSON null gives null, not an empty list.
      if (token.Type == JTokenType.Null)
      {
        return null;
      }
      else if (token.Type == JTokenType.Array)
      {
        return token.ToObject<List<T>>();
      }
      // Example: 5 becomes a list holding 5, and "a" under the string variant becomes a list
      // holding "a".
      return new List<T> { token.ToObject<T>() };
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

  public class StringSingleOrArrayConverter : SingleOrArrayConverter<string>
  {
    public StringSingleOrArrayConverter()
    {
    }
  }

  public class IntegerSingleOrArrayConverter : SingleOrArrayConverter<int>
  {
    public IntegerSingleOrArrayConverter()
    {
    }
  }
}
