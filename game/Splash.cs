/*
 * Startup scene. Start sends four start-load messages to the host and stores the first-run time
 * once. PreloadResources then loads the config managers and shared resources, removes duplicate
 * unlocked suits from saved data, and moves on to the first scene. All of this runs inside Start,
 * so the scene change is requested only after every loading call has returned.
 */
using UnityEngine;
using System;
using System.Collections;

public class Splash : MonoBehaviour {
    public Transform m_ProgressBar;

    float mProgress;
    bool mResourceLoaded;
    bool mLoadDone;
    const float LOAD_TIME = 3;
    // Use this for initialization

    public void Awake() {

    }

    public void Start() {
        AppUtils.VerifyHostSignature();
        AppUtils.SendHostMessage(GameConstants.MSG_START_LOAD_GOMO_AD, GameConstants.GOMO_AD_MODULE_DEFAULT, 0);
        AppUtils.SendHostMessage(GameConstants.MSG_START_LOAD_GOMO_AD, GameConstants.GOMO_AD_MODULE_BANNER, 0);
        AppUtils.SendHostMessage(GameConstants.MSG_START_LOAD_GOMO_AD, GameConstants.GOMO_AD_MODULE_FAIL_DIALOG_CLOSE, 0);
        AppUtils.SendHostMessage(GameConstants.MSG_START_LOAD_GOMO_AD, GameConstants.GOMO_AD_MODULE_PASS_DIALOG_NEXT, 0);
        GameData gameData = GameData.GetInstance();
        // The time is written only when the key is absent, so later launches keep the first value;
        // it is stored via DateTime.ToBinary.
        if (!gameData.HasKey(GameDataDef.KEY_FIRST_RUN_TIME)) {
            DateTime now = System.DateTime.Now;
            gameData.SetLong(GameDataDef.KEY_FIRST_RUN_TIME, now.ToBinary());
        }
        PreloadResources();
    }

    IEnumerator WaitForUnityAdsIsInitialized() {
        float initStartTime = Time.time;
        do {
            yield return new WaitForSeconds(0.1f);
        } while (!UnityEngine.Advertisements.Advertisement.isInitialized || !UnityEngine.Advertisements.Advertisement.IsReady());
    }

    void PreloadResources() {
        // platform & level config.
        LevelConfigManager.Load();
        // GameLevelManagerNew.Load itself calls PlatformPatternManager.Load and
        // LevelConfigManager.Load, so those loads are requested more than once here.
        GameLevelManagerNew.Load();
        ChickenClothesConfigManager.Load();
        ChickenConfigManager.Load();
        PlatformPatternManager.Load();

        // preload common.
        string[] files = ResourceManager.GetFiles("UIRes/Common/");
        foreach (string file in files)
            ResourceManager.LoadResource(file, true);

        Home.PreloadResources();
        LevelMap.PreloadResources();

        // preload equipped chickens
        string[] chickenNames = ChickenConfigManager.chickenNames;
        foreach (string chickenName in chickenNames) {
            ResourceManager.LoadPrefab("Chickens/" + chickenName, true);
        }


        ResolveDuplicateSuits();

        mResourceLoaded = true;
        SceneUtil.sceneMaskColor = new Color(0, 0, 0, 0);
        // check enter scene.
        string enterSceneName = AppUtils.GetIntentEnterSceneName();
        // A null or empty scene name from the launch intent falls back to the Home scene.
        if (enterSceneName == null || enterSceneName.Length <= 0)
            enterSceneName = "Home";

        // go~~
        SceneUtil.GotoScene(enterSceneName);
    }

    void ResolveDuplicateSuits() {
        // verify equipped suits.
        GameData gameData = GameData.GetInstance();
        SimpleJSON.JSONArray suitArray = gameData.GetArray(GameDataDef.KEY_UNLOCK_SUIT).AsArray;
        System.Collections.Generic.List<string> suitList =
            new System.Collections.Generic.List<string>();
        // Keeps the first copy of each suit, in its original order.
        for (int i = 0; i < suitArray.Count; i++) {
            string suit = suitArray[i];
            if (suitList.Contains(suit))
                continue;

            suitList.Add(suit);
        }

        // For [a, b, a, c], suitList is [a, b, c] and one trailing entry is removed, leaving [a,
        // b, a]. The first three slots are then overwritten to give [a, b, c].
        int removals = suitArray.Count - suitList.Count;
        // Saves only when something was removed.
        if (removals > 0) {
            for (int i = 0; i < removals; i++)
                suitArray.Remove(suitArray.Count - 1);

            for (int i = 0; i < suitList.Count; i++)
                suitArray[i] = suitList[i];

            gameData.SaveJson(GameDataDef.KEY_UNLOCK_SUIT);
        }
    }
}
