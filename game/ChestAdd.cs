/*
 * Forwards a click on its NGUI button to ChestManager.OnUnlockChestClick.
 */
using UnityEngine;

public class ChestAdd : MonoBehaviour {

    public ChestManager mChestManager;

    void Awake () {
        SceneUtil.AttachNguiButton(gameObject, OnClick);
    }
    void Start () {
	
    }
	
    void Update () {
	
    }
    
    
    void OnClick(GameObject go) {
        mChestManager.OnUnlockChestClick();    
    }
}
