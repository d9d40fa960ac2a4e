/*
 * Scene controller for the rankings screen. Back returns Home, and NameEditor asks RankingsManager
 * to edit the stored nickname, or "User" when none is saved. Buttons whose names start with "Tab"
 * are passed on through SetTabFocus.
 */
using UnityEngine;

public class Ranking : SceneMain
{
    private const string TAB = "Tab";
    public override void OnClick(GameObject go)
    {
        switch (go.name)
        {
            case "Back":
                OnBackKeyPressed();
                break;
            case "NameEditor":
                string nickname = GameData.GetInstance().GetString("nickname");
                if (nickname == null || nickname.Length == 0)
                {
                    nickname = "User";
                }
                RankingsManager.RequestEditNickname(nickname);
                break;
            default:
                if (go.name.StartsWith(TAB))
                {
                    OnClickTab(go);
                }
                break;
        }
    }

    private void OnClickTab(GameObject go)
    {
        // SendMessage reaches any component on this GameObject that defines SetTabFocus, such as
        // RankingTabs.
        SendMessage("SetTabFocus", go.name);
    }

    protected override void OnBackKeyPressed()
    {
        SceneUtil.GotoScene("Home");
    }
}
