/*
 * Marker attribute with no data, for tagging inspector fields.
 */
using UnityEngine;


public class ConfigurationKey : PropertyAttribute
{
    public ConfigurationKey()
    {
    }
}
