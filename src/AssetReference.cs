/*
 * Stores an asset by name only and resolves it through the AssetArbitrator singleton, caching the
 * found object and the version it was found at. Objects convert to and from this type implicitly,
 * so a field can be assigned an asset and read as one.
 */
using Utilities.SingletonPattern;
[System.Serializable]

public class AssetReference
{

	[UnityEngine.SerializeField]
	private string m_assetReferenceString;
	private UnityEngine.Object m_asset;
	private int m_gotAtVersion;


	public AssetReference(UnityEngine.Object asset)
	{
		if (asset != null)
		{
			// Only the name is kept, so the reference resolves to whatever asset of that name the
			// arbitrator finds first.
			m_assetReferenceString = asset.name;
		}
		else
		{
			m_assetReferenceString = null;
		}
	}


	public static implicit operator AssetReference(UnityEngine.Object asset)
	{
		return new AssetReference(asset);
	}

	public static implicit operator UnityEngine.Object(AssetReference reference)
	{
		return reference.GetAsset();
	}

    public T Get<T>() where T : UnityEngine.Object
    {
        UnityEngine.Object obj = GetAsset();
        if (obj == null)
        {
            return null;
        }
        else
        {
            // Calls GetAsset a second time and casts, so an asset of another type throws
            // InvalidCastException.
            return (T)GetAsset();
        }
        
    }

	private string GetAssetString()
	{
		return m_assetReferenceString;
	}


	public UnityEngine.Object GetAsset()
	{

		if (!string.IsNullOrEmpty(m_assetReferenceString))
		{
			// The lookup runs again when nothing is cached, which also covers a destroyed object,
			// or when the arbitrator's version has risen since the stored one.
			if (m_asset == null || SingletonManager.Get<AssetArbitrator>().GetCurrentVersion() > m_gotAtVersion)
			{

				m_gotAtVersion = SingletonManager.Get<AssetArbitrator>().GetCurrentVersion();
				m_asset = SingletonManager.Get<AssetArbitrator>().GetAssetFromString<UnityEngine.Object>(m_assetReferenceString);
			}


		}


		return m_asset;
	}
}
