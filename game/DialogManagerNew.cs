/*
 * Keeps at most one dialog on m_DialogCanvas, either a built GeneralDialog or an instantiated
 * prefab, and plays its enter animation with an optional follow-up. Dismiss only marks the dialog
 * for removal. The removal runs in LateUpdate or at the start of the next Show, and it plays the
 * exit animation when one exists. A Show made while a dialog is up and unmarked returns null.
 */
using UnityEngine;

public delegate void OnClickDelegate(GameObject go);

public class DialogManagerNew : MonoBehaviour
{
    public GameObject m_DialogCanvas;

    public const string NEGATIVE_BUTTON_NAME = "_NegativeButton";

    public const string POSITIVE_BUTTON_NAME = "_PositiveButton";

    private GameObject mDialog;

    private bool mToHide = false;

    /// <summary>
    /// True from a successful Show until the deferred removal runs, not merely until Dismiss is
    /// called.
    /// </summary>
    public bool isShowing { get; protected set; }

    public bool canEscape { get; set; }

    private void Awake()
    {
        canEscape = true;
    }

    public GameObject Show(string title, string content,
        string negative, string positive,
        OnClickDelegate OnNegative = null, OnClickDelegate OnPositive = null)
    {
        // Running a pending removal first lets a caller dismiss one dialog and show another in the
        // same frame.
        DoDismiss();
        if (isShowing)
        {
            return null;
        }
        mDialog = GeneralDialog.Create(m_DialogCanvas.transform, title, content, negative, positive,
            OnNegative, OnPositive);

        AbstractDialog dialogController = mDialog.GetComponent<AbstractDialog>();
        if (dialogController != null)
        {
            dialogController.dialogManager = this;
            if (dialogController.m_EnterAnimation != null)
            {
                // The normal animation, when set, is chained to run after the enter animation.
                UIAnimation anim = UIAnimationManager.StartAnimation(dialogController.m_EnterAnimation, mDialog.transform);
                if (dialogController.m_NormalAnimation)
                {
                    anim.nextAnimation = dialogController.m_NormalAnimation;
                }
            }
        }

        isShowing = true;

        return mDialog;
    }

    public GameObject Show(GameObject prefab)
    {
        DoDismiss();
        if (isShowing)
        {
            return null;
        }

        mDialog = Instantiate(prefab, m_DialogCanvas.transform);
        //scene rotation is about z axis but local position is about y axis
        SceneUtil.ResetTransformOnAttachToCanvas(mDialog);

        AbstractDialog dialogController = mDialog.GetComponent<AbstractDialog>();
        if (dialogController != null)
        {
            dialogController.dialogManager = this;
            if (dialogController.m_EnterAnimation != null)
            {
                UIAnimation anim = UIAnimationManager.StartAnimation(dialogController.m_EnterAnimation, mDialog.transform);
                if (dialogController.m_NormalAnimation)
                {
                    anim.nextAnimation = dialogController.m_NormalAnimation;
                }
            }
        }

        isShowing = true;

        return mDialog;
    }

    /// <summary>
    /// Only sets a flag, so the dialog stays alive for the rest of the frame.
    /// </summary>
    public void Dismiss()
    {
        if (isShowing)
        {
            mToHide = true;
        }
    }

    private void LateUpdate()
    {
        DoDismiss();
    }

    private void DoDismiss()
    {
        if (mToHide)
        {
            mToHide = false;
            // With an exit animation, OnExitAnimationEnd destroys the object when it ends; without
            // one, it is hidden and destroyed now. Either way the reference is dropped at once, so
            // a new dialog can be shown while the old one animates out.
            if (mDialog != null)
            {
                bool exitAnimating = false;
                AbstractDialog dialogController = mDialog.GetComponent<AbstractDialog>();
                if (dialogController != null)
                {
                    dialogController.dialogManager = this;
                    if (dialogController.m_ExitAnimation != null)
                    {
                        UIAnimation anim = UIAnimationManager.StartAnimation(dialogController.m_ExitAnimation, mDialog.transform);
                        anim.endListener = OnExitAnimationEnd;
                        exitAnimating = true;
                    }
                }
                if (!exitAnimating)
                {
                    mDialog.SetActive(false);
                    Destroy(mDialog);
                }
                mDialog = null;
            }
            isShowing = false;
        }
    }

    private void OnExitAnimationEnd(UIAnimation anim)
    {
        anim.DestroyGameObject();
    }
}
