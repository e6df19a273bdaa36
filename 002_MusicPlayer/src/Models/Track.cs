/*
 * Bindable track entry; each setter raises PropertyChanged only when the value changes.
 */
using MusicPlayer.Common;

namespace MusicPlayer.Models
{
    internal class Track : PropertyNotifier
    {
        private string id;
        private string trackTitle;
        private string artistName;
        private string thumbnailPath;
        private bool isSelected;

        /// <summary>
        /// The media store id as a string; it is the key passed to Contents for playback, details,
        /// sharing and playlist changes.
        /// </summary>
        public string Id
        {
            get => id;
            set => SetProperty(ref id, value);
        }

        public string TrackTitle
        {
            get => trackTitle;
            set => SetProperty(ref trackTitle, value);
        }

        /// <summary>
        /// The display name, UnknownArtist when the store holds none.
        /// </summary>
        public string ArtistName
        {
            get => artistName;
            set => SetProperty(ref artistName, value);
        }

        public string ThumbnailPath
        {
            get => thumbnailPath;
            set => SetProperty(ref thumbnailPath, value);
        }

        public bool IsSelected
        {
            get => isSelected;
            set => SetProperty(ref isSelected, value);
        }
    }
}
