/*
 * Implements ITelemetryProvider by passing each event name and its optional attribute map straight
 * to Fabric Answers as a custom event.
 */
using System.Collections.Generic;
using UnityEngine;
using Fabric.Answers;

namespace Telemetry
{
    public class FabricTelemetry : MonoBehaviour, ITelemetryProvider
    {
        public void LogEvent(string eventName, Dictionary<string, object> customAttributes = null)
        {
            Fabric.Answers.Answers.LogCustom(eventName, customAttributes);
        }
    }
}
