/*
 * Rebuilds the ranking rows under this object. updateData destroys the old children and creates
 * one RankItem per entry, in list order. Row colors alternate by child count. The row whose id is
 * "user" is remembered so UpdateUserName can rename it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RankList : MonoBehaviour {

    private RankingItem mCurUser;

    private void Awake()
    {
    }

    void Start ()
    {
        
    }
	
	void Update ()
    {
        
    }

    private void AddRankingItem(RankItemBean data)
    {
        GameObject obj = Instantiate(Resources.Load("UIRes/Rankings/RankItem"), gameObject.transform) as GameObject;

        Image image = obj.transform.GetComponent<Image>();
        // The child count, including the new row, picks between the two row colors.
        image.color = (transform.childCount % 2 == 0)
            ? MathUtil.Hex2Color(0xfff3d2a8u)
            : MathUtil.Hex2Color(0xffebc18au);

        RankingItem rankingItem = obj.GetComponent<RankingItem>();
        rankingItem.SetCharacter(data.rank);
        // An empty name is shown as "User".
        rankingItem.SetNickname(string.Empty == data.name ? "User" : data.name);
        rankingItem.SetScore((int)data.score);
        rankingItem.SetRank(data.rank);

        if(data.id == "user")
        {
            // The current user's row gets its own background sprite and a white tint.
            image.sprite = Resources.Load<Sprite>("UIRes/Rankings/rank_bg_play2.9");
            image.color = MathUtil.Hex2Color(0xffffffff);
            mCurUser = rankingItem;
        }
    }

    public void UpdateUserName(string nickname)
    {
        // Needs a row with id "user" from the last updateData, which clears mCurUser.
        mCurUser.SetNickname(nickname);
    }

    public void RemoveAllChild()
    {
        foreach(Transform child in gameObject.transform)
        {
            GameObject.Destroy(child.gameObject);
        }
    }

    public void updateData(List<RankItemBean> dataArr)
    {
        RemoveAllChild();
        mCurUser = null;

        foreach (RankItemBean data in dataArr)
        {
            AddRankingItem(data);
        }
    }
}
