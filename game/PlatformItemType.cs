/// <summary>
/// Starts at 1: MatchInfo's item popups are indexed by value minus one.
/// </summary>
public enum PlatformItemType
{
    Life = 1,
    Booster = 2
}
