/*
 * Runs the clothes scene. On start it asks the ChickenGallery on the same object to load the
 * chickens, and it routes button clicks by object name to gallery navigation, selection or leaving
 * for "Home". It can also record what a chicken wears into GameData.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;
using System;

public class Clothes : SceneMain
{
    /// <summary>
    /// Fetched in Awake, so ChickenGallery must be on the same GameObject before Start uses it.
    /// </summary>
    private ChickenGallery mChickenGallery;

    public override void Awake()
    {
        base.Awake();

        mChickenGallery = GetComponent<ChickenGallery>();
    }

    public override void Start()
    {
        base.Start();

        mChickenGallery.LoadChickens(null);
    }

    public override void OnClick(GameObject go)
    {
        switch (go.name)
        {
            case "Back":
                OnBackKeyPressed();
                break;

            case "ArrowLeft":
                mChickenGallery.Focus(-1);
                break;

            case "ArrowRight":
                mChickenGallery.Focus(+1);
                break;
            case "SelectButton":
                mChickenGallery.SelectChicken();
                break;

            default:
                break;
        }
    }

    public void OnSaveSuit_From_ChickenGallery(Transform chickenTransform)
    {
        int chickenType = 0;
        string hat = string.Empty;
        string glasses = string.Empty;
        string tshirt = string.Empty;
        string suitName = string.Empty;
        // Later children overwrite earlier matches. Slots with nothing in them are saved as empty
        // strings, which clears older saved values.
        for (int i = 0; i < chickenTransform.childCount; i++)
        {
            Transform childTransform = chickenTransform.GetChild(i);
            string childName = childTransform.name;
            //瓜分出鸡的名字
            if (childName.Contains("(Clone)"))
            {
                // Assumes "(Clone)" ends the name, as Unity appends it on Instantiate.
                childName = childName.Remove(childName.Length - "(Clone)".Length);
            }
            // A normal chicken records its separate items; any other chicken records only a suit,
            // read back from the texture on its own body child.
            if (chickenTransform.name.Contains("normal"))
            {
                if (childName.Contains("hat"))
                {
                    chickenType = 1;
                    hat = childName;
                }
                else if (childName.Contains("glasses"))
                {
                    glasses = childName;
                }
                else if (childName.Contains("tshirt"))
                {
                    tshirt = childName;
                }
            }
            else
            {
                if (chickenTransform.name.Contains(childName))
                {
                    suitName = ChickenClothesManager.GetChickenSuitName(childTransform);
                }
            }
        }
        GameData gameData = GameData.GetInstance();
        gameData.SetString("hat", hat);
        gameData.SetString("glasses", glasses);
        gameData.SetString("tshirt", tshirt);
        gameData.SetString("suit", suitName);
    }

    protected override void OnBackKeyPressed()
    {
        SceneUtil.GotoScene("Home");
    }
}
