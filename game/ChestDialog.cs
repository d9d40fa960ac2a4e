/*
 * Dialog bases for chest actions. ChestManager creates each dialog, sets its type, manager and
 * status bar, and gets the result back. ChestAdDialog adds a rewarded-video path that ends in
 * ChestManager.OnChestOpenByAd. ChestConsumeDialog adds a gem-purchase path that ends in
 * ChestManager.OnChestOpen. GetNewChestDialog stores a newly won chest and blocks escape while it
 * is shown.
 */
using UnityEngine;
using System;
using UnityEngine.Advertisements;
using SimpleJSON;

public abstract class ChestDialog : AbstractDialog
{
    public GameObject m_ChestImage;
    protected ChestManager mChestManager;
    protected ChestType mType;
    public StatusBar mStatusBarController;
    protected const ChestType mFixRewardType = ChestType.Silver;

    protected const String NAME_BTN_CLOSE = "close";
    protected const String NAME_BTN_CANCEL = "cancel";
    protected const String NAME_BTN_WATCH_AD = "watchAD";
    protected const String NAME_BTN_PURCHASE = "purchase";
    protected const String NAME_BTN_REWARD_DIALOG_GET = "getReward";
    protected const String NAME_BTN_OPEN_NOW_DIALOG_UNLOCK = "get";
    protected const String NAME_BTN_NO_POS_DIALOG_OPEN = "get";
    protected const String NAME_BTN_GET_REWARD_DONE = "done";
    protected const String NAME_BTN_GET_REWARD_AD_VIDEO = "adReward";

    public virtual ChestManager chestManager
    {
        get
        {
            return mChestManager;
        }
        set
        {
            mChestManager = value;
        }
    }

    public virtual ChestType chestType
    {
        get
        {
            return mType;
        }
        // Setting the type also reloads the chest sprite from UIRes/Chest/ChestImage/, so the
        // image always follows the type.
        set
        {
            mType = value;
            SceneUtil.SetImage(m_ChestImage, ResourceManager.LoadSprite("UIRes/Chest/ChestImage/" + ChestConfigManager.GetChestImageResDir(mType), false));
        }
    }
}

public abstract class ChestAdDialog : ChestDialog
{
    /// <summary>
    /// Storage slot of the chest. -1 means the chest is in no slot, and ChestManager then clears
    /// the pending chest instead of a slot.
    /// </summary>
    protected int mIndex = -1;
    protected bool mIsAdvertisementReady;

    public int index
    {
        get
        {
            return mIndex;
        }
        set
        {
            mIndex = value;
        }
    }

    public virtual void Awake()
    {
        // Ad readiness is read once here, and CanShowAD can only lower it afterwards.
        mIsAdvertisementReady = RewardVideo.GetInstance().isAndroidVideoReady;
    }

    protected virtual void ShowAd()
    {
        RewardVideo.GetInstance().Show(2, HandleVideoResult);
    }

    /// <summary>
    /// Only a successful video opens the chest. A failed or other result leaves the dialog up and
    /// grants nothing.
    /// </summary>
    public void HandleVideoResult(VideoResult result)
    {
        switch (result)
        {
            case VideoResult.Success:
                OnAdFinish();
                break;
            case VideoResult.Failed:
                break;
            default:
                break;
        }
    }

    protected bool CanShowAD()
    {
        // Example: Bronze with a ready ad gives true. A type that is not Bronze and has an enum
        // value of 7 or less gives false, and that false is stored, so later calls on this dialog
        // stay false.
        bool isNewChestType = (int)mType > 7;
        return mIsAdvertisementReady = mIsAdvertisementReady && (mType == ChestType.Bronze || isNewChestType);
    }

    public abstract String GetCurrentChestState();

    public virtual void OnAdFinish()
    {
        // The dialog closes before the manager shows the reward dialog and clears the slot.
        Dismiss();
        mChestManager.OnChestOpenByAd(mIndex, mType, GetCurrentChestState());
    }
}

public abstract class ChestConsumeDialog : ChestAdDialog
{
    public GameObject m_CostText;
    protected int mCostToOpen = 999;

    public override ChestType chestType
    {
        set
        {
            mType = value;
            SceneUtil.SetImage(m_ChestImage, ResourceManager.LoadSprite("UIRes/Chest/ChestImage/" + ChestConfigManager.GetChestImageResDir(mType), false));
            // The cost comes from config for the type and is shown as text; OnPurchaseToOpen
            // spends whatever was set here.
            mCostToOpen = ChestConfigManager.GetChestOpenCostByType(mType);
            SceneUtil.SetTitle(m_CostText, mCostToOpen + String.Empty);
        }
    }

    protected void OnPurchaseToOpen()
    {
        mStatusBarController.ConsumeResource("gem", mCostToOpen, OnPurchaseResult);
        int typeInt = (int)mType;
        // The analytics event goes out for type values 1 to 6 when the purchase is requested, not
        // when its result arrives.
        if (typeInt > 0 && typeInt < 7)
        {
            AppUtils.Upload101WithTab("chicken2_chest_gemopen", mCostToOpen + String.Empty, typeInt);
        }
    }

    public void OnPurchaseResult(ConsumeResult result)
    {
        // Closes on both outcomes. The chest opens, with this dialog's slot and state, only on
        // success.
        Dismiss();
        if (result.isSuccess)
        {
            mChestManager.OnChestOpen(index, mType, GetCurrentChestState());
        }
    }
}

public class GetNewChestDialog : ChestDialog
{
    public override void Start()
    {
        base.Start();
        // Escape is turned off so the chest can only be taken with the button; Dismiss turns it
        // back on.
        dialogManager.canEscape = false;
    }

    public override void OnClick(GameObject go)
    {
        switch (go.name)
        {
            case NAME_BTN_REWARD_DIALOG_GET:
                Dismiss();
                // The pending chest is cleared only when InsertNewChest has a slot to store it in;
                // otherwise it stays pending and is offered again on the next Start.
                if (mChestManager.GetFirstEmptyPosition() >= 0)
                {
                    GameData.GetInstance().SetString("complete_and_get_chest", String.Empty);
                }
                mChestManager.InsertNewChest(mType);
                break;
        }
    }

    public override void Dismiss()
    {
        base.Dismiss();
        dialogManager.canEscape = true;
    }
}
