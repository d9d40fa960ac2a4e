/*
 * Static helpers for a Unity game, all sharing private static fields: lazily cached values
 * (per-screen entry counts, a resolution profile, a writable documents folder), sound-effect
 * playback with a clip cache and a 10 ms repeat filter, text file reading and writing that swallow
 * exceptions, rectangle tests, texture alpha blending, and conversions between screen pixels and a
 * view volume 20 units tall centred on the screen. SetAudioSource must run before the short
 * PlaySfx overload for sounds to use a shared source; otherwise clips play at the world origin.
 * Native phone queries run only on the iPhone player, and other platforms get fixed strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

public class Utils
{
	/// <summary>
	/// Resolved from the app binary itself; called only when the platform is the iPhone player.
	/// </summary>
	[DllImport("__Internal", EntryPoint = "_getPhoneTimezone")]
	private static extern string _getPhoneTimezone();

	[DllImport("__Internal", EntryPoint = "_getPhoneModel")]
	private static extern string _getPhoneModel();

	public static bool isSfxEnabled { get; set; }

	public static bool isBgMusicEnabled { get; set; }

	/// <summary>
	/// The array is created on first use with KScreenCount slots, so screen must lie in 0 to
	/// KScreenCount minus 1 or the increment throws.
	/// </summary>
	public static void AccumulateScreenEnter(int screen)
	{
		if (screenEntryCount == null)
		{
			screenEntryCount = new int[GameConstants.KScreenCount];
			for (int i = 0;i < screenEntryCount.Length;i++)
			{
				screenEntryCount[i] = 0;
			}
		}
		screenEntryCount[screen]++;
	}

	/// <summary>
	/// Returns 0 for every screen until the first AccumulateScreenEnter call allocates the
	/// counters.
	/// </summary>
	public static int GetScreenEnter(int screen)
	{
		if (screenEntryCount == null)
		{
			return 0;
		}
		return screenEntryCount[screen];
	}

	/// <summary>
	/// Computed once and cached; either orientation matches, and any other size falls back to the
	/// 768x1024 profile.
	/// </summary>
	public static int GetScreenResProfile()
	{
		if (screenResProfile == GameConstants.KScreenResUnknown)
		{
			Debug.Log("Screen size: " + Screen.width + ", " + Screen.height);
			if ((Screen.width == 320 && Screen.height == 480) || (Screen.width == 480 && Screen.height == 320))
			{
				screenResProfile = GameConstants.KScreenRes320480;
			}
			else if ((Screen.width == 960 && Screen.height == 640) || (Screen.width == 640 && Screen.height == 960))
			{
				screenResProfile = GameConstants.KScreenRes640960;
			}
			else
			{
				screenResProfile = GameConstants.KScreenRes7681024;
			}
		}
		return screenResProfile;
	}

	/// <summary>
	/// Cached after the first call; the fallback trims dataPath, so "/a/Game.app/Data" loses
	/// "/Data", then "/Game.app", giving "/a/Documents/".
	/// </summary>
	public static string GetiPhoneDocumentsPath()
	{
		if (strDocumentPath == null)
		{
			strDocumentPath = AppUtils.GetInternalStorage();
			if ((strDocumentPath != null) && (!strDocumentPath.Equals(string.Empty)))
			{
				if (!strDocumentPath.EndsWith("/"))
				{
					strDocumentPath = strDocumentPath + "/";
				}
			}
			else
			{
				string dataPath = Application.dataPath;
				dataPath = dataPath.Substring(0, dataPath.Length - 5);
				dataPath = dataPath.Substring(0, dataPath.LastIndexOf("/"));
				strDocumentPath = dataPath + "/Documents/";
			}
		}
		return strDocumentPath;
	}

	public static bool IsNetworkAvailable()
	{
		return false;
	}

	public static void SetAudioSource(AudioSource audioSource)
	{
		sAudioSource = audioSource;
	}

	public static void PlaySfx(string name, float volume = 1f)
	{
		PlaySfx(name, volume, sAudioSource);
	}

	public static void PlaySfx(string name, float volume, AudioSource audioSource = null)
	{
		// Returning here leaves the repeat filter's name and time untouched.
		if (!isSfxEnabled)
		{
			return;
		}
		// The time is stored even for dropped calls, so calls at 0, 5 and 12 ms play only the
		// first: 12 minus 5 is under 10.
		long now = (long)(Time.realtimeSinceStartup * 1000.0);
		bool isRepeat = now - lastSfxTime < 10 && lastSfxName == name;
		lastSfxName = name;
		lastSfxTime = now;
		if (isRepeat)
		{
			return;
		}
		AudioClip audioClip = null;
		sAudioClips.TryGetValue(name, out audioClip);
		// A failed load also caches null, so the next call goes down this branch again and
		// stores the new result over it.
		if (audioClip == null)
		{
			audioClip = (AudioClip)Resources.Load("Music Sfx/" + name);
			sAudioClips[name] = audioClip;
		}
		if (audioSource != null)
		{
			audioSource.PlayOneShot(audioClip, volume);
		}
		else
		{
			// With no source, a temporary object plays the clip at the world origin.
			AudioSource.PlayClipAtPoint(audioClip, default(Vector3), volume);
		}
	}

	/// <summary>
	/// A missing file is created empty, giving an empty array; any exception gives null, so callers
	/// must handle both.
	/// </summary>
	public static string[] LoadTextLinesFromFile(string path)
	{
		string[] result = null;
		try
		{
			if (!File.Exists(path))
			{
				File.Create(path).Dispose();
			}
			result = File.ReadAllLines(path);
			
		}
		catch (Exception)
		{
		}
		return result;
	}

	/// <summary>
	/// Failures are ignored, and the caller gets no sign the write failed.
	/// </summary>
	public static void SaveTextLinesToFile(string path, string[] text)
	{
		try
		{
			File.WriteAllLines(path, text);
		}
		catch (Exception)
		{
			
		}
	}

	/// <summary>
	/// Scans from the last region down, so among overlapping regions the highest index wins; -1
	/// means none, or a null array.
	/// </summary>
	public static int HitTest(Vector2 pos, Rect[] regions)
	{
		int result = -1;
		if (regions != null)
		{
			for (int i = regions.Length - 1; i >= 0; i--)
			{
				if (regions[i].Contains(pos))
				{
					result = i;
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Compares the combined span with the summed sizes; edges that only touch count, e.g. 0 to 10
	/// and 10 to 20 span 20, which equals 10 plus 10.
	/// </summary>
	public static bool IsRectIntersect(Rect rc1, Rect rc2)
	{
		float minX = Mathf.Min(rc1.xMin, rc2.xMin);
		float maxX = Mathf.Max(rc1.xMax, rc2.xMax);
		float minY = Mathf.Min(rc1.yMin, rc2.yMin);
		float maxY = Mathf.Max(rc1.yMax, rc2.yMax);
		return maxX - minX <= rc1.width + rc2.width && maxY - minY <= rc1.height + rc2.height;
	}

	/// <summary>
	/// Not clamped: cur outside 0 to 1 extrapolates past the ends.
	/// </summary>
	public static float Lerp(float from, float to, float cur)
	{
		return from + (to - from) * cur;
	}

	/// <summary>
	/// Without overlap, width or height comes out zero or negative, which BlendARGB checks for.
	/// </summary>
	public static Rect RectIntersect(Rect r1, Rect r2)
	{
		float x = Mathf.Max(r1.x, r2.x);
		float y = Mathf.Max(r1.y, r2.y);
		float width = Mathf.Min(r1.x + r1.width, r2.x + r2.width) - x;
		float height = Mathf.Min(r1.y + r1.height, r2.y + r2.height) - y;
		return new Rect(x, y, width, height);
	}

	public static Rect Map3DPlaneTo2D(GameObject go, float w, float h)
	{
		return Utils.Map3DPlaneTo2D(go, null, w, h);
	}

	/// <summary>
	/// Twenty view units span the screen height, and x is negated: on a 960x640 screen, local x 1
	/// gives centre x 480 minus 32, which is 448.
	/// </summary>
	public static Rect Map3DPlaneTo2D(GameObject go, GameObject parent, float w, float h)
	{
		if (go == null)
		{
			return default(Rect);
		}
		float x = Screen.width * 0.5f - ((go.transform.localPosition.x + ((parent == null) ? 0f : parent.transform.localPosition.x)) * Screen.height / 20f);
		float y = Screen.height * 0.5f + ((go.transform.localPosition.z + ((parent == null) ? 0f : parent.transform.localPosition.z)) * Screen.height / 20f);
		return new Rect(x - w / 2f, y - h / 2f, w, h);
	}

	public static Vector2 Map3DCoorTo2D(Vector2 p3d)
	{
		return new Vector2(Screen.width * 0.5f - p3d.x * Screen.height / 20f, Screen.height * 0.5f + p3d.y * Screen.height / 20f);
	}

	/// <summary>
	/// pos needs an entry for each source, giving its offset in dest pixels; dest stays unchanged,
	/// and the new texture is made unreadable after upload.
	/// </summary>
	public static Texture BlendTexture(Texture2D[] src, Texture2D dest, Vector2[] pos)
	{
		Color[] pixels = dest.GetPixels();
		for (int i = 0; i < src.Length; i++)
		{
			if (src[i] != null)
			{
				Color[] srcPixels = src[i].GetPixels();
				BlendARGB(srcPixels, 0, 0, src[i].width, src[i].height, src[i].width, pixels, (int)pos[i].x, (int)pos[i].y, dest.width, dest.height, dest.width);
			}
		}
		Texture2D texture2D = new Texture2D(dest.width, dest.height, TextureFormat.ARGB32, false);
		texture2D.SetPixels(pixels);
		texture2D.Apply(false, true);
		return texture2D;
	}

	/// <summary>
	/// Clips the source to dest's bounds and shifts the source offset by the same amount: dx of -3
	/// moves sx forward 3 and cuts the width by 3.
	/// </summary>
	private static void BlendARGB(Color[] src, int sx, int sy, int sw, int sh, int sscan, Color[] dest, int dx, int dy, int dw, int dh, int dscan)
	{
		Rect rect = Utils.RectIntersect(new Rect(dx, dy, sw, sh), new Rect(0f, 0f, dw, dh));
		if (rect.width <= 0f || rect.height <= 0f)
		{
			return;
		}
		sx = (int)(sx + (rect.x - dx));
		sy = (int)(sy + (rect.y - dy));
		dx = (int)rect.x;
		dy = (int)rect.y;
		sw = (int)rect.width;
		sh = (int)rect.height;
		for (int i = 0; i < sh; i++)
		{
			int srcRow = (sy + i) * sscan + sx;
			int destRow = (dy + i) * dscan + dx;
			for (int j = 0; j < sw; j++)
			{
				// Skipping fully transparent source pixels keeps the result alpha above zero, so
				// the division below never divides by zero.
				if (src[srcRow + j].a != 0f)
				{
					Color destColor = dest[destRow + j];
					Color srcColor = src[srcRow + j];
					float a = srcColor.a + destColor.a * (1f - srcColor.a);
					// Colours are weighted by alpha and divided by the result alpha, giving the
					// standard over blend. For example, a source alpha of 0.5 over an opaque
					// destination gives alpha 1.
					float r = srcColor.r * srcColor.a + destColor.r * destColor.a * (1f - srcColor.a);
					float g = srcColor.g * srcColor.a + destColor.g * destColor.a * (1f - srcColor.a);
					float b = srcColor.b * srcColor.a + destColor.b * destColor.a * (1f - srcColor.a);
					dest[destRow + j] = new Color(r / a, g / a, b / a, a);
				}
			}
		}
	}

	public static string GetPhoneTimezone()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return Utils._getPhoneTimezone();
		}
		return "US/Pacific";
	}

	public static string GetPhoneModel()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return Utils._getPhoneModel();
		}
		return "Emulator";
	}

	/// <summary>
	/// Inverse of MapViewVolumeXToScreen: the screen centre maps to 0, and each screen height of
	/// pixels maps to 20 units.
	/// </summary>
	public static float MapScreenXToViewVolume(float screenX)
	{
		return (screenX - Screen.width * 0.5f) / Screen.height * 20f;
	}

	/// <summary>
	/// Screen y 0 maps to 10, and Screen.height maps to -10.
	/// </summary>
	public static float MapScreenYToViewVolume(float screenY)
	{
		return (0.5f - screenY / Screen.height) * 20f;
	}

	public static float MapViewVolumeXToScreen(float viewX)
	{
		return 0.5f * Screen.width + viewX * Screen.height / 20f;
	}

	/// <summary>
	/// View y 10 gives Screen.height, and -10 gives 0.
	/// </summary>
	public static float MapViewVolumeYToScreen(float viewY)
	{
		return (0.5f + viewY / 20f) * Screen.height;
	}

	public static float GetScreenScale()
	{
		return Screen.height / GameConstants.kDesignHeight;
	}

	/// <summary>
	/// Equals 1 when the screen's width-to-height ratio matches the design ratio, and is above 1 on
	/// wider screens.
	/// </summary>
	public static float GetAspectScale()
	{
		return Screen.width * GameConstants.kDesignHeight / (Screen.height * GameConstants.kDesignWidth);
	}

	/// <summary>
	/// Converts the rectangle's corners to view volume coordinates and draws its four edges as red
	/// gizmo lines.
	/// </summary>
	public static void GizmosDrawScreenRect(Rect screenRect)
	{
		Gizmos.color = new Color(1f, 0f, 0f, 1f);
		float left = Utils.MapScreenXToViewVolume(screenRect.x);
		float right = Utils.MapScreenXToViewVolume(screenRect.x + screenRect.width);
		float top = Utils.MapScreenYToViewVolume(screenRect.y);
		float bottom = Utils.MapScreenYToViewVolume(screenRect.y + screenRect.height);
		Gizmos.DrawLine(new Vector2(left, bottom), new Vector2(left, top));
		Gizmos.DrawLine(new Vector2(right, bottom), new Vector2(right, top));
		Gizmos.DrawLine(new Vector2(left, top), new Vector2(right, top));
		Gizmos.DrawLine(new Vector2(left, bottom), new Vector2(right, bottom));
	}

	/// <summary>
	/// Keyed by clip name; a failed load is also stored, as null.
	/// </summary>
	private static Dictionary<string, AudioClip> sAudioClips = new Dictionary<string, AudioClip>();

	private static AudioSource sAudioSource;

	private static int[] screenEntryCount = null;

	private static string strDocumentPath = null;

	private static int screenResProfile = GameConstants.KScreenResUnknown;

	/// <summary>
	/// Together with lastSfxTime, drives the PlaySfx repeat filter.
	/// </summary>
	private static string lastSfxName;

	private static long lastSfxTime;
}
