/*
 * Turns the media store records from Contents into the bindable models the views show. Creating a
 * track, an album or an artist applies one display rule: a null or empty artist name becomes
 * UnknownArtist. PlaylistManager is one shared instance that lists playlists with their member
 * counts and that adds, removes and deletes members through Contents, identifying tracks by their
 * string ids.
 */
using System.Collections.Generic;
using System.Linq;
using MusicPlayer.Media;
using Tizen.Content.MediaContent;

namespace MusicPlayer.Models
{
    internal static class TrackDataProvider
    {
        public static List<Track> GetTrackList()
        {
            // Each call queries the store again and builds new Track objects, so instances made
            // earlier are not updated.
            return Contents.GetTrackList().Select(CreateTrack).ToList();
        }

        /// <summary>
        /// Deletes the tracks' files and entries; returns how many were deleted.
        /// </summary>
        public static int DeleteTrackList(List<string> trackList)
        {
            return Contents.DeleteTracks(trackList);
        }

        internal static Track CreateTrack(AudioInfo audioInfo)
        {
            // Only the id, the title, the display artist and the thumbnail are copied;
            // TrackDetailViewModel reads album and duration from the store again.
            return new Track
            {
                Id = audioInfo.Id,
                TrackTitle = audioInfo.Title,
                ArtistName = ArtistDataProvider.GetDisplayName(audioInfo.Artist),
                ThumbnailPath = audioInfo.ThumbnailPath,
            };
        }
    }

    internal static class AlbumDataProvider
    {
        public static List<MusicAlbum> GetAlbumList()
        {
            return Contents.GetAlbumList().Select(CreateAlbum).ToList();
        }

        public static List<Track> GetAlbumTrackList(int albumId)
        {
            return Contents.GetAlbumMemberList(albumId).Select(TrackDataProvider.CreateTrack).ToList();
        }

        internal static MusicAlbum CreateAlbum(Album album)
        {
            // When the album record has no art path, Contents is asked for one by the album id
            // instead.
            return new MusicAlbum
            {
                Id = album.Id,
                AlbumName = album.Name,
                ArtistName = ArtistDataProvider.GetDisplayName(album.Artist),
                AlbumArtPath = string.IsNullOrEmpty(album.AlbumArtPath) ? Contents.GetAlbumArtPath(album.Id) : album.AlbumArtPath,
            };
        }
    }

    internal static class ArtistDataProvider
    {
        public static List<Artist> GetArtistList()
        {
            return Contents.GetArtistList().Select(CreateArtist).ToList();
        }

        /// <summary>
        /// The tracks of the albums of the artist; the artist shown as Unknown is the empty name.
        /// </summary>
        public static List<Track> GetArtistTrackList(string artistName)
        {
            return Contents.GetTrackListForArtist(artistName).Select(TrackDataProvider.CreateTrack).ToList();
        }

        /// <summary>
        /// Count and art are looked up with the raw name, null turned into the empty string, while
        /// ArtistName gets the display form; a null name therefore gets the empty name's count and
        /// the name Unknown.
        /// </summary>
        internal static Artist CreateArtist(string artistName)
        {
            return new Artist
            {
                ArtistName = GetDisplayName(artistName),
                TotalCount = Contents.GetMediaCountForArtist(artistName ?? string.Empty),
                AlbumArtPath = Contents.GetAlbumArtPathForArtist(artistName ?? string.Empty),
            };
        }

        internal static string GetDisplayName(string artistName)
        {
            return string.IsNullOrEmpty(artistName) ? Artist.UnknownArtist : artistName;
        }

        /// <summary>
        /// The artist name the media store holds for a shown one.
        /// </summary>
        internal static string GetStoredName(Artist artist)
        {
            // Reverses GetDisplayName: Unknown gives the empty string, and any other name comes
            // back unchanged.
            return artist.ArtistName == Artist.UnknownArtist ? string.Empty : artist.ArtistName;
        }
    }

    /// <summary>
    /// Reads and changes the playlists of the media store.
    /// </summary>
    internal class PlaylistManager
    {
        /// <summary>
        /// A playlist holds at most this many tracks.
        /// </summary>
        public const int MaxMemberCount = 1000;

        /// <summary>
        /// Created once, eagerly; the private constructor leaves Instance as the only way to reach
        /// it.
        /// </summary>
        private static readonly PlaylistManager instance = new PlaylistManager();

        private PlaylistManager()
        {
        }

        public static PlaylistManager Instance
        {
            get
            {
                return instance;
            }
        }

        public List<PlaylistModel> GetPlaylistList()
        {
            return Contents.GetPlaylists().Select(playlist => new PlaylistModel
            {
                PlaylistId = playlist.Id,
                PlaylistName = playlist.Name,
                PlaylistTrackCount = Contents.GetMemberCount(playlist.Id),
                PlaylistThumbnailPath = playlist.ThumbnailPath,
            }).ToList();
        }

        public List<Track> GetPlaylistTrackList(int playlistId)
        {
            // Members are treated as audio items: each MediaInfo is cast to AudioInfo before it is
            // turned into a Track.
            return Contents.GetPlaylistMembers(playlistId).Select(member => TrackDataProvider.CreateTrack((AudioInfo)member.MediaInfo)).ToList();
        }

        /// <summary>
        /// Deletes the playlists of the given ids; returns how many were deleted.
        /// </summary>
        public int DeletePlaylists(List<string> playlistIds)
        {
            // Ids arrive as strings and are parsed to int, so an id that is not a number throws
            // FormatException; the result counts only the deletions that Contents reports as
            // successful.
            return playlistIds.Count(id => Contents.DeletePlaylist(int.Parse(id)));
        }

        public bool AddTracks(int playlistId, List<string> trackIds)
        {
            return Contents.AddMediaList(playlistId, trackIds);
        }

        public bool RemoveTracks(int playlistId, List<string> trackIds)
        {
            // Each track id is first looked up as this playlist's member id, one query per track,
            // and the deletion is then given those member ids.
            return Contents.DeletePlaylistMembers(playlistId, trackIds.Select(id => Contents.GetMemberId(playlistId, id)).ToList());
        }
    }
}
