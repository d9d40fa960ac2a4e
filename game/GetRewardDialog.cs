/*
 * Shows what a chest gave, lets the player watch a rewarded video for an extra coin reward, and
 * pays out every listed reward when the dialog closes. The rewards live in mRewardData as a flat
 * list of type and value strings. SetRewardData fills that list and the two side slots,
 * UnlockAdReward appends a coin pair and fills the top slot, and Dismiss hands the whole list to
 * GrantRewards. SetRewardData must therefore run before Dismiss. Start blocks the escape key and
 * Dismiss turns it back on, so the player leaves through a button.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

public class GetRewardDialog : ChestAdDialog
{
    private const string PATH_RESOURCE = "DialogImage/";
    /// <summary>
    /// Joined with the reward type to name its sprite: "gem" loads
    /// "UIRes/Chest/DialogImage/Reward_gem".
    /// </summary>
    private const string PREFIX_REWARD = "Reward_";

    public GameObject m_RewardIconLeft;
    public GameObject m_RewardIconTop;
    public GameObject m_RewardIconRight;

    public GameObject m_RewardTextLeft;
    public GameObject m_RewardTextTop;
    public GameObject m_RewardTextRight;

    public GameObject m_RewardAd;
    public GameObject m_ItemTop;

    /// <summary>
    /// Pairs of strings: even indexes hold the type ("gem", "coin" or "suit") and odd indexes hold
    /// the amount or suit id, e.g. {"coin", "200", "gem", "5"}.
    /// </summary>
    private string[] mRewardData;

    /// <summary>
    /// Combined in Start with ad readiness and the chest type to decide whether the ad offer
    /// appears.
    /// </summary>
    public bool mCanShowAdReward = true;

    public override ChestType chestType
    {
        set
        {
            mType = value;
            // Besides storing the type, the setter switches the chest picture to the "_open" image
            // from that chest's image folder.
            SceneUtil.SetImage(m_ChestImage, ResourceManager.LoadSprite("UIRes/Chest/DialogImage/" + ChestConfigManager.GetChestImageResDir(mType) + "_open", false));
        }
    }

    public override void Start()
    {
        base.Start();
        dialogManager.canEscape = false;
        // The ad offer needs three things: an ad is ready, this dialog allows it, and the chest is
        // not the Free type.
        m_RewardAd.SetActive(mIsAdvertisementReady && mCanShowAdReward && mType != ChestType.Free);
    }

    public void SetRewardData(string[] data)
    {
        mRewardData = data;

        // The loop steps two entries at a time. The first pair fills the left slot and each later
        // pair writes the right slot, so with three pairs only the last appears on the right. The
        // top slot is left for the ad coin reward.
        for (int i = 0; i < data.Length; i += 2)
        {
            string type = data[i];
            string value = data[i + 1];
            if (i == 0)
            {
                UpdateItemObject(m_RewardIconLeft, m_RewardTextLeft, type, value);
            }
            else
            {
                UpdateItemObject(m_RewardIconRight, m_RewardTextRight, type, value);
            }
        }
    }

    private void UpdateItemObject(GameObject icon, GameObject label, string type, string value)
    {
        Sprite sprite;
        // A suit's icon comes from the clothes config and is scaled up 1.6 times. Its label reads
        // "New suit" instead of the suit id.
        if (type == "suit")
        {
            sprite = ResourceManager.LoadSprite(ClothesConfigManager.GetClothesIconPath(value), false);
            RectTransform rectTransform = icon.GetComponent<RectTransform>();
            rectTransform.localScale = new Vector3(1.6f, 1.6f, 1);
            value = "New suit";
        }
        else
        {
            sprite = ResourceManager.LoadSprite("UIRes/Chest/DialogImage/" + PREFIX_REWARD + type, false);
        }
        SceneUtil.SetImage(icon, sprite);
        SceneUtil.SetTitle(label, value);
    }

    private void GrantRewards()
    {
        GameData gameData = GameData.GetInstance();
        // gem and coin amounts go through int.Parse, so a non-numeric value throws here. Types
        // other than the three below are skipped.
        for (int i = 0; i < mRewardData.Length; i += 2)
        {
            string type = mRewardData[i];
            string value = mRewardData[i + 1];
            switch (type)
            {
                case "gem":
                    mStatusBarController.AddResource("gem", int.Parse(value));
                    break;
                case "coin":
                    mStatusBarController.AddResource("coin", int.Parse(value));
                    break;
                case "suit":
                    JSONArray unlockSuitList = gameData.GetArray("suit_unlock");
                    // Writing at index Count appends to the SimpleJSON array. Each list is saved
                    // right after it changes.
                    unlockSuitList[unlockSuitList.Count] = value;
                    gameData.SaveJson("suit_unlock");
                    JSONArray redDotList = gameData.GetArray("suit_set_red_dot");
                    redDotList[redDotList.Count] = value;
                    gameData.SaveJson("suit_set_red_dot");
                    break;
            }
        }
    }

    public void UnlockAdReward()
    {
        ChestRandomData data = ChestConfigManager.GetRandomDataByType(mType);
        // The extra coin amount is drawn by weight from this chest type's adCoinRange.
        string value = SampleSelector.GetRandomSampleByWeight(data.adCoinRange);
        // The ad button is hidden so the bonus can be claimed only once.
        m_RewardAd.SetActive(false);
        m_ItemTop.SetActive(true);
        string[] oldRewardData = mRewardData;
        int oldLength = oldRewardData.Length;
        // Copies the list into one two entries longer and adds the coin pair, so Dismiss pays it
        // with the rest. Four entries become six, with [4] = "coin" and [5] = the amount.
        mRewardData = new string[oldLength + 2];
        oldRewardData.CopyTo(mRewardData, 0);
        mRewardData[oldLength] = "coin";
        mRewardData[oldLength + 1] = value;
        UpdateItemObject(m_RewardIconTop, m_RewardTextTop, "coin", value);
    }

    public override void OnClick(GameObject go)
    {
        switch (go.name)
        {
            case NAME_BTN_GET_REWARD_DONE:
                Dismiss();
                // After the dialog closes, a Fix_Level_1 chest sends a throwaway GameObject named
                // "afterGetReward" to the chest manager's guide click handler.
                if (mType == ChestType.Fix_Level_1)
                {
                    GameObject message = new GameObject();
                    message.name = "afterGetReward";
                    mChestManager.OnGuideClick(message);
                }
                break;
            case NAME_BTN_GET_REWARD_AD_VIDEO:
                ShowAd();
                break;
        }
    }

    protected override void ShowAd()
    {
        RewardVideo.GetInstance().Show(3, HandleVideoResult);
    }

    public override void OnAdFinish()
    {
        UnlockAdReward();
    }

    public override void Dismiss()
    {
        // Rewards are granted here and not on the button, so every path that closes the dialog
        // pays them out.
        GrantRewards();
        dialogManager.canEscape = true;
        base.Dismiss();
    }

    public override string GetCurrentChestState()
    {
        return null;
    }

}
