// Stand-in for the Unity engine (UnityEngine.Social): score and achievement reports are logged and
// answered with success.
using System;

namespace UnityEngine
{
    public static class Social
    {
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log(string.Format("[Social] report score {0} to {1}", score, board));
            callback(true);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log(string.Format("[Social] report progress {0} for {1}", progress.ToString(System.Globalization.CultureInfo.InvariantCulture), achievementID));
            callback(true);
        }
    }
}
