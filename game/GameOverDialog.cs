/*
 * Game-over dialog that lets the player watch a video or close, and shows a seconds value and a
 * fill bar that are set from outside through SetTime.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverDialog : AbstractDialog
{

	private GameLogic gameLogic;
	public GameObject timeText;
	private Image progress;

	void Awake ()
	{
		// Cached in Awake so they are ready even if SetTime is called before Start runs.
		gameLogic = GameObject.Find ("Game Logic").GetComponent<GameLogic> ();
		progress = transform.Find ("body/TopProgress/Progress").GetComponent<Image> ();
	}

		public override void Start ()
		{
				base.Start ();
				transform.localPosition = new Vector3 (0, 0, 0);
		}

	// Update is called once per frame
	void Update ()
	{
	}

	public override void OnClick (GameObject go)
	{
		switch (go.name) {
		case "DialogButtonYellow":
			gameLogic.ShowVideo ();
			break;
		case "GameOverCloseButton":
			gameLogic.GameOverDialogClose ();
			Dismiss ();
			break;
		default:
			break;
		}
	}

	public void SetTime (int second, float progressPercent)
	{
				SceneUtil.SetTitle (timeText, second + string.Empty);
		// Image fill runs from 0 to 1, so a value of 0.5 shows half the bar.
		progress.fillAmount = progressPercent;
	}
}
