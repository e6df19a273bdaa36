/*
 * Reads one track's fields from the media store once, at construction.
 */
using System;
using MusicPlayer.Media;

namespace MusicPlayer.ViewModels
{
    /// <summary>
    /// The details of one track, read from the media store.
    /// </summary>
    internal class TrackDetailViewModel
    {
        public TrackDetailViewModel(string mediaId)
        {
            // A missing track leaves the title, album and path null, the artist Unknown and the
            // duration 0:00.
            var audioInfo = Contents.GetTrack(mediaId);
            TrackTitle = audioInfo?.Title;
            ArtistName = Models.ArtistDataProvider.GetDisplayName(audioInfo?.Artist);
            AlbumName = audioInfo?.Album;
            // Duration is in milliseconds; 185000 ms shows as 3:05.
            Duration = TimeSpan.FromMilliseconds(audioInfo?.Duration ?? 0).ToString(@"m\:ss");
            FilePath = audioInfo?.Path;
        }

        public string TrackTitle { get; }

        public string ArtistName { get; }

        public string AlbumName { get; }

        public string Duration { get; }

        public string FilePath { get; }
    }
}
