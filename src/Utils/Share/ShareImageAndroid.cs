/*
 * Shares an image on Android by writing the bytes to a fixed file in persistent data, then
 * building an ACTION_SEND intent through Unity's Java bridge and starting it from the current
 * activity. Each call overwrites the same file.
 */
using UnityEngine;
using System.IO;

namespace Fillwords.Utils.Share
{
    public class ShareImageAndroid : IShareImageInterface
    {
        public void ShareImage(byte[] image, string shareText, string shareLink, string subject)
        {
            var path = Path.Combine(Application.persistentDataPath, "share_screenshot.png");
            // FileMode.Create truncates any earlier screenshot at this path.
            var fs = new FileStream(path, FileMode.Create);
            var writer = new BinaryWriter(fs);
            writer.Write(image);
            // The writer and stream are closed before the intent is built so the file is fully
            // written when another app reads it.
            writer.Close();
            fs.Close();

            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + path);

            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
            // Text and link are joined with nothing between them, so any spacing must already be
            // in shareText.
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"),
                shareText + shareLink);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"),
                subject);
            intentObject.Call<AndroidJavaObject>("setType", "image/png");

            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("startActivity", intentObject);
        }
    }
}
