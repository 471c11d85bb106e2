// Stand-in for Unity Purchasing (billing) and the game's IAPButton: no purchase ever completes. This
// build's IAPButton pays through the game's Android shell (AndroidHuaweiPay.PayStart), whose pay
// stand-in answers unpaid, so nothing is granted.
using UnityEngine;

namespace UnityEngine.Purchasing
{
    // No purchase completes, so no product is ever handed to the game.
    public class Product
    {
        public ProductDefinition definition { get; }

        public ProductMetadata metadata { get; }

        public string transactionID { get; }
    }

    public class ProductDefinition
    {
        public string id { get; }

        public PayoutDefinition payout { get; }
    }

    public class PayoutDefinition
    {
        public double quantity { get; }
    }

    public class ProductMetadata
    {
        public decimal localizedPrice { get; }

        public string isoCurrencyCode { get; }
    }

    public class IAPButton : MonoBehaviour
    {
        // The button whose purchase was attempted last.
        public static IAPButton mIapButton;

        public string productId;

        // What a click on the button does: the game's pay call asks the shell for the product.
        public void PurchaseProduct()
        {
            mIapButton = this;
            AndroidHuaweiPay.PayStart(productId);
        }

        // Would show the store's title and price of the product; the store answers none.
        public void UpdateText()
        {
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
}
