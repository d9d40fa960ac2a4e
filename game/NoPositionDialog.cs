/*
 * Chest dialog that offers purchase or a rewarded video. Exactly one of the watch-ad and cancel
 * buttons is visible, depending on whether an ad can be shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoPositionDialog : ChestConsumeDialog
{
    public GameObject m_ButtonWatchAD;
    public GameObject m_ButtonCancel;

    public override void Start()
    {
        base.Start();
        m_ButtonCancel.SetActive(!CanShowAD());
        m_ButtonWatchAD.SetActive(CanShowAD());
    }

    public override void OnClick(GameObject go)
    {
        switch (go.name)
        {
            case NAME_BTN_CANCEL:
            case NAME_BTN_CLOSE:
                // Cancel or close clears the stored pending completion chest before the dialog
                // goes away.
                GameData.GetInstance().SetString(GameDataDef.KEY_GAME_COMPLETE_CHEST, string.Empty);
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
        return null;
    }
}
