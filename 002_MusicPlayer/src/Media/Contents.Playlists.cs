/*
 * Thin wrappers over the playlistInfo command that Contents.cs creates in its static constructor
 * on the single database connection. Reading methods drain a reader into a list and dispose it.
 * The other methods pass their arguments straight to the command and return its result unchanged.
 * Tracks are added by media id string, while the removal methods take integer ids.
 */
using System.Collections.Generic;
using Tizen.Content.MediaContent;

namespace MusicPlayer.Media
{
    public static partial class Contents
    {
        /// <summary>
        /// Returns every playlist with no filter or sort arguments, so the order is whatever the
        /// command's default Select yields.
        /// </summary>
        public static List<Playlist> GetPlaylists()
        {
            List<Playlist> list = new List<Playlist>();

            MediaDataReader<Playlist> reader = playlistInfo.Select();
            while (reader.Read())
            {
                Playlist item = reader.Current;

                list.Add(item);
            }
            reader.Dispose();

            Tizen.Log.Debug("MUSIC_PLAYER", $"PlayLists Count : {list.Count}");

            return list;
        }

        /// <summary>
        /// Reads all rows matching the exact name and keeps the last one read, so with duplicate
        /// names the last in name order wins; null means no match. Double quotes in the name are
        /// doubled so they stay inside the quoted literal.
        /// </summary>
        public static Playlist GetPlaylistByName(string name)
        {
            string filterExpression = PlaylistColumns.Name + "=\"" + EscapeQuote(name, "\"") + "\"";
            SelectArguments args = CreateSelectArgument(filterExpression, PlaylistColumns.Name + MEDIA_SORT_ORDER_ASC);
            MediaDataReader<Playlist> reader = playlistInfo.Select(args);
            Playlist playlist = null;
            while (reader.Read())
            {
                playlist = reader.Current;
            }

            reader.Dispose();

            return playlist;
        }

        public static Playlist GetPlaylistById(int playlistId)
        {
            return playlistInfo.Select(playlistId);
        }

        public static Playlist CreatePlaylist(string name)
        {
            return playlistInfo.Insert(name);
        }
        public static Playlist CreatePlaylist(string name, string thumbnailPath)
        {
            return playlistInfo.Insert(name, thumbnailPath);
        }

        /// <summary>
        /// Adds several media ids in one command call and returns that call's result.
        /// </summary>
        public static bool AddMediaList(int id, IEnumerable<string> trackList)
        {
            return playlistInfo.AddMembers(id, trackList);
        }

        public static bool AddMedia(int id, string mediaId)
        {
            return playlistInfo.AddMember(id, mediaId);
        }

        public static List<PlaylistMember> GetPlaylistMembers(int playlistId)
        {
            List<PlaylistMember> list = new List<PlaylistMember>();

            MediaDataReader<PlaylistMember> reader = playlistInfo.SelectMember(playlistId);
            while(reader.Read())
            {
                PlaylistMember item = reader.Current;

                list.Add(item);
            }
            reader.Dispose();

            return list;
        }

        /// <summary>
        /// Gets the count from the command directly instead of materialising the members as
        /// GetPlaylistMembers does.
        /// </summary>
        public static int GetMemberCount(int playlistId)
        {
            return playlistInfo.CountMember(playlistId);
        }

        /// <summary>
        /// Returns the integer id under which the playlist holds the given media id string. It
        /// bridges the string ids used when adding and the integer ids the removal methods take.
        /// </summary>
        public static int GetMemberId(int playlistId, string mediaId)
        {
            return playlistInfo.GetMemberId(playlistId, mediaId);
        }

        public static bool DeletePlaylist(int playlistId)
        {
            return playlistInfo.Delete(playlistId);
        }

        public static bool UpdatePlaylistValues(int playlistId, PlaylistUpdateValues values)
        {
            return playlistInfo.Update(playlistId, values);
        }

        public static bool DeletePlaylistMember(int playlistId, int mediaId)
        {
            return playlistInfo.RemoveMember(playlistId, mediaId);
        }

        public static bool DeletePlaylistMembers(int playlistId, List<int> memberIdList)
        {
            return playlistInfo.RemoveMembers(playlistId, memberIdList);
        }
    }
}
