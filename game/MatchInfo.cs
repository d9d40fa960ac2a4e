/*
 * Runs the in-match heads-up overlay: a gift counter, a warning popup, popups for picked-up items
 * and a 3-2-1 ready countdown, all drawn with Unity's immediate-mode GUI. Awake builds one
 * TextureLayer per element at sizes scaled by Utils.GetScreenScale, Update steps the animations of
 * the visible layers, and OnGUI draws them. Game code drives it through UpdateInfo,
 * ReadyCountDown, WarningPopup, ItemPopup and AddLife. Layer ids also hold state: the countdown's
 * id is the digit on screen, the warning's id is 1 while it shows, and -1 means cleared. Pause
 * hides layers and Resume shows them again based on those ids.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;

public class MatchInfo : MonoBehaviour {

	public GameLogic gameLogic;
	public ScreenControl screenControl;
	public Texture2D progressBar;
	public Texture2D progressIcon;
	public Texture2D progressDeath;
	/// <summary>
	/// Only element 0 is read, and only for its width, which sets how far right of the screen edge
	/// the lives digit sits.
	/// </summary>
	public Texture2D[] lifeIcon;
	/// <summary>
	/// Indexed by digit value: lives are clamped to 0..9, DrawNumber uses each decimal character,
	/// and the countdown starts at index 3, so the entries must run 0 to 9 in order.
	/// </summary>
	public Texture2D[] digit;
	public Texture2D warning;
	/// <summary>
	/// One texture per item popup; ItemPopup maps an item type's numeric value v to index v-1.
	/// </summary>
	public Texture2D[] texItem;
	public Texture2D texItemProgBg;
	public Texture2D texItemProgBar;
	public Texture2D texItemProgShadow;

	private Timer timer;
	private GameDifficulty difficulty;
	private int targetScore;
	private int curScore;
	private int bestScore;
	private int gift;
	private float timeLeft = -1f;
	/// <summary>
	/// A negative value means no item progress; ClearItemProgress sets it back to -1.
	/// </summary>
	private float itemProgress = -1f;
	private TextureLayer lifeLeft;
	/// <summary>
	/// Its id holds the digit now shown, or -1 when no countdown is running.
	/// </summary>
	private TextureLayer readyCountDown;
	private TextureLayer warningPopup;
	private TextureLayer[] itemPopups;
	private bool itemProgressAlert;


	// Use this for initialization
	public void Awake () {
		// Taken from the same GameObject; the countdown steps, ClearFloatingItems, Pause and
		// Resume all depend on it.
		timer = GetComponent<Timer>();

		float screenScale = Utils.GetScreenScale();

		// The lives digit sits 6 scaled pixels plus the icon's width from the left. At scale 1
		// with a 40-pixel icon, x is 46. The y of 100 is not scaled.
		lifeLeft = new TextureLayer(-1, new Rect(6.0f*screenScale + lifeIcon[0].width*screenScale, 100f, 60f*screenScale, 60f*screenScale), digit[0]);
		// Centred on screen at the size of digit 0, and hidden until ReadyCountDown runs.
		readyCountDown = new TextureLayer(-1, new Rect((Screen.width - digit[0].width*screenScale)/2, (Screen.height - digit[0].height*screenScale)/2, digit[0].width*screenScale, digit[0].height*screenScale), digit[0]);
		readyCountDown.SetVisible(false);
		warningPopup = new TextureLayer(-1, new Rect((Screen.width - warning.width*screenScale)/2, Screen.height*0.32f - warning.height*screenScale/2, warning.width*screenScale, warning.height*screenScale), warning);
		warningPopup.SetVisible(false);

		// Item popups share the warning's placement, centred horizontally at 32% of screen height.
		itemPopups = new TextureLayer[texItem.Length];
		for (int i = 0; i < itemPopups.Length; i++) {
			itemPopups[i] = new TextureLayer(-1, new Rect((Screen.width - texItem[i].width*screenScale)/2, Screen.height*0.32f - texItem[i].height*screenScale/2, texItem[i].width*screenScale, texItem[i].height*screenScale), texItem[i]);
			itemPopups[i].SetVisible(false);
		}
	}
	
	// Update is called once per frame
	public void Update () {

		// Hidden layers are not stepped, even if an animation was started on them.
		if (lifeLeft.IsVisible() && lifeLeft.IsAnimating()) lifeLeft.Animate();
		if (readyCountDown.IsVisible() && readyCountDown.IsAnimating()) readyCountDown.Animate();
		if (warningPopup.IsVisible() && warningPopup.IsAnimating()) warningPopup.Animate();
		for (int i = 0; i < itemPopups.Length; i++) {
			if (itemPopups[i].IsVisible() && itemPopups[i].IsAnimating()) itemPopups[i].Animate();
		}
	}

	public void OnGUI() {

		// Nothing is drawn while help is showing, but Update keeps advancing the animations.
		if (screenControl.IsShowingHelp()) return;

		float screenScale = Utils.GetScreenScale();

		float centerX = Screen.width * 0.5f;

		// The gift count is drawn left-anchored at 40% digit size, only when gifts are enabled and
		// the status is neither Renew nor None.
		if (gameLogic.IsGiftEnabled() && gameLogic.GetStatus() != Status.Renew && gameLogic.GetStatus() != Status.None) DrawNumber(gift.ToString(), new Vector2(10f*screenScale, 150f*screenScale),0.4f, 0);

		if (itemProgress >= 0f) {}

		// Later GUI draws land on top, so the countdown covers the warning, and the warning covers
		// the item popups.
		for (int i = 0; i < itemPopups.Length; i++) {
			if (itemPopups[i].IsVisible()) itemPopups[i].Draw();
		}

		if (warningPopup.IsVisible()) warningPopup.Draw();
		if (readyCountDown.IsVisible()) readyCountDown.Draw();
	}

	public void Show() {
		gameObject.SetActive(true);
	}

	public void Hide() {

		gameObject.SetActive(false);	
	}

	public void ClearFloatingItems() {

		ClearWarningPopup();
		ClearReadyCountDown();
		ClearItemPopups();
		ClearItemProgress();
		// Resetting the timer after the removals starts the next match with no pending callbacks.
		timer.Reset();
	}

	public void UpdateInfo(GameDifficulty difficulty, int targetScore, int curScore, int bestScore, int lifeLeft, int gift) {

		this.difficulty = difficulty;
		this.targetScore = targetScore;
		this.curScore = curScore;
		this.bestScore = bestScore;

		// Clamping keeps the index in the digit array, so 12 lives show as 9 and a negative count
		// shows as 0.
		this.lifeLeft.SetImage(digit[Mathf.Clamp(lifeLeft, 0, 9)]);

		this.gift = gift;
	}

	/// <summary>
	/// Each step fades from 1 to 0 and zooms from 2 to 0.6 over 0.6 s. A one-second timer then lets
	/// OnTimer show the next digit.
	/// </summary>
	public void ReadyCountDown() {

		readyCountDown.Reset();
		readyCountDown.SetImage(digit[3]);
		readyCountDown.Fade(1.0f, 0f, 0.6f, EaseMotionEffect.Linear, 0f, WrapMode.Once);
		readyCountDown.Zoom(2.0f, 0.6f, 0.6f, EaseMotionEffect.Linear, 0f, WrapMode.Once);
		readyCountDown.SetVisible(true);
		readyCountDown.SetId(3);

		timer.AddTimer(TimerId.KMatchInfoReadyCountDown, 1.0f);
	}

	public void ClearReadyCountDown() {

		readyCountDown.Reset();
		// Removing the pending timer stops a later OnTimer from carrying on the count.
		timer.RemoveTimer(TimerId.KMatchInfoReadyCountDown);
		readyCountDown.SetId(-1);
		readyCountDown.SetVisible(false);
	}

	public void WarningPopup() {

		// StartCoroutine cannot run on an inactive object, so no warning is shown while the
		// overlay is hidden.
		if (!gameObject.activeSelf) return;

		warningPopup.Reset();
		warningPopup.SetVisible(true);
		warningPopup.Zoom(0.5f, 1.0f, 0.6f, EaseMotionEffect.Elastic, 0f, WrapMode.Once);
		// Id 1 marks the warning as showing, so Resume shows it again after a Pause.
		warningPopup.SetId(1);

		// Timeline: an elastic zoom in over 0.6 s, a hold until 2 s, a 0.2 s fade and shrink, then
		// it is hidden.
		StartCoroutine(FadeWarningPopup());
	}

	private IEnumerator FadeWarningPopup() {

		yield return new WaitForSeconds(2.0f);
		// If something hid the warning meanwhile, such as Pause, the fade is skipped. The id still
		// becomes -1 below, so Resume will not bring it back.
		if (warningPopup.IsVisible()) {
			warningPopup.Fade(1.0f, 0f, 0.2f, EaseMotionEffect.Linear, 0f, WrapMode.Once);
			warningPopup.Zoom(1.0f, 0.6f, 0.2f, EaseMotionEffect.Linear, 0f, WrapMode.Once);
		}

		yield return new WaitForSeconds(0.2f);
		if (warningPopup.IsVisible()) warningPopup.SetVisible(false);
		warningPopup.SetId(-1);
	}

	private void ClearWarningPopup() {

		warningPopup.Reset();
		warningPopup.SetId(-1);
		warningPopup.SetVisible(false);
	}

	public void ItemPopup(PlatformItemType type) {

		// Item type values start at 1 here: value 1 selects texItem[0], value 2 selects
		// texItem[1].
		int index = (int)type - 1;

		itemPopups[index].Reset();
		itemPopups[index].SetVisible(true);
		// The popup rises from 36% to 32% of screen height over 1.5 s, while the zoom and fade-in
		// finish in the first 0.3 s.
		itemPopups[index].Move(new Vector2(Screen.width*0.5f, Screen.height*0.36f), new Vector2(Screen.width*0.5f, Screen.height*0.32f), 1.5f, EaseMotionEffect.Linear, Vector2.zero, WrapMode.Once);
		itemPopups[index].Zoom(0.5f, 1.0f, 0.3f, EaseMotionEffect.Linear, 0f, WrapMode.Once);
		itemPopups[index].Fade(0.0f, 1f, 0.3f, EaseMotionEffect.Linear, 0f, WrapMode.Once);

		// The local coroutine captures index, so popups started by separate calls fade out on
		// their own schedules.
		StartCoroutine(FadeItemPopup());

		// Like the warning, the popup stays up while it rises, then leaves upwards and fades out.
		IEnumerator FadeItemPopup() {
			yield return new WaitForSeconds(1.5f);
			if (itemPopups[index].IsVisible()) {
				itemPopups[index].Move(new Vector2(Screen.width*0.5f, Screen.height*0.32f), new Vector2(Screen.width*0.5f, Screen.height*0.22f), 0.2f, EaseMotionEffect.Linear, Vector2.zero, WrapMode.Once);
				itemPopups[index].Fade(1.0f, 0f, 0.2f, EaseMotionEffect.Linear, 0f, WrapMode.Once);
			}
			yield return new WaitForSeconds(0.2f);
			if (itemPopups[index].IsVisible()) itemPopups[index].SetVisible(false);
		}
	}

	/// <summary>
	/// Only visibility is changed; a pending fade coroutine finds its popup hidden and skips the
	/// exit animation.
	/// </summary>
	private void ClearItemPopups() {

		for (int i = 0; i < itemPopups.Length; i++) {
			itemPopups[i].SetVisible(false);
		}
	}

	/// <summary>
	/// Unlike UpdateInfo, this also bounces the new digit with an elastic zoom.
	/// </summary>
	public void AddLife(int lifeLeft) {

		this.lifeLeft.SetImage(digit[Mathf.Clamp(lifeLeft, 0, 9)]);
		this.lifeLeft.Zoom(0.5f, 1.0f, 0.6f, EaseMotionEffect.Elastic, 0f, WrapMode.Once);
	}

	public void UpdateItemProgress(float prog, bool alert) {

		// Used in DrawItemProgress as a 0..1 multiplier on the bar width; a negative value means
		// no bar.
		itemProgress = prog;
		itemProgressAlert = alert;
	}

	private void ClearItemProgress() {

		itemProgress = -1f;
		itemProgressAlert = false;
	}
	
	///////////////////////////////////////////////////////////////////////////

	public void Pause() {

		// A paused timer holds back any pending countdown step until Resume.
		timer.Pause();		// timer pausing
		readyCountDown.SetVisible(false);
		warningPopup.SetVisible(false);
	}
	
	public void Resume() {

		timer.Resume();
		// The countdown's id is 1 or more while counting, and the warning's id is 1 while showing,
		// so only interrupted layers reappear.
		if (readyCountDown.GetId() >= 1) readyCountDown.SetVisible(true);
		if (warningPopup.GetId() >= 1) warningPopup.SetVisible(true);
	}

	public void OnTimer(TimerId id) {

		if (id == TimerId.KMatchInfoReadyCountDown) {

			// Trace from ReadyCountDown: id 3 → 2 → 1, and the tick after 1 hides it, so the count
			// lasts three seconds.
			if (readyCountDown.GetId() <= 1) {
				readyCountDown.SetId(-1);
				readyCountDown.SetVisible(false);
			}
			else {
				readyCountDown.SetId(readyCountDown.GetId() - 1);
				readyCountDown.SetImage(digit[readyCountDown.GetId()]);
				readyCountDown.Fade(1.0f, 0f, 0.6f, EaseMotionEffect.Linear, 0f, WrapMode.Once);
				readyCountDown.Zoom(2.0f, 0.6f, 0.6f, EaseMotionEffect.Linear, 0f, WrapMode.Once);
				timer.AddTimer(TimerId.KMatchInfoReadyCountDown, 1.0f);
			}
		}
	}

	///////////////////////////////////////////////////////////////////////////
	// Draw number
	private void DrawNumber(string number, Vector2 pos, float scale, int anchor) {

		// Anchor 0 aligns left, 1 centres and 2 aligns right on pos.x; pos.y is the vertical
		// centre. With a negative space the digits overlap by 2 scaled pixels. At scale 1 with
		// 40-pixel digits, "25" is 2*40-2 = 78 wide, and centred it starts at pos.x-39.
		float screenScale = Utils.GetScreenScale();
		
		float width = digit[0].width * screenScale * scale;
		float height = digit[0].height * screenScale * scale;
		float space = -2f * screenScale;
		
		float totalWidth = number.Length * width + (number.Length -1) * space;
		
		float x = ((anchor == 1) ? pos.x - totalWidth * 0.5f : ((anchor == 2) ? pos.x - totalWidth : pos.x));

		float y = pos.y - height * 0.5f;
		
		for (int i = 0; i < number.Length; i++) {

			// Each character is parsed as one digit to pick its texture, so number must contain
			// only the characters 0 to 9.
			int digitIndex = int.Parse(number.Substring(i, 1));
			GUI.DrawTexture(new Rect(x + i * (width + space), y, width, height), digit[digitIndex]);
		}
	}

	///////////////////////////////////////////////////////////////////////////
	// Draw time
	private void DrawTime(float time, Vector2 pos) {
	}

	///////////////////////////////////////////////////////////////////////////
	// Draw item progress

	private void DrawItemProgress(Vector2 center) {
		
		float screenScale = Utils.GetScreenScale();
		
		float bgWidth = texItemProgBg.width * screenScale;
		float bgHeight = texItemProgBg.height * screenScale;
		float barWidth = texItemProgBar.width * screenScale;
		float barHeight = texItemProgBar.height * screenScale;
		
		GUI.DrawTexture(new Rect(center.x - bgWidth *0.5f, center.y - bgHeight * 0.5f, bgWidth, bgHeight), texItemProgBg);
		// The bar keeps its full-width left edge and its width is scaled by itemProgress, so it
		// fills from left to right. The shadow is drawn last, over the bar.
		GUI.DrawTexture(new Rect(center.x - barWidth * 0.5f, center.y - barHeight * 0.5f, barWidth * itemProgress, barHeight), texItemProgBar);
		GUI.DrawTexture(new Rect(center.x - bgWidth *0.5f, center.y - bgHeight * 0.5f, bgWidth, bgHeight), texItemProgShadow);
	}
}
