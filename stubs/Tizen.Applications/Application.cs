// Stand-in for the platform's application framework: the running application's folders, and app
// control requests, which are printed instead of launching the other application.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.Applications
{
    public abstract class Application
    {
        protected Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public DirectoryInfo DirectoryInfo { get; } = new DirectoryInfo();
    }

    public class DirectoryInfo
    {
        /// <summary>The application's resource folder, res/ beside the program.</summary>
        public string Resource => AppContext.BaseDirectory + "res/";
    }

    public static class AppControlOperations
    {
        public const string Share = "operation/share";
        public const string MultiShare = "operation/multi_share";
    }

    public static class AppControlData
    {
        public const string Path = "data/path";
    }

    public class AppControl
    {
        public string ApplicationId { get; set; }
        public string Operation { get; set; }
        public string Uri { get; set; }
        public ExtraDataCollection ExtraData { get; } = new ExtraDataCollection();

        public class ExtraDataCollection
        {
            internal Dictionary<string, IEnumerable<string>> Items { get; } = new Dictionary<string, IEnumerable<string>>();

            public void Add(string key, IEnumerable<string> value)
            {
                Items.Add(key, value.ToList());
            }
        }

        /// <summary>Prints the request; the other application is not run.</summary>
        public static void SendLaunchRequest(AppControl launchRequest)
        {
            var extraData = launchRequest.ExtraData.Items.Select(item => $"{item.Key}=[{string.Join(", ", item.Value)}]");
            Console.WriteLine($"launch request: application id={launchRequest.ApplicationId}, operation={launchRequest.Operation}, uri={launchRequest.Uri}, extra data: {string.Join(", ", extraData)}");
        }
    }
}
