/// <summary>
/// Three flip modes; None comes first, so a default-initialized value means no flip.
/// </summary>
public enum TextureLayerFlipType
{
    None,
    Horizontal,
    Vertical
}
