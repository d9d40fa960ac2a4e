/*
 * Shows one upgradable chicken attribute. SetChicken picks the attribute's title and icon, and
 * SetLevel reads its level, level count and upgrade cost from ChickenConfigManager. The cached
 * cost is what GetUpgradeCost returns.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoleAttributeBar : MonoBehaviour {
    private static readonly string[] TITLES = { "RUN SPEED", "SPEED BOOSTER", "LONG JUMP", "JUMP", "ROCKET TIME", "EXTRA COIN" };
    private static readonly Color JuniorColor = MathUtil.Hex2Color(0xFF74D0F0);
    private static readonly Color SeniorColor = MathUtil.Hex2Color(0xFFFFC700);
    private const int SUB_LEVEL = 5;

    public Image m_Icon;
    public Image m_Bar;
    public TypogenicText2D m_Title;
    public TypogenicText2D m_Level;
    public TypogenicText2D m_Cost;
    public TypogenicText2D m_Lv2;

    public string m_Attribute;
    public Sprite[] m_Icons;

    private bool mIsSpecialAttribute;
    private string mChickenName;
    private int mUpgradeCost;

    private void Awake()
    {
        // An empty inspector attribute marks the bar as special; its attribute is then looked up
        // per chicken in SetChicken.
        mIsSpecialAttribute = m_Attribute.Length <= 0;
    }

    public void SetChicken(string chickenName)
    {
        mChickenName = chickenName;
        if (mIsSpecialAttribute)
        {
            m_Attribute = ChickenConfigManager.GetSpecialAttributeName(chickenName);
        }
        int index = ChickenConfigManager.GetAttributeIndex(m_Attribute);
        // A negative index leaves the previous title and icon in place.
        if (index >= 0)
        {
            m_Title.Text = TITLES[index];
            m_Icon.overrideSprite = m_Icons[index];
        }
        SetLevel();
    }

    public int GetUpgradeCost()
    {
        return mUpgradeCost;
    }

    public void UpgradeAttribute()
    {
        ChickenConfigManager.UpgradeAttribute(mChickenName, m_Attribute);
        SetLevel();
    }

    private void SetLevel()
    {
        string chickenName = mChickenName;
        string attribute = m_Attribute;

        int level = ChickenConfigManager.GetAttributeLevel(chickenName, attribute);
        int levelCount = ChickenConfigManager.GetAttributeLevelCount(chickenName, attribute);
        m_Level.Text = (level + 1) + "/" + levelCount;

        mUpgradeCost = ChickenConfigManager.GetAttributeUpgradeCost(chickenName, attribute);
        if (mUpgradeCost > 0)
        {
            m_Cost.Text = mUpgradeCost + "";
        }
        else
        {
            m_Cost.Text = "MAX";
        }

        // The level is zero-based and shown plus one, and the bar stretches by the level within a
        // group of five. For example, level 7 of 10 shows "8/10", a bar of width 3, the senior
        // colour and the Lv2 mark.
        int subLevel = level % SUB_LEVEL + 1;
        m_Bar.transform.localScale = new Vector3(subLevel, 1, 1);
        Image bar = m_Bar.GetComponent<Image>();
        // For levels 0 to 4 the sublevel is greater than the level, so the junior colour shows;
        // from level 5 on the senior colour does.
        bar.color = level >= subLevel ? SeniorColor : JuniorColor;
        m_Lv2.gameObject.SetActive(level >= SUB_LEVEL);
    }
}
