using System;

/// <summary>
/// Reward videos played by the host. Show asks for one; the host answers with message 4399, whose
/// result goes once to the callback of that Show.
/// </summary>
public class RewardVideo
{
    private static RewardVideo sInstance;

    /// <summary>
    /// Set from the host's message 4398.
    /// </summary>
    public bool isAndroidVideoReady;

    private Action<VideoResult> mCallback;

    public static RewardVideo GetInstance()
    {
        if (sInstance == null)
        {
            sInstance = new RewardVideo();
        }
        return sInstance;
    }

    /// <summary>
    /// placement tells the host which reward the video is for.
    /// </summary>
    public void Show(int placement, Action<VideoResult> callback)
    {
        mCallback = callback;
        AppUtils.SendHostMessage(GameConstants.MSG_SHOW_VIDEO, placement, 0);
    }

    /// <summary>
    /// result 1 means the video was watched to its end.
    /// </summary>
    public void OnAndroidVideoResult(int result)
    {
        Action<VideoResult> callback = mCallback;
        mCallback = null;
        if (callback != null)
        {
            callback(result == 1 ? VideoResult.Success : VideoResult.Failed);
        }
    }
}
