using System;
using System.Collections.Generic;
using System.Diagnostics;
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
            var context = System.Threading.SynchronizationContext.Current;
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
                System.Threading.SynchronizationContext.SetSynchronizationContext(context);
                Log = logged.ToString();
            }
            return printed.ToString();
        }

        /// <summary>
        /// Runs a program of the test's folder in a process of its own, with the given settings and
        /// standard input, and returns what it printed.
        /// </summary>
        internal static string RunProcess(string program, IDictionary<string, string> settings, string input = "", params string[] args)
        {
            var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, program));
            foreach (var arg in args)
            {
                start.ArgumentList.Add(arg);
            }
            foreach (var (name, value) in settings)
            {
                start.Environment[name] = value;
            }
            using var process = Process.Start(start);
            var log = process.StandardError.ReadToEndAsync();
            process.StandardInput.Write(input);
            process.StandardInput.Close();
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            Log = log.Result;
            return output;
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
