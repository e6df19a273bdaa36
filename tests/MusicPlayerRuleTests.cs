/*
 * Tests rules of the music player in this process: content queries, player states, the playlist
 * view model and the choice of colour from track art. All tests share one library built in the
 * static constructor. The tests rely on its three tracks: one with an apostrophe in its title, one
 * stored with type 101, and one with a bitmap as its thumbnail.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MusicPlayer.Common;
using MusicPlayer.Core;
using MusicPlayer.Media;
using MusicPlayer.Models;
using MusicPlayer.ViewModels;
using MusicPlayer.Views;
using Tizen.Multimedia;
using Tizen.NUI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules the music player's jobs rest on, in this process: Contents keeps one connection,
    /// to the library it is first used with.
    /// </summary>
    public class MusicPlayerRuleTests
    {
        private static readonly MusicLibrary Library = new MusicLibrary();

        /// <summary>Runs before the first test, so that Contents is first used with this library.</summary>
        static MusicPlayerRuleTests()
        {
            Library.AddTrack("It's On", "Ann", "First");
            // Storage type 101 must keep this track out of search results but not out of the full
            // track list.
            Library.AddTrack("Hidden", "Ann", "First", storageType: 101);
            var art = Path.Combine(Library.Folder, "red.bmp");
            WriteBmp(art);
            Library.AddTrack("Red", "Bob", "Colours", thumbnail: art);
            Contents.GetTrackList();
        }

        /// <summary>A 2 x 2 bitmap: three red pixels and one blue.</summary>
        private static void WriteBmp(string path)
        {
            using var writer = new BinaryWriter(File.Create(path));
            writer.Write("BM"u8);
            // File size: a 14-byte file header plus a 40-byte info header make 54, plus 16 bytes
            // of pixels. The reserved field and the pixel offset of 54 follow.
            writer.Write(54 + 16);
            writer.Write(0);
            writer.Write(54);
            // Info header size 40, width 2, height 2, one plane and 24 bits per pixel. The 24 zero
            // bytes fill its remaining fields.
            writer.Write(40);
            writer.Write(2);
            writer.Write(2);
            writer.Write((short)1);
            writer.Write((short)24);
            writer.Write(new byte[24]);
            // Two rows of two 3-byte pixels, each row padded from 6 to 8 bytes.
            writer.Write(new byte[] { 0, 0, 255, 255, 0, 0, 0, 0, 0, 0, 255, 0, 0, 255, 0, 0 });
        }

        [Fact]
        public void SearchMatchesTextWithQuotesIgnoringCaseAndLeavesOutStorage101()
        {
            // Upper case and an apostrophe in the search text still find the track.
            Assert.Equal("It's On", Contents.FindMatchingTracks("IT'S").Single().Title);
            Assert.Empty(Contents.FindMatchingTracks("Hidden"));
            Assert.Contains(Contents.GetTrackList(), track => track.Title == "Hidden");
        }

        [Fact]
        public void PlaylistsAreFoundByNamesWithDoubleQuotes()
        {
            var playlist = Contents.CreatePlaylist("Say \"hi\"");

            Assert.Equal(playlist.Id, Contents.GetPlaylistByName("Say \"hi\"").Id);
            // The same name without its double quotes must not match, so the quotes are part of
            // the stored name.
            Assert.Null(Contents.GetPlaylistByName("Say hi"));
        }

        [Fact]
        public void PlayerCallsInTheWrongStateAreSkipped()
        {
            var player = new MusicPlayer.Core.MusicPlayer();
            // Pause, Resume and Stop on an idle player must do nothing and must not throw.
            player.Pause();
            player.Resume();
            player.Stop();
            Assert.Equal((PlayerState.Idle, 0), (player.State, player.GetPosition()));

            player.SetSource(Path.Combine(Library.Folder, "Red.wav"));
            player.PreparePlayer().Wait();
            // Neither a new source nor Resume may move a prepared player out of Ready.
            player.SetSource(Path.Combine(Library.Folder, "Hidden.wav"));
            player.Resume();
            Assert.Equal(PlayerState.Ready, player.State);
            player.Play();
            player.Resume();
            Assert.Equal(PlayerState.Playing, player.State);
            player.Pause();
            // A second Pause on a paused player is skipped.
            player.Pause();
            Assert.Equal(PlayerState.Paused, player.State);
            player.Resume();
            // Stop after Resume takes the player back to Ready, not to Idle.
            player.Stop();
            Assert.Equal(PlayerState.Ready, player.State);
        }

        [Fact]
        public void PlaylistNamesMustBeNewAndAPlaylistHoldsAtMostAThousandTracks()
        {
            var existing = Contents.CreatePlaylist("Playlist 1");
            var viewModel = new PlaylistSelectorViewModel(new List<string> { "It's On", "Red" });

            // Playlist 1 already exists, so the next number is suggested.
            Assert.Equal("Playlist 2", viewModel.NewPlayListName);
            Assert.False(viewModel.CreatePlaylist("Playlist 1"));
            // Two tracks on top of 999 would pass 1000, while 998 + 2 = 1000 is allowed and adds
            // both tracks.
            Assert.Equal(PlaylistMemberAddStatus.MemberCountExceeded, viewModel.AddTracksToPlaylist(new PlaylistModel { PlaylistId = existing.Id, PlaylistTrackCount = 999 }));
            Assert.Equal(PlaylistMemberAddStatus.Added, viewModel.AddTracksToPlaylist(new PlaylistModel { PlaylistId = existing.Id, PlaylistTrackCount = 998 }));
            Assert.Equal(2, Contents.GetMemberCount(existing.Id));
        }

        [Fact]
        public void ThePlayerTakesTheDominantColourOfTheTrackArt()
        {
            SynchronizationContext.SetSynchronizationContext(null);
            var tracks = new ListViewModel<Track>(TrackDataProvider.GetTrackList());

            PlaybackHelper.Instance.PlayCurrent(tracks, tracks.Single(track => track.TrackTitle == "Red"));

            var playerView = Window.Instance.GetDefaultLayer().Children.OfType<PlayerView>().Single();
            // Waits at most 100 × 20 ms = 2 seconds for the background to change from white.
            for (int i = 0; i < 100 && playerView.BackgroundColor == Color.White; i++)
            {
                Thread.Sleep(20);
            }
            // Expects full red with no green or blue.
            Assert.Equal((1f, 0f, 0f), (playerView.BackgroundColor.R, playerView.BackgroundColor.G, playerView.BackgroundColor.B));
        }
    }
}
