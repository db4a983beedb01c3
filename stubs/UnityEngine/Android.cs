// Stand-in for Unity's Java bridge and the phone side behind it. The activity of
// com.unity3d.player.UnityPlayer stands for the studio's CMS and ad SDK, notifications and the
// gallery: each call prints one line, and where the game waits for an answer it answers through
// UnitySendMessage in the next frame. Billing answers unpaid: no purchase is ever reported. Any
// other Java class throws, as off-device.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;
        public AndroidJavaObject(string className, params object[] args)
        {
            if (className != "com.unity3d.player.UnityPlayer")
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            this.className = className;
        }

        AndroidJavaObject() { className = "activity"; }

        public T GetStatic<T>(string fieldName)
        {
            if (fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject();
            throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName);
        }

        public void Call(string methodName, params object[] args)
        {
            Player.Output("[phone] " + methodName + "(" + string.Join(", ", args) + ")");
            string Arg(int i) => args.Length > i ? Convert.ToString(args[i], CultureInfo.InvariantCulture) : "";
            switch (methodName)
            {
                case "startAction":
                    if (Arg(0) == "Reward") Player.SendNative("ZenvirixCMS", "RewardFinished", "");
                    break;
                case "isActionLoaded":
                    Player.SendNative("ZenvirixCMS", "isActionLoadedResult", "Ready#" + Arg(0));
                    break;
                case "showBanner":
                    Player.SendNative("ZenvirixCMS", "BannerAlert", "Ready");
                    break;
                case "getCurrentTimeFromServer":
                    Player.SendNative("ZenvirixCMS", "CurrentTime", DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture));
                    break;
                case "SaveToSD":
                    string pictures = Path.Combine(Path.GetDirectoryName(Application.persistentDataPath.TrimEnd('/', '\\')), "Pictures");
                    Directory.CreateDirectory(pictures);
                    File.Copy(Arg(0), Path.Combine(pictures, Path.GetFileName(Arg(0))), true);
                    break;
            }
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
