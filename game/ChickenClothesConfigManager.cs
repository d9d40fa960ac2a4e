/*
 * Loads the clothes sheet once into two parallel static arrays, names and suit skins, and maps a
 * chicken name to its suit skin as an integer.
 */
using SimpleJSON;

public class ChickenClothesConfigManager
{
    private static readonly string[] KEYS = { ChickenClothesConfigManager.KEY_SUIT_SKINS};

	private static bool sLoad;
    
	private static JSONClass sClothesConfigs;
    
	private static JSONClass sRoleLevels;

	public static string[] chickenNames;
	public static string[] chickenSuitSkins;

    private const string KEY_NAME = "name";

    private const string KEY_TITLE = "title";

    public const string KEY_SUIT_SKINS = "suit_skins";
    
	public static void Load()
    {
		if (ChickenClothesConfigManager.sLoad)
        {
			return;
		}
		// The flag is set before the sheet is read, so any later call returns at once.
		ChickenClothesConfigManager.sLoad = true;
        JSONArray sheet = ResourceManager.LoadSheet("clothes_Sheet1");
        chickenNames = new string[sheet.Count];
        chickenSuitSkins = new string[sheet.Count];
        for (int i = 0; i < sheet.Count; i++) {
            chickenNames[i] = (string)sheet[i][ChickenClothesConfigManager.KEY_NAME];
            chickenSuitSkins[i] = (string)sheet[i][ChickenClothesConfigManager.KEY_SUIT_SKINS];
        }
    }

    public static int GetChickenSuitSkins(string chickenName) {
        Load();
        int index = 0;
        // The last configured name that is contained in chickenName wins; with no match, index
        // stays 0. For example, names {"a", "b"} and input "ab" give index 1.
        for (int i = 0; i < chickenNames.Length; i++) {
            if (chickenName.Contains(chickenNames[i])) {
                index = i;
            }
        }
        // The skin cell must hold an integer string, or int.Parse throws.
        return int.Parse(chickenSuitSkins[index]);
    }

}
