/*
 * Loads Unity resources through one cache keyed by path and builds sheets, animations and chicken
 * models on top of it. LoadResource checks the cache, falls back to Resources.Load and throws on a
 * miss. The typed loaders are thin wrappers around it. LoadChicken also dresses the model from
 * saved game data, and GetFiles reads a file list stored as a sheet.
 */
using System;
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;
using System.IO;

public class ResourceManager {
    public const string RES_DIR = "Assets/Resources/";

    public const int TYPE_SPRITE = 1;
    const int TYPE_GAMEOBJECT = 2;
    const int TYPE_TEXT = 3;

    private static Dictionary<string, UnityEngine.Object> sLoadedResources = new Dictionary<string, UnityEngine.Object>();

    public static UnityEngine.Object LoadResource(string path, bool caching = true, int? resType = 0)
    {
        // A null resType is treated as 0, the generic load.
        int type = resType ?? 0;
        UnityEngine.Object ret = null;
        // The cache is checked even when caching is false; that flag only decides whether a new
        // load gets stored.
        sLoadedResources.TryGetValue(path, out ret);
        if (ret == null)
        {
            // Sprites need the typed load, because the generic load of an image path can return
            // its texture instead.
            if (type == TYPE_SPRITE)
                ret = Resources.Load<Sprite>(path);
            else
                ret = Resources.Load(path);
            if (ret == null)
                throw new FileNotFoundException(path);

            if (caching)
                sLoadedResources.Add(path, ret);
        }
        return ret;
    }

    public static GameObject LoadPrefab(string path, bool caching = true)
    {
        return LoadResource(path, caching, 0) as GameObject;
    }

    public static Sprite LoadSprite(string path, bool caching = true)
    {
        return LoadResource(path, caching, TYPE_SPRITE) as Sprite;
    }

    public static JSONArray LoadSheet(string name)
    {
        name = ResourceDef.SHEET_DIR + name;
        TextAsset json = LoadResource(name, false, 0) as TextAsset;
        // Each sheet's rows sit in an array under ResourceDef.EXCEL_KEY; sheets are not cached, so
        // each call reloads and reparses.
        return JSON.Parse(json.text)[ResourceDef.EXCEL_KEY].AsArray;
    }

    public static JSONNode LoadAnim(string name)
    {
        name = ResourceDef.ANIM_DIR + name;
        TextAsset json = LoadResource(name, true, 0) as TextAsset;
        return JSON.Parse(json.text);
    }

    private static string[] FILE_EXT = { ".png", ".jpg" };
    public static String RemoveFileExtension(string name)
    {
        if (name.IndexOf('.') >= 0)
        {
            foreach (var ext in FILE_EXT)
            {
                // The match ignores case, so "Icon.PNG" becomes "Icon"; names with other
                // extensions come back unchanged.
                if (name.ToLower().EndsWith(ext))
                {
                    return name.Substring(0, name.Length - ext.Length);
                }
            }
        }
        return name;
    }

    public static GameObject LoadChicken(string name, Transform parent, GameData gameData)
    {
        if (name == null)
            name = gameData.GetString(GameDataDef.KEY_CHICKEN, GameDataDef.DEFAULT_CHICKEN);

        name = ResourceDef.CHICKEN_DIR + name;
        UnityEngine.Object obj = LoadResource(name, true);
        GameObject go = UnityEngine.Object.Instantiate(obj, parent) as GameObject;
        // The default chicken takes separate hat, glasses and T-shirt items, and any other chicken
        // takes a suit; the match is a substring test on the full path.
        if (name.Contains(GameDataDef.DEFAULT_CHICKEN))
        {
            string hatName = gameData.GetString("hat", string.Empty);
            string glassesName = gameData.GetString("glasses", string.Empty);
            string tShirtName = gameData.GetString("tshirt", string.Empty);
            if(hatName != string.Empty)
            {
                // Clothes are placed under parent, beside the chicken rather than inside it.
                ChickenClothesManager.InstantiateHat(hatName, parent);
            }
            if(glassesName != string.Empty)
            {
                ChickenClothesManager.InstantiateGlasses(glassesName, parent);
            }
            if(tShirtName != string.Empty)
            {
                ChickenClothesManager.InstantiateTshirt(tShirtName, parent);
            }
        }
        else
        {
            string suitName = gameData.GetString("suit", string.Empty);
            if(suitName != string.Empty)
                ChickenClothesManager.SetSuit(suitName, parent, name.Remove(0, name.LastIndexOf("/") + 1));
        }
        return go;
    }

    public static String[] GetFiles(string path) {
        // The path is flattened into a sheet name, so "a/b" becomes "a_b", and each row is read as
        // one file string.
        string sheetName = path.Replace('/', '_');
        JSONArray rows = LoadSheet(sheetName);
        string[] files = new String[rows.Count];
        for (int i = 0; i < files.Length; i++)
            files[i] = rows[i];
        return files;
    }
}
