/*
 * Update dialog that shows release notes and an optional link. SetText marks the text as dirty,
 * and the next LateUpdate resizes the scroll content to the laid-out text size. The positive
 * button posts the stored URL to the host, if one was set, then dismisses the dialog.
 */
using UnityEngine;

public class UpdateDialog : AbstractDialog
{
    private bool mTextDirty;
    private TypogenicTextHolder2D mTextHolder;
    private RectTransform mContentRect;
    private string mUrl;
    
    private void Awake() 
    {
        mTextHolder = GetComponent<TypogenicTextHolder2D>();
        mContentRect = this.transform.Find("body/content/Scroll View/Viewport/Content").GetComponent<RectTransform>();
    }
    
    public override void Start()
    {
        base.Start ();
    }

    public override void OnClick(GameObject go)
    {
        switch (go.name)
        {
            case "PositiveButton":
                if(mUrl != null)
                {
                    AppUtils.PostHostMessage((int)HostMessageCode.OPEN_URL, 0, 0, mUrl, 550);
                }
                Dismiss();
                break;
            case "close":
                Dismiss();
                break;
        }
    }
    
    public void SetText(string text)
    {
        mTextHolder.SetText(text);
        mTextDirty = true;
    }
    
    public void SetUrl(string url)
    {
        mUrl = url;
    }
    
    /// <summary>
    /// Resizing waits until LateUpdate, after SetText, and runs once per change.
    /// </summary>
    private void LateUpdate()
    {
        if(mTextDirty)
        {
            mTextDirty = false;
            mContentRect.sizeDelta = new Vector2(mTextHolder.text.Width, mTextHolder.text.Height);
        }
    }
}
