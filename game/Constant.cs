/// <summary>
/// Names shared by the clothes scene: clothes keys, saved keys and the tab objects.
/// </summary>
public class Constant
{
    public const string NORMAL_KEY = "normal";
    public const string HAT_NORMAL = "hat_normal";
    public const string GLASSES_NORMAL = "glasses_normal";
    public const string TSHIRT_NORMAL = "tshirt_normal";

    public const string SLASH = "/";
    public const string UNDERSCORE = "_";

    public const string SUIT_UNLOCK_KEY = GameDataDef.KEY_UNLOCK_SUIT;
    public const string SUIT_SET_RED_DOT_KEY = GameDataDef.KEY_SUIT_SET_RED_DOT;

    // Tab objects are named TAB_NAME + the item kind that ClothesGridManager shows.
    public const string TAB_NAME = "Tab";
    public const string TAB_HAT_NAME = "TabHat";
    public const string TAB_GLASSES_NAME = "TabGlasses";
    public const string TAB_TSHIRT_NAME = "TabTshirt";
    public const string TAB_SUIT_NAME = "TabSuit";

    // A tag, not a name: the separator between the tabs carries it.
    public const string TAB_SEPARATOR_NAME = "TabSeperator";
}
