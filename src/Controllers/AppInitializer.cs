/*
 * On Awake, keeps the screen on, caps the frame rate at 45 and disables multi-touch.
 */
using UnityEngine;

namespace Fillwords.Controllers
{
    public class AppInitializer : MonoBehaviour
    {
        private void Awake()
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Application.targetFrameRate = 45;
            Input.multiTouchEnabled = false;
        }
    }
}
