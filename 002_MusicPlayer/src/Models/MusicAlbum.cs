/*
 * Bindable album entry; each setter raises PropertyChanged only when the new value differs from
 * the stored one.
 */
using MusicPlayer.Common;

namespace MusicPlayer.Models
{
    internal class MusicAlbum : PropertyNotifier
    {
        private int id;
        private string albumName;
        private string artistName;
        private string albumArtPath;
        private bool isSelected;

        /// <summary>
        /// The media store album id, which is used to fetch the album's tracks.
        /// </summary>
        public int Id
        {
            get => id;
            set => SetProperty(ref id, value);
        }

        public string AlbumName
        {
            get => albumName;
            set => SetProperty(ref albumName, value);
        }

        /// <summary>
        /// The display name, UnknownArtist when the store holds none.
        /// </summary>
        public string ArtistName
        {
            get => artistName;
            set => SetProperty(ref artistName, value);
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
