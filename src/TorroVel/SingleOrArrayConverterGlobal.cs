/*
 * Reads any List<X> from either an array or one lone value, choosing the element type at run time
 * through reflection instead of a generic parameter. ReadJson builds an empty list of the matching
 * type. It then either populates that list from an array token or deserializes the lone token as
 * one element and adds it through a cached Add method; a JSON null gives null. Writing is turned
 * off, so output follows default serialization.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TorroVel
{
  public class SingleOrArrayConverterGlobal : JsonConverter
  {
    private Type listType;
    private Dictionary<Type, MethodInfo> methodCache = new Dictionary<Type, MethodInfo>();

    public SingleOrArrayConverterGlobal()
    {
      listType = typeof(List<>);
    }

    public override bool CanConvert(Type objectType)
    {
      // GetGenericTypeDefinition turns List<int> into List<>, so this holds for List<X> of any X.
      return (objectType.IsGenericType && objectType.GetGenericTypeDefinition().IsAssignableFrom(listType));
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
      Type type = objectType.GetGenericArguments()[0];
      Type listT = listType.MakeGenericType(type);
      object list = Activator.CreateInstance(listT);
      JToken token = JToken.Load(reader);

      // A JSON null gives null, as in the generic converter, not a list holding one default.
      if (token.Type == JTokenType.Null)
      {
        return null;
      }
      else if (token.Type == JTokenType.Array)
      {
        using (var jTokenReader = new JTokenReader(token))
        {
          // Populate fills the list created above, so each element goes through the serializer's
          // own settings and converters.
          serializer.Populate(jTokenReader, list);
          return list;
        }
      }
      else
      {
        //  Create a new reader for this jToken and populate the list.
        using (var jTokenReader = new JTokenReader(token))
        {
          MethodInfo addMethod;

          // The Add lookup is cached per element type, so reflection runs once per type for the
          // life of this converter instance.
          if (!methodCache.TryGetValue(type, out addMethod))
          {
            addMethod = listT.GetMethod("Add");
            methodCache[type] = addMethod;
          }

          // Example: a lone 7 read for a List<int> is deserialized as int and added, giving a
          // one-item list.
          addMethod.Invoke(list, new object[] { serializer.Deserialize(jTokenReader, type) });
          return list;
        }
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
