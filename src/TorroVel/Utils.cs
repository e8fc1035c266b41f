/*
 * Static helpers for the backend connector: matching a server error by its message, epoch
 * timestamps in milliseconds, the local UTC offset, and turning a string dictionary into a
 * KeyValue list.
 */
using System;
using System.Collections.Generic;

namespace TorroVel
{
  public class Utils
  {
    public Utils()
    {

    }

    public static bool IsServerError(Error error, string errorMessage)
    {
      // The type check comes before the cast, so any other Error type gives false. The match is
      // exact and case-sensitive.
      return error != null && error is ServerError && ((ServerError)error).ServerMessage.Equals(errorMessage);
    }

    /// <summary>
    /// Gets the current universal timestamp in milliseconds, based on local time.
    /// </summary>
    /// <returns>The local epoch timestamp.</returns>
    public static long GetLocalEpochTimestamp()
    {
      // Both the epoch and DateTime.Now are local, so the count runs from the local-time epoch.
      // Example: in UTC+2 the result is 7,200,000 ms ahead of GetEpochTimestamp.
      DateTime epochTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Local);
      return (long)((DateTime.Now - epochTime).TotalMilliseconds);
    }

    /// <summary>
    /// Gets the current universal timestamp in milliseconds, based on UTC time.
    /// </summary>
    /// <returns>The epoch timestamp.</returns>
    public static long GetEpochTimestamp()
    {
      DateTime epochTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
      // The long cast cuts off fractional milliseconds.
      return (long)((DateTime.UtcNow - epochTime).TotalMilliseconds);
    }

    public static TimeSpan GetUtcOffset(DateTime utcDateTime)
    {
      // The offset comes from the device's current time zone.
      return TimeZone.CurrentTimeZone.GetUtcOffset(utcDateTime);
    }

    /// <summary>
    /// Utility method to convert Dictionary to KeyValue List
    /// </summary>
    /// <returns>List of KeyValue.</returns>
    public static List<KeyValue> ToKeyValueArray(IDictionary<string, string> dict)
    {
      // Order follows the dictionary's enumeration, and an empty dictionary gives an empty list.
      List<KeyValue> keyValue = new List<KeyValue>();
      foreach (KeyValuePair<string, string> pair in dict)
      {
        keyValue.Add(new KeyValue { key = pair.Key, value = pair.Value });
      }
      return keyValue;
    }
  }
}
