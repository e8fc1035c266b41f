/*
 * Typed form of a name-based asset reference. Unity and Json.NET save only the name, and the asset
 * of type T is found through AssetArbitrator and cached together with the version it was found at.
 * The arbitrator itself is fetched once per instance. The equality operators compare resolved
 * assets, so a null reference equals one whose asset can't be found.
 */
using Newtonsoft.Json;
using System;
using Utilities.SingletonPattern;
[Serializable]
[JsonObject(MemberSerialization.OptIn)]
public class AssetReferenceGeneric<T> where T : UnityEngine.Object
{
	/// <summary>
	/// With OptIn serialization this is the only field Json.NET writes or reads, and the others are
	/// a runtime cache.
	/// </summary>
	[UnityEngine.SerializeField, JsonProperty()]
	private string m_assetReferenceString;
	[NonSerialized]
	private AssetArbitrator m_arbitrator;
	[NonSerialized]
	private bool m_hasArbitrator;
	[NonSerialized]
	private T m_asset;
	[NonSerialized]
	private int m_gotAtVersion;


	public AssetReferenceGeneric(T asset)
	{
		if (asset != null)
		{
			m_assetReferenceString = asset.name;
		}
		else
		{
			m_assetReferenceString = null;
		}
	}


	public static implicit operator AssetReferenceGeneric<T>(T asset)
	{
		return new AssetReferenceGeneric<T>(asset);
	}

	public static implicit operator T(AssetReferenceGeneric<T> reference)
	{
		return reference.GetAsset();
	}

	public static bool operator == (AssetReferenceGeneric<T> a, AssetReferenceGeneric<T> b)
	{
		// Example: with a null and b naming an asset that isn't found, b.Get() is null, so a == b
		// is true and a != b is false.
		if (ReferenceEquals(a, null) && ReferenceEquals(b, null))
		{
			return true;
		}

		if (ReferenceEquals(a, null))
		{
			return (b.Get() == null);
		}

		if (ReferenceEquals(b, null))
		{
			return (a.Get() == null);
		}
		return (a.Get() == b.Get());
	}

	public static bool operator != (AssetReferenceGeneric<T> a, AssetReferenceGeneric<T> b)
	{

		//both null
		if (ReferenceEquals(a, null) && ReferenceEquals(b, null))
		{
			return false;
		}


		if (ReferenceEquals(a, null))
		{
			if (b.Get() == null)
			{
				return false; //not not equal
			}
			else
			{
				return true;
			}
		}

		if (ReferenceEquals(b, null))
		{
			if (a.Get() == null)
			{
				return false; //not not equal
			}
			else
			{
				return true;
			}
		}

		return a.Get() != b.Get();
	}

	/// <summary>
	/// Equals and GetHashCode keep object identity, so two references to the same asset are == yet
	/// not Equals.
	/// </summary>
	public override bool Equals(object obj)
	{
		return base.Equals(obj);
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}

	public string GetName()
	{
		return m_assetReferenceString;
	}

	public T Get()
	{
		return GetAsset();
	}

	private string GetAssetString()
	{
		return m_assetReferenceString;
	}


	public T GetAsset()
	{
		// An empty or null name skips the lookup and returns whatever is cached, which is null for
		// a fresh reference.
		if (!string.IsNullOrEmpty(m_assetReferenceString))
		{
			if (!m_hasArbitrator)
			{
				m_arbitrator = SingletonManager.Get<AssetArbitrator>();
				m_hasArbitrator = true;
			}

			// The lookup runs again when nothing is cached, including a destroyed object, or when
			// the arbitrator's version has risen since the last lookup. Otherwise the cached asset
			// is returned with no search.
			if (m_asset == null || m_arbitrator.GetCurrentVersion() > m_gotAtVersion)
			{
				m_gotAtVersion = m_arbitrator.GetCurrentVersion();
				m_asset = m_arbitrator.GetAssetFromString<T>(m_assetReferenceString);
			}
		}


		return m_asset;
	}
}
