// Stand-in for the Google Play Games native library's video calls (GooglePlayGames.Native.Cwrapper):
// there is no native library; capture-capabilities responses live in an in-memory table that a host
// or test fills with VideoManager.AddTestResponse, and the native-looking calls read it by handle.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace GooglePlayGames.Native.Cwrapper
{
    public static class CommonErrorStatus
    {
        public enum ResponseStatus
        {
            VALID = 1,
            VALID_BUT_STALE = 2,
            ERROR_LICENSE_CHECK_FAILED = -1,
            ERROR_TIMEOUT = -5
        }
    }

    public static class VideoManager
    {
        private static readonly Dictionary<IntPtr, (CommonErrorStatus.ResponseStatus Status, bool Camera, bool Mic, bool WriteStorage)> Responses =
            new Dictionary<IntPtr, (CommonErrorStatus.ResponseStatus Status, bool Camera, bool Mic, bool WriteStorage)>();

        private static long _lastHandle;

        /// <summary>Host/test hook: registers a response (status as CommonErrorStatus.ResponseStatus) and returns its handle.</summary>
        public static IntPtr AddTestResponse(int status, bool cameraSupported = true, bool micSupported = true,
            bool writeStorageSupported = true)
        {
            var handle = NewHandle();
            Responses[handle] = ((CommonErrorStatus.ResponseStatus) status, cameraSupported, micSupported, writeStorageSupported);
            return handle;
        }

        public static void VideoManager_GetCaptureCapabilitiesResponse_Dispose(HandleRef self)
        {
            Responses.Remove(self.Handle);
        }

        public static CommonErrorStatus.ResponseStatus VideoManager_GetCaptureCapabilitiesResponse_GetStatus(HandleRef self)
        {
            return Responses[self.Handle].Status;
        }

        /// <summary>A new capabilities handle (owned by the caller), or zero when the response failed.</summary>
        public static IntPtr VideoManager_GetCaptureCapabilitiesResponse_GetVideocapabilities(HandleRef self)
        {
            var response = Responses[self.Handle];
            return response.Status > 0
                ? VideoCapabilities.Add(NewHandle(), response.Camera, response.Mic, response.WriteStorage)
                : IntPtr.Zero;
        }

        private static IntPtr NewHandle()
        {
            return new IntPtr(++_lastHandle);
        }
    }

    public static class VideoCapabilities
    {
        private static readonly Dictionary<IntPtr, (bool Camera, bool Mic, bool WriteStorage)> Capabilities =
            new Dictionary<IntPtr, (bool Camera, bool Mic, bool WriteStorage)>();

        internal static IntPtr Add(IntPtr handle, bool camera, bool mic, bool writeStorage)
        {
            Capabilities[handle] = (camera, mic, writeStorage);
            return handle;
        }

        public static void VideoCapabilities_Dispose(HandleRef self) { Capabilities.Remove(self.Handle); }
        public static bool VideoCapabilities_IsCameraSupported(HandleRef self) { return Capabilities[self.Handle].Camera; }
        public static bool VideoCapabilities_IsMicSupported(HandleRef self) { return Capabilities[self.Handle].Mic; }
        public static bool VideoCapabilities_IsWriteStorageSupported(HandleRef self) { return Capabilities[self.Handle].WriteStorage; }
    }
}
