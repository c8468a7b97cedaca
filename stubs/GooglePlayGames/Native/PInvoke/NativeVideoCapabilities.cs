// Stand-in for the Google Play Games video-capabilities wrapper (GooglePlayGames.Native.PInvoke):
// reads a capabilities handle through the Cwrapper VideoCapabilities calls.
using System;
using System.Runtime.InteropServices;
using GooglePlayGames.Native.Cwrapper;

namespace GooglePlayGames.Native.PInvoke
{
    public class NativeVideoCapabilities : BaseReferenceHolder
    {
        private NativeVideoCapabilities(IntPtr selfPointer) : base(selfPointer)
        {
        }

        public bool IsCameraSupported() { return VideoCapabilities.VideoCapabilities_IsCameraSupported(SelfPtr()); }
        public bool IsMicSupported() { return VideoCapabilities.VideoCapabilities_IsMicSupported(SelfPtr()); }
        public bool IsWriteStorageSupported() { return VideoCapabilities.VideoCapabilities_IsWriteStorageSupported(SelfPtr()); }

        protected override void CallDispose(HandleRef selfPointer)
        {
            VideoCapabilities.VideoCapabilities_Dispose(selfPointer);
        }

        /// <summary>Null for a zero pointer.</summary>
        public static NativeVideoCapabilities FromPointer(IntPtr pointer)
        {
            return pointer.Equals(IntPtr.Zero) ? null : new NativeVideoCapabilities(pointer);
        }
    }
}
