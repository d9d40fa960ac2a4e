/*
 * Dialog for a locked chest that can be closed, opened by purchase or opened by a rewarded video.
 * The video button appears only when an ad can be shown. The dialog reports its state as
 * "ChestTapToUnlock".
 */
using UnityEngine;
using UnityEngine.UI;

public class WaitingDialog : ChestConsumeDialog
{

    public GameObject m_ButtonWatchAD;

    public override void Start()
    {
        base.Start();
        m_ButtonWatchAD.SetActive(CanShowAD());
    }

    public override void OnClick(GameObject go)
    {
        switch (go.name)
        {
            case NAME_BTN_CLOSE:
                Dismiss();
                break;
            case NAME_BTN_WATCH_AD:
                ShowAd();
                break;
            case NAME_BTN_PURCHASE:
                OnPurchaseToOpen();
                break;
        }
    }

    public override string GetCurrentChestState()
    {
        return "ChestTapToUnlock";
    }
}
