/*
 * Defines the attribute that ties request classes to an endpoint and its flags, and a response
 * cache over an IPersistence store. DoCache uses a response's status to decide whether to store
 * it, swap it for the stored copy or pass it through. Put and Get use the CacheSerializer
 * registered for the response type when there is one; otherwise they store the object itself.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;

namespace TorroVel {
	[AttributeUsage(AttributeTargets.Class)]
	public class APIAttribute : System.Attribute {
		public string uri;
		public string description;
		public bool persisted;
		/// <summary>
		/// Defaults to true, so login and registration requests must set requiresLogin=false in
		/// their attribute.
		/// </summary>
		public bool requiresLogin = true;

		public APIAttribute(string uri) {
			this.uri = uri;
		}
	}
	
	public class Cache {
		private IPersistence persistence;
		private Dictionary<Type, CacheSerializer> cacheSerializers = new Dictionary<Type, CacheSerializer>();

		public Cache(IPersistence persistence) {
			this.persistence = persistence;
		}

		/// <summary>
		/// A type named Settings with id 5 gives "cache_Settings_5"; id must be non-null because
		/// ToString is called on it.
		/// </summary>
		private string GenerateCacheKey(Type type, object id) {
			return "cache_" + type.Name + "_" + id.ToString();
		}
		
		private string GenerateCacheKey(CachedResponse cachedResponse) {
			return GenerateCacheKey(cachedResponse.GetType(), cachedResponse.CacheIdentifier);
		}

		public T DoCache<T>(T cachedResponse) where T : CachedResponse {
			
			string responseStatus = cachedResponse.status;

			// "OK" or empty stores the fresh response after ExtraCache. "CACHE_OK" returns the
			// copy stored under the same CacheIdentifier, or null if none was stored. Any other
			// status returns the response unstored. A null status throws here.
			if(responseStatus.Equals("OK") || responseStatus.Equals(string.Empty)) {
				cachedResponse.ExtraCache(this);
				PutCacheEntry(cachedResponse);
				return cachedResponse;
			} else if(responseStatus.Equals("CACHE_OK")) { //a cached response, pick it from the cache
				return GetCacheEntry<T>(cachedResponse.CacheIdentifier);
			} else {
				return cachedResponse;
			}
		}

		public void PutCacheEntry(CachedResponse cachedResponse) {
			if(cacheSerializers.ContainsKey(cachedResponse.GetType())) {
				Dictionary<string, object> hash = cacheSerializers[cachedResponse.GetType()].Serialize(cachedResponse, this);
				persistence.Put(GenerateCacheKey(cachedResponse), hash);
			} else {
				persistence.Put(GenerateCacheKey(cachedResponse), cachedResponse);
			}
		}

		public T GetCacheEntry<T>(object id) where T : CachedResponse {
			Type type = typeof(T);
			// The serializer and key come from typeof(T), so T must be the same runtime type that
			// PutCacheEntry stored, or the lookup misses.
			if(cacheSerializers.ContainsKey(type)) {
				Dictionary<string, object> hash = persistence.Get<Dictionary<string, object>>(GenerateCacheKey(type, id), null);
				if(hash == null) {
					return null;
				} else {
					return (T)cacheSerializers[type].DeSerialize(hash, this);
				}
			} else {
				return persistence.Get(GenerateCacheKey(typeof(T), id), (T)null);
			}
		}

		public void RegisterCacheSerializer(Type type, CacheSerializer cacheSerializer) {
			// Registering a type again replaces its earlier serializer.
			if(cacheSerializers.ContainsKey(type)) {
				cacheSerializers.Remove(type);
			}
			cacheSerializers.Add(type, cacheSerializer);
		}

		public void ClearCacheEntry<T>(object id) where T:CachedResponse {
			Type type = typeof(T);
			string cacheKey = GenerateCacheKey(type, id);
			if(persistence.Contains(cacheKey)) {
				persistence.Remove(cacheKey);
			}
		}

		public void Clear() {
			// Removes every key the persistence reports, not only keys with the "cache_" prefix.
			foreach (string key in persistence.Keys()) {
                persistence.Remove(key);
            }
		}
	}
}
