/*
 * Builds a media library on disk for the music player tests. A new instance makes a temporary
 * folder, points TIZEN_MEDIA_DB at a database file in it and connects once through MediaDatabase.
 * AddTrack and AddPlaylist then insert rows with SQLite commands. Run starts the player in its own
 * process on that database, and Trees turns its output into one string per tree command.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using Tizen.Content.MediaContent;

namespace Tests
{
    /// <summary>
    /// A media library in a temporary folder: WAV files and the database that lists them.
    /// </summary>
    internal class MusicLibrary
    {
        public MusicLibrary()
        {
            Folder = Host.TemporaryFolder();
            Database = Path.Combine(Folder, "music.db");
            Host.SetVariable("TIZEN_MEDIA_DB", Database);
            using var database = new MediaDatabase();
            database.Connect();
        }

        public string Folder { get; }
        public string Database { get; }

        /// <summary>Adds a track whose file plays for the given time; returns its path.</summary>
        public string AddTrack(string title, string artist, string album, int milliseconds = 400, bool withFile = true, string thumbnail = null, int storageType = 0)
        {
            // Apostrophes become underscores only in the file name, so "It's On" is written as
            // It_s On.wav while its title keeps the quote.
            var path = Path.Combine(Folder, title.Replace('\'', '_') + ".wav");
            if (withFile)
            {
                WriteWav(path, milliseconds);
            }
            // The title doubles as the media id, which AddPlaylist relies on. A null thumbnail is
            // stored as a database null.
            Execute("INSERT INTO media (MEDIA_ID, MEDIA_PATH, MEDIA_TITLE, MEDIA_ARTIST, MEDIA_ALBUM, MEDIA_DURATION, MEDIA_THUMBNAIL_PATH, MEDIA_STORAGE_TYPE) VALUES ($0, $1, $2, $3, $4, $5, $6, $7)",
                title, path, title, artist, album, milliseconds, thumbnail, storageType);
            return path;
        }

        /// <summary>Adds a playlist of the given tracks (their titles are their ids here).</summary>
        public void AddPlaylist(string name, params string[] titles)
        {
            Execute("INSERT INTO playlist (PLAYLIST_NAME) VALUES ($0)", name);
            for (int i = 0; i < titles.Length; i++)
            {
                // Finds the playlist id by its name inside the insert, and numbers the members
                // from 1 in the order given.
                Execute("INSERT INTO playlist_map (PLAYLIST_ID, MEDIA_ID, PLAYLIST_MEMBER_ORDER) SELECT PLAYLIST_ID, $1, $2 FROM playlist WHERE PLAYLIST_NAME = $0", name, titles[i], i + 1);
            }
        }

        private void Execute(string sql, params object[] values)
        {
            // Opens a new connection for each statement, so each insert is in the file before the
            // method returns.
            using var connection = new SqliteConnection("Data Source=" + Database);
            connection.Open();
            using var command = connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < values.Length; i++)
            {
                // Parameters are named $0, $1 and so on, after their position in values.
                command.Parameters.AddWithValue("$" + i, values[i] ?? System.DBNull.Value);
            }
            command.ExecuteNonQuery();
        }

        private static void WriteWav(string path, int milliseconds)
        {
            const int rate = 8000;
            // Mono 16-bit samples at 8000 a second take 16000 bytes a second, so 400 ms gives 8000
            // * 2 * 400 / 1000 = 6400 bytes of silence.
            int bytes = rate * 2 * milliseconds / 1000;
            using var writer = new BinaryWriter(File.Create(path));
            writer.Write("RIFF"u8);
            // The RIFF size counts everything after this field: the remaining 36 header bytes plus
            // the data.
            writer.Write(36 + bytes);
            writer.Write("WAVEfmt "u8);
            writer.Write(16);
            // Format 1 (PCM) and one channel, then sample rate, byte rate (rate times 2), block
            // align 2 and 16 bits per sample.
            writer.Write((short)1);
            writer.Write((short)1);
            writer.Write(rate);
            writer.Write(rate * 2);
            writer.Write((short)2);
            writer.Write((short)16);
            writer.Write("data"u8);
            writer.Write(bytes);
            writer.Write(new byte[bytes]);
        }

        /// <summary>Starts the music player on this library with the console commands.</summary>
        public string Run(params string[] commands)
        {
            return Host.RunProcess("MusicPlayer.dll", new Dictionary<string, string> { ["TIZEN_MEDIA_DB"] = Database }, string.Join("\n", commands) + "\n");
        }

        /// <summary>The texts each tree printed, in order, joined by "|".</summary>
        public static List<string> Trees(string output)
        {
            // Splits at each line that is exactly the tree prompt and drops the text before the
            // first one. It cuts each part at the next prompt and keeps only the quoted texts, so
            // a tree with no quoted text gives an empty string.
            return Regex.Split(output, "^> tree\n", RegexOptions.Multiline).Skip(1)
                .Select(tree => string.Join("|", Regex.Matches(tree.Split("\n> ")[0], "\"([^\"]*)\"").Select(match => match.Groups[1].Value))).ToList();
        }
    }
}
