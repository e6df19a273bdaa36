/*
 * Answers artist-centred queries against the media database through the mediaInfo and albumInfo
 * commands set up in Contents.cs. Artist names come from grouping music rows by the artist column.
 * Albums, tracks, art and album counts for one artist instead go through album records whose
 * album-artist equals the name, followed by a member query per album under the storage filter. The
 * media count filters tracks by their own artist column. Each method opens a reader, drains it and
 * disposes it before returning, so no reader stays open between calls.
 */
using System;
using System.Collections.Generic;
using Tizen.Content.MediaContent;

namespace MusicPlayer.Media
{
    public static partial class Contents
    {
        /// <summary>
        /// Returns distinct artist names in case-insensitive ascending order. It filters only on
        /// the music media type, not on the storage filter the other artist queries use. An empty
        /// database yields an empty list.
        /// </summary>
        public static List<string> GetArtistList()
        {
            List<string> artists = new List<string>();

            SelectArguments args = CreateSelectArgument(MEDIA_TYPE_QUERY, MediaInfoColumns.Artist + MEDIA_SORT_ORDER_ASC);
            // SelectGroupBy yields one row per distinct value of the artist column, so each artist
            // appears once however many tracks it has.
            MediaDataReader<string> reader = mediaInfo.SelectGroupBy(MediaInfoColumnKey.Artist, args);
            while (reader.Read())
            {
                string item = reader.Current;
                artists.Add(item);
            }
            Tizen.Log.Debug("MUSIC_PLAYER", $"Total artists retrived from database: {artists.Count}");

            reader.Dispose();

            return artists;
        }

        /// <summary>
        /// Lists the artist's albums by name. An album is kept only when its member query returns
        /// at least one row under the storage filter, so albums with no qualifying member are
        /// dropped.
        /// </summary>
        public static List<Album> GetAlbumListForArtist(string artistName)
        {
            List<Album> albumList = new List<Album>();

            // The name sits inside a double-quoted literal, so EscapeQuote doubles any double
            // quote in it; a name A"B becomes A""B in the filter.
            string filterExpression = MEDIA_STORAGE_TYPE_QUERY + " AND " + AlbumColumns.Artist + "=\"" + EscapeQuote(artistName, "\"") + "\"";

            SelectArguments args = CreateSelectArgument(filterExpression, AlbumColumns.Name + MEDIA_SORT_ORDER_ASC);
            MediaDataReader<Album> reader = albumInfo.Select(args);
            while (reader.Read())
            {
                Album item = reader.Current;

                SelectArguments argsMember = CreateSelectArgument(MEDIA_STORAGE_TYPE_QUERY, MediaInfoColumns.Title + MEDIA_SORT_ORDER_ASC);
                MediaDataReader<MediaInfo> readerMember = albumInfo.SelectMember(item.Id, argsMember);

                // One Read is enough to learn whether the album has any qualifying member; the row
                // itself is not used.
                if (readerMember.Read())
                {
                    albumList.Add(item);
                }
                readerMember.Dispose();
            }
            reader.Dispose();

            Tizen.Log.Debug("MUSIC_PLAYER", $"Total Albums retrived from Artist: {albumList.Count}");

            return albumList;
        }

        /// <summary>
        /// Collects every member track of each of the artist's albums, ordered by album name first
        /// and then by title within each album.
        /// </summary>
        public static List<AudioInfo> GetTrackListForArtist(string artistName)
        {
            List<AudioInfo> trackList = new List<AudioInfo>();

            string filterExpression = MEDIA_STORAGE_TYPE_QUERY + " AND " + AlbumColumns.Artist + "=\"" + EscapeQuote(artistName, "\"") + "\"";

            SelectArguments args = CreateSelectArgument(filterExpression, AlbumColumns.Name + MEDIA_SORT_ORDER_ASC);
            MediaDataReader<Album> reader = albumInfo.Select(args);
            while (reader.Read())
            {
                Album item = reader.Current;

                SelectArguments argsMember = CreateSelectArgument(MEDIA_STORAGE_TYPE_QUERY, MediaInfoColumns.Title + MEDIA_SORT_ORDER_ASC);
                MediaDataReader<MediaInfo> readerMember = albumInfo.SelectMember(item.Id, argsMember);

                while (readerMember.Read())
                {
                    MediaInfo mediaInfo = readerMember.Current;
                    // The cast expects every member row returned by SelectMember to be an
                    // AudioInfo.
                    trackList.Add((AudioInfo)mediaInfo);
                }
                readerMember.Dispose();
            }
            reader.Dispose();

            Tizen.Log.Debug("MUSIC_PLAYER", $"Total track retrived from Artist: {trackList.Count}");

            return trackList;
        }

        /// <summary>
        /// Walks all the artist's albums in name order and overwrites the result with each
        /// non-empty art path. It therefore returns the art of the last album by name that has any,
        /// or an empty string if none does.
        /// </summary>
        public static string GetAlbumArtPathForArtist(string artistName)
        {
            string filterExpression = MEDIA_STORAGE_TYPE_QUERY + " AND " + AlbumColumns.Artist + "=\"" + EscapeQuote(artistName, "\"") + "\"";

            SelectArguments args = CreateSelectArgument(filterExpression, AlbumColumns.Name + MEDIA_SORT_ORDER_ASC);
            MediaDataReader<Album> reader = albumInfo.Select(args);

            string artistAlbumArt = "";
            while (reader.Read())
            {
                Album album = reader.Current;
                // When the album record has no art path, GetAlbumArtPath falls back to a member
                // thumbnail, which costs one extra member query for each such album.
                string artPath = String.IsNullOrEmpty(album.AlbumArtPath) ? GetAlbumArtPath(album.Id) : album.AlbumArtPath;
                if(!String.IsNullOrEmpty(artPath))
                {
                    artistAlbumArt = artPath;
                }
            }
            reader.Dispose();

            return artistAlbumArt;
        }

        /// <summary>
        /// Counts albums by the same rule as GetAlbumListForArtist, so the number matches that
        /// list's Count without building the list.
        /// </summary>
        public static int GetAlbumCountForArtist(string artistName)
        {
            string filterExpression = MEDIA_STORAGE_TYPE_QUERY + " AND " + AlbumColumns.Artist + "=\"" + EscapeQuote(artistName, "\"") + "\"";
            int countAlbum = 0;

            SelectArguments args = CreateSelectArgument(filterExpression, AlbumColumns.Name + MEDIA_SORT_ORDER_ASC);
            MediaDataReader<Album> reader = albumInfo.Select(args);

            while (reader.Read())
            {
                Album album = reader.Current;

                SelectArguments argsMember = CreateSelectArgument(MEDIA_STORAGE_TYPE_QUERY, MediaInfoColumns.Title + MEDIA_SORT_ORDER_ASC);
                MediaDataReader<MediaInfo> readerMember = albumInfo.SelectMember(album.Id, argsMember);

                if (readerMember.Read())
                {
                    countAlbum++;
                }

                readerMember.Dispose();
            }
            reader.Dispose();

            return countAlbum;
        }

        /// <summary>
        /// Counts tracks whose own artist column matches, not the album artist, so the result can
        /// differ from the tracks reached through GetTrackListForArtist.
        /// </summary>
        public static int GetMediaCountForArtist(string artistName)
        {
            int countMedia = 0;

            string filterExpression = MEDIA_STORAGE_TYPE_QUERY + " AND " + MediaInfoColumns.Artist + "=\"" + EscapeQuote(artistName, "\"") + "\"";
            CountArguments arg = CreateCountArgument(filterExpression);

            // Every failure is logged and swallowed, so a caller gets 0 both when the artist has
            // no tracks and when the count itself failed.
            try
            {
                countMedia = mediaInfo.CountMedia(arg);
            }
            catch (ObjectDisposedException ex)
            {
                Tizen.Log.Error("MUSIC_PLAYER", $"ObjectDisposedException: {ex.Message}");
            }
            catch (InvalidOperationException ex)
            {
                Tizen.Log.Error("MUSIC_PLAYER", $"InvalidOperationException: {ex.Message}");
            }
            catch (MediaDatabaseException ex)
            {
                Tizen.Log.Error("MUSIC_PLAYER", $"MediaDatabaseException: {ex.Message}");
            }
            catch (Exception ex)
            {
                Tizen.Log.Error("MUSIC_PLAYER", $"Unknown Exception: {ex.Message}");
            }

            return countMedia;
        }

        /// <summary>
        /// Finds distinct artists whose name contains the search text anywhere, ignoring case,
        /// sorted ascending.
        /// </summary>
        public static List<string> FindMatchingArtists(string searchText)
        {
            List<string> artistList = new List<string>();

            // The text goes into a single-quoted LIKE pattern, so single quotes are doubled here:
            // O'Neil becomes '%O''Neil%'.
            string filterExpression = MEDIA_STORAGE_TYPE_QUERY + " AND "
                                    + MediaInfoColumns.Artist + " LIKE '%" + EscapeQuote(searchText, "'") + "%' COLLATE NOCASE";

            SelectArguments args = CreateSelectArgument(filterExpression, MediaInfoColumns.Artist + MEDIA_SORT_ORDER_ASC);
            MediaDataReader<string> reader = mediaInfo.SelectGroupBy(MediaInfoColumnKey.Artist, args);
            while (reader.Read())
            {
                string item = reader.Current;
                artistList.Add(item);
            }
            Tizen.Log.Debug("MUSIC_PLAYER", $"Total artists retrived from database that match text: {searchText} are : {artistList.Count}");

            reader.Dispose();

            return artistList;
        }
    }
}
