/*
 * Collects tracking values as string pairs through chained Add calls, starting from Create. Bool
 * and number values are turned to text in the invariant culture, so the format doesn't change with
 * the device locale.
 */
using System.Collections.Generic;
using System.Globalization;

namespace TorroVel
{
  public class TrackVars
  {
    private Dictionary<string, string> backingMap = new Dictionary<string, string>();

    private TrackVars()
    {
    }
    public Dictionary<string, string> BackingMap
    {
      get { return backingMap; }
    }

    public TrackVars Add(string key, string value)
    {
      // Dictionary.Add throws on a key that is already present, so each key can be added only
      // once.
      backingMap.Add(key, value);
      return this;
    }

    public TrackVars Add(string key, bool value)
    {
      // Example: true becomes "True", and 1.5 becomes "1.5" even where the locale writes "1,5".
      Add(key, value.ToString(CultureInfo.InvariantCulture));
      return this;
    }

    public TrackVars Add(string key, decimal value)
    {
      Add(key, value.ToString(CultureInfo.InvariantCulture));
      return this;
    }

    public TrackVars Add(string key, double value)
    {
      Add(key, value.ToString(CultureInfo.InvariantCulture));
      return this;
    }

    public static TrackVars Create()
    {
      return new TrackVars();
    }
  }
}
