/*
 * Wraps a nullable date so both Unity and Json.NET can save it, storing it as one opt-in string
 * field that Date converts to and from.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;

namespace ZalviZo
{
    [System.Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class SerializableDateTime
    {
        [SerializeField, JsonProperty]
        private string m_dateString;

        public DateTime? Date
        {
            get
            {
                if (!string.IsNullOrEmpty(m_dateString))
                {
                    return DateTime.Parse(m_dateString);
                }
                return null;
            }
            set
            {
                if (value.HasValue)
                {
                    // Written with the default current-culture format and read back with
                    // DateTime.Parse, so it must be read under the same culture; empty text reads
                    // as no date.
                    m_dateString = value.ToString();
                }
                else
                {
                    m_dateString = null;
                }
            }
        }
    }

}
