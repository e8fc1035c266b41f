/*
 * Finds an asset by name across asset groups. Groups added at run time are searched first, then
 * the groups set in the inspector, so an added asset of the same name wins over a built-in one.
 * GetCurrentVersion gives the number that asset references compare against to decide when to look
 * again.
 */
using System.Collections.Generic;

public class AssetArbitrator : Utilities.SingletonPattern.SingletonBehaviour
{
    [UnityEngine.SerializeField]
    private AssetGroup[] m_assetGroupBuiltIn;

    [UnityEngine.SerializeField]
    private AssetGroup m_looseAssetsGroup;

    private List<AssetGroup> m_assetGroupsAdditional = new List<AssetGroup>();
    private int m_currentVersion;

    public event System.Action OnAnyNewAssets;


    public int GetCurrentVersion()
    {
        return m_currentVersion;
    }


    public T GetAssetFromString<T>(string assetName) where T : UnityEngine.Object
    {

        // The count is read once into i before the loop, and the first group holding an asset of
        // type T under that name wins.
        for (int i = m_assetGroupsAdditional.Count, indexGroup = 0; indexGroup < i; indexGroup++)
        {
            T result = m_assetGroupsAdditional[indexGroup].GetAsset<T>(assetName);

            if (result != null)
            {
                return result;
            }
        }


        // Built-in groups are searched only when the array is set. If nothing is found anywhere,
        // the result is null.
        if (m_assetGroupBuiltIn != null)
        {
            for (int indexGroup = 0; indexGroup < m_assetGroupBuiltIn.Length; indexGroup++)
            {
                T result = m_assetGroupBuiltIn[indexGroup].GetAsset<T>(assetName);

                if (result != null)
                {
                    return result;
                }
            }
        }

        return null;
    }


}
