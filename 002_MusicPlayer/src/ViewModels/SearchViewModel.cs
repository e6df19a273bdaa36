/*
 * Searches the media store for artists, albums and tracks that match a text, and groups the
 * results for a grouped list; a group with no match is left out. The matching tracks are also
 * kept, so that PlayTrack can pass them to PlaybackHelper together with the chosen one.
 */
using System.Collections.Generic;
using System.Linq;
using MusicPlayer.Common;
using MusicPlayer.Core;
using MusicPlayer.Media;
using MusicPlayer.Models;

namespace MusicPlayer.ViewModels
{
    /// <summary>
    /// One group of search results, headed by its title and count.
    /// </summary>
    internal class SearchGroup : List<SearchModel>
    {
        public SearchGroup(string title, IEnumerable<SearchModel> items) : base(items)
        {
            // The heading shows the number of items; three matching albums give "Albums (3)".
            DataCount = $"{title} ({Count})";
        }

        public string DataCount { get; }
    }

    /// <summary>
    /// The artists, albums and tracks whose name matches the search text, a group each.
    /// </summary>
    internal class SearchViewModel
    {
        private ListViewModel<Track> trackList = new ListViewModel<Track>();

        public ListViewModel<SearchGroup> GroupListViewModel { get; } = new ListViewModel<SearchGroup>();

        public void UpdateSearchViewModel(string text)
        {
            // The old groups are cleared first, so an empty text leaves no results and no playable
            // tracks.
            GroupListViewModel.Clear();
            if (string.IsNullOrEmpty(text))
            {
                trackList = new ListViewModel<Track>();
                return;
            }
            var artists = Contents.FindMatchingArtists(text).Select(ArtistDataProvider.CreateArtist);
            // Artist rows show the track count as their subtitle; album and track rows show the
            // artist's display name.
            AddGroup("Artists", artists.Select(artist => new SearchModel { ItemType = (int)CategoryItemType.Artist, Title = artist.ArtistName, SubTitle = artist.TotalCount.ToString(), Thumbnail = artist.AlbumArtPath, ArtistDetail = artist }));
            var albums = Contents.FindMatchingAlbums(text).Select(AlbumDataProvider.CreateAlbum);
            AddGroup("Albums", albums.Select(album => new SearchModel { ItemType = (int)CategoryItemType.Album, Title = album.AlbumName, SubTitle = album.ArtistName, Thumbnail = album.AlbumArtPath, AlbumDetail = album }));
            // Built into a list here so that the Tracks group and PlayTrack share the same Track
            // instances.
            trackList = new ListViewModel<Track>(Contents.FindMatchingTracks(text).Select(TrackDataProvider.CreateTrack));
            AddGroup("Tracks", trackList.Select(track => new SearchModel { ItemType = (int)CategoryItemType.Track, Title = track.TrackTitle, SubTitle = track.ArtistName, Thumbnail = track.ThumbnailPath, TrackDetail = track }));
        }

        private void AddGroup(string title, IEnumerable<SearchModel> items)
        {
            var group = new SearchGroup(title, items);
            if (group.Count > 0)
            {
                GroupListViewModel.Add(group);
            }
        }

        /// <summary>
        /// Plays the track, then the other matching tracks after it.
        /// </summary>
        public void PlayTrack(Track track)
        {
            // Uses the tracks of the last search; after an empty text that list is empty.
            PlaybackHelper.Instance.PlayCurrent(trackList, track);
        }
    }
}
