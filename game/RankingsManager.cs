/*
 * Runs the rankings screen by exchanging messages with the host app. Start fills the title bar
 * with the stored nickname and the summed best score. RequestUpdateData shows a loading view and
 * asks the host for data. The host's reply reaches HandleRankingsMessage as a string, and is then
 * parsed, merged and handed to the rank list before the loading view is removed. Static helpers
 * upload the score and send nickname or user-info requests without needing an instance.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class RankingsManager : MonoBehaviour {
    private const string NICKNAME_DEFAULT = "User";
    public RankList mRankList;
    public GameObject scrollParent;
    public RankingTitleBar titlebar;
    private RankingTitleBar titlebarScript;

    private GameData mGamedata;
    private int mCurBestScore;

    private void Awake() {

    }

	// Use this for initialization
	void Start () {
        // Level config is loaded before GetBestScore, which reads the level count from it.
        LevelConfigManager.Load();
        titlebarScript = titlebar.GetComponent<RankingTitleBar>();
        mGamedata = GameData.GetInstance();
        mCurBestScore = GetBestScore();

        var nickname = mGamedata.GetString("nickname");
        // A missing or empty nickname is replaced by "User" and saved, so later reads and uploads
        // see the same name.
        if (nickname == null || nickname == string.Empty) {
            nickname = NICKNAME_DEFAULT;
            mGamedata.SetString("nickname", nickname);
        }
        titlebarScript.SetNickname(nickname);
        titlebarScript.SetScore(mCurBestScore);
    }

    public void HandleRankingsMessage(string msgStr) {
        Message m = Message.Obtain(msgStr);

        // The message type picks the handler. m.extra carries the JSON payload for a data result
        // and the new name for a nickname result; other types are ignored.
        switch (m.what) {
            case (int)MessageType.HOST_RANKINGS_UPDATE_DATA_RESULT:
                OnDataLoaded(m.extra);
                break;
            case (int)MessageType.HOST_RANKINGS_UPDATE_NICK_NAME_RESULT:
                GameData.GetInstance().SetString("nickname", m.extra);
                RankingTitleBar script = titlebar.GetComponent<RankingTitleBar>();
                script.SetNickname(m.extra);
                mRankList.UpdateUserName(m.extra);
                break;
            default:
                break;
        }
    }

    public void ShowLoadingView() {
        var loadingView = scrollParent.transform.FindChild("Loading");
        // The view is looked up by the name "Loading", so repeated requests create at most one
        // loading view, and RemoveLoadingView does nothing when none exists.
        if (loadingView == null) {
            GameObject obj = Instantiate(Resources.Load("UIRes/Rankings/Loading"), scrollParent.transform) as GameObject;
            obj.name = "Loading";
        }
    }

    public void RemoveLoadingView() {
        var loadingView = scrollParent.transform.FindChild("Loading");
        if (loadingView != null) {
            Destroy(loadingView.gameObject);
        }
    }

    public void RequestUpdateData(string gameMode) {
        ShowLoadingView();
        AppUtils.SendHostMessage((int)MessageType.HOST_RANKINGS_UPDATE_DATA, 0, 0, gameMode);
        return;
    }

    private void OnDataLoaded(string json) {
        List<RankItemBean> arrayData = GetDataFromJsonStr(json);
        // 在获取全榜数据时会默认同时返回当前用户的排名，若全榜不能呢覅封装为对list集合和单独集合两个结果，故在前端进行处理
        FindUserDataToRank(arrayData);
        mRankList.updateData(arrayData);
        RemoveLoadingView();
    }

    List<RankItemBean> GetDataFromJsonStr(string jsonStr) {
        RankingsResult data = JsonUtility.FromJson<RankingsResult>(jsonStr);
        List<RankItemBean> listData = GetRankingsListData(data);
        return listData;
    }

    private List<RankItemBean> GetRankingsListData(RankingsResult response) {
        List<RankItemBean> result = new List<RankItemBean>();
        result.AddRange(response.ranks);
        // The full-board ranks come first, then any current-user rows not already present.
        foreach (var item in response.curRanks) {
            // Contains uses RankItemBean equality, by id, so the player's row is listed once.
            if (!result.Contains(item)) {
                result.Add(item);
            }
        }
        return result;
    }

    // 将当前玩家设置到排名情况的搜多区
    void FindUserDataToRank(List<RankItemBean> data) {
        // Only the first row whose id is "user" sets the title bar rank; with no such row the rank
        // text is left as it was.
        foreach (RankItemBean item in data) {
            if (item.id.Equals("user")) {
                titlebarScript.SetRank(item.rank);
                break;
            }
        }
    }

    /// <summary>
    /// Sums the stored best score of every level; for example, three levels with 100, 0 and 250
    /// give 350.
    /// </summary>
    static private int GetBestScore() {
        GameData gameData = GameData.GetInstance();
        int totalScore = 0;

        var allLevelCount = LevelConfigManager.GetLevelCount();
        for (int i = 0; i < allLevelCount; i++) {
            int curScore = gameData.GetIntInArray("level_best_scores", i);
            totalScore += curScore;
        }
        return totalScore;
    }

    public static void RequestUploadRankData() {
        Debug.Log("RankingManager RequestUploadData is invoked ! ...");
        GameData gameData = GameData.GetInstance();

        string nickName = gameData.GetString("nickname");
        if (nickName == null || string.Empty == nickName) {
            nickName = NICKNAME_DEFAULT;
            gameData.SetString("nickname", nickName);
        }

        int bestScore = GetBestScore();
        Debug.Log("RankingManager RequestUploadData : bestScore is " + bestScore + "");
        // The payload sends the score as a string, e.g.
        // {"score":"350","nickname":"User","ballId":"1","mode":"STORY"}, with ballId and mode
        // fixed.
        JSONClass jsonObj = JSON.Parse("{}").AsObject;
        jsonObj["score"] = bestScore + "";
        jsonObj["nickname"] = nickName;
        jsonObj["ballId"] = "1";
        jsonObj["mode"] = "STORY";
        AppUtils.SendHostMessage((int)MessageType.HOST_RANKINGS_UPLOAD_DATA, 0, 0, jsonObj.ToString());
    }

    public static void RequestUpdateUserInfo(string userName, int chickenId) {
        // The chicken id travels in the first integer slot of the host message and the user name
        // in the string slot.
        AppUtils.SendHostMessage((int)MessageType.HOST_RANKINGS_UPDATE_USER_INFO, chickenId, 0, userName);
    }

    public static void RequestEditNickname(string currentNickname) {
        AppUtils.SendHostMessage((int)MessageType.HOST_RANKINGS_EDIT_NICK_NAME, 0, 0, currentNickname);
    }

    private void InsertTestData() {
        List<RankItemBean> items = GetTestData(10);
        mRankList.updateData(items);
        RemoveLoadingView();
    }

    /// <summary>
    /// Builds count fake rows with ranks starting at 1 and falling scores; for count 10, ranks run
    /// 1 to 10 and scores run from 5000 down to 500.
    /// </summary>
    private List<RankItemBean> GetTestData(int count) {
        List<RankItemBean> rankItemBeans = new List<RankItemBean>();
        for (int i = 0; i < count; i++) {
            RankItemBean r = new RankItemBean();
            r.rank = i + 1;
            r.score = (count - i) * 500;
            r.name = "Test user No." + i;
            rankItemBeans.Add(r);
        }
        return rankItemBeans;
    }
}
