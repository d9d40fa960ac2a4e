/// <summary>
/// In-app purchases through the store (Billing.Store); the store's answer goes to PurchaseManager.
/// </summary>
public class IapManager
{
    public static void Purchase(int productId, bool flag)
    {
        long purchaseTime;
        bool purchased = Billing.Store.Purchase(productId, out purchaseTime);
        PurchaseManager.GetInstance().OnPurchaseUpdate(productId, purchased, purchaseTime);
    }

    public static bool IsPurchased(int productId)
    {
        return Billing.Store.IsPurchased(productId);
    }
}
