using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tizen;

namespace Tizen.AutofillManager
{
    /// <summary>
    /// AutofillManager class
    /// </summary>
    public class AutofillManager : IDisposable
    {
        /// <summary>
        /// Static, so every instance shares one handle and one flag; disposing any instance
        /// releases the handle for all of them.
        /// </summary>
        internal static Interop.AutofillManagerCSharp.SafeAMHandle _AMHandle = null;
        internal static bool _isInitialized = false;
        private bool _disposed = false;

        /// <summary>
        /// Static like the handle, so the delegate passed to native code stays reachable for as long
        /// as the shared connection can call it, whichever instance made it.
        /// </summary>
        private static Interop.AutofillManagerCSharp.ConnectionStatusChangedCallback _connectionCb = null;

        /// <summary>
        /// Connection statue changed event.
        /// </summary>
        /// <since_tizen> 12 </since_tizen>
        public event EventHandler<ConnectionStatusEventArgs> ConnectionStatusChanged = null;

        /// <summary>
        /// Initialize the Autofill manager for connect to autofill service.
        /// </summary>
        /// <since_tizen> 12 </since_tizen>
        public void Initialize()
        {
            Log.Info(Interop.AutofillManagerCSharp.LogTag, "Initialize AutofillManager. already initialized : " + _isInitialized.ToString());
            // Calling Initialize again releases the previous handle before a new one is created.
            _AMHandle?.Dispose();
            _AMHandle = null;
            _isInitialized = false;

            _connectionCb = (AMHandle, result, status, userData) =>
            {
                ConnectionStatusEventArgs args = new ConnectionStatusEventArgs(result, status);

                // Raised with a null sender, and only if a handler is attached.
                ConnectionStatusChanged?.Invoke(null, args);
            };

            Interop.AutofillManagerCSharp.SafeAMHandle AMHandle;

            var ret = Interop.AutofillManagerCSharp.AutofillManagerCreate(out AMHandle);
            if (ret != AutofillManagerErrorCode.None)
            {
                Log.Error(Interop.AutofillManagerCSharp.LogTag, "Initialize Failed with error " + ret.ToString());
                throw AutofillManagerError.CreateException(ret);
            }

            ret = Interop.AutofillManagerCSharp.AutofillManagerConnect(AMHandle, _connectionCb, IntPtr.Zero);
            if (ret != AutofillManagerErrorCode.None)
            {
                Log.Error(Interop.AutofillManagerCSharp.LogTag, "Failed to connect " + ret.ToString());
                AMHandle.Dispose();
                throw AutofillManagerError.CreateException(ret);
            }

            // The shared handle and flag are assigned only after both create and connect return
            // None.
            _AMHandle = AMHandle;
            _isInitialized = true;
        }

        /// <summary>
        /// The method to get a list of autofill service.
        /// </summary>
        /// <returns> A list of autofill service appids </returns>
        /// <since_tizen> 12 </since_tizen>
        public List<string> GetAutofillServices()
        {
            List<string> autofillServices = new List<string>();

            /** @brief Called repeatedly for autofillservice is installed in the system */
            Interop.AutofillManagerCSharp.AutofillServiceCallback autofillServiceCb = (appid, userData) =>
            {
                string strAppId = Marshal.PtrToStringAnsi(appid);
                Log.Debug(Interop.AutofillManagerCSharp.LogTag, "App ID : " + strAppId);
                autofillServices.Add(strAppId);
                // Returning false here would stop the native iteration early.
                return true; // Continue to iterate over the remaining service
            };

            var ret = Interop.AutofillManagerCSharp.AutofillManagerForeachAutofillService(_AMHandle, autofillServiceCb, IntPtr.Zero);
            if (ret != AutofillManagerErrorCode.None)
            {
                Log.Error(Interop.AutofillManagerCSharp.LogTag, "GetAutofillServices Failed with error " + ret.ToString());
                throw AutofillManagerError.CreateException(ret);
            }

            // Holds whatever the callback collected; no service reported gives an empty list.
            return autofillServices;
        }

        /// <summary>
        /// The method to get an autofill service.
        /// </summary>
        /// <returns> app id of current autofill service </returns>
        /// <since_tizen> 12 </since_tizen>
        public string GetAutofillService()
        {
            var ret = Interop.AutofillManagerCSharp.AutofillManagerGetAutofillService(_AMHandle, out string appId);
            if (ret != AutofillManagerErrorCode.None)
            {
                Log.Error(Interop.AutofillManagerCSharp.LogTag, "GetAutofillService Failed with error " + ret.ToString());
                throw AutofillManagerError.CreateException(ret);
            }

            return appId;
        }

        /// <summary>
        /// The method to set an autofill service.
        /// </summary>
        /// <param name="appId"> appid to set as autofill service</param>
        /// <since_tizen> 12 </since_tizen>
        public void SetAutofillService(string appId)
        {
            var ret = Interop.AutofillManagerCSharp.AutofillManagerSetAutofillService(_AMHandle, appId);
            if (ret != AutofillManagerErrorCode.None)
            {
                Log.Error(Interop.AutofillManagerCSharp.LogTag, "SetAutofillService Failed with error " + ret.ToString());
                throw AutofillManagerError.CreateException(ret);
            }
        }

        /// <summary>
        /// Disposes whether to release managed and native resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Cleanup is already done, so the finalizer would only repeat it.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Destructor of the Autofill Manager
        ///</summary>
        ~AutofillManager()
        {
            Dispose(false);
        }

        /// <summary>
        /// Disposes whether to release managed and native resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls return here and do nothing.
            if (_disposed)
                return;

            // The handle is a managed SafeHandle, so it is released only on an explicit Dispose;
            // from the finalizer it is left to its own finalization.
            if (disposing)
            {
                _AMHandle?.Dispose();
                _AMHandle = null;
                _isInitialized = false;
                Log.Info(Interop.AutofillManagerCSharp.LogTag, "Safe handle dispose");
            }
            _disposed = true;
        }
    }
}
