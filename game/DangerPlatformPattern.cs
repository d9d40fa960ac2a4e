using UnityEngine;

/// <summary>
/// One tile of a danger pattern group. offset is relative to the tile before, coins to where the
/// group starts; generatePositionX is where the group may begin.
/// </summary>
public class DangerPlatformPattern {
	public PlatformType type;
	public Vector2 offset;
	public Vector2[] coins;
	public float generatePositionX;
}
