/*
 * Lazily fills a key-to-value store that is read without locking. On a miss, AddValue runs the
 * creator and then, under the lock, either returns a value another thread stored first or
 * publishes a new dictionary copy that holds the added entry.
 */
using System;
using System.Collections.Generic;

namespace Newtonsoft.Json.Utilities
{
	internal class ThreadSafeStore<TKey, TValue>
	{
		private Dictionary<TKey, TValue> _store;
		private readonly Func<TKey, TValue> _creator;
		private readonly object _lock = new object();

		public ThreadSafeStore(Func<TKey, TValue> creator)
		{
			if (creator == null)
				throw new ArgumentNullException("creator");

			_creator = creator;
		}

		public TValue Get(TKey key)
		{
			if (_store == null)
				return AddValue(key);

			TValue value;
			if (!_store.TryGetValue(key, out value))
				return AddValue(key);

			return value;
		}

		private TValue AddValue(TKey key)
		{
			// The creator runs outside the lock, so racing threads may each create a value for one
			// key; only the first one stored is kept and returned.
			TValue value = _creator(key);

			lock (_lock)
			{
				if (_store == null)
				{
					_store = new Dictionary<TKey, TValue>();
					_store[key] = value;
				}
				else
				{
					TValue checkValue;
					// double check locking
					if (_store.TryGetValue(key, out checkValue))
						return checkValue;

					Dictionary<TKey, TValue> newStore = new Dictionary<TKey, TValue>(_store);
					newStore[key] = value;
					_store = newStore;
				}

				return value;
			}
		}
	}
}
