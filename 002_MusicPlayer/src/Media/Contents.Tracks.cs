/*
 * Handles track-level work over the mediaInfo command: listing and searching music rows, reading
 * and setting the favourite flag, deleting tracks, and handing tracks to the share panel
 * application. Each track-id input is a media id string resolved first with SelectMedia, and ids
 * that resolve to nothing are skipped without being reported. Deletion removes the file on storage
 * before the database row. Sharing builds an AppControl launch request whose shape depends on how
 * many tracks resolved.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.Content.MediaContent;

namespace MusicPlayer.Media
{
    public static partial class Contents
    {
        /// <summary>
        /// Lists all music rows sorted by title ignoring case, filtered by media type only; each
        /// row is cast to AudioInfo.
        /// </summary>
        public static List<AudioInfo> GetTrackList()
        {
            List<AudioInfo> trackList = new List<AudioInfo>();
            SelectArguments args = CreateSelectArgument(MEDIA_TYPE_QUERY, MediaInfoColumns.Title + MEDIA_SORT_ORDER_ASC);
            MediaDataReader<MediaInfo> reader = mediaInfo.SelectMedia(args);
            while (reader.Read())
            {
                MediaInfo item = reader.Current;
                trackList.Add((AudioInfo)item);
            }
            Tizen.Log.Debug("MUSIC_PLAYER", $"Total track retrived from database: {trackList.Count}");

            reader.Dispose();

            return trackList;
        }

        /// <summary>
        /// An unknown media id reads as not favourite rather than failing.
        /// </summary>
        public static bool IsTrackFavourite(string mediaId)
        {
            MediaInfo info = mediaInfo.SelectMedia(mediaId);
            if (info == null)
                return false;
            else
                return info.IsFavorite;
        }

        public static void SetFavourite(string mediaId, bool favourite)
        {
            mediaInfo.UpdateFavorite(mediaId, favourite);
        }

        /// <summary>
        /// Returns how many tracks had both their file and their database row removed; unresolved
        /// ids and failed deletions are not counted.
        /// </summary>
        public static int DeleteTracks(List<string> trackList)
        {
            int deletedTrack = 0;
            foreach (var item in trackList)
            {
                MediaInfo info = mediaInfo.SelectMedia(item);
                if (info == null)
                    continue;

                string deletedFilePath = info.Path;

                //WARNING: delete also file !
                try
                {
                    var fileInfo = new System.IO.FileInfo(deletedFilePath);
                    Tizen.Log.Debug("MUSIC_PLAYER", $"FileName: { fileInfo.FullName }");
                    // The file goes first. If this throws, the catch skips the database delete and
                    // the counter, so the row stays. FileInfo.Delete does not throw when the file
                    // is already absent, so a missing file still lets the row be removed.
                    fileInfo.Delete();         //WARING: Delete physical file.

                    mediaInfo.Delete(item);
                    deletedTrack++;
                }
                catch (Exception ex)
                {
                    Tizen.Log.Debug("MUSIC_PLAYER", $"The deletion failed: {ex.Message}");
                }
            }
            Tizen.Log.Debug("MUSIC_PLAYER", $"Total tracks deleted from database: {deletedTrack}");
            return deletedTrack;
        }

        /// <summary>
        /// Returns the number of tracks sent to the share panel; when none resolve it returns 0
        /// before any launch request is made.
        /// </summary>
        public static int ShareTracks(List<string> trackList)
        {
            int sharedTracks = 0;
            string operation;
            List<string> shareList = new List<string>();

            // The operation follows the requested count, while the payload shape below follows how
            // many ids resolved. Two requested ids with one resolved therefore give MultiShare
            // carrying a single Uri.
            if (trackList.Count > 1)
                operation = AppControlOperations.MultiShare;
            else
                operation = AppControlOperations.Share;

            // AppControlData.Path serves as the extra-data key under which several file paths are
            // sent.
            string uri = AppControlData.Path;

            Tizen.Applications.AppControl appControl = new Tizen.Applications.AppControl();
            appControl.ApplicationId = "org.tizen.share-panel";
            Tizen.Log.Debug("MUSIC_PLAYER", $"ApplicationId: {appControl.ApplicationId}");
            appControl.Operation = operation;

            foreach (var item in trackList)
            {
                MediaInfo info = mediaInfo.SelectMedia(item);
                if (info == null)
                    continue;

                string sharedFile = info.Path;
                try
                {
                    var fileInfo = new System.IO.FileInfo(sharedFile);
                    Tizen.Log.Debug("MUSIC_PLAYER", $"FileName: {fileInfo.FullName}");
                    shareList.Add(fileInfo.FullName);
                    sharedTracks++;
                }
                catch (Exception ex)
                {
                    Tizen.Log.Debug("MUSIC_PLAYER", $"The sharing list creation failed: {ex.Message}");
                }
            }

            if (sharedTracks == 0)
                return sharedTracks;

            // More than one path travels as a list in extra data, and exactly one goes in Uri.
            // shareList[0] exists because sharedTracks equals shareList.Count at this point.
            if (sharedTracks > 1)
                appControl.ExtraData.Add(uri, shareList);
            else
                appControl.Uri = shareList[0];

            Tizen.Applications.AppControl.SendLaunchRequest(appControl);
            Tizen.Log.Debug("MUSIC_PLAYER", $"Total tracks send to share {sharedTracks}");
            return sharedTracks;
        }

        /// <summary>
        /// Matches titles containing the search text anywhere, ignoring case, with single quotes
        /// doubled for the single-quoted LIKE literal.
        /// </summary>
        public static List<AudioInfo> FindMatchingTracks(string searchText)
        {
            List<AudioInfo> trackList = new List<AudioInfo>();

            string filterExpression = MEDIA_STORAGE_TYPE_QUERY + " AND "
                                    + MediaInfoColumns.Title + " LIKE '%" + EscapeQuote(searchText, "'") + "%' COLLATE NOCASE";

            SelectArguments args = CreateSelectArgument(filterExpression, MediaInfoColumns.Title + MEDIA_SORT_ORDER_ASC);
            MediaDataReader<MediaInfo> reader = mediaInfo.SelectMedia(args);
            while (reader.Read())
            {
                MediaInfo item = reader.Current;
                trackList.Add((AudioInfo)item);
            }
            Tizen.Log.Debug("MUSIC_PLAYER", $"Total track retrived from database that match text: {searchText} are : {trackList.Count}");

            reader.Dispose();

            return trackList;
        }

        /// <summary>
        /// A null result passes through the cast as null, so an unknown id gives null rather than
        /// an exception.
        /// </summary>
        public static AudioInfo GetTrack(string mediaId)
        {
            return (AudioInfo)mediaInfo.SelectMedia(mediaId);
        }
    }
}
