/*
 * Shape of the rankings reply; JsonUtility fills these public fields by matching JSON keys.
 */
using System.Collections.Generic;

[System.Serializable]
public class RankingsResult {
    public long total;
    public List<RankItemBean> ranks;
    public List<RankItemBean> curRanks;
    public string gameMode;
    public string activityStatus;
    public long activityStartDate;
    public long activityEndDate;
}
