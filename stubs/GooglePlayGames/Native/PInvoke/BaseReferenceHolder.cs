// Stand-in for the Google Play Games native wrappers' base (GooglePlayGames.Native.PInvoke): holds
// a native handle, hands it to the Cwrapper calls and disposes it once.
using System;
using System.Runtime.InteropServices;

namespace GooglePlayGames.Native.PInvoke
{
    public abstract class BaseReferenceHolder : IDisposable
    {
        private HandleRef _selfPointer;

        protected BaseReferenceHolder(IntPtr pointer)
        {
            _selfPointer = new HandleRef(this, pointer);
        }

        protected abstract void CallDispose(HandleRef selfPointer);

        public bool IsDisposed()
        {
            return _selfPointer.Handle == IntPtr.Zero;
        }

        protected HandleRef SelfPtr()
        {
            if (IsDisposed())
            {
                throw new InvalidOperationException("Attempted to use object after it was cleaned up");
            }
            return _selfPointer;
        }

        public void Dispose()
        {
            if (!IsDisposed())
            {
                CallDispose(_selfPointer);
                _selfPointer = new HandleRef(this, IntPtr.Zero);
            }
        }
    }
}
