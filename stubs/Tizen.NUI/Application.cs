// Stand-in for the UI host: the application and widget host of Tizen.NUI, and the main loop that
// runs console commands, posted callbacks and due timers on the main thread.
using System;
using System.Collections.Generic;
using System.Threading;
using Tizen.Applications;

namespace Tizen.NUI
{
    public class NUIApplication : Tizen.Applications.Application
    {
        public NUIApplication()
        {
        }

        protected virtual void OnCreate()
        {
        }

        protected virtual void OnTerminate()
        {
        }

        public void Run(string[] args)
        {
            Window.Instance = new Window();
            MainLoop.Start();
            OnCreate();
            OnCreated();
            MainLoop.Run();
            OnTerminate();
        }

        internal virtual void OnCreated()
        {
        }

        public void Exit()
        {
            MainLoop.Quit();
        }
    }

    /// <summary>
    /// Hosts widgets as well: after OnCreate it creates each registered widget class and hands it
    /// the window with an empty content info.
    /// </summary>
    public class NUIWidgetApplication : NUIApplication
    {
        private readonly Dictionary<Type, string> widgetSet;

        public NUIWidgetApplication(Dictionary<Type, string> widgetSet)
        {
            this.widgetSet = widgetSet;
        }

        internal override void OnCreated()
        {
            // Each registered widget class is created once, at start-up, with an empty content
            // info and the application's own window, and the string values of widgetSet are never
            // read; on the platform, a widget instance is created when a viewer adds one, and it
            // gets a window of its own.
            foreach (var widgetClass in widgetSet.Keys)
            {
                var widget = (Widget)Activator.CreateInstance(widgetClass, true);
                widget.Create(new Bundle().Encode(), Window.Instance);
            }
        }
    }

    public class Widget
    {
        public enum TerminationType
        {
            Permanent
        }

        internal void Create(string contentInfo, Window window)
        {
            OnCreate(contentInfo, window);
        }

        protected virtual void OnCreate(string contentInfo, Window window)
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnResize(Window window)
        {
        }

        protected virtual void OnUpdate(string contentInfo, int force)
        {
        }

        protected virtual void OnTerminate(string contentInfo, TerminationType type)
        {
        }

        /// <summary>
        /// Publishes the content info to the host, which prints it; WIDGET_ACTION = POP asks the
        /// host to terminate this widget, which ends the run.
        /// </summary>
        public void SetContentInfo(string info)
        {
            var items = Bundle.Decode(info).Items;
            Console.WriteLine("content info: " + string.Join(", ", System.Linq.Enumerable.Select(items, item => item.Key + "=" + item.Value)));
            if (items.TryGetValue("WIDGET_ACTION", out var action) && action == "POP")
            {
                MainLoop.Post(() =>
                {
                    OnTerminate(info, TerminationType.Permanent);
                    Console.WriteLine("widget terminated");
                    MainLoop.Quit();
                });
            }
        }
    }

    /// <summary>
    /// Posts callbacks to the main loop, so continuations run on the main thread.
    /// </summary>
    public class NUISynchronizationContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state)
        {
            MainLoop.Post(() => d(state));
        }

        public static void InvokeOnNUIThread(SendOrPostCallback d, object state)
        {
            MainLoop.Post(() => d(state));
        }
    }

    internal static class MainLoop
    {
        private static readonly object gate = new object();
        private static Queue<Action> posted = new Queue<Action>();
        private static Queue<string> commands = new Queue<string>();
        private static List<(DateTime Due, Action Action)> scheduled = new List<(DateTime, Action)>();
        private static bool quitting;
        private static DateTime waitUntil;

        internal static void Start()
        {
            lock (gate)
            {
                posted = new Queue<Action>();
                commands = new Queue<string>();
                scheduled = new List<(DateTime, Action)>();
                quitting = false;
                waitUntil = DateTime.MinValue;
            }
            SynchronizationContext.SetSynchronizationContext(new NUISynchronizationContext());
            var input = Console.In;
            var queue = commands;
            new Thread(() =>
            {
                string line;
                do
                {
                    line = input.ReadLine();
                    lock (gate)
                    {
                        queue.Enqueue(line ?? "quit");
                        Monitor.PulseAll(gate);
                    }
                } while (line != null);
            }) { IsBackground = true }.Start();
        }

        internal static void Post(Action action)
        {
            lock (gate)
            {
                posted.Enqueue(action);
                Monitor.PulseAll(gate);
            }
        }

        internal static void Schedule(TimeSpan delay, Action action)
        {
            lock (gate)
            {
                scheduled.Add((DateTime.UtcNow + delay, action));
                Monitor.PulseAll(gate);
            }
        }

        internal static void Quit()
        {
            lock (gate)
            {
                quitting = true;
                Monitor.PulseAll(gate);
            }
        }

        internal static void Wait(int milliseconds)
        {
            waitUntil = DateTime.UtcNow.AddMilliseconds(milliseconds);
        }

        internal static void Run()
        {
            while (true)
            {
                Action next = null;
                string command = null;
                lock (gate)
                {
                    while (next == null && command == null && !quitting)
                    {
                        var now = DateTime.UtcNow;
                        var due = scheduled.FindIndex(item => item.Due <= now);
                        if (posted.Count > 0)
                        {
                            next = posted.Dequeue();
                        }
                        else if (due >= 0)
                        {
                            next = scheduled[due].Action;
                            scheduled.RemoveAt(due);
                        }
                        else if (now >= waitUntil && commands.Count > 0)
                        {
                            command = commands.Dequeue();
                        }
                        else
                        {
                            var wake = commands.Count > 0 ? waitUntil : DateTime.MaxValue;
                            foreach (var item in scheduled)
                            {
                                wake = item.Due < wake ? item.Due : wake;
                            }
                            var timeout = wake == DateTime.MaxValue ? Timeout.InfiniteTimeSpan : wake - now;
                            Monitor.Wait(gate, timeout < TimeSpan.Zero && timeout != Timeout.InfiniteTimeSpan ? TimeSpan.Zero : timeout);
                        }
                    }
                    if (quitting)
                    {
                        return;
                    }
                }
                next?.Invoke();
                if (command != null)
                {
                    Console.WriteLine("> " + command);
                    Commands.Execute(command);
                }
            }
        }
    }
}
