/// <summary>
/// Store products outside the shop's twelve (ShopDef.PRODUCT_NAMES ids 0 to 11).
/// </summary>
public class GardenixItems
{
    public const int SAVE_ME_NOTIFY_CODE = 12;
}
