/*
 * Event argument types for a player event, a media id whose details should be shown, a playlist
 * add result and a request to show an album's or artist's tracks; each one only stores what its
 * constructor receives.
 */
using System;

namespace MusicPlayer.Common
{
    public class PlayerEventArgs : EventArgs
    {
        /// <summary>
        /// When Type is Error, PlayerViewModel shows Description as a toast.
        /// </summary>
        public PlayerEventArgs(EventType type, string description)
        {
            Type = type;
            Description = description;
        }

        public EventType Type { get; }

        public string Description { get; }
    }

    internal class DetailOperationEventHandlerArgs : EventArgs
    {
        public DetailOperationEventHandlerArgs(string mediaId)
        {
            MediaId = mediaId;
        }

        public string MediaId { get; }
    }

    internal class PlaylistMemberAddEventArgs : EventArgs
    {
        public PlaylistMemberAddEventArgs(PlaylistMemberAddStatus status)
        {
            PlaylistAddStatus = status;
        }

        public PlaylistMemberAddStatus PlaylistAddStatus { get; }
    }

    /// <summary>
    /// Asks for the tracks of an album or artist to be shown; Data is the MusicAlbum or Artist.
    /// </summary>
    internal class SubContentViewAddEventArgs : EventArgs
    {
        public SubContentViewAddEventArgs(SubContentViewType viewType, string title, object data)
        {
            ViewType = viewType;
            Title = title;
            Data = data;
        }

        public SubContentViewType ViewType { get; }

        public string Title { get; }

        public object Data { get; }
    }
}
