/*
 * Named key-value store: typed Get with a fallback value, Put, Remove, Contains and key listing.
 */
using System.Collections.Generic;

namespace TorroVel
{
  public interface IPersistence
  {
    T Get<T>(string name, T def);

    T Get<T>(string key);

    bool Put(string name, object value);

    bool Remove(string name);

    bool Contains(string name);

    IList<string> Keys();
  }
}
