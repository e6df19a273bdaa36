// Stand-in for the platform's logging (Tizen.Log): every line goes to standard error, so standard
// output shows only what a user would see.
using System;

namespace Tizen
{
    public static class Log
    {
        public static void Debug(string tag, string message) => Write("D", tag, message);
        public static void Info(string tag, string message) => Write("I", tag, message);
        public static void Error(string tag, string message) => Write("E", tag, message);

        private static void Write(string level, string tag, string message)
        {
            Console.Error.WriteLine($"{level}/{tag}: {message}");
        }
    }
}
