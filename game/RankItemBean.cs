/// <summary>
/// One row of a rankings board, filled by JsonUtility from the host's JSON. Two rows of the same
/// player (same id) are equal.
/// </summary>
[System.Serializable]
public class RankItemBean
{
    public string id;
    public string name;
    public long rank;
    public long score;

    public override bool Equals(object obj)
    {
        RankItemBean other = obj as RankItemBean;
        return other != null && other.id == id;
    }

    public override int GetHashCode()
    {
        return id == null ? 0 : id.GetHashCode();
    }
}
