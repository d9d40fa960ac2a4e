/*
 * Runs one level session of the chicken runner. Awake finds the scene's UI, background and dialogs
 * by hierarchy path, and Start loads the chosen chicken and resets everything. From then on the
 * game moves between states through SetStatus, which menu commands, deaths, completion and renews
 * all call. Each frame, Update advances the match clock while a run is active and counts down the
 * save-me offer. The character controller reports its position through OnCharacterStatusUpdate,
 * which turns distance past matchStartPoint into score and triggers completion or survival
 * checkpoints. Follow-ups that SetStatus and AdvanceLevel schedule on the Timer component come
 * back through OnTimer.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class GameLogic : MonoBehaviour {
    /// <summary>
    /// Lives a quest starts with; ResetQuest restores it, and StartMatch may add one for a purchase
    /// and one for VIP on top of it.
    /// </summary>
    private static int INIT_LIFE = 1;
    /// <summary>
    /// Seconds the save-me offer stays open; Update also divides the remaining time by this value
    /// to get the dialog's progress fraction.
    /// </summary>
    private static float GAME_OVER_COUNTING_DOWN_TIME = 5.0f;
    /// <summary>
    /// SetStatus uses this spawn point when entering MainMenu with param 1; characterRenewPoint is
    /// used for renews and for any other nonzero param.
    /// </summary>
    public Vector2 characterHomePoint = new Vector2(3.0f, 1.0f);
    public Vector2 characterRenewPoint = new Vector2(54.0f, 17.0f);
    public Vector2 platformStartPoint = new Vector2(79.0f, 16.0f);
    /// <summary>
    /// Score origin: score is the character's rounded x distance past this x, and the mountain
    /// parallax uses the same offset.
    /// </summary>
    public Vector2 matchStartPoint = new Vector2(60f, 16.0f);
    public GameLevelManager gameLevelManager;
    public GameSettingManager gameSettingManager;
    /*Game modules*/
    public LevelAttributes levelAttributes;
    public GameObject character;
    public PlatformGenerator platformGenerator;
    public PlatformItemGenerator platformItemGenerator;
    GameData gameData;
    /// <summary>
    /// OnCharacterStatusUpdate relies on the enum order, treating every value from Start upward
    /// except Complete as an active run.
    /// </summary>
    [NonSerialized]
    public Status status;
    int lifeLeft = INIT_LIFE;
    /// <summary>
    /// Save-me offers left in this match; StartMatch sets it to one and each accepted save uses it
    /// up, so a second game over goes straight to renew.
    /// </summary>
    int saveLeft = 1;
    [NonSerialized]
    public bool legacyTouchEnabled = true;
    MatchInfo matchInfo;
    private MatchInfoNew matchInfoNew;
    ScreenEffect screenEffect;
    int nextScene = -1;
    /// <summary>
    /// Set by every death outside level 0; LevelComplete withholds the no-death star while it is
    /// true.
    /// </summary>
    bool mDieOnce;
    int coin;
    float timeElapsed;
    int score;
    int giftCollected;
	public GameObject[] gameItemPrefabs;
	bool generateGiftItem;
    public GameObject fxMatchEndChickenHenPrefab;
    private GameObject fxMatchEndChickenHen;
	/*Dialogs*/
    PopupPause popupPause;
    private GamePauseDialog gamePauseDialog;
    private DialogManager dialogManager;
    private CompleteDialog completeDialog;
    private GameOverDialog m_gameOverDialogNew;
  
    private ChickenRun chickenRun;
    /*End Dialogs*/
  
    PopupComplete popupComplete;
    PlatformerController platformer;
    BackgroundManager background;
    Timer timer;
    AudioController bgMusic;
    private Image gameOverProgress;
    private Image gameOverTime;
    /// <summary>
    /// Remaining seconds of the save-me offer; it is positive only while the game-over dialog is
    /// counting down.
    /// </summary>
    private float gameOverCountingDownTime = 0;
    public UIAnimationManager uiAnimationManager;
    public Sprite[] digitSprite;
    /// <summary>
    /// Set by RenewMatch so the renew that follows a game over schedules a fullscreen ad; a restart
    /// chosen from the menu without a game over leaves it false.
    /// </summary>
    private bool showAdOnRenew = false;
    private bool purchaseAbilityDoubleJump;
    private GameObject rocket;
    
    void Awake() {
        gameData = GameData.GetInstance();
        matchInfo = GameObject.Find("/Screen Item/Match Info").GetComponent<MatchInfo>();
        matchInfo.Hide();
        matchInfoNew = GameObject.Find("Screen Item Canvas/Match Info New").GetComponent<MatchInfoNew>();
        matchInfoNew.Hide();
        screenEffect = GameObject.Find("/Screen Item/Screen Effect").GetComponent<ScreenEffect>();
        dialogManager = GameObject.Find("/Main").GetComponent<DialogManager>();
        gamePauseDialog = dialogManager.GetDialog("Game Pause Dialog").transform.GetComponent<GamePauseDialog>();
        completeDialog = dialogManager.GetDialog("Complete Dialog").transform.GetComponent<CompleteDialog>();
        chickenRun = GameObject.Find("/Main").transform.GetComponent<ChickenRun>();
        gamePauseDialog.Hide();
        completeDialog.Hide();
        platformer = character.GetComponent<PlatformerController>();
        background = GameObject.Find("/Main Camera/Background Manager").GetComponent<BackgroundManager>();
        timer = GetComponent<Timer>();
        bgMusic = GetComponent<AudioController>();
    }

    // Use this for initialization
    void Start() {
        SceneUtil.RemoveEditorOnlyObjects();
        // Must run before SetStatus, because the MainMenu reset respawns the character and hides
        // the rocket that this call creates.
        LoadChickenAndNotifyController();
        // Param 1 does a full reset with the character at characterHomePoint.
        SetStatus(Status.MainMenu, 1);
		background.SetTheme(gameLevelManager.GetCurGameLevel().level);
		GameLevelInfo glInfo = gameLevelManager.GetCurGameLevel();
		string[] music = {
			"Music Sfx/game bg easy",
			"Music Sfx/game bg normal",
			"Music Sfx/game bg hard",
		};
		// Music cycles through three tracks by level; for example, level 4 gives 4 % 3 = 1, the
		// normal track.
		BackgroundMusic.sInstance.PlayMusic(music[glInfo.level % 3]);
        nextScene = -1;
        screenEffect.FlashOff("black", 0.5f);
    }

    void Update() {
        // Escape pauses a running match, resumes a paused one, and from any other state leaves for
        // the level map.
        if (Input.GetKeyUp(KeyCode.Escape)) {
            switch (status) {
            case Status.Start:
                OnMenuCommand(GameConstants.KMenuPause, false);
                break;
            case Status.Pause:
                gamePauseDialog.Hide();
                OnMenuCommand(GameConstants.KMenuResume, false);
                break;
            default:
                OnMenuCommand(GameConstants.KMenuLevelMenu, false);
                break;
            }
        }
        else {
            if (status == Status.Start) {
                // The match clock runs only in Start, so paused, completed and menu time never
                // counts toward the star time.
                UpdateTime(timeElapsed + Time.deltaTime);
            }
            if (gameOverCountingDownTime > 0) {
                // The seconds shown are rounded up before this frame's decrement, so 4.2 left
                // shows 5, while the progress fraction uses the value after it, e.g. 4.18 / 5.
                int time = (int)Mathf.Max(Mathf.Ceil(gameOverCountingDownTime), 0);
                gameOverCountingDownTime -= Time.deltaTime;
                if (m_gameOverDialogNew != null) {
                    m_gameOverDialogNew.SetTime(time, Mathf.Max(0, gameOverCountingDownTime / GAME_OVER_COUNTING_DOWN_TIME));
                }
                // Letting the countdown run out has the same effect as declining the save.
                if (gameOverCountingDownTime <= 0) {
                    GameOverDialogClose();
                }
            }
        }
    }

    public void Reset() {
        SetStatus(Status.MainMenu, 1);
    }
    
    /// <summary>
    /// Clears per-quest extras: the purchased double jump, extra lives, and any rocket count set
    /// through AddRocket.
    /// </summary>
    public void ResetQuest() {
        purchaseAbilityDoubleJump = false;
        lifeLeft = INIT_LIFE;
        //clear addRocket
        gameLevelManager.GetCurGameLevel().addRocket = 0;
    }

    public void OnDeath() {
        // Level 0 deaths cost no life and do not set mDieOnce, so the character simply restarts in
        // place.
        if (gameLevelManager.GetCurGameLevel().level == 0) {
            restartFromDeath();
            return;
        }
        lifeLeft--;
        UpdateRemainLife(lifeLeft);
        mDieOnce = true;
        // Out of lives: the game offers one save-me video if a save is left and a rewarded video
        // is ready, and otherwise goes straight to renew.
        if (lifeLeft<= 0) {
            bool isVideoReady = RewardVideo.GetInstance().isAndroidVideoReady;
            if (saveLeft > 0 && isVideoReady) {
                GameObject dialog = chickenRun.ShowDialog(ChickenRun.GAME_OVER_DIALOG_INDEX);
                m_gameOverDialogNew = dialog.GetComponent<GameOverDialog>();
                gameOverCountingDownTime = GAME_OVER_COUNTING_DOWN_TIME;
                legacyTouchEnabled = false;
            }
            else {
                RenewMatch();
            }
        }
        else {
            restartFromDeath();
        }
    }

    /// <summary>
    /// Puts the character into its SaveLife state where it died, refreshes the match boundary from
    /// that position and starts the ready countdown.
    /// </summary>
    private void restartFromDeath() {
        PlatformerController chicken = character.GetComponent<PlatformerController>();
        chicken.SetStatus(CharacterStatus.SaveLife);
        levelAttributes.UpdateInMatchBoundary(character.transform.position, true);
        matchInfo.ReadyCountDown();
    }

    /// <summary>
    /// Ends a failed run. It closes any open save-me dialog, then renews level 0 directly and shows
    /// the fail dialog for any other level.
    /// </summary>
    private void RenewMatch() {
        showAdOnRenew = true;
        if (m_gameOverDialogNew != null) {
            m_gameOverDialogNew.Dismiss();
            m_gameOverDialogNew = null;
        }
        if (gameLevelManager.GetCurGameLevel().level == 0) {
            SetStatus(Status.Renew, 0);
        }
        else {
            chickenRun.ShowDialog(ChickenRun.FAIL_DIALOG_INDEX);
        }
    }

    public void OnCharacterStatusUpdate(GameObject character) {
        GameLevelInfo gameLevel = gameLevelManager.GetCurGameLevel();
        Vector3 pos = character.transform.position;
        // Nothing happens outside an active run or after completion, so a finished level stops
        // scoring.
        if (status >= Status.Start && status != Status.Complete) {
            background.AnimateMountain(Mathf.Max(0, pos.x - matchStartPoint.x));
            // Only positions above the lowest platform count; below it the character is falling
            // off.
            if (pos.y >= platformGenerator.GetLowestPosY()) {
                levelAttributes.UpdateInMatchBoundary(pos, false);
                // UpdateScore only raises the score, so moving backwards never lowers it; for
                // example, x = 160.4 with matchStartPoint.x = 60 gives 100.
                UpdateScore((int)Mathf.Round(pos.x - matchStartPoint.x), false);
                // Past the final safe position of a target-score level, the character is locked
                // into auto-run without jumping; the status check keeps the status from being set
                // again every frame.
                if (gameLevel.targetScore > 0
                    && pos.x >= platformGenerator.GetFinalSafePos()
                    && platformer.GetStatus() != CharacterStatus.AutoRunNoJump) {
                    platformer.SetStatus(CharacterStatus.AutoRunNoJump);
                }
                if (gameLevel.targetScore > 0 && score >= gameLevel.targetScore) {
                    SetStatus(Status.Complete, 0);
                }
                // Survival has no target; each checkpoint reached moves the next one further on
                // through AdvanceLevel.
                if (gameLevel.difficulty == GameDifficulty.Survival
                    && score >= gameLevel.checkPoint) {
                    AdvanceLevel();
                }
            }
            else {
                // The mask test matches any status that contains all AutoRun bits and switches
                // that running character to its cliff-fall state.
                if ((platformer.GetStatus() & CharacterStatus.AutoRun) == CharacterStatus.AutoRun) {
                    platformer.SetStatus(CharacterStatus.FallCliff);
                }
            }
        }
    }

    /// <summary>
    /// Handles menu and dialog commands and returns true when the command was acted on; if showAd
    /// is set, it then asks the host to show an ad.
    /// </summary>
    public bool OnMenuCommand(int id, bool showAd = false) {
        bool ret = false;
        if (id == GameConstants.KMenuRun) {
            StartMatch();
            ret = true;
        }
        else if (id == GameConstants.KMenuResume) {
            SetStatus(Status.Start, 0);
            ret = true;
        }
        else if (id == GameConstants.KMenuPause) {
            SetStatus(Status.Pause, 0);
            ret = true;
        }
        else if (id == GameConstants.KMenuRestart) {
            SetStatus(Status.Renew, 0);
            ret = true;
        }
        else if (id == GameConstants.KMenuRestartOnComplete) {
            SetStatus(Status.Renew, 0);
            // ClearBestMatch runs after the renew has already refreshed the match info, so the
            // info is refreshed again to show the cleared value.
            gameLevelManager.ClearBestMatch();
            UpdateMatchInfo();
            ret = true;
        }
        else if (id == GameConstants.KMenuLevelMenu || id == GameConstants.KMenuRole) {
            SetStatus(Status.MainMenu, 0);
            gameLevelManager.SaveGameLevel();
            //complete video
            int completedLevel = gameData.GetInt(GameDataDef.KEY_LEVEL_COMPLETE, -1);
            if (completedLevel == 1) {
                if (gameData.GetInt(GameDataDef.KEY_HAVE_SHOW_VIDEO_SPEED_UP, 0) == 0) {
                    AppUtils.PlayVideo(GameConstants.FILE_GUIDE_VIDEO_SPEEDUP);
                    gameData.SetInt(GameDataDef.KEY_HAVE_SHOW_VIDEO_SPEED_UP, 1);
                }
            }
            else if (completedLevel == 2) {
                if (gameData.GetInt(GameDataDef.KEY_HAVE_SHOW_VIDEO_DOUBLE_JUMP, 0) == 0) {
                    AppUtils.PlayVideo(GameConstants.FILE_GUIDE_VIDEO_DOUBLE_JUMP);
                    gameData.SetInt(GameDataDef.KEY_HAVE_SHOW_VIDEO_DOUBLE_JUMP, 1);
                }
            }
            string homeScene = (id == GameConstants.KMenuLevelMenu) ? "LevelMap" : "Role";
            SceneUtil.GotoScene(homeScene);
            ret = true;
        }
        else if (id == GameConstants.KMenuNextLevel) {
            // Moves to the next level and resets the scene with the character at the renew point;
            // with no next level nothing changes and false is returned.
            if (AdvanceLevel()) {
                SetStatus(Status.MainMenu, 2);
                ret = true;
            }
        }else if (id == GameConstants.KMenuHome) {
            SceneUtil.GotoScene("Home");
            // Returns before the ad check, so Home never shows the optional ad and always reports
            // false.
            return ret;
        }
        else if(id == GameConstants.KMenuCompleteNot3Star) {
            chickenRun.ShowDialog(ChickenRun.COMPLETE_NOT_3_STAR_DIALOG_INDEX);
            ret = true;
        }
        if (showAd) {
            AppUtils.SendHostMessage(GameConstants.MSG_START_SHOW_GOMO_AD, GameConstants.GOMO_AD_MODULE_DEFAULT, GameConstants.GOMO_AD_MODULE_DEFAULT);
        }
        return ret;
    }

    public void OnTimer(TimerId id) {
        if (id == TimerId.KGotoMenu && nextScene >= 0) {
            SceneUtil.GotoScene("LevelMap");
        }
        else if (id == TimerId.KSwitchBackground) {
            // Survival themes follow the number of checkpoints passed; other modes use the level
            // number.
            GameLevelInfo gameLevel = gameLevelManager.GetCurGameLevel();
            if (gameLevel.difficulty == GameDifficulty.Survival) {
                background.SetTheme(gameLevel.checkPointComplete);
            }
            else {
                background.SetTheme(gameLevel.level);
            }
        }
        else if (id == TimerId.KMatchComplete) {
            completeDialog.Show(timeElapsed);
        }
        else if (id == TimerId.KMatchCompleteAudio) {
            // Four seconds after completion, the screen fades to black and the music fades out
            // ahead of the ability video at five seconds.
            screenEffect.FlashOn("black", 0.8f);
            bgMusic.FadeOut(0.8f, true);
        }
        else if (id == TimerId.KMatchCompleteVideo) {
            bgMusic.Stop();

            GameLevelInfo gameLevel = gameLevelManager.GetCurGameLevel();
            //show video about ability
            if (!GameConstants.IsLiteVersion() && gameLevelManager.IsCurLevelFinalLevel()) {
                AppUtils.PlayVideo("video_end.mp4");
                OnVideoDismiss();
            }
            else if (gameLevelManager.IsAbilityDoubleJumpEnabled()) {
                AppUtils.PlayVideo("video_doublejump.mp4");
                OnVideoDismiss();
            }
            else if (gameLevelManager.IsAbilitySpeedUpEnabled()) {
                AppUtils.PlayVideo("video_speedup.mp4");
                OnVideoDismiss();
            }
        }
        else if (id == TimerId.KShowFullscreenAd) {
            AppUtils.SendHostMessage(GameConstants.MSG_START_SHOW_GOMO_AD, GameConstants.GOMO_AD_MODULE_DEFAULT, GameConstants.GOMO_AD_MODULE_DEFAULT);
        }
    }

    public void OnVideoDismiss() {
        // Music comes back only if it is enabled in settings; then the complete dialog opens and
        // the screen fades back in.
        if (Utils.isBgMusicEnabled) {
            bgMusic.Play();
        }
        else {
            bgMusic.Stop();
        }
        completeDialog.Show(timeElapsed);
        screenEffect.FlashOff("black", 0.5f);
    }

    public bool IsGiftEnabled() {
        GameLevelInfo gameLevel = gameLevelManager.GetCurGameLevel();
        // Survival never has gifts, whatever generateGiftItem holds.
        return generateGiftItem && !(gameLevel.difficulty == GameDifficulty.Survival);
    }

    public void OnItemPickup(PlatformItemInfo info) {
        matchInfo.ItemPopup(info.type);
        // A life pickup raises the count at once; a booster turns on connecting platforms and sets
        // the AutoRunNoFallBoost status.
        if (info.type == PlatformItemType.Life) {
            lifeLeft++;
            matchInfo.AddLife(lifeLeft);
        }
        else if (info.type == PlatformItemType.Booster) {
            platformGenerator.EnableConnectingPlatforms(true);
            platformer.SetStatus(CharacterStatus.AutoRunNoFallBoost);
        }
    }

    /// <summary>
    /// Prefabs are indexed by the GameItem value, so gameItemPrefabs must follow the enum order;
    /// the method returns null when the container is missing.
    /// </summary>
    public GameObject AddGameItem(GameItem item, Vector2 position) {
        GameObject container = GameObject.Find("Game Item Container");
        if (container != null) {
            Vector3 offset = new Vector3();
            GameObject obj = GameObject.Instantiate<GameObject>(gameItemPrefabs[(int)item]);
            if(item == GameItem.k_gift){
                // Gifts are nudged left and up from the requested point, e.g. (10, 2) becomes
                // (9.6, 2.3) in container space.
                offset = new Vector3(-0.4f,0.3f,0);
            }
            obj.transform.parent = container.transform;
            obj.transform.localPosition = offset + new Vector3(position.x, position.y);
            return obj;
        }
        return null;
    }

    public int GetMatchScore() {
        return score;
    }
    public Status GetStatus() {
        return status;
    }

    public void WarningPopup()
    {
        matchInfoNew.WarningPopup();
    }

    public PlatformerController GetChickenController() {
        return platformer;
    }

    /// <summary>
    /// Records the new status, lets the dialog manager show the matching quest dialog, then does
    /// that state's work. For MainMenu, param 0 only changes state, 1 resets with a home spawn, and
    /// any other value resets with a renew spawn.
    /// </summary>
    private void SetStatus(Status status, int param) {
        GameLevelInfo gameLevel = gameLevelManager.GetCurGameLevel();
        // A completed run's coins are credited by the complete dialog, so the run after it counts
        // its own.
        if (this.status == Status.Complete) {
            coin = 0;
        }
        this.status = status;
        dialogManager.ShowDialog("Quest", status, param);
        if (status == Status.MainMenu) {
            // In survival, the best match becomes a best-score candidate before it is cleared.
            if (gameLevel.difficulty == GameDifficulty.Survival) {
                UpdateBestScore(gameLevel.bestMatchScore);
            }
            gameLevelManager.ClearBestMatch();
            if (param != 0) {
                // A full reset returns the item generators, complete effect, match UI, rocket,
                // character, platforms, level attributes, timers and background to their starting
                // state.
                ResetGameItem(true);
                ClearCompleteEffect();
                matchInfo.Hide();
                matchInfoNew.Hide();
                matchInfo.ClearFloatingItems();
                matchInfoNew.ClearItems();
                if (rocket != null) rocket.SetActive(false);
                if (param == 1) {
                    platformer.spawnPoint = characterHomePoint;
                }
                else {
                    platformer.spawnPoint = characterRenewPoint;
                }
                platformer.Spawn();
                platformGenerator.Reset();
                levelAttributes.Reset();
                timer.Reset();
                background.SetTheme(gameLevel.level);
                ResetQuest();
            }
        }
        else {
            if (status == Status.Pause) {
				platformer.SetStatus(CharacterStatus.Pause);
				matchInfo.Pause();
                gamePauseDialog.Show();
			}
			else if (status == Status.Complete) {
                platformer.SetStatus(CharacterStatus.Win);
                PlayCompleteEffect();
                // Ability flags are sampled before LevelComplete, so abilities unlocked by this
                // completion can be detected afterwards.
                bool previousSpeedUp = gameLevelManager.IsAbilitySpeedUpEnabled();
                bool previousDoubleJump = gameLevelManager.IsAbilityDoubleJumpEnabled();
                LevelComplete(); // Call LevelComplete before update help control because helpControl may change.
                if (!previousSpeedUp && gameLevelManager.IsAbilitySpeedUpEnabled()) {
                    gameSettingManager.SetLatestHelpControl("speedup");
                }
                else if (!previousDoubleJump && gameLevelManager.IsAbilityDoubleJumpEnabled()) {
                    gameSettingManager.SetLatestHelpControl("doublejump");
                }

                // New abilities, or the full version's final level, get the fade at 4 s and the
                // video at 5 s; otherwise the complete dialog opens after 4 s.
                if(!previousSpeedUp && gameLevelManager.IsAbilitySpeedUpEnabled() || !previousDoubleJump && gameLevelManager.IsAbilityDoubleJumpEnabled() || !GameConstants.IsLiteVersion() && gameLevelManager.IsCurLevelFinalLevel()) {
                    timer.AddTimer(TimerId.KMatchCompleteAudio, 4.0f);
                    timer.AddTimer(TimerId.KMatchCompleteVideo, 5.0f);
                }
                else {
                    timer.AddTimer(TimerId.KMatchComplete, 4.0f);
                }
            }
            else if (status == Status.Renew) {
                // Renew keeps the failed run's best match score, saves progress, and reports
                // either the survival score or the failed level number.
                if (gameLevel.bestMatchScore < score) {
                    gameLevel.bestMatchScore = score;
                }
                platformer.spawnPoint = characterRenewPoint;
                platformer.Spawn();
                gameLevelManager.SaveGameLevel();
                if (gameLevel.difficulty == GameDifficulty.Survival) {
                    AppUtils.Upload101WithTab(StatCode.SURVIVAL_SCORE, "" + score, 0);
                }
                else {
                    AppUtils.Upload101WithTab(StatCode.QUEST_FAIL, "", gameLevel.level + 1);
                }
                ResetQuest(); 
            }
            else {
                // Start and resume return the character to the status it had before pausing;
                // StartMatch then overrides this with AutoRun.
                platformer.SetStatus(CharacterStatus.LastStatus);
                matchInfo.Resume();
            }
            matchInfo.Show();
            matchInfoNew.Show();
            // Renew rebuilds the world: items are cleared without a full generator reset and
            // platforms are renewed. The background switch runs at 0.8 s and the optional ad at
            // 1.7 s, during the white flash.
            if (status == Status.Renew) {
                gameLevel.RenewMatch();
                background.SaveAnimation();
                matchInfoNew.ClearItems();
                matchInfo.ClearFloatingItems();
                UpdateMatchInfo();
                ResetGameItem(false);
                ClearCompleteEffect();
                levelAttributes.Reset();
                platformGenerator.Renew();
                timer.Reset();
                screenEffect.Flash("white", 0.3f, 1.2f, 1.5f);
                timer.AddTimer(TimerId.KSwitchBackground, 0.8f);
                if (showAdOnRenew) {
                    showAdOnRenew = false;
                    timer.AddTimer(TimerId.KShowFullscreenAd, 1.7f);
                }
            }
        }
    }

    /// <summary>
    /// Star rules: one star for finishing, one for no counted death, and one for finishing within
    /// targetTime in whole seconds. For example, with targetTime 60, 45.7 s elapsed and no deaths,
    /// time = 60 - 45 = 15 and three stars are earned; with targetScore 300, the score is 1500 +
    /// 15000 + 1125 = 17625.
    /// </summary>
    void LevelComplete() {
        GameLevelInfo gameLevel = gameLevelManager.GetCurGameLevel();
        int star = 1;
        if (!mDieOnce) {
            star++;
        }
        float targetTime = gameLevel.targetTime;
        float time = targetTime - Mathf.Floor(timeElapsed);
        if (time >= 0) {
            star++;
        }
        gameLevel.curStar = star;
        // Only the improvement over the best stars so far is added to the total, e.g. best 1 and
        // now 3 adds 2; first reaching 3 stars flags a gem reward.
        if (star > gameLevel.achieveStar) {
            GameData gameData = GameData.GetInstance();
            gameData.AddInt(GameDataDef.KEY_LEVEL_TOTAL_STARS, star - gameLevel.achieveStar);
            gameLevel.achieveStar = star;
            if (star == 3) {
                gameLevel.rewardGem = true;
            }
        }
        int completeScore = gameLevel.targetScore * 5;
        int starScore = star * 5000;
        // A late finish clamps time to zero, so it earns no time score.
        int timeScore = Mathf.RoundToInt(Mathf.Pow(Mathf.Max(0, time), 2) * 5);
        gameLevel.completeScore = completeScore + starScore + timeScore;
        gameLevel.levelCompleteTime = Mathf.Floor(timeElapsed);
        gameLevel.obtainedCoins = coin;
        UpdateBestScore(gameLevel.completeScore);
		UpdateLevelBestTime(gameLevel.levelCompleteTime);
        gameLevelManager.OnCurrentLevelComplete();
		//引导完成标记
		if(gameLevel.level == 0){
			GameData.GetInstance().SetInt(GameDataDef.KEY_HAVE_GUIDED_START,1);
		}
        AppUtils.Upload101WithTab(StatCode.QUEST_COMPLETE_TIME, "" + Mathf.Floor(timeElapsed), gameLevel.level + 1);
        AppUtils.Upload101WithTab(StatCode.QUEST_COMPLETE_STAR, "" + Mathf.Min(star, 3), gameLevel.level + 1);
        AppUtils.Upload101WithTab(StatCode.QUEST_COMPLETE_SCORE, "" + gameLevel.completeScore, gameLevel.level + 1);
    }

    /// <summary>
    /// Survival always advances by pushing the checkpoint one KSurvivalCheckPointLength further and
    /// switching the background. Other modes move to the next level and return false when
    /// GetNextGameLevel hands back the current one.
    /// </summary>
    bool AdvanceLevel(){
        GameLevelInfo gameLevel = gameLevelManager.GetCurGameLevel();
        if (gameLevel.difficulty == GameDifficulty.Survival) {
            gameLevel.checkPoint += GameConstants.KSurvivalCheckPointLength;
            gameLevel.checkPointComplete++;
            platformGenerator.OnSurvivalLevelUp();
            screenEffect.Flash("white", 0.3f, 0.7f, 1.0f);
            timer.AddTimer(TimerId.KSwitchBackground, 0.6f);
            return true;
        }
        else {
            GameLevelInfo nextGameLevel = gameLevelManager.GetNextGameLevel();
            if (nextGameLevel != gameLevel) {
				LevelConfigManager.sPlayingLevelIndex = nextGameLevel.level;
                gameLevelManager.SetCurGameLevel(nextGameLevel);
                return true;
            }
        }
        return false;
    }

   
	/// <summary>
	/// A full reset also resets the item generator and destroys Home End objects, while a renew
	/// only clears items and resets Home End objects. Destroy takes effect at frame end, so the
	/// index loop still visits every child.
	/// </summary>
	void ResetGameItem (bool complete) {
        if (complete) {
            platformItemGenerator.Reset();
        } else {
            platformItemGenerator.Clear();
        }
        GameObject container = GameObject.Find("Game Item Container");
        for (int i = 0; i < container.transform.childCount; i++) {
            Transform child = container.transform.GetChild(i);
		    if(child.name.StartsWith("Home End")){
			    HomeEnd home = child.GetComponent<HomeEnd>();
			    home.Reset();
            }
            if(complete && child.name.StartsWith("Home End")){
                Destroy(child.gameObject);
            }
        }
	}

    /// <summary>
    /// Reports the start, enters Start, resets per-match counters and the UI, configures the
    /// generators for the level's difficulty and finally starts the auto-run.
    /// </summary>
    void StartMatch() {
        GameLevelInfo gameLevel = gameLevelManager.GetCurGameLevel();
        if (gameLevel.difficulty == GameDifficulty.Survival) {
            AppUtils.Upload101WithTab(StatCode.SURVIVAL_BEGIN, string.Empty, 0);
        }
        else {
            AppUtils.Upload101WithTab(StatCode.QUEST_BEGIN, "", gameLevel.level + 1);
        }
        SetStatus(Status.Start, 0);
        mDieOnce = false;
        saveLeft = 1;
        // The second call reads the lifeLeft that the first one set, so the purchase and VIP
        // bonuses stack: with INIT_LIFE 1 and both bonuses, the match starts with 3 lives.
        UpdateRemainLife(IapManager.IsPurchased(GardenixItems.SAVE_ME_NOTIFY_CODE) ? (lifeLeft + 1) : lifeLeft);
        UpdateRemainLife(PurchaseManager.CheckIfVip() ? (lifeLeft + 1) : lifeLeft);
        UpdateScore(0, true);
        UpdateGiftScore(0);
        UpdateTime(0f);
        UpdateMatchInfo();
        gameLevelManager.OnStartMatch(gameLevel);
        platformItemGenerator.SetDifficulty(gameLevel);
        platformGenerator.SetDifficulty(gameLevel);
        levelAttributes.SetDifficulty(gameLevel);
        platformItemGenerator.Renew();
        platformer.EnableSpeedControl(gameLevelManager.IsAbilitySpeedUpEnabled());
        // Double jump needs the level to have unlocked it, plus either the purchase flag or a
        // movement config value of 1.
        platformer.EnableDoubleJump(gameLevelManager.IsAbilityDoubleJumpEnabled() && (purchaseAbilityDoubleJump || ChickenMovementConfig.sDoubleJump == 1f));
        platformer.SetStatus(CharacterStatus.AutoRun);
    }
	
	/// <summary>
	/// Accepts the save: lifeLeft is set to 2 so that OnDeath's decrement leaves 1 and takes the
	/// in-place restart branch. The countdown is stopped first so Update does not close the dialog.
	/// </summary>
	public void ReMatch() {
        gameOverCountingDownTime = 0;
		lifeLeft = 2;
		saveLeft--;
		OnDeath ();
		if (m_gameOverDialogNew != null) {
			m_gameOverDialogNew.Dismiss ();
			m_gameOverDialogNew = null;
		}
		legacyTouchEnabled = true;
	}

    private void UpdateRemainLife(int life) {
        lifeLeft = life;
        UpdateMatchInfo();
    }

    public void AddLife(int life) {
        lifeLeft++;
        UpdateMatchInfo();
    }

    public void AddRocket(int count) {
        gameLevelManager.GetCurGameLevel().addRocket = count;
    }

    private void UpdateScore(int newScore, bool reset) {
        // The score only rises unless reset; survival tracks the best match live, and a reset also
        // zeros the level's complete score.
        if (newScore > score || reset) {
            score = newScore;
            GameLevelInfo gameLevel = gameLevelManager.GetCurGameLevel();
            if (gameLevel.difficulty == GameDifficulty.Survival) {
                if (score > gameLevel.bestMatchScore) {
                    gameLevel.bestMatchScore = score;
                }
            }
            if (reset) {
                gameLevel.completeScore = 0;
            }
            UpdateMatchInfo();
        }
    }

    private void UpdateBestScore(int score) {
        GameLevelInfo gameLevel = gameLevelManager.GetCurGameLevel();
        if (gameLevel.bestScore < score) {
            gameLevel.bestScore = score;
            gameLevel.newBestScoreFlag = true; 
        }
    }

    private void UpdateLevelBestTime(float time) {
        GameLevelInfo gameLevel = gameLevelManager.GetCurGameLevel();
        // A best time of 0 means no time has been recorded yet, so any time replaces it.
        if (gameLevel.levelBestTime > time || gameLevel.levelBestTime == 0) {
            gameLevel.levelBestTime = time;
            gameLevel.newLevelBestTimeFlag = true; 
        }
    }

    private void UpdateMatchInfo() {
        GameLevelInfo gameLevel = gameLevelManager.GetCurGameLevel();
        // Both match info views get the same values; the newer one also gets the time and coins.
        matchInfo.UpdateInfo(gameLevel.difficulty, gameLevel.targetScore, score, gameLevel.bestMatchScore, lifeLeft, giftCollected);

        matchInfoNew.UpdateInfo(gameLevel.difficulty, gameLevel.targetScore, score, gameLevel.bestMatchScore, lifeLeft, giftCollected, timeElapsed, coin);
    }

    private void UpdateTime(float newTime) {
        timeElapsed = newTime;
        UpdateMatchInfo();
    }

    private void UpdateGiftScore(int newScore) {
        if (newScore != giftCollected) {
            giftCollected = newScore;
            UpdateMatchInfo();
        }
    }

    private void PlayCompleteEffect() {
        // Both the shake and the hen effect need the spawned Home End clone; the hen appears one
        // unit above it.
        GameObject homeEnd = GameObject.Find("/Game Item Container/Home End(Clone)");
        if (homeEnd != null) {
            HomeEnd home = homeEnd.GetComponent<HomeEnd>();
            home.Shake();
        }
        if (fxMatchEndChickenHenPrefab != null && homeEnd != null) {
            fxMatchEndChickenHen = (GameObject)GameObject.Instantiate(fxMatchEndChickenHenPrefab);
            fxMatchEndChickenHen.transform.localPosition = homeEnd.transform.position + new Vector3(0.0f, 1.0f, 0f);
        }
    }

    private void ClearCompleteEffect() {
        if (fxMatchEndChickenHen != null) {
            Destroy(fxMatchEndChickenHen);
        }
    }




    /// <summary>
    /// Declining the save-me offer, or letting it time out, stops the countdown and renews the run.
    /// </summary>
    public void GameOverDialogClose() {
        gameOverCountingDownTime = 0f;
        RenewMatch();
    }

    /// <summary>
    /// A successful ad takes the same save path as ReMatch; a failed one leaves the dialog and its
    /// countdown running.
    /// </summary>
    private void HandleSaveMeAdResult(VideoResult result) {
        switch (result) {
            case VideoResult.Success: {
                gameOverCountingDownTime = 0;
                lifeLeft = 2;
                saveLeft--;
                OnDeath();
                if (m_gameOverDialogNew != null) {
                    m_gameOverDialogNew.Dismiss();
                    m_gameOverDialogNew = null;
                }
                legacyTouchEnabled = true;
                break;
            }
            case VideoResult.Failed:
                break;
        }
    }
    public void OnCoinPickUp() {
        // Coins count for the current run and are recorded by LevelComplete; SetStatus zeros them
        // after a completion.
        coin++;
    }

    /// <summary>
    /// Loads the stored chicken model under Character/Models, applies its config and adds a hidden
    /// rocket under the same parent. Only then is the character told to finish its setup, so that
    /// setup runs after the model exists.
    /// </summary>
    private void LoadChickenAndNotifyController() {
        GameObject charModels = GameObject.Find("Character/Models");
        string chickenName = gameData.GetString(GameDataDef.KEY_CHICKEN, GameDataDef.DEFAULT_CHICKEN);
        ResourceManager.LoadChicken(chickenName, charModels.transform, gameData);
        ChickenConfigManager.ApplyChickenConfig(chickenName);
        rocket =  (GameObject)Instantiate(Resources.Load("UIRes/ChickenRun/rocket"), charModels.transform);
        rocket.SetActive(false);
        GameObject.Find("Character").SendMessage("PlatformerController_InitAfterChickenHadInit");
    }
    public void SetAbilityDoubleJump(bool purchased) {
        purchaseAbilityDoubleJump = purchased;
    }

    public void ShowVideo() {
        // Without a ready video the save cannot be offered, so the offer closes and the run
        // renews.
        if (RewardVideo.GetInstance().isAndroidVideoReady) {
            RewardVideo.GetInstance().Show(1, HandleSaveMeAdResult);
        } else {
            GameOverDialogClose();
        }
    }
    
}
