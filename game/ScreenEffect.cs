/*
 * Runs a full-screen flash overlay and a centred loading image, both TextureLayers drawn in OnGUI.
 * Flash takes a duration plus two times. Update converts elapsed time into the overlay's alpha
 * each frame and drops the overlay when a flash ends clear.
 */
using UnityEngine;

public class ScreenEffect : MonoBehaviour {
	
	public Texture2D texFlashWhite;
	public Texture2D texFlashBlack;
	public Texture2D texInfoLoading;
	
	float screenScale;
	float[] flashTriParam;
	TextureLayer flash;
	TextureLayer info;
	float startTime = -1;

	/// <summary>
	/// When triple[1] and triple[2] are both positive, the flash fades in over triple[0] seconds,
	/// holds until triple[1] and fades out by triple[2], all timed from this call. For example,
	/// (0.2, 1.0, 1.5) gives 0.2 s up, 0.8 s full and 0.5 s down. Otherwise it is a one-way fade
	/// over triple[0]: in when triple[1] &lt; triple[2], out when not.
	/// </summary>
	public void Flash(string color, params float[] triple) {
		if (flash == null)
			flash = new TextureLayer(-1, new Rect(0, 0, Screen.width, Screen.height), texFlashBlack);
		SetFlashColor(color);

		flashTriParam = triple;
		// A rising flash starts at alpha 0 and a falling one at alpha 1.
		flash.SetAlpha(triple[1] < triple[2] ? 0 : 1);
		startTime = Time.time;
	}
	
	public void FlashOn(string color, float duration) {
		Flash(color, new float[] { duration, -1, 0 } );
	}
	
	public void FlashOff(string color, float duration) {
		Flash(color, new float[] { duration, 0, -1} );
	}

	public void ShowInfoLoading() {
		if (info == null) {
			// The image is centred and scaled by screenScale, which Awake sets, so this must run
			// after Awake. The layer is built once and then reused.
			info = new TextureLayer(-1, new Rect(Screen.width * 0.5f - texInfoLoading.width * 0.5f * screenScale, Screen.height * 0.5f - texInfoLoading.height * 0.5f * screenScale, texInfoLoading.width * screenScale, texInfoLoading.height * screenScale), texInfoLoading);
		}
	}

	// Use this for initialization
	public void Awake () {
		// iPhone4 
		if ((Screen.width == 320 && Screen.height == 480) || (Screen.width == 480 && Screen.height == 320)) {
			screenScale = 0.5f;
		} else {
			screenScale = 1.0f;
		}
	}
	
	// Update is called once per frame
	public void Update () {
		if (startTime >= 0) {
			float now = Time.time;
			
			if (flashTriParam != null && flash != null) {
				float elapse = now - startTime;
				float f;
				if (flashTriParam[1] > 0 && flashTriParam[2] > 0) {
					if (elapse <= flashTriParam[0]) {
						f = Mathf.InverseLerp(0, flashTriParam[0], elapse);
						flash.SetAlpha(f);
					} else if (elapse <= flashTriParam[1]) {
						f = 1;
						flash.SetAlpha(f);
					} else if (elapse <= flashTriParam[2]) {
						f = 1 - Mathf.InverseLerp(flashTriParam[1], flashTriParam[2], elapse);
						flash.SetAlpha(f);
					} else {			
						flash = null;
						flashTriParam = null;
						startTime = -1;
					}
				} else {
					if (elapse <= flashTriParam[0]) {
						if (flashTriParam[1] < flashTriParam[2]) {
							f = Mathf.InverseLerp(0, flashTriParam[0], elapse);
						} else {
							f = 1 - Mathf.InverseLerp(0, flashTriParam[0], elapse);
						}
						flash.SetAlpha(f);
					} else {
						// ON or OFF process ended.
						if (flashTriParam[1] > flashTriParam[2]) {
							// A finished fade-out removes the overlay, while a finished fade-in
							// leaves it drawn at full alpha.
							flash = null;
						} else {
							flash.SetAlpha(1);
						}
						flashTriParam = null;
						startTime = -1;
					}
				}
			}
		}

		if (info != null) {
			if (info.IsVisible() && info.IsAnimating())
				info.Animate();
		}
	}
	
	public void OnGUI() {
		if (flash != null) {
			if (flash.IsVisible())
				flash.Draw();
		}

		if (info != null) {
			if (info.IsVisible())
				info.Draw();
		}
	}

	void SetFlashColor(string color) {
		// The comparison ignores case, and any other value gives black.
		if (string.Compare(color, "white", true) == 0) {
			flash.SetImage(texFlashWhite);
		} else {
			flash.SetImage(texFlashBlack);
		}
	}
}
