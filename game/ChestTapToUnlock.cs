/*
 * Sends this slot's index and chest type to ChestManager on click.
 */
using UnityEngine;

public class ChestTapToUnlock : ChestBase {
    
    public override void OnClick(GameObject go)
    {
        mChestManager.OnChestTapToUnlock(transform.GetSiblingIndex(), mChestType);
    }
}
