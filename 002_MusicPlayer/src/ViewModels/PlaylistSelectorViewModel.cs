using System.Collections.Generic;
using System.Linq;
using MusicPlayer.Common;
using MusicPlayer.Media;
using MusicPlayer.Models;

namespace MusicPlayer.ViewModels
{
    /// <summary>
    /// The playlists the chosen tracks can be added to. A playlist created here becomes the
    /// selected item, and is made in the media store when the tracks are added to it.
    /// </summary>
    internal class PlaylistSelectorViewModel : PropertyNotifier
    {
        private readonly List<string> trackList;
        private object playlistSelectedItem;

        public PlaylistSelectorViewModel(List<string> trackList)
        {
            this.trackList = trackList;
            ListViewModel = new ListViewModel<PlaylistModel>(PlaylistManager.Instance.GetPlaylistList());
            NewPlayListName = Enumerable.Range(1, ListViewModel.Count + 1).Select(number => "Playlist " + number)
                .First(name => ListViewModel.All(playlist => playlist.PlaylistName != name));
        }

        public ListViewModel<PlaylistModel> ListViewModel { get; }

        public bool CanCreatePlaylist => true;

        /// <summary>
        /// The first "Playlist N" that is not in use.
        /// </summary>
        public string NewPlayListName { get; }

        public object PlaylistSelectedItem
        {
            get => playlistSelectedItem;
            set => SetProperty(ref playlistSelectedItem, value);
        }

        /// <summary>
        /// False when a playlist of that name exists.
        /// </summary>
        public bool CreatePlaylist(string name)
        {
            if (Contents.GetPlaylistByName(name) != null)
            {
                return false;
            }
            PlaylistSelectedItem = new PlaylistModel { PlaylistName = name };
            return true;
        }

        public PlaylistMemberAddStatus AddTracksToPlaylist(object selectedItem)
        {
            var playlist = (PlaylistModel)selectedItem;
            if (playlist.PlaylistTrackCount + trackList.Count > PlaylistManager.MaxMemberCount)
            {
                return PlaylistMemberAddStatus.MemberCountExceeded;
            }
            if (playlist.PlaylistId == 0)
            {
                var created = Contents.CreatePlaylist(playlist.PlaylistName);
                if (created == null)
                {
                    return PlaylistMemberAddStatus.PlaylistCreationFailed;
                }
                playlist.PlaylistId = created.Id;
            }
            return PlaylistManager.Instance.AddTracks(playlist.PlaylistId, trackList) ? PlaylistMemberAddStatus.Added : PlaylistMemberAddStatus.Failed;
        }
    }
}
