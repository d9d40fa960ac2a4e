/*
 * Shows chickens as a row of instantiated models along the container's z axis, scrolled by a
 * spring Scroller, with model and shadow sizes taken from the scroller's per-index fraction.
 * LoadChickens builds the row, and Update advances the scroll each frame. Focus refreshes the
 * title and select-button state for the chicken at the scroller's index. In role mode every
 * chicken is listed and the button selects or requests a purchase. Otherwise only owned chickens
 * are listed and the button saves the suit. Results go out as SendMessage calls to this
 * GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class ChickenGallery : MonoBehaviour
{
    private const string STATE_SELECT = "Select";

    private const string STATE_SELECTED = "Selected";

    public const string STATE_COIN = "Coin";

    public const string STATE_GEM = "Gem";

    public const string STATE_PACKAGE = "Package";

    private const string STATE_LOCKED = "Locked";

    private const string STATE_SAVE_SUIT = "SaveSuit";

    public GameObject m_ChickenRootPrefab;

    public Transform m_Container;

    public TypogenicText2D m_ChickenTitle;

    public ImageState m_SelectButton;

    /// <summary>
    /// Depth step between neighbouring models; it is used both to place each model and to turn the
    /// scroll position into a container offset.
    /// </summary>
    public float chickenSpace = 0.015f;

    public float chickenScaleMin = 0.8f;

    public float chickenScaleMax = 1.0f;

    /// <summary>
    /// The three spring values reach the Scroller only in Awake, so later changes have no effect.
    /// </summary>
    public float springBouncing = 1f;

    public float springSpeed = 15f;

    public float springTolerance = 0.01f;

    public bool m_RoleMode = false;

    private GameData mGameData;

    private Scroller mScroller;

    private int mLastIndex;

    private string mChickenName;

    private string mChickenState = STATE_SELECT;

    private bool mChickenPurchased;

    /// <summary>
    /// For Coin and Gem chickens this holds the numeric price.
    /// </summary>
    private string mChickenCostPackage;

    private string[] mChickenNames;

    private string[] mChickenTitles;

    /// <summary>
    /// Base shadow size, read from the first projector seen while this is still 0; every projector
    /// is then set to this base times its model's scale.
    /// </summary>
    private float mChickenShadowProjectorOrthographicSize;

    private void Awake()
    {
        mGameData = GameData.GetInstance();
        mScroller = new Scroller(1);
        mScroller.SetSpring(springBouncing, springSpeed, springTolerance);
    }

    public void LoadChickens(string currentName)
    {
        ChickenConfigManager.Load();

        mChickenNames = ChickenConfigManager.chickenNames;
        mChickenTitles = ChickenConfigManager.chickenTitles;
        if (currentName == null)
        {
            currentName = mGameData.GetString("chicken", "normal");
        }
        if (!m_RoleMode)
        {
            List<string> chickenNames = new List<string>();
            List<string> chickenTitles = new List<string>();
            JSONClass json = mGameData.GetJson("chickens_purchased");
            for (int i = 0; i < mChickenNames.Length; i++)
            {
                string name = mChickenNames[i];
                bool purchased = json[name].AsBool;
                string unlockType = ChickenConfigManager.chickenUnlockType[i];
                // A chicken with no unlock type counts as owned without a purchase record.
                purchased |= unlockType == null || unlockType.Length == 0;
                if (purchased)
                {
                    chickenNames.Add(name);
                    chickenTitles.Add(mChickenTitles[i]);
                }
            }
            // From here on mChickenNames may be shorter than the config arrays.
            mChickenNames = chickenNames.ToArray();
            mChickenTitles = chickenTitles.ToArray();
        }
        // Stays 0 when currentName is not among the listed chickens, so the first one is focused.
        int index = 0;
        for (int i = 0; i < mChickenNames.Length; i++)
        {
            string name = mChickenNames[i];
            // Models are created in list order, so child i of m_Container matches mChickenNames[i]
            // and scroller index i.
            Transform child = Instantiate(m_ChickenRootPrefab, m_Container).transform;
            child.name = child.name + "_" + name;
            ResourceManager.LoadChicken(name, child, mGameData);
            child.localPosition = new Vector3(0, 0, chickenSpace * i);
            if (name == currentName)
            {
                index = i;
            }
        }
        mScroller.SetCount(mChickenNames.Length);
        mScroller.SetIndex(index);
        // The forced scroll places the container and scales every model at once instead of waiting
        // for the spring.
        Focus(0);
        ScrollChickens(true, 0);
    }

    private void ScrollChickens(bool forceUpdating, float deltaTime)
    {
        bool returning = mScroller.DoScroll(deltaTime);
        if (returning || forceUpdating)
        {
            // Moves the container back by the scrolled distance so the focused model sits at the
            // local origin; with spacing 0.015 and a scrolling index of 2.5 it goes to z -0.0375.
            float offset = chickenSpace * mScroller.GetScrollingIndex();
            m_Container.localPosition = new Vector3(0, 0, -offset);
            for (int i = 0; i < mScroller.GetCount(); i++)
            {
                float fraction = mScroller.GetIndexFraction(i, true);
                // A fraction of 0 gives chickenScaleMax and 1 gives chickenScaleMin; with the
                // defaults, 0.5 gives 0.9.
                float scale = Mathf.Lerp(chickenScaleMax, chickenScaleMin, fraction);
                Transform chicken = m_Container.GetChild(i);
                chicken.localScale = new Vector3(scale, scale, scale);
                // Each model needs an Attachments/Projector child with a Projector component.
                Projector projector = chicken.Find("Attachments/Projector").GetComponent<Projector>();
                if (mChickenShadowProjectorOrthographicSize == 0)
                {
                    mChickenShadowProjectorOrthographicSize = projector.orthographicSize;
                }
                projector.orthographicSize = scale * mChickenShadowProjectorOrthographicSize;
            }
        }
    }

    private void Update()
    {
        ScrollChickens(false, Time.deltaTime);
    }

    public void Focus(int direction)
    {
        mScroller.Focus(direction);
        int index = mScroller.GetIndex();
        mChickenName = mChickenNames[index];
        m_ChickenTitle.Text = mChickenTitles[index];
        UpdateSelectButton();
        SendMessage("OnChickenFocused_From_ChickenGallery", mChickenName);
    }

    public void SelectChicken()
    {
        //进入角色窗口
        if (m_RoleMode)
        {
            // Select makes the focused chicken current, and the refocus turns the button to
            // Selected. Coin, Gem and Package send state|name|description, and other states do
            // nothing.
            switch (mChickenState)
            {
                case STATE_SELECT:
                    mGameData.SetString("chicken", mChickenName);
                    Focus(0);
                    break;
                case STATE_COIN:
                case STATE_GEM:
                case STATE_PACKAGE:
                    string message = mChickenState + "|" + mChickenName + "|" + mChickenCostPackage;
                    SendMessage("OnPurchaseChicken_From_ChickenGallery", message);
                    break;
                default:
                    break;
            }
        }
        //其他窗口
        else
        {
            // Outside role mode only SaveSuit acts; Locked chickens are ignored.
            if (mChickenState == STATE_SAVE_SUIT)
            {
                //保存٩(｡•ω•｡)و
                int index = mScroller.GetIndex();
                mGameData.SetString("chicken", mChickenName);
                Transform chicken = m_Container.GetChild(index);
                SendMessage("OnSaveSuit_From_ChickenGallery", chicken);
            }
        }
        
    }

    private void UpdateSelectButton()
    {
        // Uses the full config arrays, because outside role mode mChickenNames is filtered and its
        // indexes differ.
        int index = Array.IndexOf(ChickenConfigManager.chickenNames, mChickenName);
        JSONClass json = mGameData.GetJson("chickens_purchased");
        bool purchased = json[mChickenName].AsBool;
        string unlockType = ChickenConfigManager.chickenUnlockType[index];
        mChickenCostPackage = ChickenConfigManager.chickenUnlockDescription[index];
        mChickenState = unlockType;
        switch (unlockType)
        {
            case STATE_COIN:
            case STATE_GEM:
                // Int32.Parse throws if a Coin or Gem description is not an integer.
                int cost = Int32.Parse(mChickenCostPackage);
                Transform stateButton = m_SelectButton.transform.Find(unlockType);
                if (stateButton != null)
                {
                    SceneUtil.SetTitle(stateButton.gameObject, (string.Empty + cost));
                }
                break;
            case STATE_PACKAGE:
                break;
            case STATE_LOCKED:
                break;
            // Any other unlock type, including an empty one, counts as owned.
            default:
                purchased = true;
                break;
        }
        //进入角色窗口
        if (m_RoleMode)
        {
            // Unowned chickens keep their unlock type as the state, so the button shows Coin, Gem,
            // Package or Locked.
            if (purchased) 
            {
                string currentChicken = mGameData.GetString("chicken", "normal");
                if (mChickenName == currentChicken)
                {
                    mChickenState = STATE_SELECTED;
                }
                else
                {
                    mChickenState = STATE_SELECT;
                }
            } 
        }
        //其他窗口
        else
        {
            mChickenState = purchased ? STATE_SAVE_SUIT : STATE_LOCKED;
        }
        mChickenPurchased = purchased;
        m_SelectButton.state = mChickenState;
    }

    /// <summary>
    /// The refresh and selection act on mChickenName, so chickenName is expected to be the focused
    /// chicken. In role mode it then becomes the current chicken; outside it, the suit is saved.
    /// </summary>
    public void OnChickenPurchased_From_Role(string chickenName)
    {
        string key = "chickens_purchased";
        JSONClass json = mGameData.GetJson(key);
        json[chickenName].AsBool = true;
        mGameData.SaveJson(key);
        UpdateSelectButton();
        SelectChicken();
    }

    public bool IsCurrentChickenPurchased()
    {
        return mChickenPurchased;
    }
}
