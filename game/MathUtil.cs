using UnityEngine;

public class MathUtil
{
    /// <summary>
    /// The colour of 0xAARRGGBB, e.g. 0xFFFFC700 is opaque gold.
    /// </summary>
    public static Color Hex2Color(uint argb)
    {
        return new Color(((argb >> 16) & 0xff) / 255f, ((argb >> 8) & 0xff) / 255f, (argb & 0xff) / 255f, (argb >> 24) / 255f);
    }
}
