/*
 * Runs the level-complete popup. Show reads the current level's results, draws the level number,
 * score digits and stars, and starts a timer chain. Each OnTimer call advances the scoreAnim
 * stage: bonus banners slide in and out, and score count-ups run, which Update interpolates every
 * frame and draws through SetCurScore. Update also hit-tests the four buttons and runs a menu
 * command only when press and release land on the same button. A press also skips any remaining
 * animation and shows the final total. Show relies on the timer, buttons and per-digit materials
 * that Awake sets up.
 */
using UnityEngine;

public class PopupComplete : MonoBehaviour {
    public GameLogic gameLogic;
    public GameLevelManager gameLevelManager;
    public Texture2D[] texDigit;
    public Texture2D[] texStar;
    public Texture2D[] texControls;
    public Texture2D texLifeBonus;
    public Texture2D texTimeBonus;
    public Material mtlCommonUnlit;

    private Timer timer;
    private AnimPlane[] controls;
    private AnimPlane newHighScore;
    private AnimPlane bonus;
    private AnimPlane levelNum2;
    private Vector2 bonusPos;

    private int baseScore;
    private int lifeScore;
    private int timeScore;
    private int curScore;
    private int lastScore;
    private int numberAnimStart;
    private int numberAnimEnd;
    private float numberAnimDuration;
    private float lastNumberSfxTick;

    private int lastPressedControl = -1;
    private float scoreAnim = -1;
    private float numberAnimTick = -1;

    public void Show() {
        timer.Reset();
        GameLevelInfo gameLevel = gameLevelManager.GetCurGameLevel();
        // The total is split into three parts that are counted up in turn; timeScore is whatever
        // remains of completeScore. Example: targetScore 1000 gives base 5000, achieveStar 2 gives
        // life 10000, completeScore 20000 leaves time 5000, so the display goes 5000, then 15000,
        // then 20000.
        baseScore = gameLevel.targetScore * 5;
        lifeScore = gameLevel.achieveStar * 5000;
        timeScore = gameLevel.completeScore - baseScore - lifeScore;
        scoreAnim = 0;
        // -1 never matches a real score, so the next SetCurScore always redraws the digits, even
        // when the value equals the one shown before.
        lastScore = -1;
        curScore = baseScore;
        timer.AddTimer(TimerId.KMatchCompleteScoreAnim, 0.8f);
        timer.AddTimer(TimerId.KMatchCompleteGameCenter, gameLevel.newBestScoreFlag ? 1.5f : 0.5f);
        // The level index is zero-based, so 1 is added for display.
        SetLevelNumber(gameLevel.level + 1);
        SetCurScore(curScore);
        SetAchievement(gameLevel.achieveStar);
        newHighScore.SetVisible(false);
        bonus.SetVisible(false);
        // controls[2] is the next-level button set up in Awake; on the final level it is dimmed
        // and disabled.
        if (gameLevelManager.IsCurLevelFinalLevel()) {
            controls[2].SetAlpha(0.3f);
            controls[2].SetEnabled(false);
        }
        else {
            controls[2].SetAlpha(1);
            controls[2].SetEnabled(true);
        }
        gameObject.SetActiveRecursively(true);
    }
    
    public void Hide() {
        newHighScore.SetVisible(false);
        gameObject.SetActiveRecursively(false);
    }

    // Use this for initialization
    public void Awake () {
        timer = GetComponent<Timer>();
        
        // The order matters: Show uses index 2 as the next-level button, and ExecuteMenu reads
        // each button's id by index.
        controls = new AnimPlane[4];
        controls[0] = transform.Find("UI/Button 1").GetComponent<AnimPlane>();
        controls[1] = transform.Find("UI/Button 2").GetComponent<AnimPlane>();
        controls[2] = transform.Find("UI/Button 3").GetComponent<AnimPlane>();
        controls[3] = transform.Find("UI/Button 4").GetComponent<AnimPlane>();
        newHighScore = transform.Find("UI/High Score").GetComponent<AnimPlane>();
        bonus = transform.Find("UI/Bonus").GetComponent<AnimPlane>();
        levelNum2 = transform.Find("UI/Level Num 2").GetComponent<AnimPlane>();

        float scale = Utils.GetScreenScale();

        controls[0].SetId(GameConstants.KMenuLevelMenu);
        // Each button gets a 160 by 160 hit rect, scaled for the screen and mapped from its 3D
        // plane to screen space for Update's hit tests.
        controls[0].SetHitRect(Utils.Map3DPlaneTo2D(controls[0].gameObject, 160 * scale, 160 * scale));
        controls[0].SetImage(texControls[0]);
        controls[1].SetId(GameConstants.KMenuRestartOnComplete);
        controls[1].SetHitRect(Utils.Map3DPlaneTo2D(controls[1].gameObject, 160 * scale, 160 * scale));
        controls[1].SetImage(texControls[1]);
        controls[2].SetId(GameConstants.KMenuNextLevel);
        controls[2].SetHitRect(Utils.Map3DPlaneTo2D(controls[2].gameObject, 160 * scale, 160 * scale));
        controls[2].SetImage(texControls[2]);
        controls[3].SetId(GameConstants.KMenuAchieveCard);
        controls[3].SetHitRect(Utils.Map3DPlaneTo2D(controls[3].gameObject, 160 * scale, 160 * scale));
        controls[3].SetImage(texControls[3]);
        
        // Each digit and star renderer gets its own copy of the shared material, so setting one
        // renderer's mainTexture changes only that renderer.
        transform.Find("UI/Level Num 1").GetComponent<Renderer>().material = new Material(mtlCommonUnlit);
        transform.Find("UI/Level Num 2").GetComponent<Renderer>().material = new Material(mtlCommonUnlit);
        transform.Find("UI/Score Num 1").GetComponent<Renderer>().material = new Material(mtlCommonUnlit);
        transform.Find("UI/Score Num 2").GetComponent<Renderer>().material = new Material(mtlCommonUnlit);
        transform.Find("UI/Score Num 3").GetComponent<Renderer>().material = new Material(mtlCommonUnlit);
        transform.Find("UI/Score Num 4").GetComponent<Renderer>().material = new Material(mtlCommonUnlit);
        transform.Find("UI/Score Num 5").GetComponent<Renderer>().material = new Material(mtlCommonUnlit);
        transform.Find("UI/Star 1").GetComponent<Renderer>().material = new Material(mtlCommonUnlit);
        transform.Find("UI/Star 2").GetComponent<Renderer>().material = new Material(mtlCommonUnlit);
        transform.Find("UI/Star 3").GetComponent<Renderer>().material = new Material(mtlCommonUnlit);

        // The bonus banner's resting position depends on the screen resolution profile; OnTimer
        // slides the banner to and from one unit on each side of it.
        bonusPos = Utils.GetScreenResProfile() == GameConstants.KScreenRes7681024 ? new Vector2(-5.1f, -1f) : new Vector2(-5.7f, -1.29f);
    }

    // Update is called once per frame
    public void Update () {
        // left button down and up
        Vector2 point = Input.mousePosition;
        // Input.mousePosition counts y up from the bottom of the screen, so it is flipped to count
        // down from the top before the hit test.
        point.y = Screen.height - point.y;
        // Hit rects are read again every frame, so any change to a button's rect takes effect at
        // once.
        Rect[] hitRects = new Rect[controls.Length];
        for (int i = 0; i < controls.Length; i++) {
            hitRects[i] = controls[i].GetHitRect();
        }
        // A press only records the button and plays its click feedback; the command runs on
        // release. Any press on a button also skips the score animation.
        if (Input.GetMouseButtonDown(0)) {
            lastPressedControl = -1;
            int pickIndex = Utils.HitTest(point, hitRects);
            if (pickIndex >= 0) {
                lastPressedControl = pickIndex;
                controls[lastPressedControl].Click();
                Utils.PlaySfx("click", 1f);
                AbortScoreAnim();
            }
        }
        else if (Input.GetMouseButtonUp(0)) {
            // The command runs only if the release lands on the same button as the press; a
            // release anywhere else cancels it.
            if (lastPressedControl >= 0) {
                int pickIndex = Utils.HitTest(point, hitRects);
                if (pickIndex == lastPressedControl) {
                    ExecuteMenu(lastPressedControl);
                }
            }
            lastPressedControl = -1;
        }

        // anim number
        if (numberAnimTick >= 0) {
            numberAnimTick += Time.deltaTime;
            // Linear interpolation between the two totals. Example: 5000 to 15000 over 1.5 s gives
            // 10000 at 0.75 s.
            curScore = Mathf.RoundToInt(Mathf.Lerp(numberAnimStart, numberAnimEnd, numberAnimTick / numberAnimDuration));
            // The final frame snaps to the exact end value, and -1 stops the animation.
            if (numberAnimTick >= numberAnimDuration) {
                curScore = numberAnimEnd;
                numberAnimTick = -1;
            }
            // Plays the counting sound at most once every 0.3 s. Once the animation has ended, the
            // tick is -1, so no sound plays.
            if (numberAnimTick - lastNumberSfxTick > 0.3f) {
                Utils.PlaySfx("counting", 1f);
                lastNumberSfxTick = numberAnimTick;
            }
        }
        // Called every frame, but SetCurScore only redraws when the value changes.
        SetCurScore(curScore);
    }
    
    public void OnTimer(TimerId id) {
        GameLevelInfo gameLevel = gameLevelManager.GetCurGameLevel();
        switch (id) {
        // Stage machine: each stage schedules the next. Stages 0 and 3 slide a bonus banner in
        // from the right while fading it in. Stages 1 and 4 start a 1.5 s count-up, and the timer
        // waits the same time. Stages 2 and 5 slide the banner out to the left while fading it
        // out.
        case TimerId.KMatchCompleteScoreAnim:
            if (scoreAnim == 0) {
                bonus.SetImage(texLifeBonus);
                bonus.Move(new Vector2(bonusPos.x + 1, bonusPos.y), new Vector2(bonusPos.x, bonusPos.y), 0.3f, EaseMotionEffect.Linear, default(Vector2), WrapMode.ClampForever);
                bonus.Fade(0, 1, 0.3f, EaseMotionEffect.Linear, 0f, WrapMode.ClampForever);
                bonus.SetVisible(true);
                scoreAnim = 1;
                timer.AddTimer(TimerId.KMatchCompleteScoreAnim, 0.4f);
            }
            else if (scoreAnim == 1) {
                StartNumberAnim(baseScore, baseScore + lifeScore, 1.5f);
                scoreAnim = 2;
                timer.AddTimer(TimerId.KMatchCompleteScoreAnim, 1.5f);
            }
            else if (scoreAnim == 2) {
                bonus.Move(new Vector2(bonusPos.x, bonusPos.y), new Vector2(bonusPos.x - 1, bonusPos.y), 0.3f, EaseMotionEffect.Linear, default(Vector2), WrapMode.ClampForever);
                bonus.Fade(1, 0, 0.3f, EaseMotionEffect.Linear, 0f, WrapMode.ClampForever);
                bonus.SetVisible(true);
                scoreAnim = 3;
                timer.AddTimer(TimerId.KMatchCompleteScoreAnim, 0.6f);
            }
            else if (scoreAnim == 3) {
                bonus.SetImage(texTimeBonus);
                bonus.Move(new Vector2(bonusPos.x + 1, bonusPos.y), new Vector2(bonusPos.x, bonusPos.y), 0.3f, EaseMotionEffect.Linear, default(Vector2), WrapMode.ClampForever);
                bonus.Fade(0, 1, 0.3f, EaseMotionEffect.Linear, 0f, WrapMode.ClampForever);
                bonus.SetVisible(true);
                scoreAnim = 4;
                timer.AddTimer(TimerId.KMatchCompleteScoreAnim, 0.4f);
            }
            else if (scoreAnim == 4) {
                StartNumberAnim(baseScore + lifeScore, baseScore + lifeScore + timeScore, 1.5f);
                scoreAnim = 5;
                timer.AddTimer(TimerId.KMatchCompleteScoreAnim, 1.5f);
            }
            else if (scoreAnim == 5) {
                bonus.Move(new Vector2(bonusPos.x, bonusPos.y), new Vector2(bonusPos.x - 1, bonusPos.y), 0.3f, EaseMotionEffect.Linear, default(Vector2), WrapMode.ClampForever);
                bonus.Fade(1, 0, 0.3f, EaseMotionEffect.Linear, 0f, WrapMode.ClampForever);
                bonus.SetVisible(true);
                scoreAnim = 6;
                timer.AddTimer(TimerId.KMatchCompleteScoreAnim, 0.6f);
            }
            else if (scoreAnim == 6 && gameLevel.newBestScoreFlag) {
                newHighScore.Zoom(2.5f, 1, 1.2f, EaseMotionEffect.Bounce, 0f, WrapMode.Default);
                newHighScore.Fade(0, 1, 0.5f, EaseMotionEffect.Linear, 0f, WrapMode.Default);
                newHighScore.SetVisible(true);
            }
            break;
        }
    }

    private void ExecuteMenu(int index) {
        int controlId = controls[index].GetId();
        // The achievement-card button keeps the popup open. Every other button asks for the menu
        // to be removed, and the popup hides if the command reports success.
        bool removeMenu = controlId != GameConstants.KMenuAchieveCard;
        if (gameLogic.OnMenuCommand(controlId, removeMenu)) {
            Hide();
        }
    }

    private void SetLevelNumber(int level) {
        // Two digits are drawn for level 10 and above, and only the tens and units are used.
        // Example: 23 gives 2 and 3.
        if (level >= 10) {
            transform.Find("UI/Level Num 1").GetComponent<Renderer>().material.mainTexture = texDigit[(level / 10) % 10];
            transform.Find("UI/Level Num 2").GetComponent<Renderer>().material.mainTexture = texDigit[level % 10];
            levelNum2.SetVisible(true);
        }
        else {
            transform.Find("UI/Level Num 1").GetComponent<Renderer>().material.mainTexture = texDigit[level % 10];
            levelNum2.SetVisible(false);
        }
    }

    private void SetCurScore(int number) {
        if (lastScore != number) {
            lastScore = number;
            // Scores are clamped to five digits and filled from the right, with leading zeros
            // shown. Example: 1234 gives Score Num 1 to 5 as 0, 1, 2, 3, 4.
            number = Mathf.Clamp(number, 0, 99999);
            for (int i = 0; i < 5; i++) {
                int digit = number % 10;
                GameObject numObject = transform.Find("UI/Score Num " + (5 - i)).gameObject;
                numObject.GetComponent<Renderer>().material.mainTexture = texDigit[digit];
                number /= 10;
            }
        }
    }

    private void SetAchievement(int achieve) {
        // Star n uses texStar[1] when achieve is at least n, otherwise texStar[0]. Example: 2
        // gives stars 1 and 2 texStar[1] and star 3 texStar[0].
        transform.Find("UI/Star 1").GetComponent<Renderer>().material.mainTexture = texStar[achieve >= 1 ? 1 : 0];
        transform.Find("UI/Star 2").GetComponent<Renderer>().material.mainTexture = texStar[achieve >= 2 ? 1 : 0];
        transform.Find("UI/Star 3").GetComponent<Renderer>().material.mainTexture = texStar[achieve >= 3 ? 1 : 0];
    }

    private void StartNumberAnim(int start, int end, float duration) {
        numberAnimStart = start;
        numberAnimEnd = end;
        numberAnimDuration = duration;
        // Setting the tick to 0 makes Update begin interpolating on its next frame.
        numberAnimTick = 0;
        lastNumberSfxTick = 0;
    }

    private void AbortScoreAnim() {
        // Once at stage 6 the skip does nothing, so repeated presses do not schedule the
        // high-score badge again.
        if (scoreAnim == 6) {
            return;
        }
        GameLevelInfo gameLevel = gameLevelManager.GetCurGameLevel();
        // Jumps straight to the final total and stops any count-up in progress. Stage 6 with a
        // fresh 0.2 s timer lets OnTimer still show the new-high-score badge.
        curScore = gameLevel.completeScore;
        numberAnimTick = -1;
        scoreAnim = 6;
        timer.Reset();
        timer.AddTimer(TimerId.KMatchCompleteScoreAnim, 0.2f);
        bonus.SetVisible(false);
    }
}
