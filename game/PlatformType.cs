/// <summary>
/// Tile types, numbered as in the pattern sheet and used as indexes into the platform prefabs.
/// None ends a pattern group.
/// </summary>
public enum PlatformType
{
    None = 0,
    Flat = 1,
    SlopeDown = 2,
    SlopeUp = 3
}
