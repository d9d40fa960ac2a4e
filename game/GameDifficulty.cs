/// <summary>
/// One difficulty per 24 levels, capped at VeryDifficult; Survival is a separate mode.
/// </summary>
public enum GameDifficulty
{
    Tutorial = 0,
    Normal = 1,
    Hard = 2,
    VeryDifficult = 3,
    Survival = 4
}
