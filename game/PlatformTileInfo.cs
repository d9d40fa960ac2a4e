using UnityEngine;

/// <summary>
/// One tile of a platform; pos is where the tile ends.
/// </summary>
public class PlatformTileInfo {
	public PlatformType type;
	public Vector2 pos;
}
