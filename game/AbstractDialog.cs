/*
 * Base for dialog behaviours. Start hooks every NGUI button under the dialog's transform to the
 * abstract OnClick. Dismiss acts at most once per instance and forwards to the assigned dialog
 * manager when one is set.
 */
using UnityEngine;

public abstract class AbstractDialog : MonoBehaviour {
	
	public TextAsset m_EnterAnimation;
	public TextAsset m_ExitAnimation;
	public TextAsset m_NormalAnimation;
	
	protected bool mIsDismiss;
	protected DialogManagerNew mDialogManager;

	public DialogManagerNew dialogManager {
		get { return mDialogManager; }
		set { mDialogManager = value; }
	}
	
	// Use this for initialization
	public virtual void Start () {
		SceneUtil.AttachNguiButtonsInViewTree(transform, OnClick);
	}
	
	public abstract void OnClick(GameObject go);

	public virtual void Dismiss() {
		if (mIsDismiss) {
			return;
		}
		
		mIsDismiss = true;
		if (mDialogManager != null) {
			mDialogManager.Dismiss();
		}
	}
}
