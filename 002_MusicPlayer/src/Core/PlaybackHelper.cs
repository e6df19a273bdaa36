/*
 * Owns the full player view and the mini player, both bound to one shared PlayerViewModel, and
 * switches between them. Each Play method shows the full player, loads the track list into the
 * view model and sets repeat and shuffle for that mode. When the full view leaves the window,
 * AddMiniPlayer is raised unless the mini player is already attached, letting a subscriber place
 * it with ShowMiniPlayer.
 */
using System;
using MusicPlayer.Models;
using MusicPlayer.Views;
using Tizen.NUI.BaseComponents;
using MusicPlayer.ViewModels;
using MusicPlayer.Common;
using Tizen.NUI;
using Tizen;

namespace MusicPlayer.Core
{
    internal class PlaybackHelper
    {
        private static readonly PlaybackHelper instance = new PlaybackHelper();
        private readonly PlayerView playerView;
        private readonly PlayerViewModel playerViewModel;
        private readonly MiniPlayer miniPlayer;
        /// <summary>
        /// True while the mini player is attached; set by ShowMiniPlayer and cleared by
        /// HideMiniPlayer.
        /// </summary>
        private bool isMiniPlayerAdded;

        public event EventHandler AddMiniPlayer;

        /// <summary>
        /// Views and view model are built once for the shared Instance, so both views show the same
        /// playback state.
        /// </summary>
        private PlaybackHelper()
        {
            playerViewModel = new PlayerViewModel();
            playerView = new PlayerView(playerViewModel);
            miniPlayer = new MiniPlayer(playerViewModel);

            // Subscribe to backkey event of the player view
            playerView.BackKeyPressed += OnBackKeyPressed;
            playerViewModel.ShowDetails += OnShowDetails;
            playerView.RemovedFromWindow += OnPlayViewRemoved;
            isMiniPlayerAdded = false;
        }

        private void OnPlayViewRemoved(object sender, EventArgs e)
        {
            if(isMiniPlayerAdded)
            {
                // Avoids requesting a second mini player when one is already attached.
                return;
            }

            AddMiniPlayer?.Invoke(this, new EventArgs());
        }

        private void OnShowDetails(object sender, DetailOperationEventHandlerArgs e)
        {
            new TrackDetailView(new TrackDetailViewModel(e.MediaId));
        }

        public static PlaybackHelper Instance
        {
            get
            {
                return instance;
            }
        }

        public void ShowPlayer()
        {
            Window.Instance.Add(playerView);
            playerView.ShowView();
        }

        public void HidePlayer()
        {
            Window.Instance.Remove(playerView);
            playerView.HideView();
        }

        public void ShowMiniPlayer(View parent)
        {
            Log.Info("MUSIC_PLAYER", "ShowMiniPlayer: ");
            // Relies on NUI's bool conversion of View, so a null parent leaves the mini player
            // unattached and the flag unchanged.
            if(parent)
            {
                parent.Add(miniPlayer);
                miniPlayer.ShowView();
                isMiniPlayerAdded = true;
            }
        }

        public void HideMiniPlayer()
        {
            miniPlayer.Unparent();
            miniPlayer.HideView();
            isMiniPlayerAdded = false;
        }

        /// <summary>
        /// Repeats the whole list in order from startingTrack; PlayCurrent differs only by turning
        /// repeat off, and PlayAllWithShuffle sets shuffle before the view model picks a shuffled
        /// start.
        /// </summary>
        public void PlayAll(ListViewModel<Track> trackList, Track startingTrack)
        {
            ShowPlayer();
            
            playerViewModel.SetPlayingList(trackList);
            playerViewModel.SetCurrentTrack(startingTrack);
            playerViewModel.SetRepeatAndShuffle(RepeatMode.RepeatAll, ShuffleMode.Off);
        }

        public void PlayAllWithShuffle(ListViewModel<Track> trackList)
        {
            ShowPlayer();

            playerViewModel.SetPlayingList(trackList);
            playerViewModel.SetRepeatAndShuffle(RepeatMode.RepeatAll, ShuffleMode.On);
            playerViewModel.StartShuffledTrack();
        }

        public void PlayCurrent(ListViewModel<Track> trackList, Track currentTrack)
        {
            ShowPlayer();

            playerViewModel.SetPlayingList(trackList);
            playerViewModel.SetCurrentTrack(currentTrack);
            playerViewModel.SetRepeatAndShuffle(RepeatMode.Off, ShuffleMode.Off);
        }

        public void ChangePlayingStatus()
        {
            playerViewModel.PlayingStatusChanged();
        }

        private void OnBackKeyPressed(object sender, EventArgs e)
        {
            HidePlayer();
        }
    }
}
