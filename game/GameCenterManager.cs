/*
 * Exposes leaderboards, achievements, login and score submission as static wrappers over native
 * functions linked into the iOS build. Each wrapper calls its native function only when running on
 * iPhone. Elsewhere the void wrappers do nothing, IsAvailable reports false and IsLoggedIn reports
 * true.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class GameCenterManager : MonoBehaviour
{
	/*
	 * Native iOS plugin functions.
	 * Use the static wrapper methods below instead of calling these directly.
	 */
	[DllImport("__Internal")]
	private static extern bool _isAvailable();
	
	[DllImport("__Internal")]	
	private static extern void _login();

	[DllImport("__Internal")]
	private static extern bool _isLoggedIn();

	[DllImport("__Internal")]
	private static extern void _showLeaderBoard();

	[DllImport("__Internal")]
	private static extern void _showAchievements();

	[DllImport("__Internal")]	
	private static extern void _updateScore(string key, int score, bool silent);

	[DllImport("__Internal")]	
	private static extern void _updateAllScores(string[] keys, int[] scores, int count, bool silent);

	[DllImport("__Internal")]	
	private static extern void _updateAchievement(string key, bool silent);

	/*
	 * Wrappers: on iPhone they call the native implementation,
	 * on other platforms they do nothing.
	 */
	public static bool IsAvailable() 
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer) 
		{
			return _isAvailable();
		} else {
			return false;
		}
	}

	public static void Login() 
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer) 
		{
			_login();
		}
	}

	public static bool IsLoggedIn() 
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer) 
		{
			return _isLoggedIn();
		} else {
			// Off iPhone this reports logged in, so callers that gate on it carry on, and the
			// score and achievement wrappers they then call do nothing.
			return true;
		}
	}

	public static void ShowLeaderBoard() 
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer) 
		{
			_showLeaderBoard();
		}
	}

	public static void ShowAchievements() 
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer) 
		{
			_showAchievements();
		}
	}

	public static void UpdateScore(string key, int score, bool silent) 
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) 
		{
			_updateScore(key, score, silent);
		}
	}

	/// <summary>
	/// count is passed to native code apart from the arrays, so it must not exceed the length of
	/// keys or of scores.
	/// </summary>
	public static void UpdateAllScores(string[] keys, int[] scores, int count, bool silent) 
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) 
		{
			_updateAllScores(keys, scores, count, silent);
		}
	}

	public static void UpdateAchievement(string key, bool silent) 
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) 
		{
			_updateAchievement(key, silent);
		}
	}
}
