/*
 * Runs the pre-level quest dialog, where the player picks boost items (double jump, rocket, extra
 * life) before a run. InitPros builds or reuses one item view per entry in proNames. ChangePropUi
 * then toggles selections and keeps proPurchaseState and the coin total costCoins in step with the
 * check marks. Tapping the mask or the continue text asks PurchaseManager to spend costCoins, and
 * its success callback, wired in Start, grants the chosen items through GameLogic. It then starts
 * the run, or first shows a one-time guide. Watching a reward video makes one item free.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class QuestDialogs : AbstractDialog {

    private const string VIDEO_NAME = "Video";
    private const string CHECK_BOX_NAME = "CheckBox";
    private const string TIP_NAME = "Tips";
    private const string PRO_ICON = "PropIcon";

    private const string GUIDE_ID = "Guide";

    /// <summary>
    /// Item indexes into proNames, proConsumeCoinsPrices, proPurchaseState and the per-item UI
    /// lists, so all of these must keep the order of proNames.
    /// </summary>
    private const int DOUBLE_JUMP_ID = 0;
    private const int ROCKET_ID = 1;
    private const int LIFE_ID = 2;

    public GameLevelManager gameLevelManager;
    public GameLogic gameLogic;

    /// <summary>
    /// SetProItem appends to these lists in item order, so an item index selects its check mark and
    /// icon.
    /// </summary>
    List<GameObject> checks = new List<GameObject>();
    List<GameObject> proIcon = new List<GameObject>();
    List<GameObject> proItems = new List<GameObject>();

    GameObject gameProps;
    GameObject doubleJumpProp;
    GameObject rocketProp;
    GameObject lifeProp;

    GameObject questDialog;
    GameObject guide;
    GameObject thirdCondition;

    Sprite propCheckBg;

    GameData gameData;

    private const int QUEST = 0;
    private const int GUIDE = 1;

    private int state = QUEST;

    /// <summary>
    /// Per item: 0 not chosen, 1 chosen and paid with coins, 2 free through a video or the
    /// double-jump config; ChangePropUi refuses to toggle items in state 2.
    /// </summary>
    int[] proPurchaseState = new int[3];
    /// <summary>
    /// Sum of the prices of items in state 1; picking Double Jump (200) and Rocket (100) gives 300,
    /// and unticking Rocket brings it back to 200.
    /// </summary>
    int costCoins = 0;

    /// <summary>
    /// Once set, video buttons stay hidden and purchases are no longer reported until ResetData
    /// clears it.
    /// </summary>
    bool hasWatchedVideo = false;
    bool isLockPro = false;
    bool isVideoReady = false;
    bool isVideo = false;

    int videoIndex = -1;

    List<GameObject> videoIcons = new List<GameObject>();

    void Awake()
    {
        gameProps = GameObject.Find("GameProps");
        questDialog = GameObject.Find("body");
        thirdCondition = GameObject.Find("body/StarsCondition/ThreeStars/condition_text");
        // Every button under the dialog is routed to OnClick, which dispatches on the clicked
        // GameObject's name.
        SceneUtil.AttachNguiButtonsInViewTree(transform, OnClick);
    }

    // Use this for initialization
    void Start () {
        gameLevelManager = GameObject.Find("Game Level Manager").transform.GetComponent<GameLevelManager>();
        gameLogic = GameObject.Find("Game Logic").transform.GetComponent<GameLogic>();
        propCheckBg = ResourceManager.LoadSprite("UIRes/ChickenRun/Dialog/QuestDialog/icon_bg_checked.9");
        gameData = GameData.GetInstance();
        // The callback is assigned rather than added, so items are granted only after a successful
        // coin spend, from PurchaseProSuccess.
        PurchaseManager.GetInstance().consumeCoinsSuccess = PurchaseProSuccess;
        SetCondition();
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnVideoShowEnd() {
    }

    void OnVideoSuccess() {
        for (int i = 0; i < videoIcons.Count; i++)
        {
            videoIcons[i].SetActive(true);
        }
    }

    /// <summary>
    /// Index -1 hides every video button; any other index sets just that one, if it is in range.
    /// </summary>
    void SetVideoIcon(int index, bool isShow) {

        if (index == -1) {
            for (int i = 0; i < videoIcons.Count; i++)
            {
                videoIcons[i].SetActive(false);
            }
            return;
        }

        if (index < videoIcons.Count) {
            videoIcons[index].SetActive(isShow);
        }
    }

    public override void OnClick(GameObject go)
    {
        int index = -1;
        // Item names are proNames without line breaks, so "Double\nJump" answers to "DoubleJump",
        // and its video button to "DoubleJumpVideo".
        switch (go.name)
        {
            case "DoubleJump":
                index = DOUBLE_JUMP_ID;
                ChangePropUi(index, false);
                break;
            case "DoubleJumpVideo":
                ShowRewardVideo(DOUBLE_JUMP_ID);
                break;
            case "Rocket":
                index = ROCKET_ID;
                ChangePropUi(index, false);
                break;
            case "RocketVideo":
                ShowRewardVideo(ROCKET_ID);
                break;
            case "Life":
                index = LIFE_ID;
                ChangePropUi(index, false);
                break;
            case "LifeVideo":
                ShowRewardVideo(LIFE_ID);
                break;
            case "mask":
            case "tap_to_continue":
                PurchasePro(costCoins);
                break;
            case "know":
                // Marks this level's guide as seen, so CheckIfCanShowGuide skips it later, then
                // starts the run, saves the flag and resets the dialog.
                gameData.SetIntInArray(GameDataDef.KEY_GUIDE_LEVEL, gameLevelManager.GetCurGameLevel().level, 1);
                gameLogic.OnMenuCommand(GameConstants.KMenuRun, false);
                gameData.SaveJson(GameDataDef.KEY_GUIDE_LEVEL);
                ResetData();
                break;
        }
    }

    private void CheckIfCanShowGuide() {
        // level is the current level value plus one, so the guide appears only for values 3 and 4,
        // once each; the seen flag is read under the unadjusted value, which is the key that
        // "know" writes.
        int level = gameLevelManager.GetCurGameLevel().level + 1;
        int guideSeenFlag = gameData.GetIntInArray(GameDataDef.KEY_GUIDE_LEVEL, gameLevelManager.GetCurGameLevel().level);
        var guideSeen = guideSeenFlag == 1;
        if ((level != 3 && level != 4) || guideSeen) {
            gameLogic.OnMenuCommand(GameConstants.KMenuRun, false);
            ResetData();
            return;
        }
        ShowGuide(level);
    }

    /// <summary>
    /// Clears the choices after a run starts, and as the items are set up again, so the dialog
    /// opens fresh.
    /// </summary>
    private void ResetData() {
        costCoins = 0;
        videoIndex = -1;
        hasWatchedVideo = false;
        state = QUEST;
        for (int i = 0; i < proPurchaseState.Length; i++)
        {
            proPurchaseState[i] = 0;
            // SetFree with false puts each price label and coin icon back.
            SetFree(i, false);
        }
    }
    void ShowGuide(int currentLevel) {

        // The guide prefab is created once and kept as a child; later calls reactivate it and
        // update its level.
        if (guide == null)
        {
            var guidePrefab = ResourceManager.LoadPrefab("UIRes/ChickenRun/Dialog/QuestDialog/Guide");
            guide = Instantiate(guidePrefab, gameObject.transform);
            guide.name = GUIDE_ID;
            LevelGuide levelGuide = guide.transform.GetComponent<LevelGuide>();
            levelGuide.level = currentLevel;
            guide.transform.localPosition = new Vector3(0, 0, 0);
            SceneUtil.ResetTransformOnAttachToCanvas(guide);
            SceneUtil.AttachNguiButton(guide, OnClick, true);

        }
        else {
            guide.SetActive(true);
            guide.transform.GetComponent<LevelGuide>().level = currentLevel;
        }
        SceneUtil.AttachNguiButtonsInViewTree(guide.transform, OnClick);
        state = GUIDE;
        // The quest body is hidden while the guide shows; InitPros swaps it back when the dialog
        // reopens.
        questDialog.SetActive(false);
    }

    void PurchasePro(int cost)
    {
        PurchaseManager.GetInstance().ConsumeCoins(cost);
    }

    void PurchaseProSuccess()
    {
        // Grants every item in state 1 or 2, whether paid or free, then goes on to the guide or
        // the run.
        for (int i = 0; i < proPurchaseState.Length; i++)
        {
            if (proPurchaseState[i] == 1 || proPurchaseState[i] == 2)
            {
                SetGamePlayingData(i);
            }
        }
        CheckIfCanShowGuide();
    }

    void SetGamePlayingData(int index)
    {
        switch (index)
        {
            case DOUBLE_JUMP_ID:                
                gameLogic.SetAbilityDoubleJump(true);
                // Only non-video openings are reported; after a video, even the items paid for
                // with coins are not reported.
                if (!hasWatchedVideo)
                {
                    AppUtils.Upload101WithTab("chicken_item_buy", ",", 1);
                }
                break;
            case ROCKET_ID:
                gameLogic.AddRocket(1);
                if (!hasWatchedVideo)
                {
                    AppUtils.Upload101WithTab("chicken_item_buy", ",", 2);
                }
                break;
            case LIFE_ID:
                gameLogic.AddLife(1);
                if (!hasWatchedVideo)
                {
                    AppUtils.Upload101WithTab("chicken_item_buy", ",", 3);
                }
                break;
        }
    }

    void ChangePropUi(int index, bool isFree)
    {

        // Items in state 2 cannot be untoggled, and indexes beyond the built check marks are
        // ignored.
        if (index >= checks.Count || proPurchaseState[index] == 2) return;
        // active is the new check state, the opposite of the current one.
        bool active = !checks[index].activeSelf;

        if (isFree)
        {
            // A free item adds nothing to costCoins.
            proPurchaseState[index] = 2;
            SetFree(index, isFree);
        }
        else if (active)
        {
            proPurchaseState[index] = 1;
            costCoins += proConsumeCoinsPrices[index];
        }
        else
        {
            proPurchaseState[index] = 0;
            costCoins -= proConsumeCoinsPrices[index];
        }

        // Until a video is watched, an item's video button shows only while that item is unticked.
        if (!hasWatchedVideo && isVideoReady) {
            SetVideoIcon(index, !active);
        }
        checks[index].SetActive(active);
        // The icon sprite is the lowercased item name plus _focus or _unfocus, for example
        // rocket_focus when Rocket is ticked.
        string url = ResourceDef.CHICKEN_RUN_QUEST_DIALOG_DIR + proIcon[index].name.ToLower() + (active ? "_focus" : "_unfocus");
        SceneUtil.SetImage(proIcon[index], ResourceManager.LoadSprite(url));
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
        // Each show refreshes the items, which clears the selection and cost.
        InitPros(active);
    }

    /// <summary>
    /// When the guide already exists, reopening first swaps back to the quest body.
    /// </summary>
    private void InitPros(bool active) {

        if (active && guide != null) {
            guide.SetActive(!active);
            questDialog.SetActive(active);
        }

        var url = string.Empty;

        // Level index 2 or below uses the locked prefab; SetProItem then sets no icon or price,
        // and SetFree returns early.
        bool lockPros = LevelConfigManager.sPlayingLevelIndex <= 2;
        
        if (lockPros)
        {
            isLockPro = true;
            url = "UIRes/ChickenRun/Dialog/QuestDialog/prop_lock";
        }
        else {
            url = "UIRes/ChickenRun/Dialog/QuestDialog/prop";
        }

        Transform propsTransform = gameProps.transform;
        GameObject propItem;

        int childCount = gameProps.transform.GetChildCount();
        // Items are instantiated only when GameProps is empty; later openings rerun SetProItem on
        // the existing children.
        if (childCount == 0)
        {
            for (int i = 0; i < proNames.Length; i++)
            {
                propItem = Instantiate(ResourceManager.LoadPrefab(url), propsTransform);
                SetProItem(propItem, lockPros, i);
                SceneUtil.ResetTransformOnAttachToCanvas(propItem);
                propItem.transform.localPosition = new Vector3(0, 0, 0);
                proItems.Add(propItem);
            }
            SceneUtil.AttachNguiButtonsInViewTree(propsTransform, OnClick);
        }
        else {
            for (int i = 0; i < childCount; i++)
            {
                propItem = gameProps.transform.GetChild(i).gameObject;
                SetProItem(propItem, lockPros, i);
            }
        }
        // The checks were just cleared, so the choices and their cost start over with them.
        ResetData();

        // Double jump is granted free when the movement config already has it; otherwise it is
        // ticked by default, so costCoins starts at 200.
        if (ChickenMovementConfig.sDoubleJump == 1f)
        {
            ChangePropUi(DOUBLE_JUMP_ID, true);
        }
        else {
            ChangePropUi(DOUBLE_JUMP_ID, false);
        }
    }

    void SetProItem(GameObject proItem, bool lockPros, int index)
    {

        // Video readiness is sampled at item setup; ChangePropUi later uses it to decide whether
        // video buttons may show.
        isVideoReady = RewardVideo.GetInstance().isAndroidVideoReady;
        // 设置名字
        string name = proNames[index].Replace("\n", string.Empty);
        proItem.name = name;

        // 设置图标
        if (!lockPros)
        {
            string url = ResourceDef.CHICKEN_RUN_QUEST_DIALOG_DIR + name.ToLower() + "_unfocus";
            SceneUtil.SetImage(proItem, ResourceManager.LoadSprite(url));
            proIcon.Add(proItem);
        }

        // 设置标题
        var title = proItem.transform.Find("title");
        TypogenicText2D propName = title.GetComponent<TypogenicText2D>();
        propName.Text = proNames[index];

        // 设置videoIcon icon
        Transform videoIconTransform = proItem.transform.Find(VIDEO_NAME);
        if (videoIconTransform != null)
        {
            GameObject video = videoIconTransform.gameObject;
            video.name = name + VIDEO_NAME;
            if (!isVideoReady)
            {
                video.SetActive(false);
            }
            else {
                video.SetActive(true);
            }
            videoIcons.Add(video);
        }

        // 设置选中勾
        Transform propCheck = proItem.transform.Find(CHECK_BOX_NAME);
        if (propCheck != null)
        {
            // The check mark is the first child of CheckBox and starts hidden; ChangePropUi
            // toggles its active state.
            var checkBg = propCheck.transform.GetChild(0);
            checkBg.gameObject.SetActive(false);
            checks.Add(checkBg.gameObject);
        }

        // 设置 cost
        Transform tip = proItem.transform.Find(TIP_NAME);
        if (tip != null && !lockPros)
        {
            // The second child of Tips is the price label; SetFree treats the first child as the
            // coin icon.
            Transform label = tip.transform.GetChild(1);
            var text = label.GetComponent<TypogenicText2D>();
            text.Text = proConsumeCoinsPrices[index] + string.Empty;
        }
    }

    void ShowRewardVideo(int index)
    {
        videoIndex = index;
        var code = 0;
        // Each item passes its own code to RewardVideo; any other index leaves 0.
        switch (index)
        {
            case DOUBLE_JUMP_ID:
                code = 5;
                break;
            case ROCKET_ID:
                code = 6;
                break;
            case LIFE_ID:
                code = 7;
                break;
        }
        RewardVideo.GetInstance().Show(code, HandleButProAdResult);
    }

    public void HandleButProAdResult(VideoResult result)
    {
        // Only success makes the item free; a failed video leaves the selection unchanged.
        switch (result)
        {
            case VideoResult.Failed:
                break;
            case VideoResult.Success:
                OnAdFinish();
                break;

        }
    }

    private void OnAdFinish()
    {
        // Hides all video buttons so that only one video counts per opening, then makes the item
        // named in videoIndex free.
        SetVideoIcon(-1, false);
        hasWatchedVideo = true;
        ChangePropUi(videoIndex, true);
    }

    private void SetFree(int index, bool isFree)
    {
        Transform cost = proItems[index].transform.Find(TIP_NAME);
        if (isLockPro) return;
        GameObject rising = cost.GetChild(0).gameObject;
        rising.SetActive(!isFree);
        GameObject label = cost.GetChild(1).gameObject;
        // A free item shows "Free" with no coin icon; otherwise its price is shown again.
        SceneUtil.SetTitle(label, isFree ? "Free" : proConsumeCoinsPrices[index] + string.Empty);
    }

    private void SetCondition() {
        var levelInfo = gameLevelManager.GetCurGameLevel();
        var timeStr = TimeUtil.GetFormatTimeStr(levelInfo.targetTime, 2);
        // The three-star condition reads "COMPLETE IN", then the level's formatted target time on
        // a new line; it is set once, from Start.
        timeStr = "COMPLETE IN \n" + timeStr;
        SceneUtil.SetTitle(thirdCondition, timeStr);
    }

    /// <summary>
    /// Display titles keep the line break for layout; SetProItem strips it to form the GameObject
    /// names that OnClick matches.
    /// </summary>
    private static string[] proNames = { "Double\nJump", "Rocket", "Life" };

    private static int[] proConsumeCoinsPrices = { 200, 100, 100 };
}
