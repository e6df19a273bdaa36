/*
 * Holds the shared state of the static Contents facade: one Database connection and the three
 * command objects every partial uses. It also builds filter and sort arguments and republishes
 * media database notifications as music-specific events. The static constructor runs before any
 * Contents member is first used, so the connection is open and the handlers attached before the
 * first query. Dispose closes that connection. Album listing and album search share one rule: an
 * album is kept only if its member query under the storage filter returns a row.
 */
using System;
using System.Collections.Generic;
using Tizen.Content.MediaContent;

namespace MusicPlayer.Media
{
    public static partial class Contents
    {
        /// <summary>
        /// Set once in the static constructor; mediaInfo, albumInfo and playlistInfo are all built
        /// on this one connection's MediaDatabase.
        /// </summary>
        private static Database database;
        private static MediaInfoCommand mediaInfo;
        private static AlbumCommand albumInfo;
        private static PlaylistCommand playlistInfo;

        public static List<Album> GetAlbumList()
        {
            List<Album> albumList = new List<Album>();

            SelectArguments args = CreateSelectArgument(MEDIA_STORAGE_TYPE_QUERY, AlbumColumns.Name + MEDIA_SORT_ORDER_ASC);
            MediaDataReader<Album> reader = albumInfo.Select(args);
            while(reader.Read())
            {
                Album item = reader.Current;

                SelectArguments argsMember = CreateSelectArgument(MEDIA_STORAGE_TYPE_QUERY, MediaInfoColumns.Title + MEDIA_SORT_ORDER_ASC);
                MediaDataReader<MediaInfo> readerMember = albumInfo.SelectMember(item.Id, argsMember);

                if(readerMember.Read())
                {
                    albumList.Add(item);
                }
                readerMember.Dispose();
            }
            Tizen.Log.Debug("MUSIC_PLAYER", $"Total album retrived from database: {albumList.Count}");

            reader.Dispose();

            return albumList;
        }

        /// <summary>
        /// CountMember gets no filter here, unlike GetAlbumMemberList, so the two can disagree for
        /// the same album.
        /// </summary>
        public static int GetAlbumMemberCount(int albumId)
        {
            return albumInfo.CountMember(albumId);
        }

        public static List<AudioInfo> GetAlbumMemberList(int albumId)
        {
            List<AudioInfo> memberList = new List<AudioInfo>();

            // Members are filtered only by media type, not by the storage filter used for album
            // listing.
            SelectArguments args = CreateSelectArgument(MEDIA_TYPE_QUERY, MediaInfoColumns.Title + MEDIA_SORT_ORDER_ASC);

            MediaDataReader<MediaInfo> reader = albumInfo.SelectMember(albumId, args);
            while(reader.Read())
            {
                memberList.Add((AudioInfo)reader.Current);
            }
            Tizen.Log.Debug("MUSIC_PLAYER", $"Total track retrived from currentAlbum: {memberList.Count}");

            reader.Dispose();

            return memberList;
        }

        /// <summary>
        /// Returns the thumbnail of the last member in title order that has one, or an empty string
        /// when none does. GetAlbumArtPathForArtist uses it as the fallback for albums without
        /// their own art path.
        /// </summary>
        public static string GetAlbumArtPath(int albumId)
        {
            string result = "";

            SelectArguments args = CreateSelectArgument(MEDIA_STORAGE_TYPE_QUERY, MediaInfoColumns.Title + MEDIA_SORT_ORDER_ASC);

            MediaDataReader<MediaInfo> reader = albumInfo.SelectMember(albumId, args);
            while(reader.Read())
            {
                // This local shadows the static mediaInfo field inside the loop.
                MediaInfo mediaInfo = reader.Current;
                if(!string.IsNullOrEmpty(mediaInfo.ThumbnailPath))
                {
                    result = mediaInfo.ThumbnailPath;
                }
            }
            reader.Dispose();

            return result;
        }

        /// <summary>
        /// Searches album names with the same member-existence rule as GetAlbumList, so an album
        /// whose name matches but has no qualifying member is not returned.
        /// </summary>
        public static List<Album> FindMatchingAlbums(string searchText)
        {
            List<Album> albumList = new List<Album>();

            string filterExpression = MEDIA_STORAGE_TYPE_QUERY + " AND "
                                    + AlbumColumns.Name + " LIKE '%" + EscapeQuote(searchText, "'") + "%' COLLATE NOCASE";

            SelectArguments args = CreateSelectArgument(filterExpression, AlbumColumns.Name + MEDIA_SORT_ORDER_ASC);
            MediaDataReader<Album> reader = albumInfo.Select(args);
            while(reader.Read())
            {
                Album item = reader.Current;

                SelectArguments argsMember = CreateSelectArgument(MEDIA_STORAGE_TYPE_QUERY, MediaInfoColumns.Title + MEDIA_SORT_ORDER_ASC);
                MediaDataReader<MediaInfo> readerMember = albumInfo.SelectMember(item.Id, argsMember);

                if(readerMember.Read())
                {
                    albumList.Add(item);
                }
                readerMember.Dispose();
            }
            Tizen.Log.Debug("MUSIC_PLAYER", $"Total album retrived from database that match text: {searchText} are : {albumList.Count}");

            reader.Dispose();

            return albumList;
        }

        /// <summary>
        /// Built at type initialisation as the media type column set equal to the integer value of
        /// MediaType.Music.
        /// </summary>
        private static readonly string MEDIA_TYPE_QUERY = String.Format("{0}={1}", MediaInfoColumns.MediaType, (int)MediaType.Music);
        private const string MEDIA_STORAGE_TYPE_QUERY = " (( MEDIA_STORAGE_TYPE IS NOT 101 ) AND (MEDIA_TYPE = 3)) ";
        /// <summary>
        /// The leading and trailing spaces let it be appended straight to a column name, so Title
        /// plus this reads Title COLLATE NOCASE ASC with the needed gap.
        /// </summary>
        private const string MEDIA_SORT_ORDER_ASC = " COLLATE NOCASE ASC ";
        /// <summary>
        /// Raised with a null sender, since the class is static, and only for media items whose
        /// type is music.
        /// </summary>
        public static event EventHandler<MusicItemUpdateEventArgs> MusicItemUpdate;
        /// <summary>
        /// Raised with a null sender for every folder update, with no type filter.
        /// </summary>
        public static event EventHandler<MusicDBUpdateEventArgs> MusicDBUpdate;
        /// <summary>
        /// Static field initialisers such as MEDIA_TYPE_QUERY run before this body. The handlers
        /// attach to static MediaDatabase events, so they receive updates for the whole process.
        /// </summary>
        static Contents()
        {
            database = new Database();
            mediaInfo = new MediaInfoCommand(database.MediaDatabase);
            albumInfo = new AlbumCommand(database.MediaDatabase);
            playlistInfo = new PlaylistCommand(database.MediaDatabase);

            MediaDatabase.MediaInfoUpdated += OnMediaDatabaseItemUpdate;
            MediaDatabase.FolderUpdated += OnMediaDatabaseFolderUpdate;
        }

        private static void OnMediaDatabaseItemUpdate(object sender, MediaInfoUpdatedEventArgs e)
        {
            if (e.MediaType == MediaType.Music)
            {
                var args = new MusicItemUpdateEventArgs(e.ProcessId, e.OperationType, e.MediaType, e.Id, e.Path, e.MimeType);
                MusicItemUpdate?.Invoke(null, args);
            }
        }

        private static void OnMediaDatabaseFolderUpdate(object sender, FolderUpdatedEventArgs e)
        {
            var args = new MusicDBUpdateEventArgs(e.OperationType, e.Id, e.Path);
            MusicDBUpdate?.Invoke(null, args);
        }
        /// <summary>
        /// Filter and sort strings go through unchanged, so callers escape any embedded values with
        /// EscapeQuote first.
        /// </summary>
        private static SelectArguments CreateSelectArgument(string filterExpression, string sortOrder)
        {
            SelectArguments args = new SelectArguments();

            args.FilterExpression = filterExpression;
            args.SortOrder = sortOrder;

            return args;
        }

        private static CountArguments CreateCountArgument(string filterExpression)
        {
            CountArguments args = new CountArguments();

            args.FilterExpression = filterExpression;

            return args;
        }

        /// <summary>
        /// Doubles each occurrence of the given quote so the value stays inside a literal quoted
        /// with that character: with a double quote, a"b becomes a""b. A null value gives null,
        /// which string concatenation then treats as empty.
        /// </summary>
        private static string EscapeQuote(string value, string quote)
        {
            return value?.Replace(quote, quote + quote);
        }

        /// <summary>
        /// Closes the shared connection. The static constructor does not run again, so nothing here
        /// reopens it for later queries.
        /// </summary>
        public static void Dispose()
        {
            database.Dispose();
        }
    }
}
