// Stand-in for Unity's Android Java bridge (UnityEngine.AndroidJavaObject/AndroidJavaClass): there
// is no Java VM; each constructor, call and static field read is logged and kept in Calls. A call
// or field read typed AndroidJavaObject answers a new object named after where it came from
// (e.g. "com.unity3d.player.UnityPlayer.currentActivity"), a static string field its own name;
// other types answer their default.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        /// <summary>Test hook: every logged call (Member is "new", "class", the method or the static field); cleared on Engine.Reset.</summary>
        public static readonly List<(string ClassName, string Member, object[] Args)> Calls =
            new List<(string ClassName, string Member, object[] Args)>();

        static AndroidJavaObject()
        {
            Engine.Resetting += () => Calls.Clear();
        }

        public AndroidJavaObject(string className, params object[] args) : this(className, "new", args)
        {
        }

        /// <summary>Records member with args, unless member is null (an object a call answered).</summary>
        protected AndroidJavaObject(string className, string member, object[] args)
        {
            ClassName = className;
            if (member != null)
            {
                Record(member, args);
            }
        }

        public string ClassName { get; }

        public void Call(string methodName, params object[] args) { Record(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }
        public T GetStatic<T>(string fieldName)
        {
            var answer = Answer<T>(fieldName, new object[0]);
            // A string constant answers its own name, e.g. "android.content.Intent.EXTRA_TEXT".
            return typeof(T) == typeof(string) ? (T) (object) (ClassName + "." + fieldName) : answer;
        }

        public override string ToString() { return ClassName; }

        private T Answer<T>(string member, object[] args)
        {
            Record(member, args);
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T) (object) new AndroidJavaObject(ClassName + "." + member, (string) null, (object[]) null);
            }
            return default(T);
        }

        private void Record(string member, object[] args)
        {
            Calls.Add((ClassName, member, args));
            var arguments = "(" + string.Join(", ", args.Select(a => a ?? "null")) + ")";
            Debug.Log("[Android] " + (member == "new" ? "new " + ClassName + arguments
                : member == "class" ? "class " + ClassName
                : ClassName + "." + member + (args.Length == 0 ? "" : arguments)));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, "class", new object[0])
        {
        }
    }
}
