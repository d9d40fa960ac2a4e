/*
 * Runs the dialog shown after a failed level. Start reads the current level's suggested upgrade
 * chicken from the pattern data and shows its sprite as the icon. Each button then logs a tagged
 * click, may ask the host to show a fullscreen ad, and sends a menu command to the game logic.
 */
using UnityEngine;
using UnityEngine.UI;

public class FailDialog : AbstractDialog
{

		private GameLogic mGameLogic;
		private int mLevelIndex;
		private string mChicken;

		public override void Start ()
		{
				base.Start ();
				mGameLogic = GameObject.Find ("/Game Logic")
						.GetComponent<GameLogic> ();
				mLevelIndex = mGameLogic.gameLevelManager.GetCurGameLevel ().level;
				// Loaded first so that GetLevelDifficulty has data to read.
				PlatformPatternManager.Load ();
				mChicken = PlatformPatternManager.GetLevelDifficulty (mLevelIndex).upgradeTipChicken;
				Sprite sp = ResourceManager.LoadSprite (ResourceDef.SHOP_PACK_DIR + mChicken);
				SceneUtil.SetImage (transform.Find ("body/content/icon").gameObject, sp);
		}

		public override void OnClick (GameObject go)
		{
				switch (go.name) {
				case "NegativeButton":
						AppUtils.Upload101WithTab ("chicken2_tips_click", null, 2);
						mGameLogic.OnMenuCommand (GameConstants.KMenuRestart);
						Dismiss ();
						break;
				case "PositiveButton":
						ShowFullscreenAd (GameConstants.GOMO_AD_MODULE_DEFAULT, GameConstants.GOMO_AD_MODULE_DEFAULT);
						AppUtils.Upload101WithTab ("chicken2_tips_click", null, 3);
						// Hands the suggested chicken over before the role menu opens.
						Role.SetStartDisplayingChicken (mChicken);
						mGameLogic.OnMenuCommand (GameConstants.KMenuRole);
						break;
				case "close":
						ShowFullscreenAd (GameConstants.GOMO_AD_MODULE_FAIL_DIALOG_CLOSE, GameConstants.GOMO_AD_MODULE_FAIL_DIALOG_CLOSE);
						LevelMap.PrepareToShowUpgradeTip (mLevelIndex);
						mGameLogic.OnMenuCommand (GameConstants.KMenuLevelMenu);
						break;
				}
		}
		private void ShowFullscreenAd (int arg1, int arg2)
		{
				// Forwards the module ids to the host unchanged, and every caller here passes the
				// same id twice.
				AppUtils.SendHostMessage (GameConstants.MSG_START_SHOW_GOMO_AD, arg1, arg2);
		}
}
