// Stand-in for the UI toolkit's timer: ticks run on the main loop.
using System;

namespace Tizen.NUI
{
    public class Timer : IDisposable
    {
        private readonly uint interval;
        private int generation;

        public Timer(uint milliSec)
        {
            interval = milliSec;
        }

        public class TickEventArgs : EventArgs
        {
        }

        /// <summary>A handler that returns true keeps the timer running.</summary>
        public event EventHandlerWithReturnType<object, TickEventArgs, bool> Tick;

        public void Start()
        {
            var started = ++generation;
            MainLoop.Schedule(TimeSpan.FromMilliseconds(interval), () =>
            {
                if (started == generation && Tick?.Invoke(this, new TickEventArgs()) == true)
                {
                    Start();
                }
            });
        }

        public void Stop()
        {
            generation++;
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
