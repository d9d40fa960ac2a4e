/*
 * Handles the dialog's two buttons. "close" returns to the level menu, while "PositiveButton" logs
 * an analytics click tagged 1 and opens the role menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class CompleteNot3StarDialog : AbstractDialog
{
		private GameLogic mGameLogic;

		public override void Start ()
		{
				base.Start ();
				// Cached at start, because OnClick assumes this object exists.
				mGameLogic = GameObject.Find ("/Game Logic").GetComponent<GameLogic> ();
		}

		public override void OnClick (GameObject go)
		{
				switch (go.name) {
				case "close":
						mGameLogic.OnMenuCommand (GameConstants.KMenuLevelMenu);
						break;
				case "PositiveButton":
						{
								AppUtils.Upload101WithTab ("chicken2_tips_click", null, 1);
								mGameLogic.OnMenuCommand (GameConstants.KMenuRole);
						}
						break;
				}
		}
}
