/*
 * Shows the player's nickname, rank and score in three text objects assigned in the inspector.
 */
using UnityEngine;

public class RankingTitleBar : MonoBehaviour {
    public GameObject m_Nickname;
    public GameObject m_Rank;
    public GameObject m_Score;
	
    private void Awake() {

    }

	// Use this for initialization
	void Start () {
     
    }

	// Update is called once per frame
	void Update () {

	}

    public void SetNickname(string str)
    {
        SceneUtil.SetTitle(m_Nickname, str);
    }
    public void SetRank(long rank)
    {
        SceneUtil.SetTitle(m_Rank, "Rank:" + rank);
    }
    /// <summary>
    /// The score is cast to int, dropping the fraction, so 1234.9 shows as "1234".
    /// </summary>
    public void SetScore(double score)
    {
        int s = (int)score;
        SceneUtil.SetTitle(m_Score, "" + s);
    }
}
