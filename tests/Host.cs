using System;
using System.IO;
using System.Reflection;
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
        internal static string Run(Assembly program, params string[] commands)
        {
            var input = Console.In;
            var output = Console.Out;
            var printed = new StringWriter();
            try
            {
                Console.SetIn(new StringReader(string.Join("\n", commands) + "\n"));
                Console.SetOut(printed);
                program.EntryPoint.Invoke(null, new object[] { Array.Empty<string>() });
            }
            finally
            {
                Console.SetIn(input);
                Console.SetOut(output);
            }
            return printed.ToString();
        }
    }
}
