// Part of the stand-in for the Unity engine: the Android bridge (AndroidJavaObject, AndroidJavaClass) as far as the
// game's share goes: an intent with its action, type and extras, files, file URIs, and the activity that starts the
// intent (logged).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// A Java object on the device: android.content.Intent, java.io.File, an android.net.Uri of a file, or the
    /// current activity.
    /// </summary>
    public class AndroidJavaObject
    {
        private const string Intent = "android.content.Intent";
        private const string File = "java.io.File";
        private const string Uri = "android.net.Uri";
        private const string UnityPlayer = "com.unity3d.player.UnityPlayer";
        private const string Activity = "android.app.Activity";

        private static readonly Dictionary<string, string> intentConstants = new Dictionary<string, string>
        {
            { "ACTION_SEND", "android.intent.action.SEND" },
            { "EXTRA_SUBJECT", "android.intent.extra.SUBJECT" },
            { "EXTRA_TITLE", "android.intent.extra.TITLE" },
            { "EXTRA_TEXT", "android.intent.extra.TEXT" },
            { "EXTRA_STREAM", "android.intent.extra.STREAM" }
        };

        private readonly string className;
        private readonly string path;
        private string action;
        private string type;
        private readonly List<KeyValuePair<string, object>> extras = new List<KeyValuePair<string, object>>();

        /// <summary>
        /// Constructs the Java class with the arguments: an Intent (no arguments) or a File (its path).
        /// </summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            if (className == File && args.Length == 1 && args[0] is string)
            {
                path = (string)args[0];
            }
            else if (className != Intent || args.Length != 0)
            {
                throw Unsupported("new " + className);
            }
        }

        /// <summary>
        /// A reference to a class (for its static members), the current activity, or a file URI.
        /// </summary>
        internal AndroidJavaObject(string className, string path, bool reference)
        {
            this.className = className;
            this.path = path;
        }

        public void Call(string methodName, params object[] args)
        {
            Call<object>(methodName, args);
        }

        /// <summary>
        /// Intent: setAction, setType, putExtra (each returns the intent); File: exists; the activity:
        /// startActivity.
        /// </summary>
        public T Call<T>(string methodName, params object[] args)
        {
            if (className == Intent && args.Length == 1 && methodName == "setAction")
            {
                action = (string)args[0];
                return (T)(object)this;
            }
            if (className == Intent && args.Length == 1 && methodName == "setType")
            {
                type = (string)args[0];
                return (T)(object)this;
            }
            if (className == Intent && args.Length == 2 && methodName == "putExtra")
            {
                extras.Add(new KeyValuePair<string, object>((string)args[0], args[1]));
                return (T)(object)this;
            }
            if (className == File && args.Length == 0 && methodName == "exists")
            {
                return (T)(object)(System.IO.File.Exists(path) || Directory.Exists(path));
            }
            if (className == Activity && args.Length == 1 && methodName == "startActivity" && args[0] is AndroidJavaObject)
            {
                Debug.Log("Android startActivity: " + ((AndroidJavaObject)args[0]).DescribeIntent());
                return default(T);
            }
            throw Unsupported(className + "." + methodName);
        }

        /// <summary>
        /// android.net.Uri.fromFile(file).
        /// </summary>
        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (className == Uri && methodName == "fromFile" && args.Length == 1 && args[0] is AndroidJavaObject
                && ((AndroidJavaObject)args[0]).className == File)
            {
                return (T)(object)new AndroidJavaObject(Uri, ((AndroidJavaObject)args[0]).path, true);
            }
            throw Unsupported(className + "." + methodName);
        }

        /// <summary>
        /// The Intent constants (ACTION_SEND, EXTRA_TEXT, ...) and UnityPlayer.currentActivity.
        /// </summary>
        public T GetStatic<T>(string fieldName)
        {
            string constant;
            if (className == Intent && intentConstants.TryGetValue(fieldName, out constant))
            {
                return (T)(object)constant;
            }
            if (className == UnityPlayer && fieldName == "currentActivity")
            {
                return (T)(object)new AndroidJavaObject(Activity, null, true);
            }
            throw Unsupported(className + "." + fieldName);
        }

        private string DescribeIntent()
        {
            StringBuilder text = new StringBuilder();
            text.Append("action=").Append(action).Append(", type=").Append(type);
            foreach (KeyValuePair<string, object> extra in extras)
            {
                AndroidJavaObject value = extra.Value as AndroidJavaObject;
                text.Append(", extra ").Append(extra.Key).Append('=')
                    .Append(value != null && value.className == Uri ? "file://" + Path.GetFullPath(value.path) : extra.Value);
            }
            return text.ToString();
        }

        private static Exception Unsupported(string member)
        {
            return new NotSupportedException("The Android bridge of this device has no " + member + ".");
        }
    }

    /// <summary>
    /// A Java class, for its static members.
    /// </summary>
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, null, true)
        {
        }
    }
}
