/*
 * Drives one shop grid cell. Awake caches the number and cost labels, the icon and the buy button
 * from fixed child paths, and the public setters then write into those cached references, so they
 * must run after Awake.
 */
using UnityEngine;

public class GridItem : MonoBehaviour {
    private TypogenicText2D mNum;
    private TypogenicText2D mCost;
    private GameObject mIcon;
    private GameObject mBuyButton;

    private void Awake() {
         mNum = transform.FindChild("grid_num").GetComponent<TypogenicText2D>();
         mCost = transform.FindChild("BuyButton").FindChild("title").GetComponent<TypogenicText2D>();
         mIcon = transform.FindChild("bg").FindChild("item_icon").gameObject;
        mBuyButton = transform.FindChild("BuyButton").gameObject;
    }
    
    // Use this for initialization
    void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void SetCost(string cost) {
        mCost.Text = cost;
    }
    public void SetNum(string num) {
        mNum.Text = num;
    }
    /// <summary>
    /// An empty path hides the icon instead of loading a sprite.
    /// </summary>
    public void SetIcon(string path) {
        if (path != string.Empty) {
            SceneUtil.SetImage(mIcon, ResourceManager.LoadSprite(path, false));
        } else {
            mIcon.SetActive(false);
        }
    }
    public void SetButtonName(string name) {
        mBuyButton.name = name;
    }
}
