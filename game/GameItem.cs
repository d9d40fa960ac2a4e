/// <summary>
/// Indexes GameLogic.gameItemPrefabs.
/// </summary>
public enum GameItem
{
    MatchEnd = 0,
    k_gift = 1
}
