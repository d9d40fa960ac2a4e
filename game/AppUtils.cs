/*
 * Bridges Unity script code to the Android activity that hosts the player: each method looks up
 * UnityPlayer.currentActivity through JNI and calls a Java method on it by name. HasAndroidHost
 * probes once whether the activity answers isHost and caches the answer in sAndroidHost. The
 * wrappers from ReadyToHideSplashScreen to GetInternalStorage check it first; when there is no
 * host they return without calling Java, most of them logging their arguments and returning false
 * or an empty string. VerifyHostSignature passes the package's first signing certificate through
 * the activity's dt, bths and sds methods and quits the application unless the result equals an
 * entry of sSign.
 */
using UnityEngine;
using System;

public class AppUtils
{
   /// <summary>
   /// Cached probe result: 0 means not yet decided, 1 means the activity answered isHost, -1 means
   /// that call threw; once nonzero it is never reset, so the settled answer is reused for the rest
   /// of the process.
   /// </summary>
   private static int sAndroidHost;
   
   /// <summary>
   /// Accepted signature strings; VerifyHostSignature lets the app run when the computed string
   /// equals any entry, using ordinal String.Equals.
   /// </summary>
   private static String[] sSign = {"5ZXV7Z66V0XW6886ZWYY9VYXV5VVW09X4U56661Y" };
   
   /**
    *  check android host
    */
   private static bool HasAndroidHost()
   {
      if(sAndroidHost == 0)
      {
         // These lookups sit outside the try below, so if they throw the exception reaches the
         // caller and sAndroidHost stays 0, letting the next call probe again.
         var classUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
         var objActivity = classUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
         
         try	
         {
            // Called only to see whether it throws; its return value is ignored, and any exception
            // counts as no host.
            objActivity.Call("isHost");
            sAndroidHost = 1;
         	
         } catch(Exception e) { 
            sAndroidHost = -1;
            Debug.Log("HasAndroidHost: -1");
         }
         
      
      }
      
      return sAndroidHost > 0 ;
   }
   
   public static void ReadyToHideSplashScreen(float restSeconds)
	{
		// Without a host this returns silently, unlike the statistics and message wrappers, which
		// log their arguments.
		if(HasAndroidHost() == false) {	return; }

		var classUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		var objActivity = classUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		
		objActivity.Call("readyToHideSplashScreen", restSeconds);		
	}
	
	public static void HideSplashScreen()
	{
		if(HasAndroidHost() == false) {	return; }
		
		var classUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		var objActivity = classUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		
		objActivity.Call("hideSplashScreen");
	}
	
	/**
	 * 验证apk签名是否正确
	 */
	public static void VerifyHostSignature()
	{
		if(HasAndroidHost() == false) {	return; }
		
		// Stays empty unless every bridge call below succeeds and a signature exists; exceptions
		// are swallowed, so a failure reaches the comparison with this empty value.
		string shsign = string.Empty;
		
		try
		{
			var classUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			var objActivity = classUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");	
			
			var objPM = objActivity.Call<AndroidJavaObject>("getPackageManager");
			
			String pkg = objActivity.Call<String>("getPackageName");
			// 64 is PackageManager.GET_SIGNATURES, which makes getPackageInfo fill the signatures
			// field read below.
			int flags = 1 << 6;
			var objPkgInfo = objPM.Call<AndroidJavaObject>("getPackageInfo", pkg, flags);
			var objSigns = objPkgInfo.Get<AndroidJavaObject>("signatures");
			
			// The signatures field can hold a null Java reference, so the raw pointer is checked
			// before converting it to an array.
			if(objSigns.GetRawObject() != IntPtr.Zero) 
			{
				AndroidJavaObject[] objSignArray = AndroidJNIHelper.ConvertFromJNIArray<AndroidJavaObject[]>(objSigns.GetRawObject());
				
				if(objSignArray.Length > 0)
				{
					// Only the first certificate is used; any further signers are ignored.
					var byteSign = objSignArray[0].Call<AndroidJavaObject>("toByteArray");
					
					// The certificate bytes go through three activity methods in order, dt with
					// "SHA", then bths, then sds, and the last string is what gets compared with
					// sSign.
					byteSign = objActivity.Call<AndroidJavaObject>("dt" , byteSign , "SHA");
					
					string hexSign = objActivity.Call<String>("bths" , byteSign);
					
					shsign = objActivity.Call<String>("sds" , hexSign);
				}
			}
			
		} catch (Exception e) {
			
		}
		
		// Starts as quit and is cleared by any match; the loop does not break, so later or
		// duplicate entries don't change the outcome.
		Boolean exit = true;
		
		foreach(string sgn in sSign)
		{
			if(sgn.Equals(shsign))
			{
				exit = false;
			}
		}
		
		if(exit == true)
		{
			// Application.Quit ends the player on device; in the editor it has no effect.
			Application.Quit();
		}
	}
	/**
	 * upload operation statistics.
	 * @param	operationCode The Constant Pack Operation Code. e.g.Basic Hardware Feature
	 * @param	statisticsObject Object In statistics, Your Custom Operation Code.
	 * @param	entrance Way To Entrance. e.g. Notification, Popup, Nav Tool Bar Upward Arrow,
	 * @param	tabId Tab ID in statistics.
	 * @param	success
	 */
	public static void Upload101( string operationCode, string statisticsObject, string entrance, int tabId,  bool success)
	{
		// Without a host the event is only logged, with success left out of the log, and nothing
		// is uploaded.
		if(HasAndroidHost() == false) {
		    Debug.Log("Upload101 code=" + operationCode + ", obj=" + statisticsObject + ", ent=" + entrance + ", tab=" + tabId);
		    return; 
		    }
		    
		AndroidJavaClass classUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject objActivity = classUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		
		AndroidJavaClass statisticsUploaderClass = new AndroidJavaClass("com.gomo.statistics.StatisticsUploader");
		// The uploader comes from its static getInstance method, called with the activity; this
		// lookup is repeated on every upload rather than cached.
		AndroidJavaObject stsUploaderObj = statisticsUploaderClass.CallStatic<AndroidJavaObject>("getInstance",objActivity);
		 
		stsUploaderObj.Call("upload101Statistics", operationCode, statisticsObject, entrance, tabId,success);
	}
	
	public static void Upload101WithEntrance(string operationCode, string statisticsObject, string entrance)
	{
		// Shorthand with tab 0 and success true.
		Upload101(operationCode, statisticsObject, entrance, 0, true);
	}
	
	public static void Upload101WithTab(string operationCode, string statisticsObject = "", int tabId = 0)
	{
		// Sends an empty entrance and success true; statisticsObject and tabId default to empty
		// and 0.
		Upload101(operationCode, statisticsObject, string.Empty, tabId, true);
	}
	
	public static void Upload103WithTab(string operationCode, string statisticsObject, int tabId)
	{
		if(HasAndroidHost() == false) { 
		    Debug.Log("Upload103 code=" + operationCode + ", obj=" + statisticsObject + ", tab=" + tabId);
		    return; 
		    }
		    
		AndroidJavaClass classUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject objActivity = classUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		
		AndroidJavaClass statisticsUploaderClass = new AndroidJavaClass("com.gomo.statistics.StatisticsUploader");
		AndroidJavaObject stsUploaderObj = statisticsUploaderClass.CallStatic<AndroidJavaObject>("getInstance",objActivity);
		 
		// The 103 upload takes no success flag and always sends an empty entrance.
		stsUploaderObj.Call("upload103Statistics", operationCode, statisticsObject, string.Empty, tabId);
	}
	//-----------------------------------------------------------------------------------
	/**
	 * play video
	 * @param	fileName use file name of the video resouce file,do not full path.
	 */
	public static void PlayVideo(string fileName)
	{
		// Sends MSG_PLAY_VIDEO with both int arguments 0 and the bare file name, such as
		// FILE_GUIDE_VIDEO_START, as the extra string.
		SendHostMessage(GameConstants.MSG_PLAY_VIDEO, 0, 0, fileName);
	}
	
	/**
	 * send message to android host
	 */
	public static Boolean SendHostMessage(int what, int arg1, int arg2)
	{
		// The result only reports whether the message was handed to an activity, not whether the
		// host acted on it.
		if(HasAndroidHost() == false) 
		{
			Debug.Log("SendMessage: what="+ what +" arg1="+ arg1 +" arg2="+ arg2);
			return false; 
		}
		
		var classUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		var objActivity = classUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		
		objActivity.Call("sendMessage", what, arg1, arg2);
		return true;
	}
	
	public static Boolean SendHostMessage(int what, int arg1, int arg2, string extra)
	{
		if(HasAndroidHost() == false) 
		{
			Debug.Log("SendMessage: what="+ what +" arg1="+ arg1 +" arg2="+ arg2 +" extra="+ extra);
			return false; 
		}
		
		var classUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		var objActivity = classUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		
		objActivity.Call("sendMessage", what, arg1, arg2, extra);
		return true;
	}
	
	/**
	 * send delay message to android host
	 */
	public static Boolean PostHostMessage(int what, int arg1, int arg2, long delay)
	{
		// Same contract as SendHostMessage, but calls the activity's postMessage with delay passed
		// on as a Java long.
		if(HasAndroidHost() == false) 
		{
			Debug.Log("PostHostMessage: what="+ what +" arg1="+ arg1 +" arg2="+ arg2 +" delay="+ delay);
			return false; 
		}
		
		var classUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		var objActivity = classUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		
		objActivity.Call("postMessage", what, arg1, arg2, delay);
		return true;
	}
	
	public static Boolean PostHostMessage(int what, int arg1, int arg2, string extra, long delay)
	{
		if(HasAndroidHost() == false) 
		{
			Debug.Log("PostHostMessage: what="+ what +" arg1="+ arg1 +" arg2="+ arg2 +" extra="+ extra +" delay="+ delay);
			return false; 
		}
		
		var classUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		var objActivity = classUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		
		objActivity.Call("postMessage", what, arg1, arg2, extra, delay);
		return true;
	}
	
	/**
	 * get internal storage work space
	 */
	public static String GetInternalStorage()
	{
		// Returns an empty string without a host, so callers must handle an empty path.
		if(HasAndroidHost() == false) { Debug.Log("GetInternalStorage"); return string.Empty; }
		
		var classUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		var objActivity = classUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		
		return objActivity.Call<String>("getInternalStorage");
	}
	
	public static Boolean IsGoldenFingerEnabled()
	{
		// This method and the rest of the class skip the HasAndroidHost check and call the
		// activity directly, so they need an Android host that provides these methods.
		var classUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		var objActivity = classUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		
		return objActivity.Call<Boolean>("isGoldenFingerEnabled");
	}
	
	public static void SetSharedPreferencesLong(string key, long value)
	{
		var classUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		var objActivity = classUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		
		objActivity.Call("setSharedPreferencesLong", key, value);
	}
	
	public static Int64 CurrentTimeMillis()
	{
		var classUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		var objActivity = classUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		
		// The value comes back from Java as a 64-bit long, so it fits Int64 without truncation.
		return objActivity.Call<Int64>("currentTimeMillis");
	}
	
	public static String GetIntentEnterSceneName()
	{
		var classUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		var objActivity = classUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		
		return objActivity.Call<String>("getIntentEnterSceneName");
	}
	
	public static bool HasMarket()
	{
		var classUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		var objActivity = classUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		
		return objActivity.Call<Boolean>("hasMarket");
	}
	
	public static bool HasNetwork()
	{
		var classUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		var objActivity = classUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		
		return objActivity.Call<Boolean>("hasNetwork");
	}
	
}
