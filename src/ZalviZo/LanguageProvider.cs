/*
 * Hands out the game's texts by key. The texts come from the TextAsset "Texts" in Resources: a
 * JSON list of TextItem entries, read on first use. A key with no text gives the key itself, so
 * a missing entry shows up on screen and format strings still format.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Utilities.SingletonPattern;

namespace ZalviZo
{
	public class LanguageProvider : SingletonBehaviour
	{
		[SerializeField] private string m_textsResource = "Texts";

		private Dictionary<string, string> m_texts;

		public void GetNamedText(string key, Action<string> callback)
		{
			callback(GetNamedTextImmediate(key));
		}

		public string GetNamedTextImmediate(string key)
		{
			if (m_texts == null)
			{
				LoadTexts();
			}

			string text;
			if (key == null || !m_texts.TryGetValue(key, out text))
			{
				Debug.LogWarning("LanguageProvider: no text for key " + key);
				return key;
			}
			return text;
		}

		private void LoadTexts()
		{
			m_texts = new Dictionary<string, string>();
			TextAsset asset = Resources.Load<TextAsset>(m_textsResource);
			if (asset == null)
			{
				Debug.LogError("LanguageProvider: no texts at Resources/" + m_textsResource);
				return;
			}

			foreach (TextItem item in JsonConvert.DeserializeObject<List<TextItem>>(asset.text))
			{
				m_texts[item.key] = item.value;
			}
		}
	}
}
