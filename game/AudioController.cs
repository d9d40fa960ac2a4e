/*
 * Plays one clip on the sibling AudioSource at its starting volume, and fades that volume in or
 * out over a given time. FadeIn and FadeOut only start a fade; Update moves it forward each frame
 * while fadeTick is non-negative.
 */
using UnityEngine;

public class AudioController : MonoBehaviour
{
	AudioSource music;
	float maxVolume;
	bool fadeIn;
	float fadeDuration;
	bool stopAfterFadeOut;
	/// <summary>
	/// -1 means no fade is running. Play and Stop set it back to -1, which cancels a running fade.
	/// </summary>
	float fadeTick = -1f;
	
	public void Awake() {
		music = GetComponent<AudioSource>();
		maxVolume = music.volume;
	}
	
	public void SetClip(AudioClip clip) {
		music.clip = clip;
	}
	
	public void Play() {
		fadeTick = -1;
		if(music != null) {
			music.volume = maxVolume;
			music.Play();
		}
	}
	public void Stop() {
		fadeTick = -1;
		if(music != null) {
			music.Stop();
		}
	}
	
	public void FadeIn(float duration) {
		if(music == null) return;
		
		fadeIn = true;
		fadeDuration = duration;
		fadeTick = 0;
		music.volume = 0f;
		if(!music.isPlaying) music.Play();
	}
	public void FadeOut(float duration, bool stopAfterFade) {
		if(music == null) return;
		if(!music.isPlaying) return;
		
		fadeIn = false;
		fadeDuration = duration;
		stopAfterFadeOut = stopAfterFade;
		fadeTick = 0;
	}
	
	public void Update() {
		if(music != null && fadeTick >= 0) {
			fadeTick += Time.deltaTime;
			
			// For example, 1 second into a 2 second fade-in gives half of maxVolume.
			music.volume = Mathf.Lerp(fadeIn?0f:maxVolume, fadeIn?maxVolume:0f, fadeTick / fadeDuration);
			if(fadeTick >= fadeDuration) {
				fadeTick = -1;
				if(!fadeIn && stopAfterFadeOut)
					music.Stop();
			}
		}
	}
}
