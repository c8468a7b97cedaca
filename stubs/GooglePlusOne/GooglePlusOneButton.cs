// Stand-in for the Google +1 button plugin (BelreZa.Utils.GooglePlusOne): not rebuilt; the button
// is only a shown flag (cleared on Engine.Reset).
using UnityEngine;

namespace BelreZa.Utils.GooglePlusOne
{
    public class GooglePlusOneButton
    {
        public static GooglePlusOneButton Instance { get; } = new GooglePlusOneButton();

        static GooglePlusOneButton()
        {
            Engine.Resetting += () => Instance.Shown = false;
        }

        /// <summary>Test hook: whether the button is on screen.</summary>
        public bool Shown { get; private set; }

        public void ShowGooglePlusOneButton()
        {
            Debug.Log("[GooglePlusOne] show");
            Shown = true;
        }

        public void HideGooglePlusOneButton()
        {
            Debug.Log("[GooglePlusOne] hide");
            Shown = false;
        }
    }
}
