// Stand-in for Unity's Android bridge (AndroidJavaClass, AndroidJavaObject, AndroidJavaProxy) and the game's Java
// activity: UnityPlayer.currentActivity keeps the listener it is given and the requests it gets, and answers
// through that listener as the Java side does.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public virtual void Call(string methodName, params object[] args)
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        private readonly string className;

        public AndroidJavaClass(string className)
        {
            this.className = className;
        }

        public T GetStatic<T>(string fieldName)
        {
            return className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" ? (T)(object)UnityPlayerActivity.Current : default;
        }
    }

    public class AndroidJavaProxy
    {
        public AndroidJavaProxy(string javaInterfaceName)
        {
        }

        /// <summary>Java calls an interface method of the proxy by name.</summary>
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            GameObject.Call(this, methodName, args[0]);
            return null;
        }
    }

    /// <summary>The game's Java activity.</summary>
    public class UnityPlayerActivity : AndroidJavaObject
    {
        public static UnityPlayerActivity Current = new UnityPlayerActivity();

        public AndroidJavaProxy Listener { get; private set; }
        public List<string> Requests { get; } = new List<string>();

        public override void Call(string methodName, params object[] args)
        {
            Debug.Log($"Java {methodName}: {args[0]}");
            if (methodName == "unitySetListener")
            {
                Listener = (AndroidJavaProxy)args[0];
            }
            else if (methodName == "unityCallJava")
            {
                Requests.Add((string)args[0]);
            }
        }

        /// <summary>The Java side's message to the game, such as "rewardedvideo".</summary>
        public void Answer(string message) => Listener.Invoke("call", new object[] { message });
    }
}
