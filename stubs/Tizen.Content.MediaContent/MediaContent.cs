// Stand-in for the platform's media database: a small working replacement on SQLite, in the file
// that TIZEN_MEDIA_DB names. Filters and sort orders are the SQL the caller gives; the stand-in's own
// values go in as parameters.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace Tizen.Content.MediaContent
{
    public enum MediaType
    {
        Image,
        Video,
        Sound,
        Music,
        Other
    }

    public enum OperationType
    {
        Delete,
        Update
    }

    /// <summary>
    /// Only Artist is defined here; the platform's MediaInfoColumnKey has keys for many more media
    /// columns.
    /// </summary>
    public enum MediaInfoColumnKey
    {
        Artist
    }

    /// <summary>Column names of media items, for filters and sort orders.</summary>
    public static class MediaInfoColumns
    {
        public const string Title = "MEDIA_TITLE";
        public const string Artist = "MEDIA_ARTIST";
        public const string MediaType = "MEDIA_TYPE";
    }

    public static class AlbumColumns
    {
        public const string Name = "ALBUM_NAME";
        public const string Artist = "ALBUM_ARTIST";
    }

    public static class PlaylistColumns
    {
        public const string Name = "PLAYLIST_NAME";
    }

    public class SelectArguments
    {
        public string FilterExpression { get; set; }
        public string SortOrder { get; set; }
    }

    public class CountArguments
    {
        public string FilterExpression { get; set; }
    }

    public class MediaDatabaseException : Exception
    {
        internal MediaDatabaseException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }

    public class MediaInfoUpdatedEventArgs : EventArgs
    {
        internal MediaInfoUpdatedEventArgs(OperationType operationType, MediaInfo media)
        {
            ProcessId = Environment.ProcessId;
            OperationType = operationType;
            MediaType = media.MediaType;
            Id = media.Id;
            Path = media.Path;
            MimeType = media.MimeType;
        }

        public int ProcessId { get; }
        public OperationType OperationType { get; }
        public MediaType MediaType { get; }
        public string Id { get; }
        public string Path { get; }
        public string MimeType { get; }
    }

    public class FolderUpdatedEventArgs : EventArgs
    {
        public OperationType OperationType { get; }
        public string Id { get; }
        public string Path { get; }
    }

    public class MediaInfo
    {
        internal MediaInfo(SqliteDataReader row)
        {
            Id = row.GetString(row.GetOrdinal("MEDIA_ID"));
            Path = Text(row, "MEDIA_PATH");
            Title = Text(row, "MEDIA_TITLE");
            MimeType = Text(row, "MEDIA_MIME_TYPE");
            MediaType = (MediaType)row.GetInt32(row.GetOrdinal("MEDIA_TYPE"));
            ThumbnailPath = Text(row, "MEDIA_THUMBNAIL_PATH");
            IsFavorite = row.GetBoolean(row.GetOrdinal("MEDIA_FAVOURITE"));
        }

        internal static string Text(SqliteDataReader row, string column)
        {
            var ordinal = row.GetOrdinal(column);
            return row.IsDBNull(ordinal) ? null : row.GetString(ordinal);
        }

        /// <summary>A sound or music item is an AudioInfo.</summary>
        internal static MediaInfo From(SqliteDataReader row)
        {
            var type = (MediaType)row.GetInt32(row.GetOrdinal("MEDIA_TYPE"));
            return type == MediaType.Music || type == MediaType.Sound ? new AudioInfo(row) : new MediaInfo(row);
        }

        public string Id { get; }
        public string Path { get; }
        public string Title { get; }
        public string MimeType { get; }
        public MediaType MediaType { get; }
        public string ThumbnailPath { get; }
        public bool IsFavorite { get; }
    }

    public class AudioInfo : MediaInfo
    {
        internal AudioInfo(SqliteDataReader row) : base(row)
        {
            Artist = Text(row, "MEDIA_ARTIST");
            Album = Text(row, "MEDIA_ALBUM");
            Duration = row.GetInt32(row.GetOrdinal("MEDIA_DURATION"));
        }

        public string Artist { get; }
        public string Album { get; }

        /// <summary>Milliseconds.</summary>
        public int Duration { get; }
    }

    public class Album
    {
        internal Album(SqliteDataReader row)
        {
            Id = row.GetInt32(row.GetOrdinal("ALBUM_ID"));
            Name = MediaInfo.Text(row, "ALBUM_NAME");
            Artist = MediaInfo.Text(row, "ALBUM_ARTIST");
            AlbumArtPath = MediaInfo.Text(row, "ALBUM_ART_PATH");
        }

        public int Id { get; }
        public string Name { get; }
        public string Artist { get; }
        public string AlbumArtPath { get; }
    }

    public class Playlist
    {
        internal Playlist(SqliteDataReader row)
        {
            Id = row.GetInt32(row.GetOrdinal("PLAYLIST_ID"));
            Name = MediaInfo.Text(row, "PLAYLIST_NAME");
            ThumbnailPath = MediaInfo.Text(row, "PLAYLIST_THUMBNAIL_PATH");
        }

        public int Id { get; }
        public string Name { get; }
        public string ThumbnailPath { get; }
    }

    public class PlaylistMember
    {
        internal PlaylistMember(SqliteDataReader row)
        {
            MediaInfo = MediaInfo.From(row);
        }

        public MediaInfo MediaInfo { get; }
    }

    public class PlaylistUpdateValues
    {
        public string Name { get; set; }
        public string ThumbnailPath { get; set; }
    }

    /// <summary>Reads the rows of a query, one a Read.</summary>
    public class MediaDataReader<TRecord> : IDisposable
    {
        private readonly IEnumerator<TRecord> records;

        internal MediaDataReader(IEnumerable<TRecord> records)
        {
            this.records = records.GetEnumerator();
        }

        public TRecord Current => records.Current;

        public bool Read()
        {
            return records.MoveNext();
        }

        public void Dispose()
        {
            records.Dispose();
        }
    }

    /// <summary>
    /// A connection to the media library file; a new file gets its tables: media items (Music is
    /// type 3), albums (made from the items' album names), playlists and their members.
    /// </summary>
    public class MediaDatabase : IDisposable
    {
        private const string Schema = @"
CREATE TABLE IF NOT EXISTS album (ALBUM_ID INTEGER PRIMARY KEY, ALBUM_NAME TEXT NOT NULL, ALBUM_ARTIST TEXT NOT NULL DEFAULT '', ALBUM_ART_PATH TEXT);
CREATE TABLE IF NOT EXISTS media (MEDIA_ID TEXT PRIMARY KEY DEFAULT (lower(hex(randomblob(16)))), MEDIA_PATH TEXT NOT NULL, MEDIA_TITLE TEXT,
    MEDIA_ARTIST TEXT NOT NULL DEFAULT '', MEDIA_ALBUM TEXT, MEDIA_ALBUM_ID INTEGER REFERENCES album, MEDIA_MIME_TYPE TEXT, MEDIA_TYPE INTEGER NOT NULL DEFAULT 3,
    MEDIA_STORAGE_TYPE INTEGER NOT NULL DEFAULT 0, MEDIA_THUMBNAIL_PATH TEXT, MEDIA_FAVOURITE INTEGER NOT NULL DEFAULT 0, MEDIA_DURATION INTEGER NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS playlist (PLAYLIST_ID INTEGER PRIMARY KEY, PLAYLIST_NAME TEXT NOT NULL, PLAYLIST_THUMBNAIL_PATH TEXT);
CREATE TABLE IF NOT EXISTS playlist_map (PLAYLIST_MEMBER_ID INTEGER PRIMARY KEY, PLAYLIST_ID INTEGER NOT NULL, MEDIA_ID TEXT NOT NULL, PLAYLIST_MEMBER_ORDER INTEGER NOT NULL);
CREATE TRIGGER IF NOT EXISTS media_album AFTER INSERT ON media WHEN NEW.MEDIA_ALBUM_ID IS NULL AND NEW.MEDIA_ALBUM IS NOT NULL
BEGIN
    INSERT INTO album (ALBUM_NAME, ALBUM_ARTIST, ALBUM_ART_PATH) SELECT NEW.MEDIA_ALBUM, NEW.MEDIA_ARTIST, NEW.MEDIA_THUMBNAIL_PATH
        WHERE NOT EXISTS (SELECT 1 FROM album WHERE ALBUM_NAME = NEW.MEDIA_ALBUM AND ALBUM_ARTIST = NEW.MEDIA_ARTIST);
    UPDATE media SET MEDIA_ALBUM_ID = (SELECT ALBUM_ID FROM album WHERE ALBUM_NAME = NEW.MEDIA_ALBUM AND ALBUM_ARTIST = NEW.MEDIA_ARTIST) WHERE MEDIA_ID = NEW.MEDIA_ID;
END;
CREATE TRIGGER IF NOT EXISTS media_members AFTER DELETE ON media BEGIN DELETE FROM playlist_map WHERE MEDIA_ID = OLD.MEDIA_ID; END;
CREATE TRIGGER IF NOT EXISTS playlist_members AFTER DELETE ON playlist BEGIN DELETE FROM playlist_map WHERE PLAYLIST_ID = OLD.PLAYLIST_ID; END;";

        private SqliteConnection connection;

        /// <summary>
        /// Raised only by UpdateFavorite and Delete in this stub, always with the current process
        /// id; the platform also reports changes made by other processes.
        /// </summary>
        public static event EventHandler<MediaInfoUpdatedEventArgs> MediaInfoUpdated;
        /// <summary>
        /// Never raised in this stub; the platform raises it when a folder in the media database
        /// changes.
        /// </summary>
        public static event EventHandler<FolderUpdatedEventArgs> FolderUpdated;

        public void Connect()
        {
            // Unlike the platform's Connect, which reaches the device's media service, this reads
            // a file path from TIZEN_MEDIA_DB and throws MediaDatabaseException when that variable
            // is unset or empty.
            var path = Environment.GetEnvironmentVariable("TIZEN_MEDIA_DB");
            if (string.IsNullOrEmpty(path))
            {
                throw new MediaDatabaseException("TIZEN_MEDIA_DB names no media database file");
            }
            connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path }.ToString());
            connection.Open();
            Execute(Schema);
        }

        public void Disconnect()
        {
            connection?.Close();
        }

        public void Dispose()
        {
            connection?.Dispose();
            connection = null;
        }

        internal static void OnMediaInfoUpdated(OperationType operationType, MediaInfo media)
        {
            MediaInfoUpdated?.Invoke(null, new MediaInfoUpdatedEventArgs(operationType, media));
        }

        private SqliteCommand Command(string sql, object[] parameters)
        {
            if (connection == null || connection.State != System.Data.ConnectionState.Open)
            {
                throw new InvalidOperationException("The media database is not connected");
            }
            var command = connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < parameters.Length; i++)
            {
                command.Parameters.AddWithValue("$" + i, parameters[i] ?? DBNull.Value);
            }
            return command;
        }

        /// <summary>Runs sql with $0, $1, ... bound to parameters; returns the changed row count.</summary>
        internal int Execute(string sql, params object[] parameters)
        {
            using var command = Command(sql, parameters);
            return Run(command.ExecuteNonQuery);
        }

        internal List<T> Query<T>(string sql, Func<SqliteDataReader, T> read, params object[] parameters)
        {
            using var command = Command(sql, parameters);
            return Run(() =>
            {
                using var reader = command.ExecuteReader();
                var rows = new List<T>();
                while (reader.Read())
                {
                    rows.Add(read(reader));
                }
                return rows;
            });
        }

        private static T Run<T>(Func<T> query)
        {
            try
            {
                return query();
            }
            catch (SqliteException e)
            {
                throw new MediaDatabaseException(e.Message, e);
            }
        }

        /// <summary>" WHERE filter ORDER BY sort", each part only when given.</summary>
        internal static string Clauses(string filter, string sortOrder)
        {
            return (string.IsNullOrWhiteSpace(filter) ? "" : " WHERE " + filter) + (string.IsNullOrWhiteSpace(sortOrder) ? "" : " ORDER BY " + sortOrder);
        }
    }

    public abstract class MediaCommand
    {
        protected MediaCommand(MediaDatabase database)
        {
            Database = database;
        }

        internal MediaDatabase Database { get; }
    }

    public class MediaInfoCommand : MediaCommand
    {
        public MediaInfoCommand(MediaDatabase database) : base(database)
        {
        }

        public MediaDataReader<MediaInfo> SelectMedia(SelectArguments arguments)
        {
            return new MediaDataReader<MediaInfo>(Database.Query("SELECT * FROM media" + MediaDatabase.Clauses(arguments?.FilterExpression, arguments?.SortOrder), MediaInfo.From));
        }

        /// <summary>The item of that id, or null.</summary>
        public MediaInfo SelectMedia(string mediaId)
        {
            return Database.Query("SELECT * FROM media WHERE MEDIA_ID = $0", MediaInfo.From, mediaId).FirstOrDefault();
        }

        public int CountMedia(CountArguments arguments)
        {
            return Database.Query("SELECT COUNT(*) FROM media" + MediaDatabase.Clauses(arguments?.FilterExpression, null), row => row.GetInt32(0)).Single();
        }

        /// <summary>The distinct values of the column among the items the filter selects.</summary>
        public MediaDataReader<string> SelectGroupBy(MediaInfoColumnKey columnKey, SelectArguments arguments)
        {
            // columnKey is ignored, and the grouping is always by artist; the platform groups by
            // the column that the key names.
            var column = MediaInfoColumns.Artist;
            var clauses = MediaDatabase.Clauses(arguments?.FilterExpression, null) + " GROUP BY " + column + MediaDatabase.Clauses(null, arguments?.SortOrder);
            return new MediaDataReader<string>(Database.Query($"SELECT {column} FROM media" + clauses, row => row.IsDBNull(0) ? null : row.GetString(0)));
        }

        public bool UpdateFavorite(string mediaId, bool isFavorite)
        {
            var changed = Database.Execute("UPDATE media SET MEDIA_FAVOURITE = $1 WHERE MEDIA_ID = $0", mediaId, isFavorite) > 0;
            if (changed)
            {
                MediaDatabase.OnMediaInfoUpdated(OperationType.Update, SelectMedia(mediaId));
            }
            return changed;
        }

        public bool Delete(string mediaId)
        {
            var media = SelectMedia(mediaId);
            if (media == null)
            {
                return false;
            }
            Database.Execute("DELETE FROM media WHERE MEDIA_ID = $0", mediaId);
            MediaDatabase.OnMediaInfoUpdated(OperationType.Delete, media);
            return true;
        }
    }

    /// <summary>Albums, selected joined with their items, so filters may name item columns.</summary>
    public class AlbumCommand : MediaCommand
    {
        public AlbumCommand(MediaDatabase database) : base(database)
        {
        }

        public MediaDataReader<Album> Select(SelectArguments arguments)
        {
            return new MediaDataReader<Album>(Database.Query("SELECT DISTINCT album.* FROM album JOIN media ON media.MEDIA_ALBUM_ID = album.ALBUM_ID"
                + MediaDatabase.Clauses(arguments?.FilterExpression, arguments?.SortOrder), row => new Album(row)));
        }

        public MediaDataReader<MediaInfo> SelectMember(int albumId, SelectArguments arguments)
        {
            var filter = "MEDIA_ALBUM_ID = $0" + (string.IsNullOrWhiteSpace(arguments?.FilterExpression) ? "" : " AND (" + arguments.FilterExpression + ")");
            return new MediaDataReader<MediaInfo>(Database.Query("SELECT * FROM media" + MediaDatabase.Clauses(filter, arguments?.SortOrder), MediaInfo.From, albumId));
        }

        public int CountMember(int albumId)
        {
            return Database.Query("SELECT COUNT(*) FROM media WHERE MEDIA_ALBUM_ID = $0", row => row.GetInt32(0), albumId).Single();
        }
    }

    /// <summary>Playlists and their members, kept in the order they were added.</summary>
    public class PlaylistCommand : MediaCommand
    {
        private const string Members = "SELECT media.* FROM playlist_map JOIN media ON media.MEDIA_ID = playlist_map.MEDIA_ID WHERE PLAYLIST_ID = $0";

        public PlaylistCommand(MediaDatabase database) : base(database)
        {
        }

        public MediaDataReader<Playlist> Select(SelectArguments arguments = null)
        {
            return new MediaDataReader<Playlist>(Database.Query("SELECT * FROM playlist" + MediaDatabase.Clauses(arguments?.FilterExpression, arguments?.SortOrder), row => new Playlist(row)));
        }

        /// <summary>The playlist of that id, or null.</summary>
        public Playlist Select(int playlistId)
        {
            return Database.Query("SELECT * FROM playlist WHERE PLAYLIST_ID = $0", row => new Playlist(row), playlistId).FirstOrDefault();
        }

        public Playlist Insert(string name, string thumbnailPath = null)
        {
            var id = Database.Query("INSERT INTO playlist (PLAYLIST_NAME, PLAYLIST_THUMBNAIL_PATH) VALUES ($0, $1) RETURNING PLAYLIST_ID", row => row.GetInt32(0), name, thumbnailPath).Single();
            return Select(id);
        }

        public bool Update(int playlistId, PlaylistUpdateValues values)
        {
            return Database.Execute("UPDATE playlist SET PLAYLIST_NAME = COALESCE($1, PLAYLIST_NAME), PLAYLIST_THUMBNAIL_PATH = COALESCE($2, PLAYLIST_THUMBNAIL_PATH) WHERE PLAYLIST_ID = $0",
                playlistId, values.Name, values.ThumbnailPath) > 0;
        }

        public bool Delete(int playlistId)
        {
            return Database.Execute("DELETE FROM playlist WHERE PLAYLIST_ID = $0", playlistId) > 0;
        }

        /// <summary>Adds an existing item at the end of an existing playlist.</summary>
        public bool AddMember(int playlistId, string mediaId)
        {
            return Database.Execute("INSERT INTO playlist_map (PLAYLIST_ID, MEDIA_ID, PLAYLIST_MEMBER_ORDER) "
                + "SELECT $0, $1, COALESCE((SELECT MAX(PLAYLIST_MEMBER_ORDER) FROM playlist_map WHERE PLAYLIST_ID = $0), 0) + 1 "
                + "WHERE EXISTS (SELECT 1 FROM playlist WHERE PLAYLIST_ID = $0) AND EXISTS (SELECT 1 FROM media WHERE MEDIA_ID = $1)", playlistId, mediaId) > 0;
        }

        /// <summary>Adds the items in order; false when one of them could not be added.</summary>
        public bool AddMembers(int playlistId, IEnumerable<string> mediaIds)
        {
            return mediaIds.ToList().Aggregate(true, (added, mediaId) => AddMember(playlistId, mediaId) && added);
        }

        public MediaDataReader<PlaylistMember> SelectMember(int playlistId)
        {
            return new MediaDataReader<PlaylistMember>(Database.Query(Members + " ORDER BY PLAYLIST_MEMBER_ORDER, PLAYLIST_MEMBER_ID", row => new PlaylistMember(row), playlistId));
        }

        public int CountMember(int playlistId)
        {
            return Database.Query("SELECT COUNT(*) FROM playlist_map WHERE PLAYLIST_ID = $0", row => row.GetInt32(0), playlistId).Single();
        }

        /// <summary>The member id of the item in the playlist, or -1 when it is not a member.</summary>
        public int GetMemberId(int playlistId, string mediaId)
        {
            return Database.Query("SELECT PLAYLIST_MEMBER_ID FROM playlist_map WHERE PLAYLIST_ID = $0 AND MEDIA_ID = $1 ORDER BY PLAYLIST_MEMBER_ORDER",
                row => row.GetInt32(0), playlistId, mediaId).DefaultIfEmpty(-1).First();
        }

        public bool RemoveMember(int playlistId, int memberId)
        {
            return Database.Execute("DELETE FROM playlist_map WHERE PLAYLIST_ID = $0 AND PLAYLIST_MEMBER_ID = $1", playlistId, memberId) > 0;
        }

        public bool RemoveMembers(int playlistId, IEnumerable<int> memberIds)
        {
            return memberIds.ToList().Aggregate(true, (removed, memberId) => RemoveMember(playlistId, memberId) && removed);
        }
    }
}
