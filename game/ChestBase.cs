/*
 * Base class for chest slot views. Awake finds the child named "chest" as the image and routes
 * button clicks to the abstract OnClick. setChestData reads chest_type and loads that type's
 * sprite from the folder that ChestConfigManager picks.
 */
using UnityEngine;
using SimpleJSON;

public abstract class ChestBase : MonoBehaviour {

    public ChestManager mChestManager;

    private GameObject mChestImage;

    protected ChestType mChestType;

    void Awake () {
        this.mChestImage = this.transform.FindChild("chest").gameObject;
        
        SceneUtil.AttachNguiButton(this.gameObject, this.OnClick);
    }
    void Start () {
	
    }
	
    void Update () {
	
    }

    public virtual void setChestData(JSONClass json) {
        mChestType = ChestConfigManager.ConvertToChestType(json["chest_type"]);
        SceneUtil.SetImage(this.mChestImage, ResourceManager.LoadSprite("UIRes/Chest/ChestImage/" + ChestConfigManager.GetChestImageResDir(mChestType), false));
    }

    public abstract void OnClick(GameObject go);

   
}
