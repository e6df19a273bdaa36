using System;

namespace Tizen.AutofillManager
{
    /// <summary>
    /// Status of the connection to the autofill service.
    /// </summary>
    public enum AutofillConnectionStatus
    {
        Connected,
        Disconnected,
        Rejected
    }

    /// <summary>
    /// Arguments of the ConnectionStatusChanged event: the result of the connection and its status.
    /// </summary>
    public class ConnectionStatusEventArgs : EventArgs
    {
        internal ConnectionStatusEventArgs(AutofillManagerErrorCode result, AutofillConnectionStatus status)
        {
            Result = result;
            Status = status;
        }

        public AutofillManagerErrorCode Result { get; }

        public AutofillConnectionStatus Status { get; }
    }
}
