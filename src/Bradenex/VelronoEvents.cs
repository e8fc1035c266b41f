/*
 * Queues analytics events for the server through the shared QueueExecutor without waiting for a
 * reply. LogEvent sends one CSV row in the order given by its header; LogCustomEvent sends a named
 * event whose variables are attached by TrackVars.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TorroVel;

namespace Bradenex {
	public class VelronoEvents : Methods {
		
		public static void LogEvent(TorroVel.Event eventId, string screen = "", string element = "", string value = "")
		{
			RequestRegisterEvents logEventsRequest = new RequestRegisterEvents();
			logEventsRequest.header = "ts,eventId,screen,element,value";

			long ts = Encryption.GetEpochTimestamp(); //time (s) since epoch epoch (1970)
			// Fields are joined without escaping, so a comma inside screen, element or value
			// shifts the columns. For example, ts 100, event 3 and screen "shop" with the rest
			// empty give "100,3,shop,,".
			string stringEvent = Convert.ToString(ts) + "," + (int)eventId + "," + screen + "," + element + "," + value;

			logEventsRequest.events = new List<string>();
			logEventsRequest.events.Add(stringEvent); 
			QueueExecutor.QueueRequest<Response>(logEventsRequest);
		}

		public static void LogCustomEvent (string eventName, TrackVars trackVars)
		{
			RequestRegisterCustomEvent logCustomEventsRequest = new RequestRegisterCustomEvent ();
			logCustomEventsRequest.eventName = eventName;
			QueueExecutor.QueueRequest<Response> (logCustomEventsRequest.TrackVars (trackVars));
		}
	}
}
