// Stand-in for the Android bridge (AndroidJavaClass, AndroidJavaObject, AndroidJNIHelper) and the native host it reaches (UnityPlayer.currentActivity, the statistics uploader): records what the game sends, answers settable values, and has no signing certificate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class AndroidHost
    {
        public class HostMessage { public string method; public int what, arg1, arg2; public string extra; public long delay; }

        /// <summary>Every sendMessage (delay 0) and postMessage, in order.</summary>
        public static readonly List<HostMessage> Messages = new List<HostMessage>();
        /// <summary>Every upload101Statistics / upload103Statistics call's arguments, method name first.</summary>
        public static readonly List<object[]> Statistics = new List<object[]>();
        public static readonly Dictionary<string, long> SharedPreferencesLong = new Dictionary<string, long>();
        public static bool GoldenFingerEnabled;
        public static bool HasNetwork = true, HasMarket = true;
        public static string IntentEnterSceneName;

        static readonly AndroidJavaObject sActivity = new AndroidJavaObject("activity");

        public static void Reset()
        {
            Messages.Clear();
            Statistics.Clear();
            SharedPreferencesLong.Clear();
            GoldenFingerEnabled = false;
            HasNetwork = HasMarket = true;
            IntentEnterSceneName = null;
        }

        /// <summary>True when the arguments fit the Java parameter types (a null fits a String).</summary>
        static bool Sig(object[] args, params Type[] types)
        {
            if (args.Length != types.Length) return false;
            for (int i = 0; i < args.Length; i++)
                if (args[i] == null ? types[i] != typeof(string) : args[i].GetType() != types[i]) return false;
            return true;
        }

        static readonly Type I = typeof(int), L = typeof(long), S = typeof(string), B = typeof(bool);

        internal static object Call(string obj, string method, object[] args)
        {
            switch (obj + "." + method)
            {
                case "activity.isHost" when Sig(args):
                case "activity.hideSplashScreen" when Sig(args):
                case "activity.readyToHideSplashScreen" when Sig(args, typeof(float)):
                    return null;
                case "activity.sendMessage" when Sig(args, I, I, I) || Sig(args, I, I, I, S):
                case "activity.postMessage" when Sig(args, I, I, I, L) || Sig(args, I, I, I, S, L):
                    HostMessage m = new HostMessage { method = method, what = (int)args[0], arg1 = (int)args[1], arg2 = (int)args[2] };
                    if (args.Length > 3 && args[3] is string extra) m.extra = extra;
                    if (method == "postMessage") m.delay = (long)args[args.Length - 1];
                    Messages.Add(m);
                    Debug.Log("Host " + method + ": what=" + m.what + " arg1=" + m.arg1 + " arg2=" + m.arg2 + " extra=" + m.extra + " delay=" + m.delay);
                    return null;
                case "activity.getInternalStorage" when Sig(args): return EngineHost.SaveFolder;
                case "activity.isGoldenFingerEnabled" when Sig(args): return GoldenFingerEnabled;
                case "activity.hasNetwork" when Sig(args): return HasNetwork;
                case "activity.hasMarket" when Sig(args): return HasMarket;
                case "activity.setSharedPreferencesLong" when Sig(args, S, L):
                    SharedPreferencesLong[(string)args[0]] = (long)args[1];
                    return null;
                case "activity.currentTimeMillis" when Sig(args): return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                case "activity.getIntentEnterSceneName" when Sig(args): return IntentEnterSceneName;
                // Gives a fixed name; Android's Context.getPackageName returns the running
                // application's own package.
                case "activity.getPackageName" when Sig(args): return "com.example.host";
                case "activity.getPackageManager" when Sig(args): return new AndroidJavaObject("packageManager");
                // Any package name and flags give the same object here; Android's
                // PackageManager.getPackageInfo looks the name up and throws NameNotFoundException
                // for an unknown package.
                case "packageManager.getPackageInfo" when Sig(args, S, I): return new AndroidJavaObject("packageInfo");
                case "class:com.gomo.statistics.StatisticsUploader.getInstance" when args.Length == 1 && args[0] == sActivity:
                    return new AndroidJavaObject("uploader");
                case "uploader.upload101Statistics" when Sig(args, S, S, S, I, B):
                case "uploader.upload103Statistics" when Sig(args, S, S, S, I):
                    object[] record = new object[args.Length + 1];
                    record[0] = method;
                    args.CopyTo(record, 1);
                    Statistics.Add(record);
                    Debug.Log("Host " + method + ": " + string.Join(", ", args));
                    return null;
            }
            throw new AndroidJavaException("java.lang.NoSuchMethodError: no method " + method + " with these arguments on " + obj);
        }

        internal static object Field(string obj, string field)
        {
            switch (obj + "." + field)
            {
                case "class:com.unity3d.player.UnityPlayer.currentActivity": return sActivity;
                case "packageInfo.signatures": return new AndroidJavaObject("signatures");
            }
            throw new AndroidJavaException("java.lang.NoSuchFieldError: no field " + field + " on " + obj);
        }
    }

    public sealed class AndroidJavaException : Exception
    {
        internal AndroidJavaException(string message) : base(message) { }
    }

    /// <summary>An object of the host stand-in; none is a JNI object, so GetRawObject is always IntPtr.Zero.</summary>
    public class AndroidJavaObject
    {
        readonly string mObj;
        internal AndroidJavaObject(string obj) { mObj = obj; }

        public void Call(string methodName, params object[] args) => AndroidHost.Call(mObj, methodName, args);
        public ReturnType Call<ReturnType>(string methodName, params object[] args) => (ReturnType)AndroidHost.Call(mObj, methodName, args);
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) => (ReturnType)AndroidHost.Call(mObj, methodName, args);
        public FieldType Get<FieldType>(string fieldName) => (FieldType)AndroidHost.Field(mObj, fieldName);
        public FieldType GetStatic<FieldType>(string fieldName) => (FieldType)AndroidHost.Field(mObj, fieldName);
        public IntPtr GetRawObject() => IntPtr.Zero;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base("class:" + className)
        {
            if (className != "com.unity3d.player.UnityPlayer" && className != "com.gomo.statistics.StatisticsUploader")
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }
    }

    public static class AndroidJNIHelper
    {
        /// <summary>There is no Java VM here to read an array from.</summary>
        public static ArrayType ConvertFromJNIArray<ArrayType>(IntPtr array) => throw new AndroidJavaException("java.lang.NullPointerException: no Java array");
    }
}
