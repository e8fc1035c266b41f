/*
 * Supplies product fetching and lookup to the base IAP manager. FetchCommerceProducts listens for
 * RequestCommerceDetails requests and calls the callback on each response without inspecting it.
 * GetAllCommerceProducts uses an as cast, so it returns null whenever the product list is not a
 * List<CommerceProduct>.
 */
using TorroVel;
using System.Collections.Generic;

public class PotionSchoolIAPManager : Fenlera.IAPManager
{
	protected override void FetchCommerceProducts(System.Action onRecievedCommerceProducts)
	{
		BradenexGameObject.Instance.QueueExecutor.ListenToRequests((request, response) =>
		{
			onRecievedCommerceProducts();
		}, typeof(RequestCommerceDetails));
	}

	protected override List<CommerceProduct> GetAllCommerceProducts()
	{
		return Bradenex.CommerceMethods.GetAllProducts as List<CommerceProduct>;
	}

	protected override void ServerVerifyPurchase(CommerceProduct product, string receipt, string receiptTransactionId, int price, string currency, System.Action<bool> onServerVerificationSuccess)
	{
		onServerVerificationSuccess?.Invoke(true);
	}

	protected override bool IsAmazon()
	{
		return false;
	}
}
