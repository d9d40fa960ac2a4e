using UnityEngine;

public class GamePauseDialog : MonoBehaviour
{

		public GameLogic gameLogic;

		/**
		 * 显示暂停菜单
		 * 
		 */
		public void Show ()
		{
				gameObject.SetActive (true);
		}

		/**
		 * 隐藏暂停菜单
		 * 
		 */
		public void Hide ()
		{
				gameObject.SetActive (false);
		}

		public void Awake ()
		{
				// Wires every button under this view to OnClick once, at creation.
				SceneUtil.AttachNguiButtonsInViewTree (transform, OnClick);
		}

		// Use this for initialization
		public void Start ()
		{
		}

		// Update is called once per frame
		public void Update ()
		{
				
		}

		private void OnClick (GameObject go)
		{
				int arg = 0;

				switch (go.name) {
				case "ResumeButton":
						arg = GameConstants.KMenuResume;
						break;
				case "RestartButton":
						arg = GameConstants.KMenuRestart;
						break;
				case "ExitButton":
						// Exit goes home until the start guide has been marked done (flag 1), then
						// to the level menu.
						if (GameData.GetInstance ().GetInt ("have_guided_start", 0) != 1) {
								arg = GameConstants.KMenuHome;
						} else {
								arg = GameConstants.KMenuLevelMenu;
						}
						break;
				default:
						break;
				}

				// Zero means an unknown button, so nothing runs.
				if (arg != 0) {
						ExecuteMenu (arg);
				}
		}

		private void ExecuteMenu (int index)
		{
				if (gameLogic.OnMenuCommand (index)) {
						// The menu hides only when GameLogic accepts the command; a refused
						// command leaves it open.
						gameObject.SetActive (false);
				}
		}
}
