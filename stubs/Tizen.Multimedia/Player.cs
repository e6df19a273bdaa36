// Stand-in for the platform's media player (a device, not rebuilt): a state machine that plays a
// RIFF/WAVE file for the length its header gives, by the clock, with no sound. Its events are
// raised on the main loop.
using System;
using System.IO;
using System.Threading.Tasks;
using Tizen.NUI;

namespace Tizen.Multimedia
{
    public enum PlayerState
    {
        Idle,
        Ready,
        Playing,
        Paused
    }

    public enum PlayerError
    {
        None,
        InvalidUri,
        FileNotFound,
        FileNoSpace,
        InvalidMedia,
        UnsupportedAudioCodec,
        InternalLogic
    }

    public class PlayerErrorOccurredEventArgs : EventArgs
    {
        internal PlayerErrorOccurredEventArgs(PlayerError error)
        {
            Error = error;
        }

        public PlayerError Error { get; }
    }

    public abstract class MediaSource
    {
    }

    public class MediaUriSource : MediaSource
    {
        public MediaUriSource(string uri)
        {
            Uri = uri;
        }

        public string Uri { get; }
    }

    public class Player : IDisposable
    {
        private MediaUriSource source;
        private int duration;
        private int position;
        private DateTime startedAt;
        private int generation;

        public PlayerState State { get; private set; } = PlayerState.Idle;

        public event EventHandler<PlayerErrorOccurredEventArgs> ErrorOccurred;
        public event EventHandler<EventArgs> PlaybackCompleted;

        private void Expect(params PlayerState[] states)
        {
            if (Array.IndexOf(states, State) < 0)
            {
                throw new InvalidOperationException("The player is in an invalid state: " + State);
            }
        }

        public void SetSource(MediaSource source)
        {
            Expect(PlayerState.Idle);
            // Only a MediaUriSource is accepted here, and any other MediaSource fails the cast
            // with InvalidCastException, whereas the platform player also takes other kinds of
            // source.
            this.source = (MediaUriSource)source;
        }

        /// <summary>
        /// Reads the file's length from its RIFF/WAVE header; a missing or unreadable file stays
        /// Idle and raises ErrorOccurred.
        /// </summary>
        public Task PrepareAsync()
        {
            Expect(PlayerState.Idle);
            if (source == null)
            {
                throw new InvalidOperationException("No source is set");
            }
            var error = ReadDuration(source.Uri, out duration);
            if (error != PlayerError.None)
            {
                MainLoop.Post(() => ErrorOccurred?.Invoke(this, new PlayerErrorOccurredEventArgs(error)));
                return Task.CompletedTask;
            }
            position = 0;
            State = PlayerState.Ready;
            return Task.CompletedTask;
        }

        private static PlayerError ReadDuration(string path, out int milliseconds)
        {
            milliseconds = 0;
            if (!File.Exists(path))
            {
                return PlayerError.FileNotFound;
            }
            using var reader = new BinaryReader(File.OpenRead(path));
            if (reader.BaseStream.Length < 12 || new string(reader.ReadChars(4)) != "RIFF" || reader.ReadInt32() < 0 || new string(reader.ReadChars(4)) != "WAVE")
            {
                return PlayerError.InvalidMedia;
            }
            int byteRate = 0;
            while (reader.BaseStream.Length - reader.BaseStream.Position >= 8)
            {
                var chunk = new string(reader.ReadChars(4));
                var size = reader.ReadInt32();
                var next = reader.BaseStream.Position + size + (size & 1);
                if (chunk == "fmt " && size >= 12)
                {
                    reader.ReadInt64();
                    byteRate = reader.ReadInt32();
                }
                else if (chunk == "data" && byteRate > 0)
                {
                    milliseconds = (int)(size * 1000L / byteRate);
                    return PlayerError.None;
                }
                reader.BaseStream.Position = next;
            }
            return PlayerError.InvalidMedia;
        }

        public void Start()
        {
            Expect(PlayerState.Ready, PlayerState.Paused);
            State = PlayerState.Playing;
            startedAt = DateTime.UtcNow;
            var started = ++generation;
            MainLoop.Schedule(TimeSpan.FromMilliseconds(duration - position), () =>
            {
                if (started == generation)
                {
                    Halt(0, PlayerState.Ready);
                    PlaybackCompleted?.Invoke(this, EventArgs.Empty);
                }
            });
        }

        /// <summary>Stops the clock at the given position; a pending completion is dropped.</summary>
        private void Halt(int at, PlayerState state)
        {
            generation++;
            position = at;
            State = state;
        }

        public void Pause()
        {
            Expect(PlayerState.Playing);
            Halt(GetPlayPosition(), PlayerState.Paused);
        }

        public void Stop()
        {
            Expect(PlayerState.Playing, PlayerState.Paused);
            Halt(0, PlayerState.Ready);
        }

        public void Unprepare()
        {
            generation++;
            State = PlayerState.Idle;
        }

        public int GetPlayPosition()
        {
            Expect(PlayerState.Ready, PlayerState.Playing, PlayerState.Paused);
            return State == PlayerState.Playing ? Math.Min(duration, position + (int)(DateTime.UtcNow - startedAt).TotalMilliseconds) : position;
        }

        public Task SetPlayPositionAsync(int milliseconds, bool accurate)
        {
            Expect(PlayerState.Ready, PlayerState.Playing, PlayerState.Paused);
            var playing = State == PlayerState.Playing;
            // The accurate flag is ignored, so every seek lands exactly on the clamped position,
            // whereas the platform player may stop at a nearby key frame when accurate is false.
            position = Math.Clamp(milliseconds, 0, duration);
            if (playing)
            {
                Start();
            }
            return Task.CompletedTask;
        }

        public void Dispose()
        {
            // Disposing only unprepares here, so the player can be prepared and used again,
            // whereas the platform player releases its native handle and throws
            // ObjectDisposedException on later use.
            Unprepare();
        }
    }
}
