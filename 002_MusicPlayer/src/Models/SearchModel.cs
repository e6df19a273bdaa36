namespace MusicPlayer.Models
{
    /// <summary>
    /// One search result; ItemType is a CategoryItemType as int, and only the matching detail is
    /// set.
    /// </summary>
    internal class SearchModel
    {
        public int ItemType { get; set; }

        public string Title { get; set; }

        public string SubTitle { get; set; }

        public string Thumbnail { get; set; }

        public Track TrackDetail { get; set; }

        public MusicAlbum AlbumDetail { get; set; }

        public Artist ArtistDetail { get; set; }
    }
}
