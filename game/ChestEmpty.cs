/*
 * Placeholder slot whose data and clicks are ignored. No image is loaded.
 */
using UnityEngine;
using SimpleJSON;

public class ChestEmpty : ChestBase {

    public override void setChestData(JSONClass json) {
        return;
    }

    public override void OnClick(GameObject go)
    {
        return;
    }
}
