/*
 * Handles clicks in the shop scene: Back returns to SceneUtil.fromSceneName, or "Home" when none
 * is set, and any object whose name starts with "Tab" sends its name as a SetTabFocus message.
 */
using UnityEngine;

public class Shop : SceneMain
{
    private const string TAB = "Tab";

    public override void Awake()
    {
		base.Awake();
        InitObject();
    }

    private void InitObject(){
    }

	public override void OnClick(GameObject go)
	{
		switch(go.name)
		{
		case "Back":
			OnBackKeyPressed();
			break;
		default:
			if (go.name.StartsWith (TAB)) {
				OnClickTab (go);
			}
			break;
		}
	}


	void OnClickTab(GameObject go){
		SendMessage("SetTabFocus", go.name);
	}

	protected override void OnBackKeyPressed()
	{
		string gotoScene = "Home";
		if (SceneUtil.fromSceneName != null) {
			gotoScene = SceneUtil.fromSceneName;
		}
		SceneUtil.GotoScene (gotoScene);
	}
}
