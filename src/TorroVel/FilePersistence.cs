/*
 * IPersistence kept in files under one folder, one file per key, each value as JSON encrypted with
 * the key given. Values read or written are also held in memory, so reads of a key return the same
 * object until it is replaced or removed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

namespace TorroVel {
	public class FilePersistence : IPersistence {
		private string m_directory;
		private byte[] m_key;
		private Dictionary<string, object> m_values = new Dictionary<string, object>();

		public FilePersistence(string directory, byte[] key) {
			m_directory = directory;
			m_key = key;
			Directory.CreateDirectory(directory);
		}

		private string PathOf(string name) {
			return Path.Combine(m_directory, Uri.EscapeDataString(name));
		}

		public T Get<T>(string name) {
			return Get(name, default(T));
		}

		public T Get<T>(string name, T def) {
			object value;
			if(m_values.TryGetValue(name, out value) && value is T) {
				return (T)value;
			}
			string path = PathOf(name);
			if(!File.Exists(path)) {
				return def;
			}
			try {
				string json = Encoding.UTF8.GetString(Encryption.Decrypt(File.ReadAllBytes(path), m_key));
				T result = JsonConvert.DeserializeObject<T>(json, Velrono.JsonSettings);
				m_values[name] = result;
				return result;
			} catch(Exception e) {
				Debug.LogWarning("FilePersistence: cannot read " + name + ": " + e.Message);
				return def;
			}
		}

		public bool Put(string name, object value) {
			m_values[name] = value;
			try {
				Directory.CreateDirectory(m_directory);
				File.WriteAllBytes(PathOf(name), Encryption.Encrypt(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value, Velrono.JsonSettings)), m_key));
				return true;
			} catch(Exception e) {
				Debug.LogWarning("FilePersistence: cannot write " + name + ": " + e.Message);
				return false;
			}
		}

		public bool Remove(string name) {
			bool found = Contains(name);
			m_values.Remove(name);
			File.Delete(PathOf(name));
			return found;
		}

		public bool Contains(string name) {
			return m_values.ContainsKey(name) || File.Exists(PathOf(name));
		}

		public IList<string> Keys() {
			List<string> keys = new List<string>();
			foreach(string path in Directory.GetFiles(m_directory)) {
				keys.Add(Uri.UnescapeDataString(Path.GetFileName(path)));
			}
			return keys;
		}
	}
}
