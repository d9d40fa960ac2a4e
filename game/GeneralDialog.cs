/*
 * Builds a two-button dialog from the shared prefab and routes clicks, by button name, to the
 * caller's delegates.
 */
using UnityEngine;

public class GeneralDialog : AbstractDialog
{
    public const string NEGATIVE_BUTTON_NAME = "_NegativeButton";

    public const string POSITIVE_BUTTON_NAME = "_PositiveButton";

    public TypogenicText2D m_Title;
    public TypogenicText2D m_Content;
    public TypogenicText2D m_NegativeText;
    public TypogenicText2D m_PositiveText;
    public GameObject m_NegativeButton;
    public GameObject m_PositiveButton;

    private string mButtonNameNegative;

    private string mButtonNamePositive;

    private OnClickDelegate mOnNegativeDelegate;

    private OnClickDelegate mOnPositiveDelegate;
    
    public static GameObject Create(Transform parent, string title, string content,
        string negative, string positive,
        OnClickDelegate OnNegative, OnClickDelegate OnPositive)
    {
        GameObject prefab = ResourceManager.LoadPrefab(ResourceDef.GENERAL_DIALOG, true);
        GameObject instance = Instantiate(prefab, parent);
        SceneUtil.ResetTransformOnAttachToCanvas(instance);

        GeneralDialog generalDialog = instance.GetComponent<GeneralDialog>();

        generalDialog.m_Title.Text = title;
        generalDialog.m_Content.Text = content;

        generalDialog.mOnNegativeDelegate = OnNegative;
        generalDialog.mOnPositiveDelegate = OnPositive;

        // A null label keeps the prefab's text.
        if (negative != null)
        {
            generalDialog.m_NegativeText.Text = negative;
        }
        if (positive != null)
        {
            generalDialog.m_PositiveText.Text = positive;
        }
        if (OnNegative != null)
        {
            // Buttons are renamed to the title plus a suffix so OnClick can tell which one was
            // pressed.
            generalDialog.m_NegativeButton.name = generalDialog.mButtonNameNegative = title + NEGATIVE_BUTTON_NAME;
        }
        else
        {
            generalDialog.m_NegativeButton.SetActive(false);
        }
        // The positive button shows when it has a delegate or when neither delegate is given, so a
        // dialog never ends up with no button.
        if (OnPositive != null || OnNegative == null)
        {
            generalDialog.m_PositiveButton.name = generalDialog.mButtonNamePositive = title + POSITIVE_BUTTON_NAME;
        }
        else
        {
            generalDialog.m_PositiveButton.SetActive(false);
        }
        return instance;
    }

    /// <summary>
    /// A positive click without a delegate dismisses the dialog; with a delegate, only the delegate
    /// runs and nothing here dismisses.
    /// </summary>
    public override void OnClick(GameObject go)
    {
        if (go.name == mButtonNameNegative)
        {
            if (mOnNegativeDelegate != null)
            {
                mOnNegativeDelegate.Invoke(go);
            }
        }
        else if (go.name == mButtonNamePositive)
        {
            if (mOnPositiveDelegate != null)
            {
                mOnPositiveDelegate.Invoke(go);
            }
            else
            {
                Dismiss();
            }
        }
    }
}
