/*
 * Parses the island and level sheets once into static arrays of plain config objects. Levels point
 * to islands by a 1-based islandId. Each island records the id of the first level, in sheet order,
 * that belongs to it.
 */
using SimpleJSON;

public class IslandConfig
{
    public int id;
    public string name;
    public string image;
    public string bg;
    public float gray_brightness;
    public float gray_contrast;
    public int unlock_star;

    public int firstLevelId;

    public void Parse(JSONNode root)
    {
        id = root["id"].AsInt;
        name = root["name"];
        // Image and background names are stored without their file extension.
        image = ResourceManager.RemoveFileExtension(root["image"]);
        bg = ResourceManager.RemoveFileExtension(root["bg"]);
        gray_brightness = root["gray_brightness"].AsFloat;
        gray_contrast = root["gray_contrast"].AsFloat;
        unlock_star = root["unlock_star"].AsInt;
    }
}

public class LevelConfig
{
    public int id;
    public int islandId;
    public float x;
    public float y;

    public void Parse(JSONNode root)
    {
        id = root["id"].AsInt;
        islandId = root["island_id"].AsInt;
        x = root["x"].AsFloat;
        y = root["y"].AsFloat;
    }
}

public class LevelConfigManager
{
    public static int sPlayingLevelIndex { get; set; }
    
    private static bool sLoaded = false;

    private static IslandConfig[] sIslands;

    private static LevelConfig[] sLevels;

    public static void Load()
    {
        if (sLoaded)
        {
            return;
        }

        GameData data = GameData.GetInstance();

        // Islands are read first because each level indexes into sIslands.
        JSONArray islandRoot = ResourceManager.LoadSheet("level_config_Islands");
        int islandCount = islandRoot.Count;
        sIslands = new IslandConfig[islandCount];
        for (int i = 0; i < islandCount; i++)
        {
            IslandConfig island = new IslandConfig();
            island.Parse(islandRoot[i]);
            sIslands[i] = island;
        }

        JSONArray levelRoot = ResourceManager.LoadSheet("level_config_Levels");
        int levelCount = levelRoot.Count;
        sLevels = new LevelConfig[levelCount];
        for (int i = 0; i < levelCount; i++)
        {
            LevelConfig level = new LevelConfig();
            level.Parse(levelRoot[i]);
            sLevels[i] = level;

            // islandId 1 maps to sIslands[0]; an id of 0 or above the island count throws.
            IslandConfig island = sIslands[level.islandId - 1];
            // 0 means unset: levels with ids 4, 5 and 9 on island 2, in that order, leave its
            // firstLevelId at 4.
            if (island.firstLevelId == 0)
            {
                island.firstLevelId = level.id;
            }
        }

        // Set only after both sheets parse, so a load that throws runs again on the next call.
        sLoaded = true;
    }
    
    /// <summary>
    /// These getters do not call Load; the arrays are null until it runs.
    /// </summary>
    public static IslandConfig[] GetIslandConfigs()
    {
        return sIslands;
    }

    public static LevelConfig[] GetLevelConfigs()
    {
        return sLevels;
    }

    public static int GetIslandCount()
    {
        return sIslands.Length;
    }

    public static int GetLevelCount()
    {
        return sLevels.Length;
    }

}
