/*
 * Runs the music player in a process of its own for each test through MusicLibrary.Run. It feeds
 * console commands such as click, select, type, key, wait and tree, then checks what the program
 * printed. Most checks compare the quoted texts of one printed tree joined by bars, so the order
 * of views on screen matters. Others look for toast lines, share requests or notes about commands
 * that found nothing to click. Each test builds a new library, so no test sees another's changes.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The music player's jobs, each run from its start in a process of its own.
    /// </summary>
    public class MusicPlayerTests
    {
        /// <summary>
        /// The top bar's button texts, which follow the page title at the start of each tree.
        /// </summary>
        private const string TopBar = "Search|Tracks|Albums|Artists|Playlists|";

        /// <summary>Alpha and Beta by Ann in First, Gamma by Bob in Second; playlist Mix holds Alpha.</summary>
        private static MusicLibrary MakeLibrary()
        {
            var library = new MusicLibrary();
            library.AddTrack("Alpha", "Ann", "First");
            library.AddTrack("Beta", "Ann", "First");
            library.AddTrack("Gamma", "Bob", "Second");
            library.AddPlaylist("Mix", "Alpha");
            return library;
        }

        [Fact]
        public void LibraryListsTracksAlbumsArtistsAndPlaylists()
        {
            var trees = MusicLibrary.Trees(MakeLibrary().Run("tree", "click Albums", "tree", "click Artists", "tree", "click Playlists", "tree"));

            // Each track shows its title then its artist, in the order the tracks were added.
            Assert.EndsWith("|Alpha|Ann|Beta|Ann|Gamma|Bob", trees[0]);
            Assert.EndsWith("|First|Ann|Second|Bob", trees[1]);
            // Each artist shows a track count: Ann has two tracks and Bob one.
            Assert.EndsWith("|Ann|2|Bob|1", trees[2]);
            Assert.Equal("Playlists|" + TopBar + "Delete|Mix|1", trees[3]);
            // An empty library shows only the page title, the top bar and the three action
            // buttons.
            Assert.Equal("Tracks|" + TopBar + "Share|Delete|Add to playlist", MusicLibrary.Trees(new MusicLibrary().Run("tree")).Single());
        }

        [Fact]
        public void PlayerPlaysPausesAndLeavesTheMiniPlayerOnBack()
        {
            var trees = MusicLibrary.Trees(MakeLibrary().Run("select Beta", "tree", "click Pause", "key XF86Back", "tree", "click Play", "click OpenPlayer", "tree"));

            Assert.EndsWith("|Beta|Ann|Pause|Details", trees[0]);
            // After back, the mini player follows the list. While paused it offers Play, and
            // Details is gone.
            Assert.EndsWith("|Gamma|Bob|Beta|Ann|Play", trees[1]);
            Assert.DoesNotContain("Details", trees[1]);
            // Play and then OpenPlayer show the mini player and the full player, both playing.
            Assert.EndsWith("|Beta|Ann|Pause|Beta|Ann|Pause|Details", trees[2]);
        }

        [Fact]
        public void FinishedTracksMoveOnWrappingWithPlayAllAndStoppingAtTheEndOfTheList()
        {
            // Each track lasts 400 ms. After 600 ms, Play all has moved from Alpha to Beta, and
            // each later 400 ms wait moves one track on, wrapping from Gamma back to Alpha.
            // Starting from Beta without Play all, the player stops on Gamma, the last track.
            var trees = MusicLibrary.Trees(MakeLibrary().Run("click Play all", "wait 600", "tree", "wait 400", "tree", "wait 400", "tree",
                "key XF86Back", "select Beta", "wait 600", "tree", "wait 400", "tree"));

            Assert.EndsWith("|Beta|Ann|Pause|Details", trees[0]);
            Assert.EndsWith("|Gamma|Bob|Pause|Details", trees[1]);
            Assert.EndsWith("|Alpha|Ann|Pause|Details", trees[2]);
            Assert.EndsWith("|Gamma|Bob|Pause|Details", trees[3]);
            Assert.EndsWith("|Gamma|Bob|Play|Details", trees[4]);
        }

        [Fact]
        public void ShufflePlaysEveryTrackOnceBeforeRepeating()
        {
            var trees = MusicLibrary.Trees(MakeLibrary().Run("click Shuffle", "wait 200", "tree", "wait 400", "tree", "wait 400", "tree"));

            // The fourth text from the end is the title in the player, ahead of the artist, the
            // button and Details.
            var titles = trees.Select(tree => tree.Split('|')[^4]).ToList();
            // Only checks that each track came once; the shuffled order itself is not checked.
            Assert.Equal(new[] { "Alpha", "Beta", "Gamma" }, titles.OrderBy(title => title));
        }

        [Fact]
        public void ATrackWhoseFileIsMissingShowsAnErrorMessage()
        {
            var library = MakeLibrary();
            // Adds the row to the database without writing its WAV file.
            library.AddTrack("Lost", "Ann", "First", withFile: false);

            Assert.Contains("toast: File doesn't exists or invalid file", library.Run("select Lost", "wait 100"));
        }

        [Fact]
        public void DetailsOfTheCurrentTrackOpenAndCloseWithBack()
        {
            var library = new MusicLibrary();
            var path = library.AddTrack("Alpha", "Ann", "First", 61000);

            var trees = MusicLibrary.Trees(library.Run("select Alpha", "click Details", "tree", "key XF86Back", "tree"));

            // A length of 61000 ms shows as 1:01.
            Assert.EndsWith("|Track details|Title: Alpha|Artist: Ann|Album: First|Duration: 1:01|Path: " + path, trees[0]);
            Assert.EndsWith("|Alpha|Ann|Pause|Details", trees[1]);
        }

        [Fact]
        public void SearchShowsGroupsPlaysTracksAndShowsAlbums()
        {
            var output = MakeLibrary().Run("click Search", "click Albums", "type a", "tree", "type zzz", "tree", "click crossButton", "tree",
                "type Second", "select Second", "wait 200", "tree", "click Search", "type Alph", "select Alpha", "wait 200", "tree",
                "key XF86Back", "click Search", "key XF86Back", "tree");
            var trees = MusicLibrary.Trees(output);

            // Albums cannot be clicked on the search screen, and the program prints that it found
            // nothing.
            Assert.Contains("> click Albums\nnothing to click: Albums\n", output);
            // No album name holds an "a", so no album group shows. Only Ann matches among artists,
            // and all three titles match.
            Assert.EndsWith("|a|Search|Artists (1)|Ann|2|Tracks (3)|Alpha|Ann|Beta|Ann|Gamma|Bob", trees[0]);
            Assert.EndsWith("|zzz|Search|No results found", trees[1]);
            // After the cross button clears the text, the no-results message stays.
            Assert.EndsWith("|Search|No results found", trees[2]);
            Assert.DoesNotContain("|zzz|", trees[2]);
            // Choosing the album Second opens a page with that title that lists Gamma.
            Assert.StartsWith("Second|", trees[3]);
            Assert.EndsWith("|Gamma|Bob", trees[3]);
            Assert.DoesNotContain("No results found", trees[3]);
            Assert.EndsWith("|Alpha|Ann|Pause|Details", trees[4]);
            // Back from the search screen must not leave the no-results message shown.
            Assert.DoesNotContain("Search|No results found", trees[5]);
        }

        [Fact]
        public void ShareHandsTheChosenFilesToTheSharePanel()
        {
            var library = MakeLibrary();
            var output = library.Run("click Share", "tree", "click Albums", "select Alpha", "tree", "click Done", "click Albums", "click Share", "select First", "tree", "click Done",
                "click Tracks", "click Share", "click Tizen.NUI.Components.CheckBox", "tree", "click Cancel", "tree");
            var trees = MusicLibrary.Trees(output);
            string Path(string title) => System.IO.Path.Combine(library.Folder, title + ".wav");

            // Share mode starts with 0 chosen, Done and Cancel, and a Select All choice.
            Assert.Contains("|0|Done|Cancel|Select All|", trees[0]);
            Assert.Contains("> click Albums\nnothing to click: Albums\n", output);
            // Done is disabled while nothing is chosen.
            Assert.Contains("Button \"Done\" TextButton [disabled]", output);
            Assert.Contains("|1|Done|Cancel|", trees[1]);
            // One file is shared with its path as the uri. Choosing album First shares both of its
            // files as multi_share, with the paths as extra data.
            Assert.Contains($"operation=operation/share, uri={Path("Alpha")}, extra data: \n", output);
            Assert.Contains("|1|Done|Cancel|", trees[2]);
            Assert.Contains($"operation=operation/multi_share, uri=, extra data: data/path=[{Path("Alpha")}, {Path("Beta")}]", output);
            // The check box chooses all three tracks.
            Assert.Contains("|3|Done|Cancel|", trees[3]);
            // Cancel leaves share mode and hides Select All.
            Assert.DoesNotContain("Select All", trees[4]);
        }

        [Fact]
        public void DeleteRemovesTracksWithTheirFilesAndPlaylists()
        {
            var library = MakeLibrary();
            var trees = MusicLibrary.Trees(library.Run("click Artists", "click Delete", "select Bob", "click Done", "tree", "click Playlists", "click Delete", "select Mix", "click Done", "tree"));

            // Deleting artist Bob removes Gamma and its file.
            Assert.EndsWith("|Ann|2", trees[0]);
            Assert.False(File.Exists(Path.Combine(library.Folder, "Gamma.wav")));
            // After Mix is deleted, the playlists page shows only its Delete button.
            Assert.EndsWith("|Delete", trees[1]);
            // A new run still shows the deletions, so they were saved.
            Assert.EndsWith("|Alpha|Ann|Beta|Ann", MusicLibrary.Trees(library.Run("tree")).Single());
        }

        [Fact]
        public void AddToPlaylistAddsToAChosenOrANewPlaylist()
        {
            var output = MakeLibrary().Run("click Add to playlist", "select Beta", "click Done", "select Mix", "wait 200",
                "click Add to playlist", "select Gamma", "click Done", "click Create new playlist", "tree",
                "type", "click Create", "type   ", "click Create", "type " + new string('x', 70), "tree", "type Mix", "click Create", "click Cancel", "tree",
                "click Create new playlist", "type New", "click Create", "wait 200", "click Playlists", "tree");
            var trees = MusicLibrary.Trees(output);

            // The create dialog suggests Playlist 1 and shows the hint and the 64-character limit.
            Assert.EndsWith("|Create playlist|Add playlist name.|Playlist 1|Can't enter more than 64 characters.|Cancel|Create", trees[0]);
            // With empty text, Create cannot be clicked. Whitespace alone gives a toast, and 70
            // characters are cut to 64 with another toast.
            Assert.Contains("> click Create\nnothing to click: Create\n", output);
            Assert.Contains("toast: Can't create playlist with empty or whitespace only characters", output);
            Assert.Contains("toast: Maximum number of characters reached", output);
            Assert.Contains("|" + new string('x', 64) + "|", trees[1]);
            Assert.Contains("toast: Playlist name already in use.", output);
            // Cancel after a name that is already used goes back to the playlist chooser.
            Assert.EndsWith("|Add to playlist|Create new playlist|Mix|Cancel", trees[2]);
            // Mix gained Beta, so it now holds two tracks, and the new playlist New holds Gamma.
            Assert.EndsWith("|Mix|2|New|1", trees[3]);
        }

        [Fact]
        public void TracksAreAddedToAndRemovedFromTheChosenPlaylist()
        {
            var trees = MusicLibrary.Trees(MakeLibrary().Run("click Playlists", "select Mix", "tree", "click Add tracks", "select Gamma", "click Done", "tree",
                "click Remove tracks", "select Alpha", "click Done", "tree"));

            // A playlist page offers Add tracks and Remove tracks above its members.
            Assert.EndsWith("|Add tracks|Remove tracks|Alpha|Ann", trees[0]);
            Assert.EndsWith("|Remove tracks|Alpha|Ann|Gamma|Bob", trees[1]);
            // Removing Alpha leaves only Gamma, which was added just before.
            Assert.EndsWith("|Remove tracks|Gamma|Bob", trees[2]);
        }
    }
}
