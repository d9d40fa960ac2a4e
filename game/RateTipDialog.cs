/*
 * Shows the rate tip with its DAYS placeholder filled in; the negative button returns to the level
 * menu, and the positive one closes this dialog and opens the rate-stars dialog.
 */
using UnityEngine;

public class RateTipDialog : AbstractDialog
{

    private TypogenicTextHolder2D mTextHolder;
    
    private void Awake()
    {
        mTextHolder = GetComponent<TypogenicTextHolder2D>();
    }

    public void SetDays(int days)
    {
        // The holder's current text is the template, so Awake must have run first; days 1 gives "1
        // Day" and 3 gives "3 Days".
        string template = mTextHolder.text.Text;
        string daysStr = days == 1 ? "1 Day" : days + " Days";
        template = TextUtil.SetVariable(template, "DAYS", daysStr);
        mTextHolder.SetText(template);
    }

    public override void OnClick(GameObject go)
    {
        switch (go.name)
        {
            case "NegativeButton":
                GameLogic gameLogic = GameObject.Find("/Game Logic").GetComponent<GameLogic>();
                gameLogic.OnMenuCommand(GameConstants.KMenuLevelMenu, false);
                break;
            case "PositiveButton":
                Dismiss();
                ChickenRun chickenRun = GameObject.Find("/Main").GetComponent<ChickenRun>();
                chickenRun.ShowDialog(ChickenRun.RATE_STARS_DIALOG_INDEX);
                AppUtils.Upload101WithTab("chicken2_star_show");
                break;
        }
    }
}
