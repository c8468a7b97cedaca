// Stand-in for the Google +1 button plugin (BelreZa.Utils.GooglePlusOne): not rebuilt; showing and
// hiding the button only log a line.
using UnityEngine;

namespace BelreZa.Utils.GooglePlusOne
{
    public class GooglePlusOneButton
    {
        public static GooglePlusOneButton Instance { get; } = new GooglePlusOneButton();

        public void ShowGooglePlusOneButton()
        {
            Debug.Log("[GooglePlusOne] show");
        }

        public void HideGooglePlusOneButton()
        {
            Debug.Log("[GooglePlusOne] hide");
        }
    }
}
