using UnityEngine;

namespace Fillwords.Utils
{
    /// <summary>
    /// A scene behaviour of which one instance serves the whole game. The instance is the scene's
    /// T, found once even while inactive.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>(true);
                }

                return _instance;
            }
        }
    }
}
