/*
 * Handles the star-rating prompt's buttons: the negative one closes it and opens the feedback
 * dialog through the ChickenRun component on /Main, while the positive one asks the host to open
 * the market, returns to the level menu and stores 999 as the rate-tip show count.
 */
using UnityEngine;

public class RateStarsDialog : AbstractDialog
{

    public override void OnClick(GameObject go)
    {
        switch (go.name)
        {
            case "NegativeButton":
                Dismiss();
                ChickenRun chickenRun = GameObject.Find("/Main").GetComponent<ChickenRun>();
                FeedbackDialog[] feedbackDialogs = chickenRun.ShowDialog(ChickenRun.FEEDBACK_DIALOG_INDEX).GetComponents<FeedbackDialog>();
                AppUtils.Upload101WithTab("chicken2_feedback_show");
                break;
            case "PositiveButton":
                AppUtils.PostHostMessage(GameConstants.MSG_BROWSE_MARKET_VIA_UNITY, 0, 0, null, 550L);
                GameLogic gameLogic = GameObject.Find("/Game Logic").GetComponent<GameLogic>();
                gameLogic.OnMenuCommand(GameConstants.KMenuLevelMenu, false);
                AppUtils.Upload101WithTab("chicken2_star_gp");
                GameData.GetInstance().SetInt(GameDataDef.KEY_RATE_TIP_SHOW_COUNT, 999);
                break;
        }
    }
}
