/*
 * Shows the level-complete dialog. Show fills the score, time, star and reward widgets from the
 * current GameLevelInfo, then starts an enter animation whose frame listener plays one star sound
 * per earned star. Filling the rewards also writes to GameData: it adds the coins, adds any gems
 * and records a weighted random chest, so showing the dialog credits the player. Clicks go through
 * OnClick, which does one of three things: opens the rate-tip dialog, picks a menu id for
 * GameLogic.OnMenuCommand, or plays a reward video whose success doubles the shown coins with a
 * counting animation. starCount is set in updateUi and read by the sound and next-button logic.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class CompleteDialog : AbstractDialog
{
    /// <summary>
    /// Every chest name containing "Fix" uses the icon with this name instead of a sprite named
    /// after the chest.
    /// </summary>
    private const string FIX_DIAMON_PIC_NAME = "Bronze";
    /// <summary>
    /// updateUi reads the level from gameLevelManager, while OnClick and shouldShowRateTip go
    /// through gameLogic.gameLevelManager.
    /// </summary>
    public GameLogic gameLogic;
    public GameLevelManager gameLevelManager;
    private GameData gameData;
    /// <summary>
    /// Filled by SetScore; timeScore is whatever is left of completeScore after baseScore and
    /// lifeScore.
    /// </summary>
    private int baseScore;
    private int lifeScore;
    private int timeScore;
    private GameObject scoreDataGo;
    private GameObject timeDataGo;
    private GameObject dialogTitle;
    private GameObject completeStars;
    private GameObject newBest;
    private GameObject rewardContent;
    private GameObject rewardCoins;
    private GameObject rewardGems;
    private GameObject rewardDiamon;
    private GameObject doubleCoinsVideoIcon;
    private GameObject bg;

    private Transform particleStars;
    /// <summary>
    /// Frame time at which a star sound last played in the current enter animation; Show resets it
    /// to 0 so the thresholds can fire again.
    /// </summary>
    private float lastFrameTime;
    /// <summary>
    /// Star count that drives the sounds and the next-button check; updateUi forces it to 3 on
    /// level index 0.
    /// </summary>
    private int starCount = 0;

    /// <summary>
    /// Widgets are located by global name or path, so they must be active when Awake runs, because
    /// GameObject.Find does not return inactive objects.
    /// </summary>
    private void Awake()
    {
        SceneUtil.AttachNguiButtonsInViewTree(transform, OnClick);
        scoreDataGo = GameObject.Find("CompleteScoreData");
        timeDataGo = GameObject.Find("CompleteTimeData");
        dialogTitle = GameObject.Find("CompleteDialogTitle");
        completeStars = GameObject.Find("CompleteStars");
        rewardContent = GameObject.Find("CompleteReward/Content");
        rewardCoins = GameObject.Find("CompleteReward/Content/RewardCoins");
        rewardGems = GameObject.Find("CompleteReward/Content/RewardGems");
        rewardDiamon = GameObject.Find("CompleteReward/Content/RewardDiamon");
        newBest = GameObject.Find("NewBest");
        bg = GameObject.Find("Quest Dialog");
        doubleCoinsVideoIcon = GameObject.Find("tv_icon");
        particleStars = transform.Find("body/ParticleCamera/Canvas/GameCompleteParticles/particle_star");
        gameData = GameData.GetInstance();
    }

    /// <summary>
    /// Runs once in the component's lifetime and sends the host the start-show message for the
    /// banner module.
    /// </summary>
    private void Start()
    {
        AppUtils.SendHostMessage(GameConstants.MSG_START_SHOW_GOMO_AD, GameConstants.GOMO_AD_MODULE_BANNER, GameConstants.GOMO_AD_MODULE_BANNER);
    }

    private void Update()
    {
        
    }

    /// <summary>
    /// The UI, and with it starCount, is filled before the animation starts, and lastFrameTime is
    /// reset so the star sounds play again on this showing.
    /// </summary>
    public void Show(float completeTime)
    {
        gameObject.SetActive(true);
        updateUi(completeTime);
        UIAnimation ua = UIAnimationManager.StartAnimation("ChickenRun/complete_dialog_enter", transform);
        lastFrameTime = 0;
        ua.animationListener = OnEnterAnimation;
    }

    /// <summary>
    /// Each star's sound plays once, when frameTime first reaches its threshold (16, 20 and 24 for
    /// stars one to three), and only if starCount covers that star. Example with starCount 2: a
    /// frame at 17 after one at 15 plays the first sound and sets lastFrameTime to 17, a later
    /// frame at 21 plays the second, and reaching 24 plays nothing.
    /// </summary>
    private void OnEnterAnimation(UIAnimation anim)
    {
        string sfx = "game_complete_star";
        float timeLen = 2f;
        if (starCount >= 1 && lastFrameTime < 16 && anim.frameTime >= 16)
        {
            lastFrameTime = anim.frameTime;
            Utils.PlaySfx(sfx, timeLen);
        }

        if (starCount >= 2 && lastFrameTime < 20 && anim.frameTime >= 20)
        {
            lastFrameTime = anim.frameTime;
            Utils.PlaySfx(sfx, timeLen);
        }
        if (starCount >= 3 && lastFrameTime < 24 && anim.frameTime >= 24)
        {
            lastFrameTime = anim.frameTime;
            Utils.PlaySfx(sfx, timeLen);
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public override void OnClick(GameObject go)
    {
        // Unmatched buttons and the video button leave menu at 0; ExecuteMenu still runs with it,
        // but the banner-dismiss message is sent only for positive ids.
        int menu = 0;
        switch (go.name)
        {
            case "RestartButton":
                menu = GameConstants.KMenuRestart;
                break;
            case "NextButton":
                // shouldShowRateTip overwrites this value with the day count only when it returns
                // true.
                int rateTimes = 1;
                bool showRateTip = shouldShowRateTip(ref rateTimes);
                if (showRateTip)
                {
                    // This dialog hides and opens RateTipDialog instead of running a menu. The
                    // stored show count and time feed the limits in shouldShowRateTip, and the
                    // early return skips ExecuteMenu.
                    AppUtils.SendHostMessage(GameConstants.MSG_DISMISS_NATIVE_BANNER, 0, 0);
                    gameObject.SetActive(false);
                    ChickenRun chickenRun = GameObject.Find("/Main").GetComponent<ChickenRun>();
                    RateTipDialog dialog = chickenRun.ShowDialog(ChickenRun.RATE_TIP_DIALOG_INDEX).GetComponent<RateTipDialog>();
                    dialog.SetDays(rateTimes);
                    AppUtils.Upload101WithTab("chicken2_rate_show", null, 0);
                    gameData.AddInt(GameDataDef.KEY_RATE_TIP_SHOW_COUNT, 1);
                    gameData.SetLong(GameDataDef.KEY_RATE_TIP_LAST_SHOW_TIME, System.DateTime.Now.ToBinary());
                    return;
                }
                else
                {
                    AppUtils.SendHostMessage(GameConstants.MSG_START_SHOW_GOMO_AD, GameConstants.GOMO_AD_MODULE_PASS_DIALOG_NEXT, GameConstants.GOMO_AD_MODULE_PASS_DIALOG_NEXT);
                    menu = GameConstants.KMenuLevelMenu;
                    int level = gameLogic.gameLevelManager.GetCurGameLevel().level;
                    // Non-tutorial levels finished with fewer than three stars can divert to the
                    // not-3-star menu.
                    if (level > 0 && starCount < 3)
                    {
                        GameData gameData = GameData.GetInstance();
                        string key = GameDataDef.KEY_COMPLETE_NOT_3_STAR_TIP_TIME;
                        // The key holds three ToBinary timestamps with the oldest at index 0, and
                        // only index 0 is compared with today; 0 means the slot was never used.
                        long timeValue = gameData.GetLongInArray(key, 0);
                        System.DateTime oldestShowDay = System.DateTime.FromBinary(timeValue).Date;
                        System.DateTime now = System.DateTime.Now;
                        System.DateTime today = now.Date;
                        if (timeValue == 0 || oldestShowDay != today)
                        {
                            menu = GameConstants.KMenuCompleteNot3Star;
                            
                            // Shifts the three slots left and appends now, so the diversion can
                            // happen three times on one day: from all zeros the slots go [0,0,t1],
                            // [0,t1,t2], [t1,t2,t3], and a fourth try that day finds slot 0 dated
                            // today and takes the else branch.
                            int arrayLen = 3;
                            for (int i = 0; i < arrayLen - 1; i++)
                            {
                                long value = gameData.GetLongInArray(key, i + 1);
                                gameData.SetLongInArray(key, i, value);
                            }
                            gameData.SetLongInArray(key, arrayLen - 1, now.ToBinary());
                        }
                        else
                        {
                            // menu stays KMenuLevelMenu, and LevelMap gets the level for its
                            // upgrade tip.
                            LevelMap.PrepareToShowUpgradeTip(gameLogic.gameLevelManager.GetCurGameLevel().level);
                        }
                    }
                }
                break;
            case "tv_icon":
                // The video result arrives later through HandleDoubleCoinsAdResult.
                RewardVideo.GetInstance().Show(4, HandleDoubleCoinsAdResult);
                break;
            default:
                break;
        }

        if(menu > 0)
        {
            AppUtils.SendHostMessage(GameConstants.MSG_DISMISS_NATIVE_BANNER, 0, 0);
        }

        ExecuteMenu(menu);
    }

    /// <summary>
    /// The dialog hides only when GameLogic returns true for the command.
    /// </summary>
    private void ExecuteMenu(int menuId)
    {
        if (gameLogic.OnMenuCommand(menuId, false))
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Formats seconds as mm:ss. Rounding first keeps the seconds whole: 125.6 becomes 126, giving
    /// 2 minutes 6 seconds, "02:06". Minutes are not capped, so 6000 seconds show as "100:00".
    /// </summary>
    private void SetTime(float time, TypogenicText2D tt)
    {
        time = Mathf.Round(time);
        float minutes = Mathf.Floor(time / 60);
        float seconds = Mathf.Round(time % 60);
        string minuteStr = minutes < 10 ? "0" + minutes.ToString() : minutes.ToString();
        string secondStr = seconds < 10 ? "0" + seconds.ToString() : seconds.ToString();
        tt.Text = minuteStr + ":" + secondStr;
    }

    
    /// <summary>
    /// SetReward credits GameData on every call, and starCount must be set here before the enter
    /// animation reaches its sound thresholds.
    /// </summary>
    private void updateUi(float completeTime)
    {
        GameLevelInfo levelInfo = gameLevelManager.GetCurGameLevel();
        int level = levelInfo.level;
        dialogTitle.transform.GetChild(0).GetComponent<TypogenicText2D>().Text = "Level " + (level + 1);

        SetScore(levelInfo);

        SetReward(levelInfo);

        // A stored best of 0 counts as no record, so the current time is shown as the best; the
        // stored value is not changed here.
        float bestTime = gameData.GetFloatInArray(GameDataDef.KEY_LEVEL_BEST_TIME, level);
        if (completeTime < bestTime || bestTime == 0)
        {
            bestTime = completeTime;
        }

        // 游戏教学关卡发奖的时候，默认给三星
        starCount = (levelInfo.level == 0 ? 3 : levelInfo.curStar);
        // Each star slot has its unlit image at child 0 and its lit parts at children 1 and up,
        // plus a matching particle child; which stars are lit follows levelInfo.curStar.
        for (int i = 0; i < 3; i++)
        {
            bool lightened = i < levelInfo.curStar;
            Transform star = completeStars.transform.GetChild(i);
            star.GetChild(0).gameObject.SetActive(!lightened);

            for (int j = 1; j < star.childCount; j++)
            {
                star.GetChild(j).gameObject.SetActive(lightened);
            }

            particleStars.GetChild(i).gameObject.SetActive(lightened);
        }

        // Child 0 shows the best time and child 1 this run's time.
        SetTime(bestTime, timeDataGo.transform.GetChild(0).GetComponent<TypogenicText2D>());
        SetTime(completeTime, timeDataGo.transform.GetChild(1).GetComponent<TypogenicText2D>());

        newBest.SetActive(levelInfo.newBestScoreFlag || levelInfo.newLevelBestTimeFlag);
    }

    /// <summary>
    /// Splits completeScore into three parts: 5 per target point, 5000 per achieved star, and the
    /// remainder as time score. Example: target 200 and 2 stars give 1000 and 10000, so a
    /// completeScore of 12500 leaves 1500. Only bestScore and completeScore are displayed.
    /// </summary>
    private void SetScore(GameLevelInfo cur)
    {
        baseScore = cur.targetScore * 5;
        lifeScore = cur.achieveStar * 5000;
        timeScore = cur.completeScore - baseScore - lifeScore;
        bool shouldUploadHight = false;
        int gameDataHight = gameData.GetIntInArray(GameDataDef.KEY_LEVEL_BEST_SCORES, cur.level);
        gameDataHight = cur.bestScore;
        int totalScore = baseScore + lifeScore + timeScore;
        scoreDataGo.transform.GetChild(0).GetComponent<TypogenicText2D>().Text = cur.bestScore + "";
        scoreDataGo.transform.GetChild(1).GetComponent<TypogenicText2D>().Text = cur.completeScore + "";

    }

    /// <summary>
    /// The chest is rolled before the coins and gems, and all three use the level's LevelDifficulty
    /// config.
    /// </summary>
    private void SetReward(GameLevelInfo cur)
    {
        LevelDifficulty config = PlatformPatternManager.GetLevelDifficulty(cur.level);  
        SetDiamon(cur, config);
        SetCoins(cur);
        SetGems(cur, config);
    }

    /// <summary>
    /// Adds the run's coins plus ChickenMovementConfig.sExtraCoin, truncated to int, to the saved
    /// total. The label set here is the number the double-coins animation later reads back.
    /// </summary>
    private void SetCoins(GameLevelInfo cur)
    {
        int coins = cur.obtainedCoins + (int)ChickenMovementConfig.sExtraCoin;
        rewardCoins.SetActive(true);
        gameData.AddInt(GameDataDef.KEY_COIN, coins);
        SetRewardText(rewardCoins, coins + "");
    }

    /// <summary>
    /// Gems are paid only while cur.rewardGem is set; clearing it stops a second Show of the same
    /// level info from paying again.
    /// </summary>
    private void SetGems(GameLevelInfo cur, LevelDifficulty config)
    {
        if (!cur.rewardGem)
        {
            rewardGems.SetActive(false);
            return;
        }

        cur.rewardGem = false;
        rewardGems.SetActive(true);
        int gem = config.excellentGemBonus;
        gameData.AddInt(GameDataDef.KEY_GEM, gem);
        SetRewardText(rewardGems, gem + "");
    }

    /// <summary>
    /// Reward widgets keep their icon at child 0 and their text at child 1.
    /// </summary>
    private void SetRewardText(GameObject go, string text)
    {
        go.transform.GetChild(1).GetComponent<TypogenicText2D>().Text = text;
    }

    private void SetRewardIcon(GameObject go, string picName)
    {
        // Names without "Fix" are used directly as sprite names under the dialog directory.
        if (!picName.Contains("Fix"))
            picName = ResourceDef.CHICKEN_RUN_DIALOG_DIR + picName;
        else
            picName = ResourceDef.CHICKEN_RUN_DIALOG_DIR+FIX_DIAMON_PIC_NAME;

        Image image = go.transform.GetChild(0).GetComponent<Image>();
        image.sprite = ResourceManager.LoadSprite(picName, false);
    }

    /// <summary>
    /// No chest is rolled when the level has no chest config or its saved chest string contains
    /// "Fix". Otherwise a weighted random pick from the parsed config is stored both as the last
    /// complete chest and as the level's chest, replacing the earlier one.
    /// </summary>
    private void SetDiamon(GameLevelInfo cur, LevelDifficulty config)
    {
        string probConfig = config.chestBonus;
        int gameDataHight = gameData.GetIntInArray(GameDataDef.KEY_LEVEL_BEST_SCORES, cur.level);
        string chestsStr = gameData.GetStringInArray(GameDataDef.KEY_GET_CHESTS, cur.level);
        bool hasFix = chestsStr == null ? false : chestsStr.Contains("Fix");
        if (probConfig == string.Empty || probConfig == null || hasFix)
        {
            rewardDiamon.SetActive(false);
        }
        else
        {
            Dictionary<string, int> probElems = SampleSelector.GetSampleConfig(probConfig);
            string chest = SampleSelector.GetRandomSampleByWeight(probElems);
            gameData.SetString(GameDataDef.KEY_GAME_COMPLETE_CHEST, chest);
            gameData.SetStringInArray(GameDataDef.KEY_GET_CHESTS, cur.level, chest);
            rewardDiamon.SetActive(true);
            SetRewardText(rewardDiamon, "1");
            SetRewardIcon(rewardDiamon, chest);
        }
    }

    /// <summary>
    /// Only Success doubles the coins; Failed and any other result change nothing.
    /// </summary>
    private void HandleDoubleCoinsAdResult(VideoResult result)
    {
        switch (result)
        {
            case VideoResult.Failed:
                break;
            case VideoResult.Success:
                OnDoubleCoinsAdFinish();
                break;
        }
    }

    /// <summary>
    /// Hides the video button before the doubling starts.
    /// </summary>
    private void OnDoubleCoinsAdFinish()
    {
        doubleCoinsVideoIcon.SetActive(false);
        StartCoroutine(DoubleCoinsAddAnimation());
    }

    /// <summary>
    /// Credits the displayed amount again at once, so the label must still hold a plain integer.
    /// The label then counts up by one every 0.0416 real seconds: 30 coins go 31 to 60 over about
    /// 1.25 s. WaitForSecondsRealtime keeps the count going when Time.timeScale is 0.
    /// </summary>
    IEnumerator DoubleCoinsAddAnimation()
    {
        int curCoins = int.Parse(rewardCoins.transform.GetChild(1).GetComponent<TypogenicText2D>().Text);
        gameData.AddInt(GameDataDef.KEY_COIN, curCoins);
        int addCoins = 0;
        while (addCoins < curCoins)
        {
            yield return new WaitForSecondsRealtime(0.0416f);
            addCoins++;
            SetRewardText(rewardCoins, (curCoins + addCoins) + "");
        }
    }

    /// <summary>
    /// Returns true only if every gate passes: level index at least 4, at least 8 hours since first
    /// run, fewer than 2 earlier shows, a market and network available, and 48 hours since the last
    /// show. days is 1 plus the day-of-year difference, floored at 0: a first run on day 100 and
    /// now day 103 gives 4, and across a year boundary the negative difference gives 1.
    /// </summary>
    private bool shouldShowRateTip(ref int days)
    {
        int level = gameLogic.gameLevelManager.GetCurGameLevel().level;
        if (level < 4) return false;

        System.DateTime firstRunTime = System.DateTime.FromBinary(gameData.GetLong(GameDataDef.KEY_FIRST_RUN_TIME));
        System.DateTime firstRunTimeFrom8 = firstRunTime.AddHours(8);
        System.DateTime timeNow = System.DateTime.Now;
        if (timeNow < firstRunTimeFrom8) return false;

        if (gameData.GetInt(GameDataDef.KEY_RATE_TIP_SHOW_COUNT) >= 2) return false;

        if (!AppUtils.HasMarket()) return false;

        if (!AppUtils.HasNetwork()) return false;

        if (gameData.HasKey(GameDataDef.KEY_RATE_TIP_LAST_SHOW_TIME))
        {
            System.DateTime lastShowTime = System.DateTime.FromBinary(gameData.GetLong(GameDataDef.KEY_RATE_TIP_LAST_SHOW_TIME));
            if (timeNow < lastShowTime.AddHours(48)) return false;
        }

        days = Mathf.Max(0, timeNow.DayOfYear - firstRunTime.DayOfYear) + 1;

        return true;
    }
}
