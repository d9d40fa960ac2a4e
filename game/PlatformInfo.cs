using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One generated platform, in generator space: its container, the bridges built over gaps while
/// platforms are connected, its ends and its tiles.
/// </summary>
public class PlatformInfo {
	public GameObject platform;
	public GameObject bridge;
	public List<GameObject> subbridges;
	public Vector3 startPos;
	public Vector3 endPos;
	public Vector2 lowestPos;
	// 0 for a random or safe platform, 1 for a danger pattern.
	public int dangerType;
	public List<PlatformTileInfo> tiles = new List<PlatformTileInfo> ();

	public void AddTileInfo (PlatformType type, Vector2 pos) {
		PlatformTileInfo tile = new PlatformTileInfo ();
		tile.type = type;
		tile.pos = pos;
		tiles.Add (tile);
	}

	public void DestroyBridges () {
		if (bridge != null) {
			GameObject.Destroy (bridge);
			bridge = null;
		}
		if (subbridges != null) {
			// Tiles that touch have no bridge, so the list may hold nulls.
			for (int i = 0; i < subbridges.Count; i++) {
				if (subbridges [i] != null) {
					GameObject.Destroy (subbridges [i]);
				}
			}
			subbridges = null;
		}
	}
}
