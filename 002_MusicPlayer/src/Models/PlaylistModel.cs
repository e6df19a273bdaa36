/*
 * Bindable playlist entry for the playlist list and the playlist picker; a setter raises
 * PropertyChanged only when its value changes.
 */
using MusicPlayer.Common;

namespace MusicPlayer.Models
{
    internal class PlaylistModel : PropertyNotifier
    {
        private int playlistId;
        private string playlistName;
        private int playlistTrackCount;
        private string playlistThumbnailPath;
        private bool playlistIsSelected;

        /// <summary>
        /// 0 until the playlist is created in the media store.
        /// </summary>
        public int PlaylistId
        {
            get => playlistId;
            set => SetProperty(ref playlistId, value);
        }

        public string PlaylistName
        {
            get => playlistName;
            set => SetProperty(ref playlistName, value);
        }

        /// <summary>
        /// The member count read when the list was built; the playlist picker adds the chosen
        /// tracks' count to it and compares the sum with MaxMemberCount.
        /// </summary>
        public int PlaylistTrackCount
        {
            get => playlistTrackCount;
            set => SetProperty(ref playlistTrackCount, value);
        }

        /// <summary>
        /// Taken as is from the store's playlist record.
        /// </summary>
        public string PlaylistThumbnailPath
        {
            get => playlistThumbnailPath;
            set => SetProperty(ref playlistThumbnailPath, value);
        }

        public bool PlaylistIsSelected
        {
            get => playlistIsSelected;
            set => SetProperty(ref playlistIsSelected, value);
        }
    }
}
