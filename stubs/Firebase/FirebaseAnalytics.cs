// Stand-in for Firebase Analytics (Firebase.Analytics): not rebuilt; each event and user property
// is logged as one line with its parameters.
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    /// <summary>
    /// Parameter takes only string and long values here; Firebase's Parameter also takes a double.
    /// </summary>
    public class Parameter
    {
        private readonly string _name;
        private readonly object _value;

        public Parameter(string name, string value) { _name = name; _value = value; }
        public Parameter(string name, long value) { _name = name; _value = value; }

        public override string ToString() { return _name + "=" + _value; }
    }

    public static class FirebaseAnalytics
    {
        public const string ParameterLevel = "level";

        public static void LogEvent(string name) { Debug.Log("[Firebase] event " + name); }
        public static void LogEvent(string name, string parameterName, int parameterValue) { LogEvent(name, new Parameter(parameterName, parameterValue)); }
        public static void LogEvent(string name, string parameterName, string parameterValue) { LogEvent(name, new Parameter(parameterName, parameterValue)); }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Debug.Log("[Firebase] event " + name + " " + string.Join(" ", parameters.Select(p => p.ToString())));
        }

        public static void SetUserProperty(string name, string property)
        {
            Debug.Log("[Firebase] user property " + name + "=" + property);
        }
    }
}
