/*
 * Coin pickup: any trigger contact removes the coin's parent object, plays the pickup sound and
 * notifies the game logic when one is set.
 */
using System;
using UnityEngine;

public class Coin : MonoBehaviour
{
	[NonSerialized]
	public GameLogic gameLogic;

    public void OnTriggerEnter (Collider other)
	{
		Destroy (transform.parent.gameObject);
		#pragma warning disable 0618
		Utils.PlaySfx ("pickup", 1f);
		#pragma warning restore 0618
		if (gameLogic != null) {
			gameLogic.OnCoinPickUp ();
		}
    }
}
