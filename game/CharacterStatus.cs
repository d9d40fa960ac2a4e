/// <summary>
/// PlatformerController states as bits: every auto-run state holds the AutoRun bit.
/// </summary>
[System.Flags]
public enum CharacterStatus
{
    Normal = 0,
    NoControl = 0x1,
    AutoRun = 0x2,
    AutoRunNoJump = AutoRun | 0x4,
    AutoRunNoFallBoost = AutoRun | 0x8,
    SaveLife = 0x10,
    FallCliff = 0x20,
    Win = 0x40,
    Pause = 0x80,
    LastStatus = 0x100
}
