/// <summary>
/// Saved as an int and used as an index into ResourceDef.LEVEL_PREFABS.
/// </summary>
public enum GameLevelStatus
{
    Locked = 0,
    Lock = Locked,
    NotComplete = 1,
    Complete = 2
}
