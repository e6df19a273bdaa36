/*
 * Defines the two immutable event argument types that Contents raises for music item and folder
 * changes, plus an internal wrapper that owns one MediaDatabase connection. The wrapper connects
 * in its constructor. It disconnects and disposes on Dispose, or in its finalizer if Dispose was
 * never called.
 */
using System;
using Tizen.Content.MediaContent;

namespace MusicPlayer.Media
{
    public class MusicItemUpdateEventArgs : EventArgs
    {
        internal MusicItemUpdateEventArgs(int pid, OperationType operationType, MediaType mediaType,
                                     string id, string path, string mimeType)
        {
            ProcessId = pid;
            OperationType = operationType;
            Id = id;
            Path = path;
            MediaType = mediaType;
            MimeType = mimeType;
        }

        public int ProcessId { get; }

        public OperationType OperationType { get; }

        public string Id { get; }

        public string Path { get; }

        public MediaType MediaType { get; }

        public string MimeType { get; }
    }

    public class MusicDBUpdateEventArgs : EventArgs
    {
        internal MusicDBUpdateEventArgs(OperationType operationType, string id, string path)
        {
            OperationType = operationType;
            Id = id;
            Path = path;
        }

        public OperationType OperationType { get; }

        public string Id { get; }

        public string Path { get; }
    }

    internal class Database : IDisposable
    {
        private readonly MediaDatabase mediaDatabase;

        public Database()
        {
            mediaDatabase = new MediaDatabase();
            mediaDatabase.Connect();
        }

        private void TerminateDatabase()
        {
            mediaDatabase.Disconnect();
            mediaDatabase.Dispose();
        }

        ~Database()
        {
            TerminateDatabase();
        }

        /// <summary>
        /// Suppressing finalization after the explicit teardown keeps the finalizer from
        /// disconnecting the same connection a second time.
        /// </summary>
        public void Dispose()
        {
            TerminateDatabase();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Exposes the connection so Contents can build its command objects on it.
        /// </summary>
        public MediaDatabase MediaDatabase { get => mediaDatabase; }

    }
}
