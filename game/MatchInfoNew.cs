/*
 * Drives the in-game HUD. Other code pushes state through UpdateInfo and UpdateItemProgress, and
 * Update redraws each frame from those cached fields and GameLogic's status. The score bar width
 * and chicken icon position scale with curScore / targetScore, and a marker shows the best score
 * while the run has not passed it. The life label refreshes only while the status is neither Renew
 * nor 0, and the time and coin labels also need a non-negative timeLeft. The item bar shows while
 * itemProgress is non-negative; Pause and Resume forward to the attached Timer.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class MatchInfoNew : MonoBehaviour
{
    public GameLogic gameLogic;
    public ScreenControl screenControl;
    /// <summary>
    /// Stays -1 until UpdateInfo supplies a time, and while it is negative the time and coin labels
    /// are not refreshed.
    /// </summary>
    private float timeLeft = -1;
    /// <summary>
    /// Fraction of the item bar width, where 1 fills it; -1 hides the bar.
    /// </summary>
    private float itemProgress = -1;
    private bool itemProgressAlert = false;
    private Timer timer;
    private GameDifficulty difficulty;
    /// <summary>
    /// Divisor for the bar positions; when it is 0 or less, neither the bar nor the marker is
    /// updated.
    /// </summary>
    private int targetScore = 0;
    private int curScore = 0;
    private int bestScore = 0;
    private int lifeLeft = 1;
    private int gift = 0;
    private bool showAllItems = true;

    private GameObject infoGo;
    private GameObject currentProgressGo;
    private GameObject deathPositionGo;
    private GameObject chickenIcon;
    private GameObject matchProgress;
    private GameObject rocketProgress;
    private GameObject warning;
    private RectTransform chickenIconRectTransform;
    private RectTransform currentProgressRectTransform;
    private RectTransform energyTransform;
    /// <summary>
    /// Widths and the icon's start x are read once in Awake from the layout.
    /// </summary>
    private float progressMaxWidth = 0;
    private float rocketProgressWidth = 0;
    private float currentProgressWidth = 0;
    /// <summary>
    /// The chicken icon and the best-score marker are placed at this x plus their score offset.
    /// </summary>
    private float currentProgressIconX = 0;

    private TypogenicText2D timeText;
    private TypogenicText2D coinText;
    private TypogenicText2D lifeText;
    private int coin = 0;
    /// <summary>
    /// HUD parts are found by global name, so they must be active at this point; Warning and
    /// DeathPosition are hidden only after being found, since Find cannot return inactive objects.
    /// The energy bar used later is RocketProgress's first child, and its starting width is the
    /// full item-bar width.
    /// </summary>
    public void Awake()
    {
        timer = GetComponent<Timer>();
        infoGo = GameObject.Find("Info");
        deathPositionGo = GameObject.Find("DeathPosition");
        currentProgressGo = GameObject.Find("CurrentProgress");
        rocketProgress = GameObject.Find("RocketProgress");
        warning = GameObject.Find("Warning");
        warning.SetActive(false);
        energyTransform = GameObject.Find("energy").transform.GetComponent<RectTransform>();
        energyTransform = rocketProgress.transform.GetChild(0).GetComponent<RectTransform>();
        deathPositionGo.SetActive(false);
        chickenIcon = GameObject.Find("ChickenIcon");
        chickenIconRectTransform = chickenIcon.transform.GetComponent<RectTransform>();
        currentProgressRectTransform = currentProgressGo.transform.GetComponent<RectTransform>();
        currentProgressIconX = chickenIconRectTransform.anchoredPosition.x;
        currentProgressWidth = currentProgressGo.transform.GetComponent<RectTransform>().rect.width;
        matchProgress = GameObject.Find("MatchProgress");
        rocketProgressWidth = energyTransform.GetComponent<RectTransform>().rect.width;
        progressMaxWidth = matchProgress.transform.GetComponent<RectTransform>().rect.width;
        lifeText = infoGo.transform.Find("Tips/LifeTips").GetChild(0).GetComponent<TypogenicText2D>();
        coinText = GameObject.Find("CoinTips").transform.GetChild(0).GetComponent<TypogenicText2D>();
        timeText = GameObject.Find("TimeTips").transform.GetChild(0).GetComponent<TypogenicText2D>();

        SceneUtil.AttachNguiButtonsByTag(OnClick);
    }

    public void Update()
    {
        // During Renew every child is hidden and only the progress bar is re-shown. In any other
        // status, 0 included, all children except Warning are re-enabled each frame.
        if (gameLogic.GetStatus() == Status.Renew)
        {
            HideAllItem();
            matchProgress.SetActive(true);
            currentProgressGo.SetActive(false);
            chickenIcon.SetActive(false);
        }
        else
        {
            ShowAllItem();
            currentProgressGo.SetActive(true);
            chickenIcon.SetActive(true);
        }
        if (targetScore > 0)
        {
            // Example: a bar width of 400, curScore 150 and targetScore 300 give a width of 200,
            // and the icon moves 200 right of its start.
            float curPosOffset = progressMaxWidth * curScore / targetScore;
            currentProgressRectTransform.sizeDelta = new Vector2(curPosOffset, currentProgressRectTransform.rect.height);
            float bestScoreOffset = 0;
            // The marker shows only mid-run (status neither Complete nor 0) while curScore is at
            // most bestScore, on the same scale as the bar.
            if (gameLogic.GetStatus() != Status.Complete && (int)gameLogic.GetStatus() != 0 && targetScore > 0 && bestScore >= 0 && curScore <= bestScore)
            {
                deathPositionGo.SetActive(true);
                bestScoreOffset = progressMaxWidth * bestScore / targetScore;
                Transform deathPosition = deathPositionGo.transform;
                deathPosition.GetComponent<RectTransform>().anchoredPosition = new Vector2(currentProgressIconX + bestScoreOffset, deathPosition.GetComponent<RectTransform>().anchoredPosition.y);

            }
            else
            {
                deathPositionGo.SetActive(false);
            }

            // During Renew and status 0 the icon keeps its last position.
            if (gameLogic.GetStatus() != Status.Renew && (int)gameLogic.GetStatus() != 0 && targetScore > 0)
            {
                chickenIconRectTransform.anchoredPosition = new Vector2(currentProgressIconX + curPosOffset, chickenIconRectTransform.anchoredPosition.y);
            }
        }
        else if (targetScore < 0)
        {
        }

        if (gameLogic.GetStatus() != Status.Renew && (int)gameLogic.GetStatus() != 0)
        {
            AddLife(lifeLeft);
        }
        if (timeLeft >= 0 && gameLogic.GetStatus() != Status.Renew && (int)gameLogic.GetStatus() != 0)
        {
            SetTime(timeLeft);
        }
        if (timeLeft >= 0 && gameLogic.GetStatus() != Status.Renew && (int)gameLogic.GetStatus() != 0)
        {
            SetCoin(coin);
        }

        if (itemProgress >= 0)
        {
            rocketProgress.SetActive(true);
            energyTransform.sizeDelta = new Vector2(rocketProgressWidth * itemProgress, energyTransform.rect.height);
        }
        else
        {
            rocketProgress.SetActive(false);
        }
    }

    private void OnClick(GameObject go)
    {
        switch (go.name)
        {
            case "PauseButton":
                gameLogic.OnMenuCommand(GameConstants.KMenuPause, false);
                break;
            default:
                break;

        }
    }

#region 组件对应的 public 方法
    public void Pause()
    {
        timer.Pause();
    }

    public void Resume()
    {
        timer.Resume();
    }

    /// <summary>
    /// Skipped while the HUD is inactive, since a coroutine cannot start on an inactive object. The
    /// popup hides after 2 scaled seconds, so it stays up while Time.timeScale is 0.
    /// </summary>
    public void WarningPopup()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        warning.SetActive(true);
        StartCoroutine(FadeWarningPopup());
    }

    IEnumerator FadeWarningPopup()
    {
        yield return new WaitForSeconds(2f);
        if (warning.activeSelf)
        {
            warning.SetActive(false);
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

#endregion
    /// <summary>
    /// Hides every child, Warning included.
    /// </summary>
    public void HideAllItem()
    {
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            gameObject.transform.GetChild(i).gameObject.SetActive(false);
        }
        showAllItems = false;
    }
    /// <summary>
    /// Warning is skipped so that only WarningPopup controls when it shows.
    /// </summary>
    public void ShowAllItem()
    {
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            Transform t = gameObject.transform.GetChild(i);
            if (t.name.Contains("Warning"))
            {
                continue;
            }
            t.gameObject.SetActive(true);
        }
    }
    private void ClearWarningPopup()
    {
        warning.SetActive(false);
    }
    /// <summary>
    /// Resets progress to -1, so the next Update hides the item bar.
    /// </summary>
    public void ClearItems()
    {
        ClearItemProgress();
    }

    /// <summary>
    /// Only caches values; the labels and bars are redrawn in the next Update.
    /// </summary>
    public void UpdateInfo(GameDifficulty difficulty, int targetScore, int curScore, int bestScore, int lifeLeft, int gift, float timeLeft, int coin)
    {
        this.bestScore = bestScore;
        this.targetScore = targetScore;
        this.curScore = curScore;
        this.timeLeft = timeLeft;
        this.lifeLeft = lifeLeft;
        this.coin = coin;
    }

    public void AddLife(int lifeLeft)
    {
        lifeText.Text = lifeLeft + "";
    }

    /// <summary>
    /// A negative prog hides the bar on the next Update.
    /// </summary>
    public void UpdateItemProgress(float prog, bool alert)
    {
        itemProgress = prog;
        itemProgressAlert = alert;
    }

    private void ClearItemProgress()
    {
        itemProgress = -1;
        itemProgressAlert = false;
    }

    /// <summary>
    /// Unlike the dialog's formatter, this floors first, so a countdown at 59.9 shows "00:59"
    /// rather than "01:00".
    /// </summary>
    private void SetTime(float time)
    {
        time = Mathf.Floor(time);
        float minutes = Mathf.Floor(time / 60);
        float seconds = Mathf.Round(time % 60);
        string minuteStr = minutes < 10 ? "0" + minutes.ToString() : minutes.ToString();
        string secondStr = seconds < 10 ? "0" + seconds.ToString() : seconds.ToString();
        timeText.Text = minuteStr + ":" + secondStr;
    }

    private void SetCoin(int coin)
    {
        coinText.Text = coin+"";
    }
}
