using System;
using Tizen.AutofillManager;

namespace AutofillExample
{
    /// <summary>
    /// Connects to the autofill service, lists the installed services, chooses the one given as the
    /// argument (if any) and prints the current one.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            using var manager = new AutofillManager();
            manager.ConnectionStatusChanged += (sender, e) => Console.WriteLine($"connection: {e.Status} ({e.Result})");
            manager.Initialize();

            Console.WriteLine("services: " + string.Join(", ", manager.GetAutofillServices()));
            if (args.Length > 0)
            {
                manager.SetAutofillService(args[0]);
            }
            Console.WriteLine("current: " + manager.GetAutofillService());
        }
    }
}
