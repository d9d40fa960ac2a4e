/*
 * Lets the player send typed feedback or cancel, and both buttons return to the level menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class FeedbackDialog : AbstractDialog
{

		public override void OnClick (GameObject go)
		{
				switch (go.name) {
				case "NegativeButton":
						GameLogic gameLogic = GameObject.Find ("/Game Logic")
								.GetComponent<GameLogic> ();
						gameLogic.OnMenuCommand (GameConstants.KMenuLevelMenu);
						
						break;
				case "PositiveButton":
						InputField input = transform.Find ("body/content/InputField").GetComponent<InputField> ();
						string feedback = input.text;
						
						// The input text goes to the host as the message's string argument, with
						// both int arguments set to 0, and an empty field is sent as it is.
						AppUtils.SendHostMessage (GameConstants.MSG_SEND_FEEDBACK_VIA_UNITY, 0, 0, feedback);
						GameLogic gameLogicc = GameObject.Find ("/Game Logic")
								.GetComponent<GameLogic> ();
						gameLogicc.OnMenuCommand (GameConstants.KMenuLevelMenu);
						AppUtils.Upload101WithTab ("chicken2_feedback_send", null, 0);
						break;
				}
		}
}
