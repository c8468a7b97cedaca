/*
 * Singleton that shares a main-camera screenshot with a localized ask-friends text and store link.
 * AskFriends captures the screen into a texture, returns early on any non-Android platform,
 * encodes the texture by the file name's extension and hands the bytes to ShareImageAndroid.
 * TakeScreenshot renders the camera into a temporary render texture and copies its pixels into a
 * new Texture2D that the caller destroys.
 */
using System;
using UnityEngine;
using Fillwords.Utils.Localization;

namespace Fillwords.Utils.Share
{
    public class ShareManager
    {
        private static ShareManager _instance;

        private ShareManager()
        {
        }

        public static ShareManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ShareManager();
                }

                return _instance;
            }
        }

        public void AskFriends()
        {
            var fileName = "Share//share_screenshot.png";
            var image = TakeScreenshot(Screen.width, Screen.height, Camera.main);

            IShareImageInterface shareImageInterface;
            string link = "";
            if (Application.platform == RuntimePlatform.Android) {
                shareImageInterface = new ShareImageAndroid();
                // The localized link is a format string whose {0} is replaced by the app
                // identifier.
                link = String.Format(LocalizedStringHelper.Instance.LocalizedString("Share.AskFriends.Link.Android"), Application.identifier);
            } else {
                return;
            }

            if (image != null)
            {
                byte[] imageBytes;
                // fileName is fixed and ends in .png, so PNG encoding is the branch taken.
                if (fileName.ToLower().EndsWith(".jpg"))
                {
                    imageBytes = image.EncodeToJPG();
                }
                else
                {
                    imageBytes = image.EncodeToPNG();
                }

                // The texture is destroyed once encoded, since only the bytes are needed.
                UnityEngine.Object.Destroy(image);

                shareImageInterface.ShareImage(imageBytes, LocalizedStringHelper.Instance.LocalizedString("Share.AskFriends.Text"), link,
                    LocalizedStringHelper.Instance.LocalizedString("Share.AskFriends.Subject"));
            }
        }

        private Texture2D TakeScreenshot(int width, int height, Camera screenshotCamera)
        {
            // Zero or negative sizes give null, which AskFriends treats as nothing to share.
            if (width <= 0 || height <= 0)
            {
                return null;
            }

            if (screenshotCamera == null)
            {
                screenshotCamera = Camera.main;
            }

            var result = new Texture2D(width, height, TextureFormat.RGB24, false);
            var renderTexture = new RenderTexture(width, height, 24);
            screenshotCamera.targetTexture = renderTexture;
            screenshotCamera.Render();
            RenderTexture.active = renderTexture;
            result.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            result.Apply(false);
            // Both the camera target and the active render texture are reset after reading, so the
            // camera renders to screen again and no render texture stays bound.
            screenshotCamera.targetTexture = null;
            RenderTexture.active = null;
            UnityEngine.Object.Destroy(renderTexture);

            return result;
        }
    }
}
