/*
 * Opens the chest in its slot on click. For types 1 through 6, it also calls Upload101WithTab with
 * the type number.
 */
using UnityEngine;
using SimpleJSON;

public class ChestOpenNow : ChestBase {
    public TextAsset m_Animation;
    public override void OnClick(GameObject go)
    {
        int chestType = (int)mChestType;
		if(chestType > 0 && chestType < 7) {
			AppUtils.Upload101WithTab("chicken2_chest_open", string.Empty, chestType);
		}
        mChestManager.OnChestOpen(transform.GetSiblingIndex(), mChestType, "ChestOpenNow");
    }

	void Start () {
	}
}
