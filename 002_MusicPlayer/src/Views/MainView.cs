/*
 * Builds a vertical screen of three button bars above one list, and derives everything it shows
 * from two fields: the chosen category and shownDetails. Every change goes through Refresh, which
 * reloads the items from the media store, rebinds the list template to the matching property
 * names, and shows or hides the action buttons for that kind of list. Choosing an album, artist or
 * playlist sets shownDetails; the back button, a category button or the back key clear it.
 * Selectors and the search screen are created here and call Refresh when they are removed from the
 * window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MusicPlayer.Common;
using MusicPlayer.Core;
using MusicPlayer.Media;
using MusicPlayer.Models;
using MusicPlayer.ViewModels;
using MusicPlayer.Views.Utils;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.NUI.Components;

namespace MusicPlayer.Views
{
    /// <summary>
    /// The start screen: the library by category in a list, or the tracks of a chosen album,
    /// artist or playlist, with the operations the shown list offers. It refreshes when an overlay
    /// leaves the window or the library changes, and hosts the mini player.
    /// </summary>
    internal class MainView : View
    {
        private enum Category
        {
            Tracks,
            Albums,
            Artists,
            Playlists
        }

        private readonly TextLabel titleLabel;
        private readonly Button backButton;
        private readonly Button playAllButton;
        private readonly Button shuffleButton;
        private readonly Button shareButton;
        private readonly Button addToPlaylistButton;
        private readonly Button addTracksButton;
        private readonly Button removeTracksButton;
        private readonly CollectionView collectionView;
        /// <summary>
        /// The category shown while shownDetails is null; it starts at Tracks, the enum's default.
        /// </summary>
        private Category category;
        /// <summary>
        /// The album, artist or playlist whose tracks are shown; null while a category is shown.
        /// </summary>
        private object shownDetails;
        /// <summary>
        /// The ListViewModel the list is bound to; its element type tells Refresh and OpenSelector
        /// which kind of list is shown.
        /// </summary>
        private IList shownItems;

        public MainView()
        {
            StyleName = "AppBackground";
            WidthResizePolicy = ResizePolicyType.FillToParent;
            HeightResizePolicy = ResizePolicyType.FillToParent;
            Layout = new LinearLayout { LinearOrientation = LinearLayout.Orientation.Vertical };

            View topView = AddBar();
            // Back returns to the current category, not to an earlier screen.
            backButton = AddButton(topView, new Button("BackButton"), () => ShowDetails(null));
            titleLabel = new TextLabel { StyleName = "TitleText", PixelSize = 36.SpToPx() };
            topView.Add(titleLabel);
            AddButton(topView, new Button { Text = "Search" }, OpenSearch);

            View categoryView = AddBar();
            // One button per category, in enum order; item is the loop variable, so each lambda
            // captures its own value.
            foreach (Category item in Enum.GetValues(typeof(Category)))
            {
                AddButton(categoryView, new Button { Text = item.ToString() }, () =>
                {
                    category = item;
                    ShowDetails(null);
                });
            }

            View actionView = AddBar();
            // Play all starts at the first shown track; the button is shown only for a non-empty
            // track list, so ShownTracks[0] exists.
            playAllButton = AddButton(actionView, new Button { Text = "Play all" }, () => PlaybackHelper.Instance.PlayAll(ShownTracks, ShownTracks[0]));
            shuffleButton = AddButton(actionView, new Button { Text = "Shuffle" }, () => PlaybackHelper.Instance.PlayAllWithShuffle(ShownTracks));
            shareButton = AddButton(actionView, new Button { Text = "Share" }, () => OpenSelector(OperationViewType.Share));
            AddButton(actionView, new Button { Text = "Delete" }, () => OpenSelector(OperationViewType.Delete));
            addToPlaylistButton = AddButton(actionView, new Button { Text = "Add to playlist" }, () => OpenSelector(OperationViewType.AddToPlaylist));
            // Add tracks offers the whole track library, while the other selectors offer the shown
            // list.
            addTracksButton = AddButton(actionView, new Button { Text = "Add tracks" }, () => OpenSelector(OperationViewType.AddToCurrentPlaylist, TrackDataProvider.GetTrackList()));
            removeTracksButton = AddButton(actionView, new Button { Text = "Remove tracks" }, () => OpenSelector(OperationViewType.RemoveFromCurrentPlaylist));

            collectionView = new CollectionView
            {
                StyleName = "ListBackground",
                WidthSpecification = LayoutParamPolicies.MatchParent,
                ItemsLayouter = new LinearLayouter(),
                ScrollingDirection = ScrollableBase.Direction.Vertical,
                SelectionMode = ItemSelectionMode.Single
            };
            collectionView.SelectionChanged += OnSelectionChanged;
            Add(collectionView);

            BackKeyPressed += (o, e) => ShowDetails(null);
            // The mini player is attached to this view whenever PlaybackHelper raises
            // AddMiniPlayer.
            PlaybackHelper.Instance.AddMiniPlayer += (o, e) => PlaybackHelper.Instance.ShowMiniPlayer(this);
            // A change in the media store reloads the shown list.
            Contents.MusicItemUpdate += (o, e) => Refresh();
            // Runs after all the buttons exist, because Refresh shows and hides them.
            Refresh();
        }

        /// <summary>
        /// Valid only while a track list is shown; on any other list the cast throws
        /// InvalidCastException.
        /// </summary>
        private ListViewModel<Track> ShownTracks => (ListViewModel<Track>)shownItems;

        private View AddBar()
        {
            var bar = new View
            {
                WidthSpecification = LayoutParamPolicies.MatchParent,
                Layout = new LinearLayout { LinearOrientation = LinearLayout.Orientation.Horizontal }
            };
            Add(bar);
            return bar;
        }

        private static Button AddButton(View parent, Button button, Action onClicked)
        {
            // The Clicked event arguments are dropped, so the handlers can be plain actions.
            button.Clicked += (o, e) => onClicked();
            parent.Add(button);
            return button;
        }

        private void ShowDetails(object details)
        {
            shownDetails = details;
            Refresh();
        }

        private void Refresh()
        {
            // Matching on the runtime type picks the source: an album or a playlist is reloaded by
            // id and an artist by its stored name, so new store contents appear.
            switch (shownDetails)
            {
                case MusicAlbum album:
                    ShowTracks(album.AlbumName, AlbumDataProvider.GetAlbumTrackList(album.Id));
                    break;
                case Artist artist:
                    // An artist shown as Unknown is queried with the empty name.
                    ShowTracks(artist.ArtistName, ArtistDataProvider.GetArtistTrackList(ArtistDataProvider.GetStoredName(artist)));
                    break;
                case PlaylistModel playlist:
                    ShowTracks(playlist.PlaylistName, PlaylistManager.Instance.GetPlaylistTrackList(playlist.PlaylistId));
                    break;
                default:
                    ShowCategory();
                    break;
            }

            // The buttons follow the list: play and shuffle need a non-empty track list, share and
            // add-to-playlist are hidden only on the playlist list, and adding or removing tracks
            // needs an open playlist.
            bool tracksShown = shownItems is ListViewModel<Track>;
            bool playlistShown = shownDetails is PlaylistModel;
            bool playlistsListed = shownItems is ListViewModel<PlaylistModel>;
            SetShown(backButton, shownDetails != null);
            SetShown(playAllButton, tracksShown && shownItems.Count > 0);
            SetShown(shuffleButton, tracksShown && shownItems.Count > 0);
            SetShown(shareButton, !playlistsListed);
            SetShown(addToPlaylistButton, !playlistsListed);
            SetShown(addTracksButton, playlistShown);
            SetShown(removeTracksButton, playlistShown);
        }

        private void ShowCategory()
        {
            switch (category)
            {
                case Category.Tracks:
                    ShowTracks(category.ToString(), TrackDataProvider.GetTrackList());
                    break;
                case Category.Albums:
                    ShowList(category.ToString(), AlbumDataProvider.GetAlbumList(), "AlbumName", "ArtistName", "AlbumArtPath");
                    break;
                case Category.Artists:
                    ShowList(category.ToString(), ArtistDataProvider.GetArtistList(), "ArtistName", "TotalCount", "AlbumArtPath");
                    break;
                default:
                    // Playlists is the default case, so any other value also lands here.
                    ShowList(category.ToString(), PlaylistManager.Instance.GetPlaylistList(), "PlaylistName", "PlaylistTrackCount", "PlaylistThumbnailPath");
                    break;
            }
        }

        private void ShowTracks(string title, List<Track> tracks)
        {
            ShowList(title, tracks, "TrackTitle", "ArtistName", "ThumbnailPath");
        }

        private void ShowList<T>(string title, List<T> items, string titlePath, string subtitlePath, string iconPath)
        {
            titleLabel.Text = title;
            // A new collection each time, filled from the freshly loaded items.
            shownItems = new ListViewModel<T>(items);
            // The template binds by property name, so the three paths must name properties of T;
            // for tracks, for example, the icon binds ThumbnailPath.
            collectionView.ItemTemplate = new DataTemplate(() =>
            {
                var layout = new ListItemLayout(true);
                layout.Icon.SetBinding(ImageView.ResourceUrlProperty, iconPath);
                layout.TitleLabel.SetBinding(TextLabel.TextProperty, titlePath);
                layout.SubtitleLabel.SetBinding(TextLabel.TextProperty, subtitlePath);
                return layout;
            });
            collectionView.ItemsSource = shownItems;
        }

        private static void SetShown(View view, bool shown)
        {
            if (shown)
            {
                view.Show();
            }
            else
            {
                view.Hide();
            }
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            object item = collectionView.SelectedItem;
            if (item == null)
            {
                return;
            }
            // Cleared, so that the same item can be chosen again.
            collectionView.SelectedItem = null;
            // A track plays with the shown tracks as its playing list; albums, artists and
            // playlists open their track lists instead.
            if (item is Track track)
            {
                PlaybackHelper.Instance.PlayCurrent(ShownTracks, track);
            }
            else
            {
                ShowDetails(item);
            }
        }

        private void OpenSearch()
        {
            var searchView = new SearchView(new SearchViewModel());
            // An album or artist chosen in the search opens its tracks here, in place of the
            // category.
            searchView.LaunchDetailView += (o, e) => ShowDetails(e.Data);
            searchView.RemovedFromWindow += (o, e) => Refresh();
        }

        /// <summary>
        /// Opens the selector for the shown list.
        /// </summary>
        private void OpenSelector(OperationViewType viewType)
        {
            // Dispatches on the element type so that the generic selector gets a concrete T; a
            // list of any other type opens nothing.
            switch (shownItems)
            {
                case ListViewModel<Track> tracks:
                    OpenSelector(viewType, tracks);
                    break;
                case ListViewModel<MusicAlbum> albums:
                    OpenSelector(viewType, albums);
                    break;
                case ListViewModel<Artist> artists:
                    OpenSelector(viewType, artists);
                    break;
                case ListViewModel<PlaylistModel> playlists:
                    OpenSelector(viewType, playlists);
                    break;
            }
        }

        private void OpenSelector<T>(OperationViewType viewType, IEnumerable<T> items) where T : new()
        {
            // The id of the open playlist, or 0 when none is open; the add and remove tracks
            // buttons appear only while a playlist is open.
            int playlistId = (shownDetails as PlaylistModel)?.PlaylistId ?? 0;
            var selectorView = new SelectorView<T>(viewType, new SelectorViewModel<T>(items, playlistId));
            // The list is reloaded when the selector leaves the window, so that deletions and
            // playlist changes appear.
            selectorView.RemovedFromWindow += (o, e) => Refresh();
        }
    }
}
