/*
 * Checks the autofill manager against a temporary folder whose services file lists installed
 * service names, found through the TIZEN_AUTOFILL_DIR setting that each test sets before it
 * creates a manager. The tests cover the connection event, listing and choosing services, closing
 * the native handle, and mapping error codes to exceptions. The handle is read by reflection from
 * a private static field, so it belongs to the type and not to one manager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Tizen.AutofillManager;
using Xunit;

namespace Tests
{
    public class AutofillManagerTests
    {
        /// <summary>
        /// Writes one service name per line to a file named services in a new folder. It sets the
        /// setting for managed and native code alike, so reads in this process see it, and returns
        /// the folder so a child process can be given the same one.
        /// </summary>
        private static string MakeServiceFolder(params string[] services)
        {
            var folder = Host.TemporaryFolder();
            File.WriteAllLines(Path.Combine(folder, "services"), services);
            Host.SetVariable("TIZEN_AUTOFILL_DIR", folder);
            return folder;
        }

        /// <summary>
        /// Reads the private static _AMHandle field; after Dispose the test expects it to be null.
        /// </summary>
        private static SafeHandle Handle() => (SafeHandle)typeof(AutofillManager).GetField("_AMHandle", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        [Fact]
        public void InitializeConnectsToTheService()
        {
            MakeServiceFolder("org.example.keys");
            using var manager = new AutofillManager();
            ConnectionStatusEventArgs raised = null;
            manager.ConnectionStatusChanged += (sender, e) => raised = e;

            manager.Initialize();

            Assert.Equal((AutofillManagerErrorCode.None, AutofillConnectionStatus.Connected), (raised.Result, raised.Status));
        }

        [Fact]
        public void GetAutofillServicesListsTheInstalledServicesInOrder()
        {
            MakeServiceFolder("org.example.vault", "org.example.keys");
            using var manager = new AutofillManager();
            manager.Initialize();
            Assert.Equal(new[] { "org.example.vault", "org.example.keys" }, manager.GetAutofillServices());

            // Points the setting at a new folder with no services file after Initialize; the empty
            // result shows the list is expected to be read again on each call.
            Host.SetVariable("TIZEN_AUTOFILL_DIR", Host.TemporaryFolder());
            Assert.Empty(manager.GetAutofillServices());
        }

        [Fact]
        public void SetAutofillServiceChoosesAnInstalledServiceForEveryProcess()
        {
            var folder = MakeServiceFolder("org.example.keys", "org.example.vault");
            using var manager = new AutofillManager();
            manager.Initialize();

            manager.SetAutofillService("org.example.vault");
            Assert.Equal("org.example.vault", manager.GetAutofillService());
            // A name missing from the services file throws, and the earlier choice must stay in
            // place.
            Assert.Throws<ArgumentException>(() => manager.SetAutofillService("org.example.missing"));
            Assert.Equal("org.example.vault", manager.GetAutofillService());

            // A separate process given the same folder must print the service chosen here.
            var output = Host.RunProcess("AutofillExample.dll", new Dictionary<string, string> { ["TIZEN_AUTOFILL_DIR"] = folder });
            Assert.Contains("current: org.example.vault", output);
        }

        [Fact]
        public void InitializeAgainReleasesTheFirstHandleAndDisposeReleasesItOnce()
        {
            MakeServiceFolder("org.example.keys");
            var manager = new AutofillManager();
            manager.Initialize();
            var first = Handle();
            // A second Initialize on the same manager replaces the handle, and the first one must
            // be closed by then.
            manager.Initialize();
            var second = Handle();

            Assert.True(first.IsClosed);
            Assert.False(second.IsClosed);
            manager.Dispose();
            Assert.True(second.IsClosed);
            Assert.Null(Handle());
            // A second Dispose after the handle is gone must not throw.
            manager.Dispose();
        }

        [Theory]
        [InlineData(AutofillManagerErrorCode.OutOfMemory, typeof(OutOfMemoryException))]
        [InlineData(AutofillManagerErrorCode.PermissionDenied, typeof(UnauthorizedAccessException))]
        [InlineData(AutofillManagerErrorCode.InvalidParameter, typeof(ArgumentException))]
        [InlineData(AutofillManagerErrorCode.NotSupported, typeof(NotSupportedException))]
        [InlineData(AutofillManagerErrorCode.OperationFailed, typeof(InvalidOperationException))]
        public void CreateExceptionMapsEachErrorCode(AutofillManagerErrorCode code, Type exception)
        {
            Assert.IsType(exception, AutofillManagerError.CreateException(code));
        }
    }
}
