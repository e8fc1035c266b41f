/*
 * Immutable outcome of an in-app purchase attempt, holding the success flag, the product involved,
 * an optional Unity IAP failure reason and an asynchronous flag. The static factories build the
 * common failure results, so callers don't have to pair reason codes with products by hand.
 */
using UnityEngine.Purchasing;

namespace Fenlera
{
    public class PurchaseResult
    {
        private readonly bool _success;
        private readonly TorroVel.CommerceProduct _commerceProduct;
        /// <summary>
        /// Nullable, so a success, or a failure built without a reason, carries null rather than a
        /// default enum value.
        /// </summary>
        private readonly PurchaseFailureReason? _failureReason;
        private readonly bool _isAsynchronous;

        public PurchaseResult(bool success, TorroVel.CommerceProduct commerceProduct,
            PurchaseFailureReason? failureReason = null, bool isAsynchronous = false)
        {
            _success = success;
            _commerceProduct = commerceProduct;
            _failureReason = failureReason;
            _isAsynchronous = isAsynchronous;
        }

        //Properties
        public bool Success
        {
            get { return _success; }
        }

        public bool HasProduct
        {
            get { return _commerceProduct != null; }
        }

        /// <summary>
        /// Reads the product directly, so check HasProduct first: a result from
        /// PurchasingUnavailable has no product, and this would throw NullReferenceException.
        /// </summary>
        public long ProductAmount
        {
            get { return _commerceProduct.Amount; }
        }

        public PurchaseFailureReason? FailureReason
        {
            get { return _failureReason; }
        }

        public bool IsAsynchronous
        {
            get { return _isAsynchronous; }
        }

        /// <summary>
        /// Like ProductAmount, this is only valid when HasProduct is true.
        /// </summary>
        public string Sku
        {
            get { return _commerceProduct.name; }
        }

        //Statics
        public static PurchaseResult PurchasingUnavailable()
        {
            return new PurchaseResult(false, null, PurchaseFailureReason.PurchasingUnavailable);
        }

        public static PurchaseResult ProductUnavailable(TorroVel.CommerceProduct commerceProduct)
        {
            return new PurchaseResult(false, commerceProduct, PurchaseFailureReason.ProductUnavailable);
        }

        public static PurchaseResult InvalidReceipt(TorroVel.CommerceProduct commerceProduct)
        {
            return new PurchaseResult(false, commerceProduct, PurchaseFailureReason.SignatureInvalid);
        }
    }
}
