/*
 * Defines the numeric error codes that the native autofill calls return, and turns a failing code
 * into the .NET exception type that matches it.
 */
using System;

namespace Tizen.AutofillManager
{
    /// <summary>
    /// Error codes of the autofill manager.
    /// </summary>
    public enum AutofillManagerErrorCode
    {
        None = 0,
        OperationFailed = -5,
        OutOfMemory = -12,
        PermissionDenied = -13,
        InvalidParameter = -22,
        NotSupported = -95
    }

    /// <summary>
    /// Maps an error code of the autofill manager to the matching exception.
    /// </summary>
    internal static class AutofillManagerError
    {
        /// <summary>
        /// Four codes get their own exception type; None, OperationFailed and any value outside the
        /// enum fall to the default, so call this only for a failure:
        /// CreateException(OperationFailed) gives InvalidOperationException("Operation failed:
        /// OperationFailed"), and an undefined -1 gives "Operation failed: -1".
        /// </summary>
        internal static Exception CreateException(AutofillManagerErrorCode code)
        {
            switch (code)
            {
                case AutofillManagerErrorCode.OutOfMemory:
                    return new OutOfMemoryException("Out of memory");
                case AutofillManagerErrorCode.PermissionDenied:
                    return new UnauthorizedAccessException("Permission denied");
                case AutofillManagerErrorCode.InvalidParameter:
                    return new ArgumentException("Invalid parameter");
                case AutofillManagerErrorCode.NotSupported:
                    return new NotSupportedException("Not supported");
                default:
                    return new InvalidOperationException("Operation failed: " + code);
            }
        }
    }
}
