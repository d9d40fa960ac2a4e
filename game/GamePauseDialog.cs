/*
 * Pause menu that wires up its child buttons in Awake, maps the clicked button to a menu id and
 * forwards that id to the game logic, hiding itself only when the command is accepted.
 */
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
				int menuId = 0;

				switch (go.name) {
				case "ResumeButton":
						menuId = GameConstants.KMenuResume;
						break;
				case "RestartButton":
						menuId = GameConstants.KMenuRestart;
						break;
				case "ExitButton":
						// A player who has not finished the start guide exits to home instead of
						// the level menu, and a missing flag counts as 0.
						if (GameData.GetInstance ().GetInt (GameDataDef.KEY_HAVE_GUIDED_START, 0) != 1) {
								menuId = GameConstants.KMenuHome;
						} else {
								menuId = GameConstants.KMenuLevelMenu;
						}
						break;
				default:
						break;
				}

				// An id of 0 marks an unknown button, which does nothing.
				if (menuId != 0) {
						ExecuteMenu (menuId);
				}
		}

		private void ExecuteMenu (int menuId)
		{
				if (gameLogic.OnMenuCommand (menuId)) {
						gameObject.SetActive (false);
				}
		}
}
