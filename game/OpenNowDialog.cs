/*
 * Shows the time left on a chest countdown and the live cost to open the chest now. Assigning
 * countDown makes this dialog the countdown's listener. Each OnTimeChange then updates the time
 * and recomputes mCostToOpen from the seconds left, and OnTimeReachEnd closes the dialog. While
 * isGuiding is true, escape is blocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenNowDialog : ChestConsumeDialog, ChestCountDownListener
{
    private bool mIsGuiding = false;

    public GameObject m_TimeText;
    public GameObject m_WatchAd;

    private ChestCountdown mCountDown;

    public bool isGuiding
    {
        set
        {
            mIsGuiding = value;
            dialogManager.canEscape = !mIsGuiding;
        }
        get
        {
            return mIsGuiding;
        }
    }

    public ChestCountdown countDown
    {
        set
        {
            mCountDown = value;
            mCountDown.listener = this;
        }
        get
        {
            return mCountDown;
        }
    }

    public override void Start()
    {
        base.Start();
        m_WatchAd.SetActive(CanShowAD());
    }

    public void OnTimeChange(long totalSecondsLeft)
    {
        SceneUtil.SetTitle(m_TimeText, TimeUtil.GetFormatTimeStr(totalSecondsLeft));
        // The cost is recomputed on each tick, so it follows the time remaining.
        mCostToOpen = ChestConfigManager.GetChestOpenCostBySeconds(totalSecondsLeft);
        SceneUtil.SetTitle(m_CostText, mCostToOpen + string.Empty);
    }

    public void OnTimeReachEnd()
    {
        Dismiss();
    }

    public override void OnClick(GameObject go)
    {
        switch (go.name)
        {
            case NAME_BTN_CLOSE:
                Dismiss();
                break;
            case NAME_BTN_PURCHASE:
                OnPurchaseToOpen();
                break;
            case NAME_BTN_WATCH_AD:
                ShowAd();
                break;
        }
    }

    public override string GetCurrentChestState()
    {
        return "ChestCountDown";
    }

    public override void Dismiss()
    {
        if (mCountDown != null)
        {
            // The listener is removed so the countdown stops calling back into a closed dialog.
            // Escape is then turned back on, in case a guide had blocked it.
            mCountDown.listener = null;
        }
        dialogManager.canEscape = true;
        base.Dismiss();
    }
}
