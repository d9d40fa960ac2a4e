using System;
using UnityEngine;

/// <summary>
/// An item on the course, placed by PlatformItemGenerator. Touching it hands it to GameLogic.
/// </summary>
public class PlatformItemInfo : MonoBehaviour {
	[NonSerialized]
	public PlatformItemType type;
	[NonSerialized]
	public GameLogic gameLogic;

	public void OnTriggerEnter (Collider other) {
		Destroy (gameObject);
		gameLogic.OnItemPickup (this);
	}
}
