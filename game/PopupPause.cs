/*
 * Shows the pause menu: a fading dim over the screen, a panel and three buttons for resume,
 * restart and level menu. Update tracks a press: pressing records the button hit, and releasing
 * over that same button runs it. Running it passes the button's menu id to GameLogic.OnMenuCommand
 * and hides the popup when that returns true. Show relies on the dim layer that Awake creates.
 */
using UnityEngine;

public class PopupPause : MonoBehaviour {

	public GameLogic gameLogic;
	public Texture2D texDim;
	public Texture2D bg;
	public Texture2D btnResume;
	public Texture2D btnRestart;
	public Texture2D btnMainMenu;

	private TextureLayer dim;
	private TextureLayer[] controls;
	private Rect rcPopup;
	private int lastPressedControl = -1;

	public void Show() {
		gameObject.SetActive(true);
		dim.Fade(0f, 0.5f, 0.5f, EaseMotionEffect.Linear, 0f, WrapMode.Once);
	}

	public void Hide() {
		gameObject.SetActive(false);

	}

	public void Awake() {

		float screenScale = Utils.GetScreenScale();

		dim = new TextureLayer(-1, new Rect(0, 0, Screen.width, Screen.height), texDim);

		rcPopup = new Rect((Screen.width - bg.width*screenScale)/2, 290*screenScale - bg.height*screenScale/2, bg.width * screenScale, bg.height * screenScale);

		int numMenu = 3;
		controls = new TextureLayer[numMenu];
		float size = 160f * screenScale;
		float margin = 40f * screenScale;
		// This spreads three 160-pixel buttons across the panel inside 40-pixel margins. With a
		// 640-pixel panel at scale 1, the gap is (640-80-480)/2 = 40.
		float padding = (rcPopup.width - margin*2 - size*numMenu) / (numMenu - 1);
		for (int i = 0; i < numMenu; i++) {
			// Each button's id is the menu constant later handed to OnMenuCommand; buttons are
			// centred 220 scaled pixels below the panel's top.
			controls[i] = new TextureLayer((i == 0) ? GameConstants.KMenuResume : ((i == 1) ? GameConstants.KMenuRestart : GameConstants.KMenuLevelMenu), new Rect(rcPopup.x + margin + i*(padding + size), rcPopup.y + 220*screenScale - size/2, size, size), ((i == 0) ? btnResume : ((i == 1) ? btnRestart : btnMainMenu)));
		}
	}

	public void Update() {

		Vector2 touchPos = Input.mousePosition;
		// Input.mousePosition counts y from the bottom, while GUI rects count from the top, so y
		// is flipped before hit testing.
		touchPos.y = Screen.height - touchPos.y;
		
		Rect[] rcControls = new Rect[controls.Length];
		for (int i = 0; i < controls.Length; i++) {
			rcControls[i] = controls[i].GetHitRect();
		}

		if (Input.GetMouseButtonDown(0)) {
			lastPressedControl = -1;
			int hit = Utils.HitTest(touchPos, rcControls);
			if (hit >= 0) {
				lastPressedControl = hit;
				controls[lastPressedControl].Click();
			}
		}
		else if (Input.GetMouseButtonUp(0)) {
			if (lastPressedControl >= 0) {
				int hit = Utils.HitTest(touchPos, rcControls);
				// Releasing anywhere but the pressed button cancels the press.
				if (hit == lastPressedControl) {
					ExecuteMenu(lastPressedControl);
				}
			}
			lastPressedControl = -1;
		}

		for (int i = 0; i < controls.Length; i++) {
			if (controls[i].IsVisible() && controls[i].IsAnimating()) controls[i].Animate();
		}
		// The dim is animated every frame so Show's fade-in runs.
		dim.Animate();
	}

	public void OnGUI() {

		dim.Draw();

		GUI.DrawTexture(rcPopup, bg);

		for (int i = 0; i < controls.Length; i++) {
			if (controls[i].IsVisible()) controls[i].Draw();
		}
	}

	private void ExecuteMenu(int index) {

		int id = controls[index].GetId();
		// The popup closes only when GameLogic accepts the command.
		if (gameLogic.OnMenuCommand(id, false)) gameObject.SetActive(false);
	}

}
