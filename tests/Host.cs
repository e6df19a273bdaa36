using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts a program through its own Main in this process, with the console commands of the UI
    /// host as its standard input, and returns what it printed.
    /// </summary>
    internal static class Host
    {
        /// <summary>What the last run logged.</summary>
        internal static string Log { get; private set; }

        internal static string Run(Assembly program, params string[] commands)
        {
            var input = Console.In;
            var output = Console.Out;
            var error = Console.Error;
            var printed = new StringWriter();
            var logged = new StringWriter();
            try
            {
                Console.SetIn(new StringReader(string.Join("\n", commands) + "\n"));
                Console.SetOut(printed);
                Console.SetError(logged);
                program.EntryPoint.Invoke(null, new object[] { Array.Empty<string>() });
            }
            finally
            {
                Console.SetIn(input);
                Console.SetOut(output);
                Console.SetError(error);
                Log = logged.ToString();
            }
            return printed.ToString();
        }

        [DllImport("libc", EntryPoint = "setenv")]
        private static extern int SetNativeVariable(string name, string value, int overwrite);

        [DllImport("libc", EntryPoint = "unsetenv")]
        private static extern int UnsetNativeVariable(string name);

        /// <summary>Sets a setting for managed and native code alike; null removes it.</summary>
        internal static void SetVariable(string name, string value)
        {
            Environment.SetEnvironmentVariable(name, value);
            if (value == null)
            {
                UnsetNativeVariable(name);
            }
            else
            {
                SetNativeVariable(name, value, 1);
            }
        }

        internal static string TemporaryFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
