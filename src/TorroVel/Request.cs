/*
 * Base of every request: the public properties of a subclass are the JSON sent to the endpoint named
 * by its API attribute, and T is the type its response is read into. Tracking values added through
 * TrackVars or AddTrackVarsFromDictionary travel with the request as "trackVars".
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;

namespace TorroVel {
	public class Request<T> where T : Response {
		[JsonProperty("trackVars", NullValueHandling = NullValueHandling.Ignore)]
		private Dictionary<string, string> m_trackVars;

		public Request<T> TrackVars(TrackVars trackVars) {
			if(trackVars != null) {
				foreach(KeyValuePair<string, string> pair in trackVars.BackingMap) {
					AddTrackVar(pair.Key, pair.Value);
				}
			}
			return this;
		}

		public void AddTrackVarsFromDictionary(Dictionary<string, object> dictionary) {
			// Values of any type are sent as invariant-culture text, e.g. 1.5f becomes "1.5".
			foreach(KeyValuePair<string, object> pair in dictionary) {
				AddTrackVar(pair.Key, Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
			}
		}

		private void AddTrackVar(string key, string value) {
			if(m_trackVars == null) {
				m_trackVars = new Dictionary<string, string>();
			}
			m_trackVars[key] = value;
		}
	}

	public class CacheableRequest<T> : Request<T> where T : CachedResponse {
	}
}
