/*
 * Shows one clothes entry in a grid, with the item picture on its icon child and a focus
 * background on itself.
 */
using UnityEngine;

public class ClothesGridItem : MonoBehaviour
{

    private GameObject mIcon;

    void Awake()
    {
        Transform trans = gameObject.transform;
        // Requires a child named "icon".
        mIcon = trans.FindChild("icon").gameObject;
    }

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void SetIcon(string path)
    {
        SceneUtil.SetImage(mIcon, ResourceManager.LoadSprite(path, false));
    }

    public void SetFocus(Sprite bg)
    {
        // The background goes on the item itself, not on the icon.
        SceneUtil.SetImage(gameObject, bg);
    }
}
