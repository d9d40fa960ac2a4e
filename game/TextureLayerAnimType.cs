/// <summary>
/// Bit flags so several animations of a TextureLayer run at once; None is 0 and is not a flag.
/// </summary>
[System.Flags]
public enum TextureLayerAnimType
{
    None = 0,
    Move = 0x1,
    Scale = 0x2,
    Fade = 0x4
}
