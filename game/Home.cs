/*
 * Controls the home scene. Start sets up a 3D touch picker, replaces the existing chicken with one
 * built from game data, chooses a first-run guide, hides the splash screen after a short delay and
 * asks the host to check for updates. Update passes 3D touches and UI buttons both into OnClick,
 * which dispatches by the clicked object's name. The first scene change of the process plays a
 * chicken exit animation. The new scene loads only when OnHomeChickenExitAnimationEnd is called
 * from that animation. HandleMessage handles balance overrides sent from the host and the update
 * check result.
 */
using System;
using UnityEngine;
using SimpleJSON;

public class Home : SceneMain
{
    private const string EXIT_DIALOG = "EXIT GAME";
    /// <summary>
    /// Exactly three clicks on the exit dialog's title dismiss the dialog and ask the host to show
    /// the golden finger panel.
    /// </summary>
    private const int CLICK_COUNT_TO_SHOW_GOLDEN_FINGER = 3;
    
    const int GUIDE_TYPE_NONE = 0;
    const int GUIDE_TYPE_START = 1;
    const int GUIDE_TYPE_CLOTHES = 2;
    const string GUIDE_NAME_START = "startGuide";
    const string GUIDE_NAME_CLOTHES = "clothesGuide";
    
    public GameObject settingDialogPrefab;
    public StatusBar m_StatusBar;
    
    /// <summary>
    /// These are static, so they keep their value across reloads of the scene during the process.
    /// The entry animation plays only on the first visit, and the exit animation only on the first
    /// departure.
    /// </summary>
    private static bool sFirstEnter = true;
    private static bool sFirstExit = true;
    
    public GameObject m_RoleDot;

    private GameData gameData;
    
    public GameObject m_UpdateDialogPrefab;
    
    private int mExitDialogTitleClickCount;
    
    private Camera camera3D;
    private Toucher toucher3D;
    private GameObject chickenRoot;
    private GameObject currentChicken;
    
    private GameObject clothesItem;

    private GuideController mGuideController;
    private Animator mChickenAnimator;
    private string mNextScene;
    private int mGuideType;
    
    /// <summary>
    /// `new` hides the base class's static method of the same name.
    /// </summary>
    new public static void PreloadResources()
    {
        ResourceManager.LoadResource("UIRes/Home/home_background", true);
        ResourceManager.LoadSprite("UIRes/Home/leaf_top");
    }

	public override void Awake()
	{
        base.Awake();
        clothesItem = GameObject.Find("Canvas/Menu/Clothes");
    }
    
	public override void Start()
	{
        base.Start();

		// Get 3D -stuff
		camera3D = GameObject.Find("/Camera3D").GetComponent<Camera>();
		toucher3D = new Toucher(camera3D);

        chickenRoot = GameObject.Find("/ChickenRoot");
        currentChicken = GameObject.FindGameObjectWithTag("Chicken");
        
        mDialogManager = GetComponent<DialogManagerNew>();
        
        mChickenAnimator = chickenRoot.GetComponent<Animator>();
        
        TimeUtil.RequestServerTime();

        // The chicken found by tag is detached first. That takes it out from under its parent
        // while its destruction, which waits until the end of the frame, is still pending.
        if (currentChicken != null)
        {
            currentChicken.transform.parent = null;
            DestroyObject(currentChicken);                 
        }
        
        gameData = GameData.GetInstance();
        currentChicken = ResourceManager.LoadChicken(null, chickenRoot.transform, gameData);
        
        this.mGuideController = GetComponent<GuideController>();
        mGuideType = confirmGuideType();

        if (mGuideType == GUIDE_TYPE_START) {
            mGuideController.ShowGuide(GUIDE_NAME_START, OnClick);
        } else if (mGuideType == GUIDE_TYPE_CLOTHES) {
            mGuideController.ShowGuide(GUIDE_NAME_CLOTHES, OnClick);
            // Setting the role flag to 0 here makes the check at the end of Start turn on the role
            // red dot.
            gameData.SetInt(GameDataDef.KEY_HAVE_GUIDED_ROLE, 0); 
        }
            
        // The splash screen is readied now and hidden 0.25 s later by HideSplashImage, which also
        // starts the first-entry animation.
        float splashHideDelay = 0.25f;
        AppUtils.ReadyToHideSplashScreen(splashHideDelay);
        Invoke("HideSplashImage", splashHideDelay);
        
        // On later visits the entry animation is stopped and the entry effect removed, so the
        // chicken appears already in place.
        if (!sFirstEnter) {
            mChickenAnimator.Stop();
            Destroy(GameObject.Find("EnterEffect"));
        }

        CheckIfHaveNewClothes();
        
        if (gameData.GetInt(GameDataDef.KEY_HAVE_GUIDED_ROLE, 1) == 0) 
        {
            m_RoleDot.SetActive(true);
        }
        
        // The second argument 0 marks an automatic check. SettingDialog sends 1 for a check the
        // user asks for.
        AppUtils.SendHostMessage((int)HostMessageCode.CHECK_UPDATE, 0, 0);
    }

    private void HideSplashImage()
    {
        AppUtils.HideSplashScreen();
        
        if (sFirstEnter) {
            sFirstEnter = false;
            mChickenAnimator.Play(Animator.StringToHash("chicken_in1"));
            Utils.PlaySfx("chicken_in");
        }
    }

	public override void Update()
	{
        base.Update();

        // While a dialog is showing, a picked 3D object is cancelled instead of clicked.
        var currentSelected = toucher3D.PickupObject();
        if (currentSelected != null)
        {
            if (!mDialogManager.isShowing)
            {
                Utils.PlaySfx("click");
                OnClick(currentSelected);
            }
            else
            {
                toucher3D.Cancel();
            }
        }
    }

    protected override void OnBackKeyPressed()
    {
        ShowExitDialog();
    }
    
    /// <summary>
    /// A non-null mNextScene means an exit animation is already playing, so further scene requests
    /// are dropped until it ends. After the first departure, scenes load at once.
    /// </summary>
    private void GotoScene(string scene)
    {
        if (mNextScene != null) {
            return;
        }
        
        if (!sFirstExit) {
            mNextScene = null;
            
            SceneUtil.GotoScene(scene);
            return;
        }
        
        sFirstExit = false;
        
        mNextScene = scene;
        mChickenAnimator.Play(Animator.StringToHash("chicken_out1"));
        Utils.PlaySfx("chicken_out");
    }
    
    /// <summary>
    /// Called through OnHomeChickenExitAnimationEndListener when the chicken exit animation ends.
    /// It loads the scene that GotoScene stored.
    /// </summary>
    public void OnHomeChickenExitAnimationEnd()
    {
        if (mNextScene != null) {
            SceneUtil.GotoScene(mNextScene);
            mNextScene = null;
        }
    }
    
    public override void OnClick(GameObject go) 
    {
        switch(go.name) 
        {
            case GUIDE_NAME_START:
            case "Start":
                // During the start guide, a player who hasn't finished it plays the intro video
                // and starts level 0 with 9 lives in "Chicken Run". Everyone else goes to the
                // level map.
                if (mGuideType == GUIDE_TYPE_START) {
                    if (gameData.GetInt(GameDataDef.KEY_HAVE_GUIDED_START, 0) == 0) {
                        AppUtils.PlayVideo(GameConstants.FILE_GUIDE_VIDEO_START);
                        LevelConfigManager.sPlayingLevelIndex = 0;
                        gameData.SetInt (GameDataDef.KEY_LIFE, 9);
                        GotoScene ("Chicken Run");
                    } else {
                        GotoScene ("LevelMap");
                    }
                
                } else {
                    GotoScene ("LevelMap");
                }
                break;
            case "Shop":
                AppUtils.Upload101WithTab("chicken2_shop_enter", string.Empty, 1);
                GotoScene ("Shop");
                break;
            case GUIDE_NAME_CLOTHES:
                gameData.SetInt(GameDataDef.KEY_HAVE_GUIDED_CLOTHES, 1);
                GotoScene("Clothes");
                break;
            case "Clothes":
                GotoScene("Clothes");
                break;
            case "ChickenCollider":
                // The chicken can't be clicked while any guide is active.
                if (mGuideType != GUIDE_TYPE_NONE) {
                    return;
                }
                    
                GotoScene ("Role");
                break;
            case "Ranking":
                GotoScene ("Ranking");
                break;
            case "Setting":
                mDialogManager.Show(settingDialogPrefab);
                break;
            // These names start with EXIT_DIALOG. The title object gets its name in
            // ShowExitDialog.
            case "EXIT GAME_NegativeButton":
                mDialogManager.Dismiss();
                break;
            case "EXIT GAME_PositiveButton":
                mDialogManager.Dismiss();
                // Sends the chest reward state to the host before asking the host to quit.
                ChestManager.UpdateRewardStateToHost();
                AppUtils.SendHostMessage((int)HostMessageCode.QUIT_GAME, 0, 0);
                break;
            case "EXIT GAME_title":
                mExitDialogTitleClickCount++;
                // The equality test means clicks past the third do nothing until ShowExitDialog
                // resets the count.
                if (mExitDialogTitleClickCount == CLICK_COUNT_TO_SHOW_GOLDEN_FINGER)
                {
                    mDialogManager.Dismiss();
                    AppUtils.SendHostMessage((int)HostMessageCode.SHOW_GOLDEN_FINGER, 0, 0);
                }
                break;
            default:
                m_StatusBar.OnClick(go);
                break;
        }
    }

    public override void HandleMessage(string msgString) 
    {
        base.HandleMessage(msgString);

        Message msg = Message.Obtain(msgString);
        switch(msg.what) 
        {
            case (int)GoldenFingerCode.SET_BALANCE:
                // Negative values are clamped to 0 before they are applied.
                int value = Mathf.Max(0, msg.arg1);
                switch(msg.extra) {
                    case "set_coin":
                        m_StatusBar.coin = value;
                        break;
                    case "set_gem":
                        m_StatusBar.gem = value;
                        break;
                    case "set_life":
                        m_StatusBar.life = value;
                        break;
                    case "set_level":
                        // The level value is passed on minus one.
                        GameLevelManagerNew.GoldenFingerSetLevel(value - 1);
                        break;
                    default:
                        // For example, the extra "delete_key_abc" deletes the game data key "abc".
                        if(msg.extra.StartsWith("delete_key_"))
                        {
                            gameData.DeleteKey(msg.extra.Substring("delete_key_".Length));
                        }
                        break;
                }
                break;
            case (int)CocosMessageCode.NOTIFY_CHECK_UPDATE_RESULT:
                OnCheckUpdate(msg.arg1, msg.arg2, msg.extra);
                break;
        }
    }

    private void ShowExitDialog()
    {
        GameObject dialog = mDialogManager.Show(EXIT_DIALOG, "Do you want to exit\nthe game?", null, null, this.OnClick, this.OnClick);
        // Show can return null, in which case there is no title to hook.
        if (dialog == null)
        {
            return;
        }
        
        // Unless golden finger is enabled, the title stays a plain label with no click handler.
        if (!AppUtils.IsGoldenFingerEnabled())
        {
            return;
        }
        
        GameObject title = dialog.GetComponent<GeneralDialog>().m_Title.gameObject;
        title.name = "EXIT GAME_title";
        mExitDialogTitleClickCount = 0;
        SceneUtil.AttachNguiButton(title, this.OnClick);
    }

    /// <summary>
    /// Missing keys default to "not done" for start and open-now, and to "done" for clothes. So the
    /// clothes guide appears only when its flag is explicitly 0, and only after both the start and
    /// open-now guides are done.
    /// </summary>
    private int confirmGuideType() {
        int hasGuidedStart = gameData.GetInt(GameDataDef.KEY_HAVE_GUIDED_START, 0);
        int hasGuidedClothes = gameData.GetInt(GameDataDef.KEY_HAVE_GUIDED_CLOTHES, 1);
        
        int hasGuideChestOpenNow = gameData.GetInt(GameDataDef.KEY_HAVE_GUIDED_CHESTS_OPEN_NOW, 0);

        int guideType = GUIDE_TYPE_NONE;
        if (hasGuidedStart == 0 || hasGuideChestOpenNow == 0) {
            guideType = GUIDE_TYPE_START;
        }
        else if (hasGuidedClothes == 0) {
            guideType = GUIDE_TYPE_CLOTHES;
        }
        return guideType;
    }

    private void CheckIfHaveNewClothes() { 
        JSONArray suitSetData = gameData.GetArray(GameDataDef.KEY_SUIT_SET_RED_DOT);
        // Any pending entry in the new-suit list puts a red dot on the Clothes button.
        if (suitSetData.Count != 0) {  
            // show red dot            
            RedDotManager.SetLittleRedDot(clothesItem.transform,
            -18, -15,
            1f, 1f, 1f, 1f, 1f, 1f);            
        }
    }

    /// <summary>
    /// Compares the remote version_number with the app's current version code. When nothing is
    /// newer, only a check with force set shows "NO UPDATE". Otherwise the update dialog shows at
    /// most once per calendar day, or on every forced check.
    /// </summary>
    private void OnCheckUpdate(int force, int currentVersionCode, string config) {
        if (config == null) {
            return;
        }

        JSONNode json = JSONNode.Parse(config);
        int versionCode = json["version_number"].AsInt;
        
        if(versionCode <= currentVersionCode)
        {
            if(force != 0) {
                string versionName = json["version_name"];
            
                string content = "This is the latest version\n" + versionName + " (" + versionCode + ")\n";
                string caption = "NO UPDATE";
                mDialogManager.Dismiss();
                mDialogManager.Show(caption, content, null, "OK");
            }
            return;
        }
        
        GameData gameData = GameData.GetInstance();
        string SP_KEY_UPDATE_TIP_TIME = GameDataDef.KEY_UPDATE_TIP_TIME;
        var lastTipTimeStamp = gameData.GetLong(SP_KEY_UPDATE_TIP_TIME);
        // The stored value comes from DateTime.ToBinary, and only its date part is compared. For
        // example, a tip shown at 10:00 blocks a non-forced tip at 18:00 the same day, but not one
        // the next morning.
        var lastTipTime = DateTime.FromBinary(lastTipTimeStamp).Date;
        var now = DateTime.Now;
        var nowMidnight = now.Date;
        
        if (lastTipTimeStamp == 0 || lastTipTime != nowMidnight || force != 0)
        {
            gameData.SetLong(SP_KEY_UPDATE_TIP_TIME, now.ToBinary());
            mDialogManager.Dismiss();
            GameObject go = mDialogManager.Show(m_UpdateDialogPrefab);
            UpdateDialog dialog = go.GetComponent<UpdateDialog>();
            dialog.SetText(json["detail"]);
            dialog.SetUrl(json["url"]);
        }
    }
}
