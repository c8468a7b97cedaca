/*
 * Checks "ask friends" in a level: on Android a screenshot is written as a PNG in the data folder
 * and sent through an Android share intent with text, subject and a stream extra; on another
 * platform nothing is shared. The Android calls are read from the recorded AndroidJavaObject.Calls
 * list. A last test checks the wrapper that reads a native capture-capabilities response.
 */
using System;
using System.IO;
using System.Linq;
using GooglePlayGames.Native.Cwrapper;
using GooglePlayGames.Native.PInvoke;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ShareTests
    {
        /// <summary>
        /// Opens the first level and closes its tutorial, so the level's ask-friends button can be
        /// tapped.
        /// </summary>
        private const string OpenLevel = "touch PackProgressView\nwait 1\ntap TutorialInfoDialogController.OnCloseButtonClick";
        /// <summary>
        /// The share text is expected to end with this store link.
        /// </summary>
        private const string Link = "https://play.google.com/store/apps/details?id=com.belreza.fillwords";

        /// <summary>
        /// The screenshot file sits in the play's data folder under a fixed name, so a second share
        /// overwrites it.
        /// </summary>
        private static string SharedFile(Play play)
        {
            return Path.Combine(play.Options.DataPath, "share_screenshot.png");
        }

        /// <summary>
        /// Finds the single putExtra call for the given Intent extra name; Single throws if there
        /// is none or more than one. Args[1] is the value passed.
        /// </summary>
        private static object[] Extra(string name)
        {
            return AndroidJavaObject.Calls.Single(c => c.Member == "putExtra" && (string)c.Args[0] == "android.content.Intent." + name).Args;
        }

        [Fact]
        public void AskFriendsOnAndroidWritesAPngAndSendsItWithTheTextAndLink()
        {
            using (var play = new Play().Start())
            {
                play.Do(OpenLevel + "\ntap GameController.OnAskFriendsClick");

                // The file's first eight bytes must equal the expected signature. The four bytes
                // at offsets 16 and 20 are read big-endian and must equal the screen size.
                var png = File.ReadAllBytes(SharedFile(play));
                Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png.Take(8));
                Assert.Equal(Screen.width, (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19]);
                Assert.Equal(Screen.height, (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23]);

                Assert.Single(AndroidJavaObject.Calls, c => c.Member == "setAction" && (string)c.Args[0] == "android.content.Intent.ACTION_SEND");
                Assert.Single(AndroidJavaObject.Calls, c => c.Member == "parse" && (string)c.Args[0] == "file://" + SharedFile(play));
                // The stream extra's value is the object returned by Uri.parse, recorded by the
                // name of the call that made it.
                Assert.Equal("android.net.Uri.parse", Extra("EXTRA_STREAM")[1].ToString());
                Assert.Equal("Help me guess the words! " + Link, Extra("EXTRA_TEXT")[1]);
                Assert.Equal("Fillwords", Extra("EXTRA_SUBJECT")[1]);
                Assert.Single(AndroidJavaObject.Calls, c => c.Member == "setType" && (string)c.Args[0] == "image/png");
                // The share is launched by the last Java call, after every extra and the type are
                // set.
                Assert.Equal("startActivity", AndroidJavaObject.Calls.Last().Member);
            }
        }

        /// <summary>
        /// A zero-filled file of 200000 bytes is placed first, to show that the new PNG replaces it
        /// rather than being written over its start.
        /// </summary>
        [Fact]
        public void AskFriendsReplacesALongerEarlierFileWithJustTheNewPng()
        {
            using (var play = new Play())
            {
                Directory.CreateDirectory(play.Options.DataPath);
                File.WriteAllBytes(SharedFile(play), new byte[200000]);
                // Start is called only after the file is written, so the game sees the old file on
                // its data path.
                play.Start().Do(OpenLevel + "\ntap GameController.OnAskFriendsClick");

                var png = File.ReadAllBytes(SharedFile(play));
                Assert.True(png.Length < 200000);
                // The file is shorter than the old one and ends with the expected eight trailing
                // bytes, so none of the earlier content is left after the image.
                Assert.Equal(new byte[] { 73, 69, 78, 68, 0xAE, 0x42, 0x60, 0x82 }, png.Skip(png.Length - 8));
            }
        }

        [Fact]
        public void AskFriendsOnAnotherPlatformSharesNothing()
        {
            // On iPhone there are no Java calls and no file, but the click event is still logged.
            using (var play = new Play(platform: RuntimePlatform.IPhonePlayer).Start())
            {
                play.Do(OpenLevel + "\ntap GameController.OnAskFriendsClick");

                Assert.Empty(AndroidJavaObject.Calls);
                Assert.False(File.Exists(SharedFile(play)));
                Assert.True(play.Logged("event click_ask_friends"));
            }
        }

        [Fact]
        public void CaptureCapabilitiesWrapperReadsTheNativeResponse()
        {
            // A null pointer gives no wrapper object.
            Assert.Null(GetCaptureCapabilitiesResponse.FromPointer(IntPtr.Zero));

            // Status 1 with flags true, false, true reads back as succeeded, with camera and
            // storage supported and the microphone not.
            using (var response = GetCaptureCapabilitiesResponse.FromPointer(VideoManager.AddTestResponse(1, true, false, true)))
            {
                Assert.True(response.RequestSucceeded());
                var data = response.GetData();
                Assert.True(data.IsCameraSupported());
                Assert.False(data.IsMicSupported());
                Assert.True(data.IsWriteStorageSupported());
            }

            // Status 2 also counts as succeeded. Status -1 does not, and its data comes back null.
            Assert.True(GetCaptureCapabilitiesResponse.FromPointer(VideoManager.AddTestResponse(2)).RequestSucceeded());
            var failed = GetCaptureCapabilitiesResponse.FromPointer(VideoManager.AddTestResponse(-1));
            Assert.False(failed.RequestSucceeded());
            Assert.Null(failed.GetData());
        }
    }
}
