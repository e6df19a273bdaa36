/*
 * Declares the P/Invoke entry points of the native autofill manager library, together with a
 * SafeHandle that owns the native manager. A handle comes from AutofillManagerCreate and is then
 * passed to the connect, service-listing, get and set calls; when it is disposed or finalized, its
 * release destroys the native object. Callbacks are delegate types marshalled as Cdecl function
 * pointers.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.AutofillManager;

internal static partial class Interop
{
    /// <summary>
    /// Calls into the native autofill manager library.
    /// </summary>
    internal static class AutofillManagerCSharp
    {
        private const string Library = "autofillmanager";

        internal const string LogTag = "Tizen.AutofillManager";

        /// <summary>
        /// The native autofill manager handle; releasing it destroys the native handle.
        /// </summary>
        internal sealed class SafeAMHandle : SafeHandle
        {
            /// <summary>
            /// Starts as the zero pointer, which IsInvalid treats as no handle, and owns whatever
            /// create writes into it, so ReleaseHandle runs only for a handle that was actually
            /// set.
            /// </summary>
            public SafeAMHandle() : base(IntPtr.Zero, true)
            {
            }

            public override bool IsInvalid => handle == IntPtr.Zero;

            protected override bool ReleaseHandle()
            {
                // Reports success only when destroy returns None; a false result tells the runtime
                // that the release failed.
                return AutofillManagerDestroy(handle) == AutofillManagerErrorCode.None;
            }
        }

        /// <summary>
        /// The native side keeps this function pointer, so the caller must keep the delegate object
        /// referenced for as long as status changes may arrive, or it may be collected.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void ConnectionStatusChangedCallback(IntPtr handle, AutofillManagerErrorCode result, AutofillConnectionStatus status, IntPtr userData);

        /// <summary>
        /// U1 marshals the return as a one-byte C bool; appId arrives as a raw pointer for the
        /// caller to read.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal delegate bool AutofillServiceCallback(IntPtr appId, IntPtr userData);

        [DllImport(Library, EntryPoint = "am_create")]
        internal static extern AutofillManagerErrorCode AutofillManagerCreate(out SafeAMHandle handle);

        [DllImport(Library, EntryPoint = "am_destroy")]
        private static extern AutofillManagerErrorCode AutofillManagerDestroy(IntPtr handle);

        [DllImport(Library, EntryPoint = "am_connect")]
        internal static extern AutofillManagerErrorCode AutofillManagerConnect(SafeAMHandle handle, ConnectionStatusChangedCallback callback, IntPtr userData);

        [DllImport(Library, EntryPoint = "am_foreach_service")]
        internal static extern AutofillManagerErrorCode AutofillManagerForeachAutofillService(SafeAMHandle handle, AutofillServiceCallback callback, IntPtr userData);

        [DllImport(Library, EntryPoint = "am_get_service")]
        internal static extern AutofillManagerErrorCode AutofillManagerGetAutofillService(SafeAMHandle handle, out string appId);

        [DllImport(Library, EntryPoint = "am_set_service")]
        internal static extern AutofillManagerErrorCode AutofillManagerSetAutofillService(SafeAMHandle handle, string appId);
    }
}
