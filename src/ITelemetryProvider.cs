/*
 * Contract for sending named telemetry events with an optional dictionary of custom attributes.
 */
using System.Collections.Generic;

public interface ITelemetryProvider
{
    void LogEvent(string eventName, Dictionary<string, object> customAttributes = null);
}
