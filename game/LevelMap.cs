/*
 * Builds the level-select map: one island page per island config, with level buttons placed from
 * config coordinates. Every fifth level is a chest level with a countdown or an open button. Start
 * loads configs, builds the islands in order, pages to the island of the current level and may
 * show the upgrade tip. The page slider's listener forwards scroll and page events by message to
 * LevelMap_OnScroll and LevelMap_OnIndexChanged, which crossfade the backgrounds and set the
 * title. Tapping a level spends one life, and OnConsumeResult then opens the game scene. Chest
 * level timers call UpdateLevelChest again on each tick.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class LevelMap : SceneMain
{
    private const string LEVEL_PREFIX = "level_";

    /// <summary>
    /// Tags the life-consume request so OnConsumeResult reacts only to level launches.
    /// </summary>
    private const int CONSUME_RESULT_CODE_LEVEL = 1;
    private const int UPGRADE_TIP_DIALOG_INDEX = 0;

    /// <summary>
    /// Static, so a value set before this scene loads is still there when Start runs.
    /// CheckShowUpgradeTip uses it once and resets it.
    /// </summary>
    private static int sPrepareToshowUpgradeTip;

    private PageSlider islandPageSlider;

    private GameData mGameData;
    private GameObject mIslandScrollView;
    private Transform mIslandContainer;
    private Image mBg1;
    private Image mBg2;
    /// <summary>
    /// One background per island, at index island id - 1. LoadIsland fills it and LevelMap_OnScroll
    /// reads it.
    /// </summary>
    private Sprite[] mBackgrounds;
    /// <summary>
    /// White tint whose alpha is rewritten on each scroll to fade mBg2 over mBg1.
    /// </summary>
    private Color mBgColorMultiplier = new Color(1, 1, 1, 1);

    private Dictionary<string, Sprite> mBackgroundMap = new Dictionary<string, Sprite>();

    private ChestManager mChestManager;
    private GuideController mGuideController;
    private StatusBar mStatusBarController;
    private GameObject mStarCollected;
    /// <summary>
    /// Starts at -1, which matches no page index, so the first LevelMap_OnIndexChanged call always
    /// sets the title.
    /// </summary>
    private int mCurrentIslandIndex = -1;
    private int mStarCount;
    public GameObject[] m_Dialogs;
    public Material m_IslandGrayMaterial;
    public GameObject m_StatusBar;

    /// <summary>
    /// Static, so it can load the shared island sprites and each island's image before this scene
    /// exists.
    /// </summary>
    public static void PreloadResources()
    {
        ResourceManager.LoadSprite("UIRes/Island/bg_1", true);
        ResourceManager.LoadSprite("UIRes/Island/bg_2", true);
        ResourceManager.LoadSprite("UIRes/Island/floor", true);

        IslandConfig[] islandList = LevelConfigManager.GetIslandConfigs();
        for (int i = 0; i < islandList.Length; ++i)
        {
            ResourceManager.LoadSprite("UIRes/Island/" + islandList[i].image, true);
        }
    }

    public static void PrepareToShowUpgradeTip(int levelIndex)
    {
        Debug.Log("PrepareToShowUpgradeTip: " + levelIndex);
        // Only a value above 0 makes CheckShowUpgradeTip show the tip.
        sPrepareToshowUpgradeTip = levelIndex;
    }

    public override void Awake()
    {
        base.Awake();
        mBg1 = GameObject.Find("BG1").GetComponent<Image>();
        mBg2 = GameObject.Find("BG2").GetComponent<Image>();
        islandPageSlider = GameObject.Find("Islands").transform.GetComponent<PageSlider>();
        mGameData = GameData.GetInstance();
        mIslandScrollView = GameObject.Find("Islands");
        // Island pages are created as children of the scroll rect's content.
        mIslandContainer = mIslandScrollView.GetComponent<ScrollRect>().content;
        mChestManager = gameObject.GetComponent<ChestManager>();
        mGuideController = gameObject.GetComponent<GuideController>();
        mStatusBarController = m_StatusBar.GetComponent<StatusBar>();
        mStarCollected = GameObject.Find("StarCollected");

        // A server timestamp of 0 is treated as not yet known, so a request is sent.
        if (TimeUtil.GetServiceTimestamp() == 0)
        {
            TimeUtil.RequestServerTime();
        }
    }

    public override void Start()
    {
        base.Start();
        LevelConfigManager.Load();
        GameLevelManagerNew.Load();

        int islandCount = LevelConfigManager.GetIslandCount();
        mBackgrounds = new Sprite[islandCount];

        // The star total is read before the islands are built because LoadIsland compares it with
        // each island's unlock_star.
        mStarCount = mGameData.GetInt(GameDataDef.KEY_LEVEL_TOTAL_STARS);
        SceneUtil.SetTitle(mStarCollected, "" + mStarCount);

        // Island ids are 1-based. LoadIsland subtracts 1 to index the config array.
        for (int i = 1; i <= islandCount; ++i)
        {
            LoadIsland(i, mIslandContainer, mGameData);
        }

        int currentLevelId = mGameData.GetInt(GameDataDef.KEY_LEVEL_CURRENT);
        LevelConfig[] levels = LevelConfigManager.GetLevelConfigs();
        LevelConfig currentLevel = levels[currentLevelId];
        // islandId is 1-based and page indexes are 0-based, so a level on island 2 opens page 1.
        int index = currentLevel.islandId - 1;

        IslandConfig[] islands = LevelConfigManager.GetIslandConfigs();
        islandPageSlider.Count = islands.Length;
        islandPageSlider.ApplyScrollingIndex(index);

        // Sets the title for the starting island at once.
        LevelMap_OnIndexChanged(index);

        CheckShowUpgradeTip();

        float minDelay = 0.25f;
        AppUtils.ReadyToHideSplashScreen(minDelay);
        // Invoke finds the method by its name string, so renaming HideSplashImage stops the splash
        // from being hidden.
        Invoke("HideSplashImage", minDelay);
    }

    private void HideSplashImage()
    {
        AppUtils.HideSplashScreen();
    }

    /// <summary>
    /// Shows the upgrade tip up to three times per local calendar day. The key keeps the last three
    /// show times as a queue. Each value moves one place to the left, and the newest goes in slot 2.
    /// The check reads slot 0, the oldest.
    /// </summary>
    private void CheckShowUpgradeTip()
    {
        if (sPrepareToshowUpgradeTip > 0)
        {
            // Reset first, so the request is used up even when today's limit stops the dialog.
            sPrepareToshowUpgradeTip = -1;

            GameData gameData = GameData.GetInstance();
            string key = GameDataDef.KEY_LEVEL_MAP_UPGRADE_TIP_TIME;
            long lastShowTimestamp = gameData.GetLongInArray(key, 0);

            // Times are stored with DateTime.ToBinary. Date drops the time of day, so only
            // calendar days are compared.
            System.DateTime beforeDate = System.DateTime.FromBinary(lastShowTimestamp).Date;
            System.DateTime now = System.DateTime.Now;
            System.DateTime date = now.Date;

            // Example: the slots hold [Mon 08:00, Tue 09:00, Tue 10:00] and it is now Tue 11:00.
            // Slot 0 is Monday, so the tip shows and the slots become [Tue 09:00, Tue 10:00, Tue
            // 11:00]. The next check finds slot 0 on today and shows nothing. A 0 in slot 0 means
            // fewer than three shows have been recorded.
            if (lastShowTimestamp == 0 || beforeDate != date)
            {
                mDialogManager.Show(m_Dialogs[UPGRADE_TIP_DIALOG_INDEX]);

                int size = 3;
                for (int i = 0; i < size - 1; ++i)
                {
                    long value = gameData.GetLongInArray(key, i + 1);
                    gameData.SetLongInArray(key, i, value);
                }
                gameData.SetLongInArray(key, size - 1, now.ToBinary());
            }
        }
    }

    public override void OnClick(GameObject go)
    {
        switch (go.name)
        {
            case "Back":
                OnBackKeyPressed();
                break;
            case "GameMode":
                ChestManager chestManager = gameObject.GetComponent<ChestManager>();
                // Picks a chest type by weight and stores its name as the pending completion chest
                // before passing it to the chest manager.
                ChestType chestType = SampleSelector.GetRandomSampleByWeight(ChestConfigManager.ChestDic);
                mGameData.SetString(GameDataDef.KEY_GAME_COMPLETE_CHEST, chestType.ToString());
                chestManager.OnGetNewChest(chestType);
                break;
            default:
                // Level buttons are named "level_<id>", and the current level's cloud child is
                // renamed the same way.
                if (go.name.StartsWith(LEVEL_PREFIX))
                {
                    OnClickLevel(go);
                }
                break;
        }
    }

    private void OnClickLevel(GameObject go)
    {
        int levelIndex = 0;
        // "level_7" gives 7 and index 6. If parsing fails, levelIndex stays 0, so the index is -1,
        // which OnConsumeResult ignores.
        int.TryParse(go.name.Substring(LEVEL_PREFIX.Length), out levelIndex);

        int currentLevelIndex = levelIndex - 1;

        ConsumeInfo info = new ConsumeInfo();
        info.extra = currentLevelIndex;
        info.code = CONSUME_RESULT_CODE_LEVEL;

        // The index and request code travel in ConsumeInfo and come back in OnConsumeResult.
        mStatusBarController.ConsumeResource(ResourceDef.KEY_LIFE, 1, info, OnConsumeResult);
    }

    private GameObject LoadIsland(int id, Transform parent, GameData gameData)
    {
        IslandConfig[] islands = LevelConfigManager.GetIslandConfigs();
        IslandConfig island = islands[id - 1];
        Object prefab = ResourceManager.LoadResource("UIRes/Island/IslandFrame");
        GameObject obj = Instantiate(prefab, parent) as GameObject;
        obj.name = island.name;
        // An island is unlocked once the saved star total reaches its unlock_star.
        bool islandUnlocked = mStarCount >= island.unlock_star;
        Transform panel = obj.transform.Find("island");
        SceneUtil.SetImage(panel.gameObject, ResourceManager.LoadSprite("UIRes/Island/" + island.image, true));

        Sprite bg = ResourceManager.LoadSprite("UIRes/Island/" + island.bg, true);
        mBackgrounds[id - 1] = bg;

        LevelConfig[] levels = LevelConfigManager.GetLevelConfigs();
        GameLevelInfo[] levelInfo = GameLevelManagerNew.GetGameLevelInfos();
        // An island's levels are taken as a contiguous run starting at firstLevelId (1-based). The
        // run ends at the first level with another islandId. levelInfo is indexed in parallel with
        // levels. A firstLevelId of 0 or less gives the island no levels.
        if (island.firstLevelId > 0)
        {
            for (int i = island.firstLevelId - 1; i < levels.Length; ++i)
            {
                LevelConfig item = levels[i];
                if (item.islandId != id)
                {
                    break;
                }
                LoadLevel(item, levelInfo[i], panel, gameData, islandUnlocked);
            }
        }

        if (!islandUnlocked)
        {
            // Each locked island gets its own copy of the gray material, with saturation 0 and
            // brightness and contrast from its config. The lock shows the required star count.
            Material mat = new Material(m_IslandGrayMaterial);
            mat.SetFloat("_Saturation", 0f);
            mat.SetFloat("_Brightness", island.gray_brightness);
            mat.SetFloat("_Contrast", island.gray_contrast);
            SceneUtil.SetImageMaterial(panel.gameObject, mat);
            GameObject lockObj = obj.transform.Find("lock").gameObject;
            SceneUtil.SetTitle(lockObj, "" + island.unlock_star);
            lockObj.SetActive(true);
        }
        return obj;
    }

    private GameObject LoadLevel(LevelConfig level, GameLevelInfo levelInfo, Transform parent, GameData gameData, bool islandUnlocked)
    {
        // Ids 5, 10, 15 and so on are chest levels.
        bool isChestLevel = level.id % 5 == 0;
        // On a locked island every level uses the Lock look, whatever its saved status.
        GameLevelStatus status = islandUnlocked ? levelInfo.status : GameLevelStatus.Lock;
        string path = ResourceDef.LEVEL_PREFABS[(int)status];
        if (isChestLevel)
        {
            // LEVEL_PREFABS is indexed by the status value, and the chest versions sit three
            // entries further on.
            path = ResourceDef.LEVEL_PREFABS[(int)status + 3];
        }
        Object prefab = ResourceManager.LoadResource(path);
        GameObject obj = Instantiate(prefab, parent) as GameObject;
        obj.name = LEVEL_PREFIX + level.id;
        SceneUtil.SetUIPosition(obj, level.x, -level.y);
        SceneUtil.SetTitle(obj, "" + level.id);
        if (!isChestLevel)
        {
            if (levelInfo.status == GameLevelStatus.Complete)
            {
                SetLevelStars(obj.transform, levelInfo.achieveStar);
                // Completed normal levels show their stars and are tappable.
                UIAnimationManager.StartAnimation("Level/level_entrance", obj.transform);
                SceneUtil.AttachNguiButton(obj, OnClick);
            }
            else if (status == GameLevelStatus.NotComplete)
            {
                UIAnimationManager.StartAnimation("Level/current_level_entrance", obj.transform);
                // The current level's tap target is its cloud child. It is renamed to the level's
                // name so OnClick's "level_" prefix check still matches.
                GameObject cloud = obj.transform.Find("cloud").gameObject;
                cloud.name = obj.name;
                SceneUtil.AttachNguiButton(cloud, OnClick);
            }
            else
            {
                UIAnimationManager.StartAnimation("Level/level_entrance", obj.transform);
            }
        }
        else
        {
            UpdateLevelChest(gameData, levelInfo, obj);
        }
        return obj;
    }

    /// <summary>
    /// Runs when a chest level is built and again from its ChestLevelCountDownTimer on every tick
    /// and at the end. It either shows the remaining wait or makes the chest tappable.
    /// </summary>
    public void UpdateLevelChest(GameData gameData, GameLevelInfo levelInfo, GameObject go)
    {
        bool countStarted = levelInfo.countDownTimer != null && levelInfo.countDownTimer.IsRunning();
        long beatStartTime = gameData.GetLongInArray(GameDataDef.KEY_LEVEL_COMPLETE_AT_SERVER_TIME, levelInfo.level);
        long now = TimeUtil.GetServiceTimestamp();
        bool isWaiting = false;
        long restTime = 0;
        // Hours to milliseconds: 4 hours give 1000 * 60 * 60 * 4 = 14,400,000 ms.
        long waitTime = 1000 * 60 * 60 * levelInfo.chestLevelWaitHours;

        if (levelInfo.status == GameLevelStatus.Complete)
        {
            SetLevelStars(go.transform, levelInfo.achieveStar);
            // The remaining wait is the completion server time plus the wait, minus the server
            // time now. It is clamped to 0 once passed. Waiting also needs a server time above 0.
            restTime = beatStartTime + waitTime - now;
            isWaiting = now > 0 && restTime > 0;
            if (restTime < 0)
            {
                restTime = 0;
            }
        }

        GameObject timeText = go.transform.Find("cloud/time").gameObject;
        TypogenicTextHolder2D textHolder = go.GetComponent<TypogenicTextHolder2D>();

        bool showTime = false;
        bool showOpen = false;
        // With a negative server time, neither the timer nor the open state is shown.
        if (now < 0)
        {
        }
        else if (isWaiting)
        {
            showTime = true;
            // The timer is created only once. Calls made from its ticks reuse it and read its
            // restTime.
            if (!countStarted)
            {
                levelInfo.countDownTimer = new ChestLevelCountDownTimer(restTime, this, levelInfo, go);
                levelInfo.countDownTimer.countdownInterval = 1000 * 60;
                levelInfo.countDownTimer.Start();
            }
            restTime = levelInfo.countDownTimer.restTime;
            if (restTime <= 1000 * 60)
            {
                // Ticks come every minute, then every second during the last minute so the label
                // counts down smoothly.
                levelInfo.countDownTimer.countdownInterval = 1000;
            }
            string restTimeText = TimeUtil.SimpleFormatTime(restTime);
            go.transform.Find("cloud").GetComponent<TypogenicTextHolder2D>().SetText(restTimeText);
        }
        else
        {
            showOpen = true;
            // Once the wait is over, or the level is not complete, the whole object becomes a
            // button with the cloud image as its target graphic.
            Button openBtn = SceneUtil.AttachNguiButton(go, OnClick);
            openBtn.targetGraphic = go.transform.Find("cloud").GetComponent<Image>();
        }

        timeText.SetActive(showTime);
        textHolder.SetTextActive(showOpen);

        // The entrance animation starts only when none is running, because this method runs on
        // every tick.
        if (!UIAnimationManager.IsAnimating(go.transform))
        {
            string animationName = levelInfo.status == GameLevelStatus.NotComplete ? "Level/current_level_chest_entrance" : "Level/level_chest_entrance";
            UIAnimationManager.StartAnimation(animationName, go.transform);
        }
    }

    private void UpdateLevel()
    {
    }

    private void SetLevelStars(Transform level, int stars)
    {
        // Each star is lit when stars is at least its number and shows its disabled icon
        // otherwise. For example, 2 stars light Star1 and Star2 and show Star3Disabled. A negative
        // value hides both icons.
        level.Find("Star1").gameObject.SetActive(stars >= 1);
        level.Find("Star1Disabled").gameObject.SetActive(stars < 1 && stars >= 0);
        level.Find("Star2").gameObject.SetActive(stars >= 2);
        level.Find("Star2Disabled").gameObject.SetActive(stars < 2 && stars >= 0);
        level.Find("Star3").gameObject.SetActive(stars >= 3);
        level.Find("Star3Disabled").gameObject.SetActive(stars < 3 && stars >= 0);
    }

    private void LevelMap_OnScroll(float scrollingIndex)
    {
        int index0 = Mathf.FloorToInt(scrollingIndex);
        int index1 = Mathf.CeilToInt(scrollingIndex);
        mBg1.overrideSprite = mBackgrounds[index0];
        mBg2.overrideSprite = mBackgrounds[index1];
        // At scrolling index 1.3, BG1 shows background 1, BG2 shows background 2 at alpha 0.3. On
        // a whole index, both show the same sprite and BG2 is transparent.
        float progress = scrollingIndex - index0;
        mBgColorMultiplier.a = progress;
        mBg2.color = mBgColorMultiplier;
    }

    private void LevelMap_OnIndexChanged(int index)
    {
        if (mCurrentIslandIndex == index)
        {
            return;
        }
        mCurrentIslandIndex = index;
        string name = LevelConfigManager.GetIslandConfigs()[index].name;
        SceneUtil.SetTitle(mIslandScrollView, name);
    }

    public void OnConsumeResult(ConsumeResult result)
    {
        if (result.isSuccess && result.info.code == CONSUME_RESULT_CODE_LEVEL)
        {
            AppUtils.Upload101WithTab("chicken2_energy_spend", string.Empty, 0);

            // extra is an object, so the index comes back through ToString and is parsed.
            int levelIndex = int.Parse(result.info.extra.ToString());
            if (levelIndex >= 0)
            {
                int levelCurrent = mGameData.GetInt(GameDataDef.KEY_LEVEL_CURRENT);
                // A level starts only if its index is not beyond the saved current level.
                // sPlayingLevelIndex is also read later by UpgradeTipDialog.
                if (levelIndex <= levelCurrent)
                {
                    LevelConfigManager.sPlayingLevelIndex = levelIndex;
                    SceneUtil.GotoScene("Chicken Run");
                }
            }
        }
    }

    public override void HandleMessage(string msgStr)
    {
        base.HandleMessage(msgStr);
        Message msg = Message.Obtain(msgStr);
        if (msg.what == GameConstants.MSG_RESULT_GET_SERVER_TIME)
        {
            // The server-time reply is passed to the chest manager.
            mChestManager.OnServiceTimeUpdate();
        }
    }


    protected override void OnBackKeyPressed()
    {
        // Back is ignored while a guide is running.
        if (mGuideController.isGuiding())
        {
            return;
        }
        SceneUtil.GotoScene("Home");
    }
}

/// <summary>
/// Ties a countdown to one chest level. On each tick and at the end it runs UpdateLevelChest again,
/// which recomputes the wait from server time and refreshes the label or the open state.
/// </summary>
public class ChestLevelCountDownTimer : CountDownTimer
{
    private LevelMap mLevelMap;
    private GameLevelInfo mLevelInfo;
    private GameObject mGo;

    public ChestLevelCountDownTimer(long restTime, LevelMap levelMap, GameLevelInfo levelInfo, GameObject go)
                                    : base(restTime, 1000)
    {
        mLevelMap = levelMap;
        mLevelInfo = levelInfo;
        mGo = go;
    }

    public override void OnTick(long millisUntilFinished)
    {
        mLevelMap.UpdateLevelChest(GameData.GetInstance(), mLevelInfo, mGo);
    }

    public override void OnFinish()
    {
        mLevelMap.UpdateLevelChest(GameData.GetInstance(), mLevelInfo, mGo);
    }
}

public class LevelMapPageSliderListener : PageSliderListener
{
    /// <summary>
    /// SendMessage calls the named method on every component of this GameObject. Renaming
    /// LevelMap_OnScroll or LevelMap_OnIndexChanged breaks the link without a compile error.
    /// </summary>
    public override void OnScroll(float scrollingIndex)
    {
        SendMessage("LevelMap_OnScroll", scrollingIndex);
    }

    public override void OnIndexChanged(int index)
    {
        SendMessage("LevelMap_OnIndexChanged", index);
    }
}
