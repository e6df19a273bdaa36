/*
 * Holds the id and play status of the current track in one shared instance and notifies
 * subscribers when either changes. Each setter stores the new value before raising its event, so a
 * handler reading Instance already sees the update; the two event-args classes just carry that
 * value to handlers.
 */
using System;
using Tizen;

namespace MusicPlayer.Core
{
    internal class PlayingTrackEventHandlerArgs : EventArgs
    {
        public PlayingTrackEventHandlerArgs(string mediaId)
        {
            CurrentTrackId = mediaId;
        }

        public string CurrentTrackId { get; private set; }
    }

    internal class PlayingStatusEventHandlerArgs : EventArgs
    {
        public PlayingStatusEventHandlerArgs(bool playingStatus)
        {
            CurrentPlayingStatus = playingStatus;
        }

        public bool CurrentPlayingStatus { get; private set; }
    }

    internal class CurrentPlayingTrack
    {
        /// <summary>
        /// Created once during type initialization; Instance returns this object, so all code going
        /// through Instance shares one MediaId and PlayingStatus.
        /// </summary>
        private static readonly CurrentPlayingTrack instance = new CurrentPlayingTrack();

        public CurrentPlayingTrack()
        {
            MediaId = null;
            PlayingStatus = false;
        }

        public static CurrentPlayingTrack Instance
        {
            get
            {
                return instance;
            }
        }    
        public string MediaId {get; private set;}
        public bool PlayingStatus {get; private set;}
    
        public event EventHandler<PlayingTrackEventHandlerArgs> PlayingTrackChanged;
        public event EventHandler<PlayingStatusEventHandlerArgs> PlayingStatusChanged;

        public void SetMediaId(string id)
        {
            MediaId = id; 
            Log.Info("MUSIC_PLAYER", "Updating Current track");
            // Raised on every call, even when id equals the previous MediaId.
            PlayingTrackChanged?.Invoke(this, new PlayingTrackEventHandlerArgs(id));
        }

        public void SetPlayingStatus(bool newStatus)
        {
            PlayingStatus = newStatus;
            Log.Info("MUSIC_PLAYER", "Updating Current track playing status");
            PlayingStatusChanged?.Invoke(this, new PlayingStatusEventHandlerArgs(newStatus));
        }
    }
}
