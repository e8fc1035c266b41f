// Stand-in for Unity IAP receipt validation (UnityEngine.Purchasing.Security) and its generated
// GooglePlayTangle/AppleTangle, which here hold no key data: with no store keys nothing can be
// verified, so CrossPlatformValidator.Validate refuses every receipt.
using System;

namespace UnityEngine.Purchasing.Security
{
	public partial class IAPSecurityException : Exception
	{
		public IAPSecurityException(string message) : base(message)
		{
		}
	}

	public partial interface IPurchaseReceipt
	{
		string productID { get; }
		DateTime purchaseDate { get; }
		string transactionID { get; }
	}

	public partial class GooglePlayReceipt : IPurchaseReceipt
	{
		public string productID { get; private set; }
		public DateTime purchaseDate { get; private set; }
		public string transactionID { get; private set; }
		public int purchaseState { get; private set; }
		public string purchaseToken { get; private set; }
	}

	public partial class AppleInAppPurchaseReceipt : IPurchaseReceipt
	{
		public string productID { get; private set; }
		public DateTime purchaseDate { get; private set; }
		public string transactionID { get; private set; }
		public string originalTransactionIdentifier { get; private set; }
		public DateTime cancellationDate { get; private set; }
		public int quantity { get; private set; }
	}

	public partial class CrossPlatformValidator
	{
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
		{
		}

		public IPurchaseReceipt[] Validate(string unityIAPReceipt)
		{
			// The tangles hold no keys, so no receipt's signature can be checked.
			throw new IAPSecurityException("No store keys to validate the receipt with");
		}
	}

	public static partial class GooglePlayTangle
	{
		public static byte[] Data()
		{
			return new byte[0];
		}
	}

	public static partial class AppleTangle
	{
		public static byte[] Data()
		{
			return new byte[0];
		}
	}
}
