/*
 * Manages the chest screen: one free chest plus an array of storage slots saved under the "chests"
 * key in GameData. The fourth slot (index 3) is open only to VIP players. Start builds the save if
 * it is missing, creates one prefab per slot named after its state, applies the VIP rule and
 * offers any pending chest. Chest objects and dialogs receive this manager so they can call back.
 * The public handlers update the JSON, save it, rebuild the affected object and push the next
 * reward time through UpdateRewardStateToHost.
 */
using UnityEngine;
using System;
using UnityEngine.Advertisements;
using SimpleJSON;
using System.Collections.Generic;

public class ChestManager : MonoBehaviour
{
    public const string DIALOG_GET_NEW_CHEST = "GetNewChestDialog";
    public const string DIALOG_NO_POSITION = "NoPositionDialog";
    public const string DIALOG_OPEN_NOW = "OpenNowDialog";
    public const string DIALOG_BG = "DialogBg";
    public const string DIALOG_GET_REWARD = "GetRewardDialog";
    public const string DIALOG_WAITING = "WaitingDialog";

    public const string KEY_JSON = "chests";

    public const string KEY_CHEST_FREE = "chest_free";
    public const string KEY_CHEST_STORAGE = "chest_storage";
    public const string KEY_INFO_CHEST_START_TIME = "start_timestamp";
    public const string KEY_INFO_CHEST_TYPE = "chest_type";
    public const string KEY_INFO_CHEST_INTERVAL = "interval_timestamp";
    public const string PATH_RES_CHEST = "UIRes/Chest/";
    public const string PATH_RES_DIALOG = "Dialog/ChestDialog/";

    public Transform m_ChestLayout;
    public Transform m_FreeChestLayout;

    public GameObject m_StatusBar;

    /// <summary>
    /// Each state string is also the prefab name under UIRes/Chest/ and the prefix of the slot
    /// object's name (state_index). CAN_OPEN and OPEN_NOW hold the same value, so either one
    /// matches a ready chest.
    /// </summary>
    public const string CHEST_STATE_TAP_TO_UNLOCK = "ChestTapToUnlock";
    public const string CHEST_STATE_COUNT_DOWN = "ChestCountDown";
    public const string CHEST_STATE_CAN_OPEN = "ChestOpenNow";
    public const string CHEST_STATE_EMPTY = "ChestEmpty";
    public const string CHEST_STATE_LOCKED = "ChestAdd";
    public const string CHEST_STATE_OPEN_NOW = "ChestOpenNow";

    /// <summary>
    /// These titles double as the prefixes of the button names that OnDialogConfirm matches.
    /// </summary>
    private const string DIALOG_UNLOCK_POS_TITLE = "THE 4TH SLOT";
    private const string DIALOG_UNLOCK_POS_CONTENT = "DO YOU WANT TO OPEN\nTHE 4TH SLOT NOW?";

    private const string DIALOG_NET_TITLE = "NO NETWORK";
    private const string DIALOG_NET_CONTENT = "PLEASE TRY AGAIN";

    private const string GUIDE_CHEST = "chestGuide";
    private const string GUIDE_BACK = "backGuide";
    private const string GUIDE_OPEN_NOW = "openNowGuide";
    private const string GUIDE_AFTER_GET_REWARD = "afterGetReward";

    private GameData mGameData;
    private DialogManagerNew mDialogManager;
    /// <summary>
    /// True while a storage chest is counting down. OnChestTapToUnlock uses it to show
    /// WaitingDialog instead of starting a second countdown.
    /// </summary>
    private bool mCountingDown;
    private StatusBar mStatusBarController;
    private GuideController mGuideController;
    /// <summary>
    /// Set when a non-VIP player still has a chest in slot 3. ClearIndexChest then locks the slot
    /// instead of emptying it.
    /// </summary>
    private bool mPrepareToLockTheFourthPos;

    private void Awake()
    {
        mGameData = GameData.GetInstance();
        // Config is loaded before Start so GetChestJson can read intervals when the save is first
        // built.
        ChestConfigManager.Load();

        mStatusBarController = m_StatusBar.GetComponent<StatusBar>();
        mGuideController = GetComponent<GuideController>();
    }

    private void Start()
    {
        // InitChests creates the save and the slot objects, and RefreshVip then edits child 3.
        // Only after both is a pending chest offered.
        mDialogManager = GetComponent<DialogManagerNew>();
        InitChests();
        RefreshVip();
        CheckIfHaveNewChest();
    }

    public void OnChestOpen(int index, ChestType type, String state)
    {
        // A reward is rolled from the type's random data and shown before the chest leaves its
        // slot.
        ChestRandomData data = ChestConfigManager.GetRandomDataByType(type);
        GameObject dialogGo = ShowChestDialog(type, DIALOG_GET_REWARD);
        GetRewardDialog dialog = dialogGo.GetComponent<GetRewardDialog>();
        dialog.SetRewardData(GetRewardItemData(data));

        if (state == CHEST_STATE_COUNT_DOWN)
        {
            mCountingDown = false;
        }
        // A free chest is replaced by a fresh, unstarted free chest, and a slot chest is cleared.
        // Index -1 means the pending chest, so its key is cleared and the total chest count goes
        // up.
        if (type == ChestType.Free)
        {
            InsertNewChest(ChestType.Free);
        }
        else if (index >= 0)
        {
            ClearIndexChest(index);
        }
        else
        {
            GameData.GetInstance().SetString("complete_and_get_chest", String.Empty);
            mGameData.AddInt("total_reward_chest", 1);
        }
        UpdateRewardStateToHost();
    }

    public void OnChestOpenByAd(int index, ChestType type, String state)
    {
        ChestRandomData data = ChestConfigManager.GetRandomDataByType(type);
        GameObject dialogGo = ShowChestDialog(type, DIALOG_GET_REWARD);
        GetRewardDialog dialog = dialogGo.GetComponent<GetRewardDialog>();
        dialog.SetRewardData(GetRewardItemData(data));
        // The reward dialog is told not to offer its ad reward. Unlike OnChestOpen, there is no
        // free-chest branch here.
        dialog.mCanShowAdReward = false;

        if (state == CHEST_STATE_COUNT_DOWN)
        {
            mCountingDown = false;
        }
        if (index >= 0)
        {
            ClearIndexChest(index);
        }
        else
        {
            GameData.GetInstance().SetString("complete_and_get_chest", String.Empty);
            mGameData.AddInt("total_reward_chest", 1);
        }
        UpdateRewardStateToHost();

        AppUtils.Upload103WithTab("reward_video_start", string.Empty, 2);
    }

    public void OnChestTapToUnlock(int index, ChestType type)
    {
        // A service timestamp of 0 means server time is unknown. Only Fix_Level_1 falls back to
        // the device clock; every other type shows the retry dialog and stops.
        long timestamp = TimeUtil.GetServiceTimestamp();
        if (timestamp == 0)
        {
            if (type == ChestType.Fix_Level_1)
            {
                timestamp = TimeUtil.GetCurrentTimeStamp();
            }
            else
            {
                ShowNotNetWorkDialog();
                return;
            }
        }

        if (type == ChestType.Free)
        {
            JSONClass jsonFreeChest = mGameData.GetJson(KEY_JSON)[KEY_CHEST_FREE].AsObject;
            // The start time is stored as a string, and GetChestStatus and GetFreeChestResDir
            // parse it back to derive the state.
            jsonFreeChest[KEY_INFO_CHEST_START_TIME] = timestamp + String.Empty;
            mGameData.SaveJson(KEY_JSON);
            UpdateFreeChestStatus(jsonFreeChest);
        }
        else
        {
            // Only one storage chest may count down, so a second tap shows WaitingDialog with this
            // slot's index.
            if (mCountingDown)
            {
                GameObject dialogGo = ShowChestDialog(type, DIALOG_WAITING);
                WaitingDialog dialog = dialogGo.GetComponent<WaitingDialog>();
                dialog.index = index;
            }
            else
            {
                JSONArray jsonChestArray = mGameData.GetJson(KEY_JSON)[KEY_CHEST_STORAGE].AsArray;
                jsonChestArray[index][KEY_INFO_CHEST_START_TIME] = timestamp + String.Empty;
                mGameData.SaveJson(KEY_JSON);
                UpdateChestStatus(index, jsonChestArray[index].AsObject, CHEST_STATE_COUNT_DOWN);
            }
        }
        UpdateRewardStateToHost();
    }

    public void OnChestTimeCountReachEnd(int index, ChestType type)
    {
        // The free chest prefab is rebuilt and chosen from the times again. A storage chest is
        // marked ready and releases the countdown flag.
        if (type == ChestType.Free)
        {
            JSONClass json = mGameData.GetJson(KEY_JSON)[KEY_CHEST_FREE].AsObject;
            UpdateFreeChestStatus(json);
        }
        else
        {
            JSONArray chestStorage = mGameData.GetJson(KEY_JSON)[KEY_CHEST_STORAGE].AsArray;
            mCountingDown = false;
            UpdateChestStatus(index, chestStorage[index].AsObject, CHEST_STATE_CAN_OPEN);
        }
        UpdateRewardStateToHost();
    }

    public void OnCountDownChestClick(int index, ChestType type, ChestCountdown countDown)
    {
        GameObject dialogGo = ShowChestDialog(type, DIALOG_OPEN_NOW);
        OpenNowDialog dialog = dialogGo.GetComponent<OpenNowDialog>();
        dialog.index = index;
        dialog.countDown = countDown;
        dialog.isGuiding = mGuideController.isGuiding();
    }

    /// <summary>
    /// Both dialogs share OnDialogCancel and OnDialogConfirm, which tell them apart by button name.
    /// </summary>
    public void OnUnlockChestClick()
    {
        mDialogManager.Show(
            DIALOG_UNLOCK_POS_TITLE,
            DIALOG_UNLOCK_POS_CONTENT,
            "No",
            "Yes",
            OnDialogCancel,
            OnDialogConfirm
        );
    }

    public void ShowNotNetWorkDialog()
    {
        mDialogManager.Show(
            DIALOG_NET_TITLE,
            DIALOG_NET_CONTENT,
            "No",
            "Yes",
            OnDialogCancel,
            OnDialogConfirm
        );
    }

    public void OnDialogCancel(GameObject go)
    {
        mDialogManager.Dismiss();
    }

    public void OnDialogConfirm(GameObject go)
    {
        // Confirming the slot dialog opens the Shop scene on its VIP tab. Confirming the network
        // dialog asks for server time again.
        mDialogManager.Dismiss();
        switch (go.name)
        {
            case DIALOG_UNLOCK_POS_TITLE + "_PositiveButton":
                SceneUtil.GotoScene("Shop", "LevelMap", 0, "TabVip");
                break;
            case DIALOG_NET_TITLE + "_PositiveButton":
                TimeUtil.RequestServerTime();
                break;
        }
    }

    public void OnGetNewChest(ChestType type)
    {
        // With no empty slot, NoPositionDialog is shown and the chest stays pending under
        // complete_and_get_chest.
        if (GetFirstEmptyPosition() < 0)
        {
            ShowChestDialog(type, DIALOG_NO_POSITION);
        }
        else
        {
            ShowChestDialog(type, DIALOG_GET_NEW_CHEST);
        }
        int typeInt = (int)type;
        if (typeInt > 0 && typeInt < 7)
        {
            AppUtils.Upload101WithTab("chicken2_chest_get", string.Empty, typeInt);
        }
    }

    /// <summary>
    /// Scans the slots in order and returns the first whose saved type is Empty, or -1 if none is.
    /// A Locked slot 3 never counts, while an empty VIP slot 3 does. Enum.Parse throws if a saved
    /// type is not a ChestType name.
    /// </summary>
    public int GetFirstEmptyPosition()
    {
        JSONArray chestStorage = mGameData.GetJson(KEY_JSON)[KEY_CHEST_STORAGE].AsArray;
        int length = chestStorage.Count;
        for (int i = 0; i < length; i++)
        {
            ChestType type = (ChestType)Enum.Parse(typeof(ChestType), chestStorage[i][KEY_INFO_CHEST_TYPE]);
            if (type == ChestType.Empty)
            {
                return i;
            }
        }
        return -1;
    }

    public void InsertNewChest(ChestType type)
    {
        // The free chest lives outside the storage array, so it is replaced directly, with no slot
        // search and no count.
        if (type == ChestType.Free)
        {
            JSONClass json = GetChestJson(ChestType.Free);
            mGameData.GetJson(KEY_JSON)[KEY_CHEST_FREE] = json;
            mGameData.SaveJson(KEY_JSON);

            UpdateFreeChestStatus(json);
            return;
        }

        int index = GetFirstEmptyPosition();
        if (index < 0)
        {
            return;
        }

        JSONClass jsonChest = GetChestJson(type);
        mGameData.GetJson(KEY_JSON)[KEY_CHEST_STORAGE][index] = jsonChest;
        mGameData.SaveJson(KEY_JSON);
        mGameData.AddInt("total_reward_chest", 1);

        UpdateChestStatus(index, jsonChest, CHEST_STATE_TAP_TO_UNLOCK);
        CheckShouldShowChestGuide(type, index);
        UpdateRewardStateToHost();
    }

    /// <summary>
    /// Rebuilds every slot from the save and reapplies the VIP rule, in the same order as Start,
    /// because states depend on server time.
    /// </summary>
    public void OnServiceTimeUpdate()
    {
        InitChests();
        RefreshVip();
    }

    public void OnGuideClick(GameObject go)
    {
        switch (go.name)
        {
            case GUIDE_CHEST:
                // The chest guide acts on slot 0 by its current state: start its countdown, show
                // the open-now dialog, or open the ready chest.
                String state = GetChestStatusByIndex(0);
                if (state == CHEST_STATE_TAP_TO_UNLOCK)
                {
                    OnChestTapToUnlock(0, ChestType.Fix_Level_1);
                    mGuideController.ShowGuide(GUIDE_CHEST, OnGuideClick);
                }
                else if (state == CHEST_STATE_COUNT_DOWN)
                {
                    // The countdown object is found by the state_index name that
                    // InsertChestByIndex gives it.
                    GameObject countdownGo = GameObject.Find(CHEST_STATE_COUNT_DOWN + "_" + 0);
                    ChestCountdown countdown = countdownGo.GetComponent<ChestCountdown>();
                    OnCountDownChestClick(0, ChestType.Fix_Level_1, countdown);
                    mGuideController.ShowGuide(GUIDE_OPEN_NOW, OnGuideClick);
                }
                else if (state == CHEST_STATE_OPEN_NOW)
                {
                    // COUNT_DOWN is passed so that OnChestOpen also clears mCountingDown.
                    OnChestOpen(0, ChestType.Fix_Level_1, CHEST_STATE_COUNT_DOWN);
                }
                break;
            case GUIDE_OPEN_NOW:
                mDialogManager.Dismiss();
                OnChestOpen(0, ChestType.Fix_Level_1, CHEST_STATE_COUNT_DOWN);
                break;
            case GUIDE_AFTER_GET_REWARD:
                mGameData.SetInt("have_guided_clothes", 0);
                mGuideController.ShowGuide(GUIDE_BACK, OnGuideClick);
                break;
            case GUIDE_BACK:
                // Setting this to 1 ends the chest guide, since CheckShouldShowChestGuide shows it
                // only while the value is 0.
                mGameData.SetInt("have_guide_chest_open_now", 1);
                SceneUtil.GotoScene("Home");
                break;
        }
    }

    private void InitChestJson(JSONClass json)
    {
        // Existing keys are removed, so the save is reset to one unstarted free chest and empty
        // slots 0 to 2. Slot 3 is added later by RefreshVip.
        json.Remove(KEY_CHEST_FREE);
        json.Remove(KEY_CHEST_STORAGE);
        json[KEY_CHEST_FREE] = GetChestJson(ChestType.Free);
        JSONArray chestStorage = json[KEY_CHEST_STORAGE].AsArray;
        for (int i = 0; i < 3; i++) //初始化3个空位
        {
            chestStorage[i] = GetChestJson(ChestType.Empty);
        }
    }

    private static JSONClass GetChestJson(ChestType type)
    {
        JSONClass json = new JSONClass();
        // A start time of "0" marks a chest that has not started. Empty slots get "-1", but
        // GetChestStatus returns Empty before it reads that value.
        json[KEY_INFO_CHEST_START_TIME] = type == ChestType.Empty ? "-1" : "0";
        json[KEY_INFO_CHEST_TYPE] = type.ToString();
        json[KEY_INFO_CHEST_INTERVAL] = ChestConfigManager.GetChestIntervalTimestamp(type) + String.Empty;
        return json;
    }

    private void InitChests()
    {
        JSONClass json = mGameData.GetJson(KEY_JSON);
        // An empty root object is treated as a first run.
        if (json.Count == 0)
        {
            InitChestJson(json);
            mGameData.SaveJson(KEY_JSON);
        }
        UpdateAllChests(json);
    }

    private void UpdateAllChests(JSONClass json)
    {
        JSONClass jsonFreeChest = json[KEY_CHEST_FREE].AsObject;
        UpdateFreeChestStatus(jsonFreeChest);

        JSONArray jsonChestArray = json[KEY_CHEST_STORAGE].AsArray;
        SceneUtil.RemoveChildren(m_ChestLayout.transform);

        for (int i = 0; i < jsonChestArray.Count; i++)
        {
            JSONClass jsonChest = jsonChestArray[i].AsObject;
            String state = GetChestStatus(jsonChest);
            // A locked slot 3 gets no object here; RefreshVip adds the locked prefab after this
            // runs.
            if (i == 3 && state == CHEST_STATE_LOCKED)
            {
                continue;
            }
            ChestType chestType = ChestConfigManager.ConvertToChestType(jsonChest[KEY_INFO_CHEST_TYPE]);
            CheckShouldShowChestGuide(chestType, i);
            // Any slot found counting down sets the flag, so the one-countdown rule holds after a
            // rebuild.
            if (state == CHEST_STATE_COUNT_DOWN)
            {
                mCountingDown = true;
            }
            InsertChestByIndex(i, jsonChest, state);
        }
    }

    private String[] GetRewardItemData(ChestRandomData data)
    {
        // Items and amounts sit side by side. With two item tables the array has 4 entries: item 0
        // at 0, its amount at 1, item 1 at 2, its amount at 3.
        String[] itemArray = new String[data.item.Count * 2];
        for (int i = 0; i < data.item.Count; i++)
        {
            Dictionary<String, int> itemWeights = data.item[i];
            String item = string.Empty;
            String[] notUnlockSuitNames = ClothesConfigManager.GetNotUnlockClothesNames();
            bool hasSuitRange = data.suitRange.Count > 0;

            if (itemWeights.Count == 1)
            {
                item = SampleSelector.GetRandomSampleByWeight(itemWeights);
            }
            else
            {
                // A table with several items falls back to itemNoSuit when no clothes are left to
                // unlock and there is no suitRange, so a suit is not rolled with nothing to give.
                item = SampleSelector.GetRandomSampleByWeight((notUnlockSuitNames.Length > 0 || hasSuitRange) ? itemWeights : data.itemNoSuit);
            }

            String amount = string.Empty;
            // Coin and gem amounts come from their weighted ranges. A suit uses suitRange when it
            // has entries, otherwise a pick among clothes not yet unlocked. Any other item keeps
            // an empty amount.
            switch (item)
            {
                case "coin":
                    amount = SampleSelector.GetRandomSampleByWeight(data.coinRange);
                    break;
                case "gem":
                    amount = SampleSelector.GetRandomSampleByWeight(data.gemRange);
                    break;
                case "suit":
                    if (hasSuitRange)
                    {
                        amount = SampleSelector.GetRandomSampleByWeight(data.suitRange);
                    }
                    else
                    {
                        amount = GetRandomSuitFromSamples(notUnlockSuitNames);
                    }
                    break;
            }

            int offset = i * 2;
            itemArray[offset] = item;
            itemArray[offset + 1] = amount;
        }
        return itemArray;
    }

    private String GetRandomSuitFromSamples(String[] samples)
    {
        // Every sample gets weight 1, so each of n names has the same 1/n chance.
        int[] weight = new int[samples.Length];
        for (int i = 0; i < weight.Length; i++)
        {
            weight[i] = 1;
        }
        return SampleSelector.GetRandomSampleByWeight(samples, weight);
    }

    private void UpdateChestStatus(int index, JSONClass json, String state)
    {
        // Unity's Destroy takes effect at the end of the frame, so the new object's position comes
        // from SetSiblingIndex in InsertChestByIndex. A null or empty state is derived from the
        // JSON.
        Destroy(m_ChestLayout.transform.GetChild(index).gameObject);
        if (state == null || state.Length <= 0)
        {
            state = GetChestStatus(json);
        }
        if (state.Equals(CHEST_STATE_COUNT_DOWN))
        {
            mCountingDown = true;
        }
        InsertChestByIndex(index, json, state);
    }

    private void InsertChestByIndex(int index, JSONClass json, String state)
    {
        // The object name state_index lets other code find a slot by name, as OnGuideClick does.
        String resDir = PATH_RES_CHEST + state;
        GameObject newChest = Instantiate(Resources.Load(resDir), m_ChestLayout) as GameObject;
        newChest.name = state + "_" + index;
        newChest.transform.SetSiblingIndex(index);
        ChestBase chest = newChest.GetComponent<ChestBase>();
        chest.mChestManager = this;
        chest.setChestData(json);
    }

    private void UpdateFreeChestStatus(JSONClass json)
    {
        // The free layout holds a single child, which is replaced on each call.
        if (m_FreeChestLayout.childCount > 0)
        {
            Destroy(m_FreeChestLayout.GetChild(0).gameObject);
        }
        String resDir = GetFreeChestResDir(json);
        GameObject newChest = Instantiate(Resources.Load(resDir), m_FreeChestLayout) as GameObject;
        ChestBase chest = newChest.GetComponent<ChestBase>();
        chest.mChestManager = this;
        chest.setChestData(json);
    }

    private String GetChestStatusByIndex(int index)
    {
        JSONArray arr = mGameData.GetJson(KEY_JSON)[KEY_CHEST_STORAGE].AsArray;
        JSONClass json = arr[index].AsObject;
        return GetChestStatus(json);
    }

    private static String GetChestStatus(JSONClass json)
    {
        // Example: start 1000, interval 600. At now 1300, 300 < 600 gives COUNT_DOWN; at now 1600
        // or later it gives OPEN_NOW. A start of 0 or an unknown time gives TAP_TO_UNLOCK.
        String chestType = json[KEY_INFO_CHEST_TYPE];
        if (String.Equals(chestType, ChestType.Empty.ToString()))
        {
            return CHEST_STATE_EMPTY;
        }
        if (String.Equals(chestType, ChestType.Locked.ToString()))
        {
            return CHEST_STATE_LOCKED;
        }

        long now = TimeUtil.GetServiceTimestamp();
        // Only Fix_Level_1 uses the device clock when server time is unknown, as in
        // OnChestTapToUnlock.
        if (now == 0 && ChestConfigManager.ConvertToChestType(chestType) == ChestType.Fix_Level_1)
        {
            now = TimeUtil.GetCurrentTimeStamp();
        }

        long chestStartTime = Convert.ToInt64(json[KEY_INFO_CHEST_START_TIME]);
        long chestIntervalTime = Convert.ToInt64(json[KEY_INFO_CHEST_INTERVAL]);
        if (chestStartTime == 0 || now == 0)
        {
            return CHEST_STATE_TAP_TO_UNLOCK;
        }
        else if (now - chestStartTime < chestIntervalTime)
        {
            return CHEST_STATE_COUNT_DOWN;
        }
        else
        {
            return CHEST_STATE_OPEN_NOW;
        }
    }

    private String GetFreeChestResDir(JSONClass json)
    {
        // Same timing rules as GetChestStatus, but with no device-clock fallback and no Empty or
        // Locked check.
        long now = TimeUtil.GetServiceTimestamp();
        long chestStartTime = Convert.ToInt64(json[KEY_INFO_CHEST_START_TIME]);
        long chestIntervalTime = Convert.ToInt64(json[KEY_INFO_CHEST_INTERVAL]);
        if (chestStartTime == 0 || now == 0)
        {
            return PATH_RES_CHEST + "ChestFree";
        }
        else if (now - chestStartTime < chestIntervalTime)
        {
            return PATH_RES_CHEST + "ChestFreeCountDown";
        }
        else
        {
            return PATH_RES_CHEST + "ChestFreeOpen";
        }
    }

    private void ClearIndexChest(int index)
    {
        JSONArray arr = mGameData.GetJson(KEY_JSON)[KEY_CHEST_STORAGE].AsArray;

        // While slot 3 is waiting to be locked, clearing its chest locks the slot instead of
        // leaving it empty.
        if (mPrepareToLockTheFourthPos && index == 3)
        {
            LockFourthPos();
            return;
        }

        // Only the type is rewritten, since Empty is detected from the type alone.
        arr[index][KEY_INFO_CHEST_TYPE] = ChestType.Empty.ToString();
        mGameData.SaveJson(KEY_JSON);
        UpdateChestStatus(index, arr[index].AsObject, CHEST_STATE_EMPTY);
    }

    private GameObject ShowChestDialog(ChestType type, String dialogName)
    {
        // Every chest dialog prefab needs a ChestDialog component. Setting chestType loads its
        // image and, for ChestConsumeDialog, its cost.
        GameObject dialogGo = mDialogManager.Show(ResourceManager.LoadPrefab(PATH_RES_DIALOG + dialogName, true));
        ChestDialog dialog = dialogGo.GetComponent<ChestDialog>();
        dialog.chestType = type;
        dialog.chestManager = this;
        dialog.mStatusBarController = mStatusBarController;
        return dialogGo;
    }

    private void CheckIfHaveNewChest()
    {
        // A non-empty value holds a chest type name, which is offered through OnGetNewChest.
        String completeAndGetChest = mGameData.GetString("complete_and_get_chest", String.Empty);
        if (completeAndGetChest != String.Empty)
        {
            ChestType type = ChestConfigManager.ConvertToChestType(completeAndGetChest);
            OnGetNewChest(type);
        }
    }

    private void CheckShouldShowChestGuide(ChestType type, int index)
    {
        // Shows only for Fix_Level_1 in slot 0, until have_guide_chest_open_now becomes 1.
        if (type == ChestType.Fix_Level_1 && index == 0)
        {
            if (mGameData.GetInt("have_guide_chest_open_now", 0) == 0)
            {
                mGuideController.ShowGuide(GUIDE_CHEST, OnGuideClick);
            }
        }
    }

    private void RefreshVip()
    {
        // VIP opens slot 3. Otherwise the slot is locked now, or after its chest is cleared if it
        // holds one.
        if (PurchaseManager.CheckIfVip())
        {
            UnlockFourthPos();
        }
        else
        {
            TryToLockFourthPos();
        }
    }

    private void UnlockFourthPos()
    {
        JSONArray chestStorage = mGameData.GetJson(KEY_JSON)[KEY_CHEST_STORAGE].AsArray;
        // Acts only when slot 3 is missing or Locked; an empty slot or a stored chest is left
        // alone.
        if (chestStorage[3] == null || ChestConfigManager.ConvertToChestType(chestStorage[3][KEY_INFO_CHEST_TYPE]) == ChestType.Locked)
        {
            JSONClass emptyChest = GetChestJson(ChestType.Empty);
            chestStorage[3] = emptyChest;
            mGameData.SaveJson(KEY_JSON);
            // The fourth slot's object may not exist yet, because UpdateAllChests skips a locked
            // fourth slot and a new save has only three slots.
            if (m_ChestLayout.transform.childCount > 3)
            {
                Destroy(m_ChestLayout.transform.GetChild(3).gameObject);
            }
            InsertChestByIndex(3, emptyChest, CHEST_STATE_EMPTY);
        }
    }

    private void TryToLockFourthPos()
    {
        JSONArray chestStorage = mGameData.GetJson(KEY_JSON)[KEY_CHEST_STORAGE].AsArray;
        // A three-slot save gets a locked slot at once. A slot holding a chest waits for
        // ClearIndexChest. An empty or already locked slot is locked again, which rebuilds its
        // object.
        if (chestStorage[3] == null)
        {
            LockFourthPos();
            return;
        }

        ChestType type = ChestConfigManager.ConvertToChestType(chestStorage[3][KEY_INFO_CHEST_TYPE]);
        if (type != ChestType.Locked)
        {
            if (type != ChestType.Empty)
            {
                mPrepareToLockTheFourthPos = true;
            }
            else
            {
                LockFourthPos();
            }
        }
        else
        {
            LockFourthPos();
        }
    }

    /// <summary>
    /// Writes a Locked entry and shows the ChestAdd prefab at child 3. This object gets no chest
    /// data and no state_index name.
    /// </summary>
    private void LockFourthPos()
    {
        mPrepareToLockTheFourthPos = false;
        JSONArray chestStorage = mGameData.GetJson(KEY_JSON)[KEY_CHEST_STORAGE].AsArray;
        JSONClass lockedChest = GetChestJson(ChestType.Locked);
        chestStorage[3] = lockedChest;
        mGameData.SaveJson(KEY_JSON);

        if (m_ChestLayout.transform.childCount > 3)
        {
            Destroy(m_ChestLayout.transform.GetChild(3).gameObject);
        }
        GameObject newChest = Instantiate(Resources.Load(PATH_RES_CHEST + CHEST_STATE_LOCKED), m_ChestLayout) as GameObject;
        newChest.transform.SetSiblingIndex(3);
        ChestAdd chest = newChest.GetComponent<ChestAdd>();
        chest.mChestManager = this;
    }

    public static void UpdateRewardStateToHost()
    {
        JSONClass json = GameData.GetInstance().GetJson(KEY_JSON);
        if (json.Count == 0)
        {
            return;
        }
        JSONArray jsonChestArray = json[KEY_CHEST_STORAGE].AsArray;
        JSONClass jsonFreeChest = json[KEY_CHEST_FREE].AsObject;

        // The free chest seeds the minimum: -1 if not started, 1 if ready, its time left if
        // counting down, 0 if server time is unknown. Storage slots at 0 or less are skipped.
        long minimumTimeLeft = GetRewardTimeLeft(jsonFreeChest);
        for (int i = 0; i < jsonChestArray.Count; i++)
        {
            long timeLeft = GetRewardTimeLeft(jsonChestArray[i].AsObject);
            if (timeLeft <= 0)
            {
                continue;
            }
            // A negative minimum is replaced by the first positive time, a positive one keeps the
            // smaller value, and a minimum of 0 is never replaced. Example: free chest -1 and
            // slots with 300 and 120 left give 120.
            if (minimumTimeLeft < 0)
            {
                minimumTimeLeft = timeLeft;
            }
            else
            {
                if (minimumTimeLeft > 0)
                {
                    if (timeLeft < minimumTimeLeft)
                    {
                        minimumTimeLeft = timeLeft;
                    }
                }
            }
        }
        // In that example the stored value is 120 + CurrentTimeMillis. A negative minimum becomes
        // minus the current time minus one hour, and 0 is stored as it is.
        if (minimumTimeLeft > 0)
        {
            minimumTimeLeft = minimumTimeLeft + AppUtils.CurrentTimeMillis();
        }
        else if (minimumTimeLeft < 0)
        {
            long oneHour = 1000 * 60 * 60;
            minimumTimeLeft = -AppUtils.CurrentTimeMillis() - oneHour;
        }
        AppUtils.SetSharedPreferencesLong("get_reward_time", minimumTimeLeft);
    }

    private static long GetRewardTimeLeft(JSONClass chestJson)
    {
        // Returns -1 for a chest not started, 1 for a ready chest and the remaining interval while
        // counting down. It returns 0 for empty or locked slots and for unknown server time.
        String state = GetChestStatus(chestJson);
        long intervalTime = Convert.ToInt64(chestJson[KEY_INFO_CHEST_INTERVAL]);
        switch (state)
        {
            case CHEST_STATE_TAP_TO_UNLOCK:
                return -1;
            case CHEST_STATE_OPEN_NOW:
                return 1;
            case CHEST_STATE_COUNT_DOWN:
                long startTime = Convert.ToInt64(chestJson[KEY_INFO_CHEST_START_TIME]);
                long now = TimeUtil.GetServiceTimestamp();
                if (now == 0)
                {
                    return 0;
                }
                return intervalTime - (now - startTime);
            default:
                return 0;
        }
    }
}
