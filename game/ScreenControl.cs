/*
 * Draws a set of up to six TextureLayer controls and turns taps on them into menu commands for
 * GameLogic. Input is read only while legacy touch is on. A press over a control records it and
 * plays click feedback, and the command runs only if the release lands on that same control.
 * Visible animating layers are advanced every Update and drawn in OnGUI.
 */
using UnityEngine;

public class ScreenControl : MonoBehaviour {
    public GameLogic gameLogic;
    public GameSettingManager gameSettingManager;
    public GameLevelManager gameLevelManager;
    public Texture2D texDim;
    public Texture2D texIKnow;
    public Texture2D texIconMenu, texIconPause, texIconRun;

    TextureLayer[] layers;

    string lastHelpInfo;
    int lastPressedControl = -1;

    public void Reset() {
        for (int i = 0; i < layers.Length; i++) {
            if (layers[i] != null)
                layers[i].SetVisible(false);
        }

        if (gameSettingManager.IsHelpControlNeeded()) {
            string curHelpInfo = gameSettingManager.GetLatestHelpControl();
            if (lastHelpInfo != null && lastHelpInfo != curHelpInfo) {
            }
        }
    }

    public bool IsShowingHelp() {
        return false;
    }

    // Use this for initialization
    public void Awake() {
        // Slots start out null, and every loop here skips null entries.
        layers = new TextureLayer[6];
    }

    // Update is called once per frame
    public void Update() {
        // process input
        if (gameLogic.legacyTouchEnabled) {
            Vector2 inputPos = Input.mousePosition;
            // Input.mousePosition counts y from the bottom of the screen while GUI rects count
            // from the top, so y is flipped before hit testing.
            inputPos.y = Screen.height - inputPos.y;

            int i;
            Rect[] layerRect = new Rect[layers.Length];
            for (i = 0; i < layerRect.Length; i++) {
                if (layers[i] != null) {
                    // Hidden layers and layers with a negative id get an empty rect, so they
                    // cannot be hit. Null slots keep the default empty Rect.
                    layerRect[i] = (layers[i].IsVisible() && layers[i].GetId() >= 0) ? layers[i].GetHitRect() : new Rect(0, 0, 0, 0);
                }
            }

            if (Input.GetMouseButtonDown(0)) {
                lastPressedControl = -1;
                int hit = Utils.HitTest(inputPos, layerRect);
                if (hit >= 0) {
                    lastPressedControl = hit;

                    // Control 1 gets the sound but not the click pulse.
                    if (lastPressedControl != 1) {
                        layers[lastPressedControl].Click();
                    }
                    Utils.PlaySfx("click");
                }
            } else if (Input.GetMouseButtonUp(0)) {
                if (lastPressedControl >= 0) {
                    int hit = Utils.HitTest(inputPos, layerRect);
                    // Releasing outside the pressed control cancels the command.
                    if (hit == lastPressedControl) {
                        ExecuteMenu(lastPressedControl);
                    }
                }
                lastPressedControl = -1;
            }
        } else {
            // Turning touch off drops any press in progress.
            lastPressedControl = -1;
        }

        foreach (TextureLayer layer in layers) {
            if (layer != null && layer.IsVisible() && layer.IsAnimating()) {
                layer.Animate();
            }
        }
    }

    public void OnGUI() {
        // Layers are drawn in slot order, so higher slots appear over lower ones.
        foreach (TextureLayer layer in layers) {
            if (layer != null && layer.IsVisible()) {
                layer.Draw();
            }
        }
    }

    void ExecuteMenu(int index) {
        bool doClose = false;
        int id = layers[index].GetId();

        // Close commands are handled here and never reach GameLogic. The know-and-close variant
        // also turns the help control off and saves that setting.
        if (id == GameConstants.KMenuClose || id == GameConstants.KMenuKnowAndClose) {
            if (id == GameConstants.KMenuKnowAndClose) {
                gameSettingManager.TurnOffHelpControl();
                gameSettingManager.Save();
            }
            doClose = true;
        }
        
        // Layers faded to half alpha or less ignore the command.
        if (!doClose && layers[index].GetAlpha() > 0.5f) {
            Debug.Log("id = " + id);
            gameLogic.OnMenuCommand(id);
        }
    }

    public void UpdateLayerWhenGameOver(bool visible) {
    }
}
