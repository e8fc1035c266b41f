/*
 * Holds a list of assets and answers name lookups from a dictionary that is built on first use.
 */
using System.Collections.Generic;


public class AssetGroup : UnityEngine.ScriptableObject
{
    [UnityEngine.SerializeField]
    private UnityEngine.Object[] m_assetList;

    private Dictionary<string, UnityEngine.Object> m_optimisedDictionary = null;


    private void Optimise()
    {
        m_optimisedDictionary = new Dictionary<string, UnityEngine.Object>();

        foreach (UnityEngine.Object o in m_assetList)
        {
            if (o != null)
            {
                // Null entries are skipped, and when two assets share a name the later one in the
                // list is kept.
                m_optimisedDictionary[o.name] = o;
            }
        }
    }


    public T GetAsset<T>(string assetName) where T : UnityEngine.Object
    {
        // The dictionary is built once, so changes to m_assetList after the first lookup are not
        // seen.
        if (m_optimisedDictionary == null)
        {
            Optimise();

        }

        UnityEngine.Object o = null;
        m_optimisedDictionary.TryGetValue(assetName, out o);

        // A missing name gives null, and so does an asset found under the name but of another
        // type.
        if (o is T)
        {
            return o as T;
        }


        return null;
    }
}
