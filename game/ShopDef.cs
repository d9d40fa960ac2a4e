/// <summary>
/// In-app product names in product id order: gems 0-5, packs 6-10, VIP 11. They equal the name
/// column of the shop_inapp_billing sheet.
/// </summary>
public class ShopDef
{
    public static readonly string[] PRODUCT_NAMES = {
        "Gems_100",
        "Gems_400",
        "Gems_800",
        "Gems_2000",
        "Gems_4000",
        "Gems_8000",
        "Pack_Starter Pack",
        "Pack_Swordsman Pack",
        "Pack_Tarzan Pack",
        "Pack_Bullking Pack",
        "Pack_Lee Pack",
        "Vip_Subscription"
    };
}
