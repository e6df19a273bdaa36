/*
 * Bindable artist entry for the lists and the search results; each setter raises PropertyChanged
 * only when the new value differs from the stored one.
 */
using MusicPlayer.Common;

namespace MusicPlayer.Models
{
    internal class Artist : PropertyNotifier
    {
        /// <summary>
        /// Shown for the tracks whose artist is empty.
        /// </summary>
        public const string UnknownArtist = "Unknown";

        private string artistName;
        private int totalCount;
        private string albumArtPath;
        private bool isSelected;

        /// <summary>
        /// Holds the display name, so an empty stored name appears here as UnknownArtist;
        /// ArtistDataProvider.GetStoredName maps it back.
        /// </summary>
        public string ArtistName
        {
            get => artistName;
            set => SetProperty(ref artistName, value);
        }

        /// <summary>
        /// The number of the artist's tracks.
        /// </summary>
        public int TotalCount
        {
            get => totalCount;
            set => SetProperty(ref totalCount, value);
        }

        public string AlbumArtPath
        {
            get => albumArtPath;
            set => SetProperty(ref albumArtPath, value);
        }

        public bool IsSelected
        {
            get => isSelected;
            set => SetProperty(ref isSelected, value);
        }
    }
}
