/*
 * Backs a multi-select view: it holds the offered items and a selected-count text, and runs the
 * chosen operation on a list of media ids through Contents or PlaylistManager. The playlist id
 * given at construction, 0 by default, is the target of the add and remove operations.
 */
using System.Collections.Generic;
using MusicPlayer.Common;
using MusicPlayer.Media;
using MusicPlayer.Models;

namespace MusicPlayer.ViewModels
{
    /// <summary>
    /// The items a SelectorView offers, and the operations on the chosen ones; the playlist
    /// operations work on the playlist the view model was made for.
    /// </summary>
    internal class SelectorViewModel<T> : PropertyNotifier
    {
        private readonly int playlistId;
        /// <summary>
        /// Kept as text, starting at "0".
        /// </summary>
        private string selectedCount = "0";

        public SelectorViewModel(IEnumerable<T> items, int playlistId = 0)
        {
            ListViewModel = new ListViewModel<T>(items);
            this.playlistId = playlistId;
        }

        public ListViewModel<T> ListViewModel { get; }

        public int TotalCount => ListViewModel.Count;

        public string SelectedCount
        {
            get => selectedCount;
            set => SetProperty(ref selectedCount, value);
        }

        public int ShareMediaList(List<string> mediaList)
        {
            return Contents.ShareTracks(mediaList);
        }

        /// <summary>
        /// Creates a new picker on each call, listing the playlists as they are in the store at
        /// that moment.
        /// </summary>
        public PlaylistSelectorViewModel GetPlaylistSelectorViewModel(List<string> mediaList)
        {
            return new PlaylistSelectorViewModel(mediaList);
        }

        public bool AddMediaToPlaylist(List<string> mediaList)
        {
            return PlaylistManager.Instance.AddTracks(playlistId, mediaList);
        }

        public bool RemoveMediaFromPlaylist(List<string> mediaList)
        {
            return PlaylistManager.Instance.RemoveTracks(playlistId, mediaList);
        }
    }
}
