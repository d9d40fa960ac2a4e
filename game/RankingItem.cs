/*
 * One ranking row. Awake looks up its RankNum, Character, Nickname and Score children by name, and
 * the setters write text or an image into them. SetCharacter gives ranks 1 and 2 their own
 * picture, and every other rank shares a default one.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingItem : MonoBehaviour
{
    private GameObject mRankNum;
    private GameObject mCharacter;
    private GameObject mNickName;
    private GameObject mScore;

    private void Awake()
    {
        Transform t = gameObject.transform;
        // The four child names must match the RankItem prefab exactly, or .gameObject throws here.
        mRankNum = t.transform.FindChild("RankNum").gameObject;
        mCharacter = t.transform.FindChild("Character").gameObject;
        mNickName = t.transform.FindChild("Nickname").gameObject;
        mScore = t.transform.FindChild("Score").gameObject;
    }

    void Start()
    {

    }

    void Update()
    {

    }

    public void SetRank(long rank)
    {
        SceneUtil.SetTitle(mRankNum,""+rank);
    }
    
    public void SetCharacter(long rank)
    {
        string path = string.Empty;
        // Rank 1 and rank 2 get distinct art, and every other rank uses the default chicken.
        switch (rank)
        {
            case 1:
                path = "UIRes/Rankings/chicken/monkeyking";
                break;
            case 2:
                path = "UIRes/Rankings/chicken/bluesuperchicken";
                break;
            default:
                path = "UIRes/Rankings/chicken/1chicken";
                break;
        }
        SceneUtil.SetImage(mCharacter, ResourceManager.LoadSprite(path, false));
    }

    public void SetAvatar()
    {
        
    }

    public void SetNickname(string nickname)
    {
        SceneUtil.SetTitle(mNickName, nickname);
    }

    public void SetScore(int score)
    {
        SceneUtil.SetTitle(mScore, "" + score);
    }

}
