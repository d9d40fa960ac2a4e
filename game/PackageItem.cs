/*
 * Fills one shop package card. Awake caches the title text, the buy button and its price label,
 * and every direct child whose name starts with "PackageContent". The setters then write the
 * title, price, per-slot text and icons, button name and purchased state into those cached
 * objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class PackageItem : MonoBehaviour {
    private GameObject titleText;
    private GameObject contentTopText;
    private GameObject contentLeftText;
    private GameObject contentRightText;
    private GameObject buttonText;
    private GameObject mBuyButton;
    private List<Transform> packageContentTransform = new List<Transform>();

    private void Awake() {
        Transform root = gameObject.transform;
        titleText = root.FindChild("Title").FindChild("title_text").gameObject;
        // Slots are collected in sibling order, so element i of the texts or picture names given
        // to the setters lands in the i-th PackageContent child.
        for (int i = 0; i < root.childCount; i++) {
            Transform child = root.GetChild(i);
            if (child.name.StartsWith("PackageContent")) {
                packageContentTransform.Add(child);
            }
        }
        mBuyButton = root.FindChild("PackageBuyButton").gameObject;
        buttonText = root.FindChild("PackageBuyButton").FindChild("price_text").gameObject;
    }

    // Use this for initialization
    void Start () {

    }

    // Update is called once per frame
    void Update () {

    }
    private void SetTitle(string title) {
        SceneUtil.SetTitle(titleText, title);
    }
    private void SetContentText(string[] texts) {
        for (int i = 0; i < texts.Length; i++) {
            GameObject content = packageContentTransform[i].FindChild("content").gameObject;
            SceneUtil.SetTitle(content, texts[i]);
        }
    }
    private void SetContentIcon(List<string> picNames) {
        for (int i = 0; i < picNames.Count; i++) {
            
            if (packageContentTransform[i] == null) {
                return;
            }
            GameObject icon = packageContentTransform[i].FindChild("icon").gameObject;
            // Picture names are relative: each is prefixed with ResourceDef.SHOP_PACK_DIR before
            // loading.
            SceneUtil.SetImage(icon,ResourceManager.LoadSprite(ResourceDef.SHOP_PACK_DIR + picNames[i], false));
        }
    }

    private void SetPrice(string text) {
        SceneUtil.SetTitle(buttonText, text);
    }

    private void SetButtonName(string name) {
        mBuyButton.name = name;
    }
    /// <summary>
    /// A purchased package has its buy button deactivated; false shows it again.
    /// </summary>
    private void SetPurchased(bool isPurchased) {
        mBuyButton.SetActive(!isPurchased);
    }
}
