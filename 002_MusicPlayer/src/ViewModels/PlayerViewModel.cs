/*
 * Drives playback. A list and a start track come in; the track's file path goes to
 * PlayerController, and the track's details go into the bindable properties and into
 * CurrentPlayingTrack. On each player event the view model either reports an error and stops, or
 * moves on to the next track in playingOrder. SetPlayingList must come before SetRepeatAndShuffle,
 * because the shuffled order is built from the stored list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MusicPlayer.Common;
using MusicPlayer.Core;
using MusicPlayer.Media;
using MusicPlayer.Models;
using Tizen.NUI.Components;

namespace MusicPlayer.ViewModels
{
    /// <summary>
    /// Plays a list of tracks through PlayerController and keeps CurrentPlayingTrack current; when
    /// a track completes, the next one in playing order starts, wrapping round with repeat all.
    /// </summary>
    internal class PlayerViewModel : PropertyNotifier
    {
        /// <summary>
        /// Static, so every instance draws from the same generator.
        /// </summary>
        private static readonly Random random = new Random();
        private ListViewModel<Track> playingList = new ListViewModel<Track>();
        /// <summary>
        /// A copy of playingList in playing order; it does not follow later changes to that list.
        /// </summary>
        private List<Track> playingOrder = new List<Track>();
        private RepeatMode repeatMode;
        private Track currentTrack;
        private string trackTitle;
        private string artistName;
        private string thumbnailPath;
        private string playButtonText = "Play";

        public event EventHandler<DetailOperationEventHandlerArgs> ShowDetails;

        public PlayerViewModel()
        {
            PlayerController.Instance.PlayerEventOccurred += OnPlayerEventOccurred;
        }

        public string TrackTitle
        {
            get => trackTitle;
            private set => SetProperty(ref trackTitle, value);
        }

        public string ArtistName
        {
            get => artistName;
            private set => SetProperty(ref artistName, value);
        }

        public string ThumbnailPath
        {
            get => thumbnailPath;
            private set => SetProperty(ref thumbnailPath, value);
        }

        /// <summary>
        /// "Pause" while a track plays, else "Play".
        /// </summary>
        public string PlayButtonText
        {
            get => playButtonText;
            private set => SetProperty(ref playButtonText, value);
        }

        public void SetPlayingList(ListViewModel<Track> trackList)
        {
            playingList = trackList;
            // Resets the order to the list's own order, so repeat and shuffle must be applied
            // again after this call.
            playingOrder = trackList.ToList();
        }

        public void SetCurrentTrack(Track track)
        {
            currentTrack = track;
            TrackTitle = track.TrackTitle;
            ArtistName = track.ArtistName;
            ThumbnailPath = track.ThumbnailPath;
            CurrentPlayingTrack.Instance.SetMediaId(track.Id);
            // If the store no longer has the track, Uri becomes null and Play is still called.
            PlayerController.Instance.Uri = Contents.GetTrack(track.Id)?.Path;
            PlayerController.Instance.Play();
            SetPlayingStatus(true);
        }

        /// <summary>
        /// With shuffle on, the playing order is the list in a random order.
        /// </summary>
        public void SetRepeatAndShuffle(RepeatMode repeat, ShuffleMode shuffle)
        {
            repeatMode = repeat;
            // Sorting by a fresh random key for each track gives a random permutation; a list of
            // three tracks may come out as its third, first and second.
            playingOrder = shuffle == ShuffleMode.On ? playingList.OrderBy(track => random.Next()).ToList() : playingList.ToList();
        }

        public void StartShuffledTrack()
        {
            if (playingOrder.Count > 0)
            {
                // Starts at the first track of the current order, which after shuffling is a
                // random one.
                SetCurrentTrack(playingOrder[0]);
            }
        }

        /// <summary>
        /// Pauses a playing track, else resumes it.
        /// </summary>
        public void PlayingStatusChanged()
        {
            // The status is read before it is toggled, so the new status is the negation of the
            // old one.
            if (CurrentPlayingTrack.Instance.PlayingStatus)
            {
                PlayerController.Instance.Pause();
            }
            else
            {
                PlayerController.Instance.Resume();
            }
            SetPlayingStatus(!CurrentPlayingTrack.Instance.PlayingStatus);
        }

        public void ShowTrackDetails()
        {
            ShowDetails?.Invoke(this, new DetailOperationEventHandlerArgs(CurrentPlayingTrack.Instance.MediaId));
        }

        private void SetPlayingStatus(bool playing)
        {
            CurrentPlayingTrack.Instance.SetPlayingStatus(playing);
            PlayButtonText = playing ? "Pause" : "Play";
        }

        private void OnPlayerEventOccurred(object sender, PlayerEventArgs e)
        {
            if (e.Type == EventType.Error)
            {
                Notification.MakeToast(e.Description, Notification.ToastBottom).Post(Notification.ToastShort);
                SetPlayingStatus(false);
                return;
            }
            // IndexOf compares Track references. With three tracks and the current one at index 2,
            // next is 3, which is past the end. A track that is not in the order gives -1 + 1 = 0,
            // which is the first track.
            int next = playingOrder.IndexOf(currentTrack) + 1;
            if (next < playingOrder.Count)
            {
                SetCurrentTrack(playingOrder[next]);
            }
            else if (repeatMode == RepeatMode.RepeatAll && playingOrder.Count > 0)
            {
                SetCurrentTrack(playingOrder[0]);
            }
            else
            {
                SetPlayingStatus(false);
            }
        }
    }
}
