using UnityEngine;

/// <summary>
/// The background music player on the "Music Sfx/BGM" prefab (tagged BGM, with an AudioSource);
/// it is kept across scenes.
/// </summary>
public class BackgroundMusic : MonoBehaviour
{
    public static BackgroundMusic sInstance;

    private AudioSource mAudioSource;
    private string mMusicPath;

    private void Awake()
    {
        sInstance = this;
        DontDestroyOnLoad(gameObject);
        mAudioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Loops the clip at path; the clip already playing goes on undisturbed.
    /// </summary>
    public void PlayMusic(string path)
    {
        if (path == mMusicPath && mAudioSource.isPlaying)
        {
            return;
        }
        mMusicPath = path;
        mAudioSource.clip = Resources.Load<AudioClip>(path);
        mAudioSource.loop = true;
        mAudioSource.Play();
    }

    public void ApplyMusicSetting()
    {
        mAudioSource.mute = !Utils.isBgMusicEnabled;
    }
}
