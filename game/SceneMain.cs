/*
 * Base for scene controllers. Awake spawns background music unless an object tagged BGM exists;
 * Start wires the dialog manager and tagged buttons and applies sound settings. Update polls the
 * back key, and HandleMessage dispatches host messages by what.
 */
using UnityEngine;

public class SceneMain: MonoBehaviour
{
	public DialogManagerNew mDialogManager;

	public virtual void Awake()
	{
		if (GameObject.FindGameObjectWithTag ("BGM") == null) {
			Object.Instantiate(ResourceManager.LoadPrefab("Music Sfx/BGM", true));
		}
	}

	public virtual void Start()
	{
		mDialogManager = GetComponent<DialogManagerNew>();
		
		SceneUtil.HandleSceneEntered();
		SceneUtil.RemoveEditorOnlyObjects();

		SceneUtil.AttachNguiButtonsByTag(OnClick);

		GameData gameData = GameData.GetInstance();
		// A missing key counts as enabled; only a stored 0 disables music or sound.
		Utils.isBgMusicEnabled = (!gameData.HasKey(GameDataDef.SETTING_MUSIC) || (gameData.GetInt(GameDataDef.SETTING_MUSIC) != 0));
		Utils.isSfxEnabled = (!gameData.HasKey(GameDataDef.SETTING_SOUND) || (gameData.GetInt(GameDataDef.SETTING_SOUND) != 0));
		BackgroundMusic.sInstance.ApplyMusicSetting();

		BackgroundMusic.sInstance.PlayMusic("Music Sfx/menu bg");
	}

	public virtual void Update ()
	{
		CheckBackKeyEvent();
	}

	public virtual void HandleMessage(string msgStr)
	{
		Message msg = Message.Obtain(msgStr);
		if (msg.what == GameConstants.MSG_RESULT_GET_SERVER_TIME)
		{
			// long.Parse throws if extra is not a whole number.
			long serviceTimestamp = long.Parse(msg.extra);
			TimeUtil.serviceTimestamp = serviceTimestamp;

			LifeCountDownTask.TryUpdateTime();
		} else if (msg.what == GameConstants.MSG_VIDEO_READY)
		{
			RewardVideo.GetInstance().isAndroidVideoReady = msg.arg1 == 1;
		}
		else if (msg.what == GameConstants.MSG_VIDEO_RESULT)
		{
			RewardVideo.GetInstance().OnAndroidVideoResult(msg.arg1);
		}
		else if (msg.what == GameConstants.MSG_ON_PAUSE) {
			ChestManager.UpdateRewardStateToHost ();
		}
	}
	
	void CheckBackKeyEvent ()
	{
		// Escape, which Unity also reports for the Android back button, closes the open dialog
		// only when it allows escaping; with none showing it goes to OnBackKeyPressed.
		if (Input.GetKeyUp (KeyCode.Escape)) {
			if (mDialogManager == null || !mDialogManager.isShowing) {
				OnBackKeyPressed ();
			} else {
				if (mDialogManager.canEscape) {
					mDialogManager.Dismiss();
				}
			}
            return;
		}
	}

	protected virtual void OnBackKeyPressed()
	{
		
	}

	public virtual void OnClick (GameObject go)
	{
	}
}
