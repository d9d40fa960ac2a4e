/*
 * Wraps native iOS dialogs and prompts behind static methods that call the native function on
 * iPhone and only log elsewhere. ShowConfirmDialog stores the GameObject to notify in the shared
 * static receiver, and OnDialogConfirm later sends an OnDialogConfirm message to it. Off iPhone no
 * dialog appears and confirmation fires at once.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class GUIExtension : MonoBehaviour
{

	[DllImport ("__Internal")]
	private static extern void _showInfoLabel(int type);
	
	[DllImport ("__Internal")]
	private static extern void _showMessageDialog(int type);
	
	[DllImport ("__Internal")]
	private static extern void _showConfirmDialog(int id, int type);

	[DllImport ("__Internal")]
	private static extern void _rateUs();

	[DllImport ("__Internal")]
	private static extern void _followUs();

	[DllImport ("__Internal")]
	private static extern void _getFullVersion();
	
	public static void ShowInfoLabel(int type) 
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) 
		{
			_showInfoLabel(type);
		} 
		else 
		{
			Debug.Log("ShowInfoLabel: " + type);
		}
	}
	
	public static void ShowMessageDialog(int type) 
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer) 
		{
			_showMessageDialog(type);
		} 
		else 
		{
			Debug.Log("ShowMessageDialog: " + type);
		}
	}
	
	public static void ShowConfirmDialog(int id, int type, GameObject _receiver) 
	{
		// Stored before the platform branch so OnDialogConfirm can reach it whether confirmation
		// comes immediately or later; a newer dialog replaces the previous receiver.
		receiver = _receiver;

		if (Application.platform == RuntimePlatform.IPhonePlayer) 
		{
			_showConfirmDialog(id, type);
		} 
		else 
		{
			Debug.Log("ShowConfirmDialog: " + id + ", " + type);
			// Outside iPhone the dialog is treated as confirmed immediately.
			OnDialogConfirm();
		}
	}
	
	public static void RateUs() 
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_rateUs();
		}
		else
		{
			Debug.Log("Rate Us!");
		}
		
	}
	
	public static void FollowUs()
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_followUs();
		}
		else
		{
			Debug.Log("Follow Us!");
		}
	}
	
	public static void GetFullVersion()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_getFullVersion();
		}
		else
		{
			Debug.Log("Get Full Version!");
		}		
	}
	
	public static void OnDialogConfirm()
	{
		if(receiver != null)
		{
			// DontRequireReceiver avoids an error when no script on the object handles
			// OnDialogConfirm; receiver is never cleared, so a later confirmation reaches the same
			// object again.
			receiver.SendMessage("OnDialogConfirm", null, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private static GameObject receiver = null;
}
