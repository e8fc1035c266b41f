/*
 * Converts a CachedResponse to and from a string-keyed dictionary, with the Cache passed both
 * ways.
 */
using System.Collections.Generic;

namespace TorroVel
{
  public interface CacheSerializer
  {
    Dictionary<string, object> Serialize(CachedResponse o, Cache cache);

    CachedResponse DeSerialize(Dictionary<string, object> o, Cache cache);
  }
}
