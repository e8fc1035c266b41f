/*
 * Service that loads sprites from Resources by path on first request and keeps them in a
 * dictionary for later calls.
 */
using UnityEngine;
using System.Collections.Generic;
using Utilities.SingletonPattern;

namespace Utilities
{
	public class TextureResources : SingletonBehaviour
	{
		private Dictionary<string, Sprite> m_textureCache = new Dictionary<string, Sprite>();

		public Sprite GetSprite(string name)
		{
			Sprite result = null;

			if(!m_textureCache.TryGetValue(name, out result))
			{
				Sprite sp = Resources.Load<Sprite>(name);

				// Failed loads are not cached, so a missing path is looked up again on every call
				// and returns null each time.
				if(sp != null)
				{
					m_textureCache.Add(name, sp);
					result = sp;
				}
			}

			return result;
		}
	}
}
