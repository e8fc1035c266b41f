/*
 * Implements ITelemetryProvider by turning each event into a custom-event request and queueing it
 * on the executor of the BradenexGameObject instance.
 */
using System.Collections.Generic;
using TorroVel;
using UnityEngine;

namespace Telemetry
{
    public class VelroNoTelemetry : MonoBehaviour, ITelemetryProvider
    {
        public void LogEvent(string eventName, Dictionary<string, object> customAttributes = null)
        {
            var request = new RequestRegisterCustomEvent();
            request.eventName = eventName;

            // A null map is swapped for an empty one before its entries are copied into the
            // request.
            if (customAttributes == null) customAttributes = new Dictionary<string, object>();

            request.AddTrackVarsFromDictionary(customAttributes);

            BradenexGameObject.Instance.QueueExecutor.QueueRequest(request);
        }
    }
}
