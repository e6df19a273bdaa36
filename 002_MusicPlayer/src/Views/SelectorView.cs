/*
 * Shows a full-screen overlay where the user picks several library items (albums, tracks, artists
 * or playlists, depending on T) and then shares them, deletes them, adds them to a playlist or
 * removes them from the current playlist, depending on the operation type. The constructor builds
 * a column flex layout with three parts: a top bar holding a bound count label and Cancel and Done
 * buttons, a Select All row, and a multi-select CollectionView. It then adds itself to the window.
 * SelectionEvent compares the previous and current selections to keep three things in step: the
 * row counter, each item's selected flag, and selectedItemList. An album or artist row adds the
 * ids of its tracks, while a track or playlist row adds its own id. OnDone hands selectedItemList
 * to the view model or a data provider for the chosen operation, and ClearSelectionAndRemove
 * clears the selection and takes the overlay off the window.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using MusicPlayer.ViewModels;
using MusicPlayer.Models;
using MusicPlayer.Common;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.Binding;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using DaliColor = Tizen.NUI.Color;
using Tizen.Content.MediaContent;
using Tizen.Multimedia;
using MusicPlayer.Views.Utils;
using MusicPlayer.Core;

namespace MusicPlayer.Views
{
    /// <summary>
    /// The concrete type of T decides which item template and ItemsSource are set up, and whether
    /// Delete removes playlists or tracks.
    /// </summary>
    class SelectorView<T> : View where T : new()
    {
        /// <summary>
        /// Horizontal padding in SP for landscape; PortraitPadding is used in portrait and also as
        /// the pixel size of both labels.
        /// </summary>
        const int LayoutPadding = 64;
        const int PortraitPadding = 32;
        View topView;
        View selAllView;
        TextLabel selectedCountLabel;
        CheckBox selAllButton;
        Button cancelButton;
        Button  doneButton;
        readonly CollectionView collectionView;
        /// <summary>
        /// Counts selected rows, not ids: one album row adds 1 here but may add many track ids to
        /// selectedItemList.
        /// </summary>
        int itemCount = 0;
        /// <summary>
        /// Ids handed to the chosen operation: track ids for track, album and artist views, and
        /// playlist ids as strings for playlist views.
        /// </summary>
        public List<string> selectedItemList;
        readonly SelectorViewModel<T> viewModel;
        readonly OperationViewType currentViewType;
          public SelectorView(OperationViewType viewType, SelectorViewModel<T> viewModel)
        {
            itemCount = 0;
            StyleName = "AppBackground";
            ThemeChangeSensitive = true;
            currentViewType = viewType;
            selectedItemList = new List<string>();
            this.viewModel = viewModel;
            WidthResizePolicy = ResizePolicyType.FillToParent;
            HeightResizePolicy = ResizePolicyType.FillToParent;
            // The padding is picked once here from the orientation at construction time; nothing
            // in this class changes it afterwards.
            var layout = new FlexLayout
            {
                Direction = FlexLayout.FlexDirection.Column,
                ItemsAlignment = FlexLayout.AlignmentType.FlexStart,
                Justification = FlexLayout.FlexJustification.FlexStart,
                Padding = (DeviceInfo.IsPortrait ? new Extents(PortraitPadding,PortraitPadding,0,0 ) : new Extents(LayoutPadding,LayoutPadding,0,0)).SpToPx()
            };
            Layout = layout;
            // The order of these calls matters. The count label needs topView to exist. AddButtons
            // then anchors the label's right edge to the Cancel button, so the label must come
            // first. The collection view is added last, so it becomes the final flex child and
            // takes the remaining height.
            topView = AddTopView();
            AddSelectCountLabel();
            AddButtons();
            selAllView = AddSelAllView();
            AddSelAllViewElements();
            collectionView = AddCollectionView();
            itemCount = 0;
            // Returning true from the handler stops touches reaching views under this full-screen
            // overlay.
            TouchEvent += (s, e) => true;// touchEvent to prevent touch propagating to lower views... 
            // Adding to the window makes the overlay visible; it stays until
            // ClearSelectionAndRemove, CancelSelection or DoneSelection removes it.
            Window.Instance.Add(this);
            // The back key behaves exactly like the Cancel button.
            this.BackKeyPressed += OnBackKeyPressed;
        }

        void OnBackKeyPressed(object sender, EventArgs e)
        {
            OnCancel();
        }
        /// <summary>
        /// Returns the same list instance the view keeps updating, not a snapshot.
        /// </summary>
        public List<string> SelectedItemList
        {
            get {
            return  selectedItemList;
            }
        }

        #region Top View 
        /// <summary>
        /// Every button starts disabled; AddButtons enables Cancel at once, while Done waits until
        /// at least one row is selected.
        /// </summary>
        Button CreateButton(string text)
        {
            var button = new Button ("TextButton")
            {
                Text = text,
                IsEnabled = false,
            };
            return button;
        }

        View AddTopView()
        {
            var topView = new View()
            {
                BackgroundColor = DaliColor.Transparent,
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = 120.SpToPx(),
                Layout = new RelativeLayout()
            };
            Add(topView);
            return topView;
        }

        void AddSelectCountLabel()
        {
            selectedCountLabel = new TextLabel()
            {
                StyleName = "TitleText",
                HeightSpecification = 48.SpToPx(),
                PixelSize = PortraitPadding.SpToPx(),
                FontFamily = "BreezeSans",
                HorizontalAlignment = HorizontalAlignment.Begin,
                VerticalAlignment = VerticalAlignment.Center,
                Ellipsis = true
            };           
            // The label text follows the view model's SelectedCount string, which SelectionEvent
            // and OnSelAllClicked both write.
            selectedCountLabel.BindingContext = viewModel;
            selectedCountLabel.SetBinding(TextLabel.TextProperty,"SelectedCount");
            topView.Add(selectedCountLabel);
            // Only the left edge is pinned here; AddButtons later pins the right edge to the
            // Cancel button, so the label fills the space left of the buttons and ellipsizes when
            // too long.
            RelativeLayout.SetLeftTarget(selectedCountLabel,topView);
            RelativeLayout.SetLeftRelativeOffset(selectedCountLabel,0.0f);
            RelativeLayout.SetFillHorizontal(selectedCountLabel,true);
            RelativeLayout.SetVerticalAlignment(selectedCountLabel, RelativeLayout.Alignment.Center);
        }

        void AddButtons()
        {
            doneButton = CreateButton("Done");
            doneButton.Margin = new Extents(40,0,0,0).SpToPx();
            topView.Add(doneButton);
            doneButton.Clicked += ( o,  args) => OnDone();
            // A right relative offset of 1.0 on topView puts Done against the right edge of the
            // top bar.
            RelativeLayout.SetRightTarget(doneButton,topView);
            RelativeLayout.SetRightRelativeOffset(doneButton,1.0f);
            RelativeLayout.SetHorizontalAlignment(doneButton,RelativeLayout.Alignment.End);
            RelativeLayout.SetVerticalAlignment(doneButton,RelativeLayout.Alignment.Center);
            cancelButton = CreateButton("Cancel");
            cancelButton.Margin = new Extents(40,0,0,0).SpToPx();
            cancelButton.IsEnabled = true;
            topView.Add(cancelButton);
            cancelButton.Clicked += (o, args) => OnCancel();
            // An offset of 0.0 on doneButton puts Cancel's right edge at Done's left edge; its 40
            // SP left margin separates it from the label.
            RelativeLayout.SetRightTarget(cancelButton,doneButton);
            RelativeLayout.SetRightRelativeOffset(cancelButton,0.0f);
            RelativeLayout.SetHorizontalAlignment(cancelButton,RelativeLayout.Alignment.End);
            RelativeLayout.SetVerticalAlignment(cancelButton,RelativeLayout.Alignment.Center);
            RelativeLayout.SetRightTarget(selectedCountLabel,cancelButton);
            RelativeLayout.SetRightRelativeOffset(selectedCountLabel,0.0f);

        }

        void OnCancel()
        {
            ClearSelectionAndRemove();
        }

        void OnDone()
        {
            // Every Done press is logged at Error level, together with the operation type.
            Tizen.Log.Error("MUSIC_PLAYER","OnDone, Operation Type is: "+ currentViewType.ToString());
            // Every branch except AddToPlaylist closes the overlay straight after the operation.
            if (currentViewType == OperationViewType.Share)
            {
                int count = viewModel.ShareMediaList(SelectedItemList);
                Tizen.Log.Debug("MUSIC_PLAYER", "Total shared items: " + count);
                ClearSelectionAndRemove();
            }
            else if (currentViewType == OperationViewType.Delete)
            {
                // In album and artist views selectedItemList holds track ids, so Delete there
                // removes every track of the chosen albums or artists.
                if (typeof(T) == typeof(PlaylistModel))
                {
                    var count = PlaylistManager.Instance.DeletePlaylists(SelectedItemList);
                    Tizen.Log.Debug("MUSIC_PLAYER", "Total playlist deleted: " + count);
                }
                else
                {
                    var count = TrackDataProvider.DeleteTrackList(SelectedItemList);
                    Tizen.Log.Debug("MUSIC_PLAYER", "Total tracks deleted: " + count);
                }
                ClearSelectionAndRemove();
            }
            else if (currentViewType == OperationViewType.AddToPlaylist)
            {
                // Opens a second selector for picking a target playlist. This overlay stays open
                // until that view reports Added; any other status leaves it in place.
                var viewModel = this.viewModel.GetPlaylistSelectorViewModel(SelectedItemList);
                    var playlistSelectorView = new PlaylistSelectorView(viewModel);
                playlistSelectorView.PlaylistMemberAdd += (o, e) => {
                    if(e.PlaylistAddStatus == Common.PlaylistMemberAddStatus.Added)
                    {
                        ClearSelectionAndRemove();
                    }
                };
            }
            else if (currentViewType == OperationViewType.AddToCurrentPlaylist)
            {
                viewModel.AddMediaToPlaylist(SelectedItemList);
                ClearSelectionAndRemove();

            }
            else if (currentViewType == OperationViewType.RemoveFromCurrentPlaylist)
            {
                viewModel.RemoveMediaFromPlaylist(SelectedItemList);
                ClearSelectionAndRemove();
            }
        }
    /// <summary>
    /// The shared exit path for Cancel, Back and completed operations; selectedItemList itself is
    /// not cleared here.
    /// </summary>
    void ClearSelectionAndRemove()
    {
        collectionView.SelectedItems.Clear();
        Window.Instance.Remove(this);
    }
    #endregion Top View

        #region Select All View
        View AddSelAllView()
        {
            var selAllView = new View() {
                StyleName = "SelectAllBg",
                ThemeChangeSensitive = true,
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = 108.SpToPx(),
                Margin = new Extents(0, 0, 0, 40).SpToPx(),
                Layout = new LinearLayout {
                    LinearOrientation = LinearLayout.Orientation.Horizontal,
                    HorizontalAlignment = HorizontalAlignment.Begin,
                    VerticalAlignment = VerticalAlignment.Center,
                    Padding = (DeviceInfo.IsPortrait ? new Extents(PortraitPadding,PortraitPadding, 34, 34) : new Extents(LayoutPadding,LayoutPadding,34, 34)).SpToPx()
                },
            };
             Add(selAllView);
            return selAllView;
        }

        void AddSelAllViewElements() {
            selAllButton = new CheckBox {
                 Size2D = new Size2D(36, 36).SpToPx(),
                Margin = new Extents(0, 32, 2, 2).SpToPx(),
            };
            selAllView.Add(selAllButton);
            selAllButton.Clicked += OnSelAllClicked;
           var selAllLabel = new TextLabel() {
                StyleName = "LabelText",
                Text = ("Select All"),
                HeightSpecification = 48.SpToPx(),
                PixelSize = PortraitPadding.SpToPx(),
                FontFamily = "BreezeSans",
                HorizontalAlignment = HorizontalAlignment.Begin,
                VerticalAlignment = VerticalAlignment.Center,
                Ellipsis = true
            };
            selAllView.Add(selAllLabel);

        }

        void OnSelAllClicked(object sender, ClickedEventArgs e)
        {
            // IsSelected is read as the checkbox state after the click: checked means select every
            // row, unchecked means clear all.
            if (selAllButton.IsSelected)
            {
                // Only rows not yet selected are added, so no row appears twice in SelectedItems;
                // ids are collected in SelectionEvent, not in this loop.
                foreach(var item in collectionView.ItemsSource)
                {
                    if(!collectionView.SelectedItems.Contains(item))
                    {
                        collectionView.SelectedItems.Add(item);
                    }
                }
                // The count is taken from the view model's TotalCount rather than counted here;
                // for example, 12 rows gives "12", and Done stays disabled when the total is 0.
                itemCount = viewModel.TotalCount;
                if ( itemCount  > 0)
                {
                    doneButton.IsEnabled = true;
                }
            }
            else
            {
                // Unchecking resets everything directly: Done is disabled, the selection cleared,
                // the counter zeroed and the id list emptied.
                doneButton.IsEnabled = false;
                collectionView.SelectedItems.Clear();
                itemCount = 0;
                selectedItemList.Clear();
            }
            // Writes the count to the view model, which updates the bound label in the top bar.
            viewModel.SelectedCount = itemCount.ToString();
            Tizen.Log.Debug("MUSIC_PLAYER", "Total tracks selected " + selectedItemList.Count);
        }

        /// <summary>
        /// Runs the same steps as ClearSelectionAndRemove, for callers outside this class.
        /// </summary>
        public void CancelSelection()
        {
            collectionView.SelectedItems.Clear();
            Window.Instance.Remove(this);
        }
        /// <summary>
        /// Identical to CancelSelection; no operation is run here, the overlay is only closed.
        /// </summary>
        public void DoneSelection()
        {
            collectionView.SelectedItems.Clear();
            Window.Instance.Remove(this);
        }
        #endregion Select All View

        #region CollectionView 
        CollectionView AddCollectionView()
        {
            var collectionView = new CollectionView() {
                ThemeChangeSensitive = true,
                StyleName = "ListBackground",
                WidthSpecification = LayoutParamPolicies.MatchParent,
                ItemsLayouter = new LinearLayouter(),
                ScrollingDirection = ScrollableBase.Direction.Vertical,

                HeightSpecification = LayoutParamPolicies.WrapContent,
                SelectionMode = ItemSelectionMode.Multiple
            };
            // The scrollbar is shown once a drag starts and hidden again when the scroll animation
            // ends.
            collectionView.ScrollDragStarted +=( o,  e)=> collectionView.HideScrollbar = false;
            collectionView.ScrollAnimationEnded += ( o,  e)=> collectionView.HideScrollbar = true;
            
            Add(collectionView);
            // Grow and shrink of 1 let the list take whatever height is left below the top bar and
            // the Select All row, so it scrolls inside that space.
            FlexLayout.SetFlexGrow(collectionView, 1.0f);
            FlexLayout.SetFlexShrink(collectionView, 1.0f);
            // Each supported T gets a template that binds icon, title, subtitle and checkbox to
            // that model's property names; a T that is none of the four gets no template and no
            // ItemsSource.
            if (typeof(T) == typeof(MusicAlbum))
            {
                collectionView.ItemTemplate = new DataTemplate(() =>
                {
                    var layout = new SelectListLayout();
                    layout.Icon.SetBinding(ImageView.ResourceUrlProperty, "AlbumArtPath");
                    layout.TitleLabel.SetBinding(TextLabel.TextProperty, "AlbumName");
                    layout.SubtitleLabel.SetBinding(TextLabel.TextProperty, "ArtistName");
                    layout.Checkbox.SetBinding(Button.IsSelectedProperty, "IsSelected");
                 
                    return layout;
                });
                collectionView.ItemsSource = viewModel.ListViewModel;
            }
            else if (typeof(T) == typeof(Track))
            {
                collectionView.ItemTemplate = new DataTemplate(() =>
                {
                    var layout = new SelectListLayout();
                    layout.Icon.SetBinding(ImageView.ResourceUrlProperty, "ThumbnailPath");
                    layout.TitleLabel.SetBinding(TextLabel.TextProperty, "TrackTitle");
                    layout.SubtitleLabel.SetBinding(TextLabel.TextProperty, "ArtistName");
                    layout.Checkbox.SetBinding(Button.IsSelectedProperty, "IsSelected");
                    return layout;
                });
                collectionView.ItemsSource = viewModel.ListViewModel;

            }
            else if (typeof(T) == typeof(Artist) ){
                collectionView.ItemTemplate = new DataTemplate(() =>
                {
                    var layout = new SelectListLayout();
                    layout.Icon.SetBinding(ImageView.ResourceUrlProperty, "AlbumArtPath");
                    layout.TitleLabel.SetBinding(TextLabel.TextProperty, "ArtistName");
                    layout.SubtitleLabel.SetBinding(TextLabel.TextProperty, "TotalCount");
                    layout.Checkbox.SetBinding(Button.IsSelectedProperty, "IsSelected");
                    return layout;
                });
                collectionView.ItemsSource = viewModel.ListViewModel;
            }  
            else if (typeof(T) == typeof(PlaylistModel)) {
                collectionView.ItemTemplate = new DataTemplate(() =>
                {
                    var layout = new SelectListLayout();
                    layout.Icon.SetBinding(ImageView.ResourceUrlProperty, "PlaylistThumbnailPath");
                    layout.TitleLabel.SetBinding(TextLabel.TextProperty, "PlaylistName");
                    layout.SubtitleLabel.SetBinding(TextLabel.TextProperty, "PlaylistTrackCount");
                    // The checkbox binds to PlaylistIsSelected, which SelectionEvent sets for
                    // playlist rows instead of IsSelected.
                    layout.Checkbox.SetBinding(Button.IsSelectedProperty, "PlaylistIsSelected");
                    return layout;
                }
                );
                collectionView.ItemsSource = viewModel.ListViewModel;
                       }
            collectionView.SelectionChanged += SelectionEvent;
            return collectionView;
            
        }
        

        /// <summary>
        /// Copies both selections, then treats items only in the previous one as deselected and
        /// items only in the current one as newly selected. For example, previous {A,B} and current
        /// {B,C}: A is removed (count down, ids removed), C is added (count up, ids added), B is
        /// untouched, and the count stays 2.
        /// </summary>
        public  void SelectionEvent(object sender, SelectionChangedEventArgs ev){
            List<object> previousItem = new List<object> (ev.PreviousSelection);
            List<object> currentItem = new List<object>(ev.CurrentSelection);
            foreach (var item in previousItem)
            {
                // Null entries are skipped and do not change the count.
                if (item != null && !currentItem.Contains(item))
                {
                    itemCount--;
                    // Each branch ends with continue, so an item is handled by the first model
                    // type it matches.
                    var track = item as Track;
                    if(track != null)
                    {
                        track.IsSelected = false;
                        selectedItemList.Remove(track.Id);
                        continue;
                    }
                    var artist = item as Artist;
                    if(artist != null)
                    {
                        artist.IsSelected = false;
                        string artistName = artist.ArtistName;
                        // An artist shown as "Unknown" is looked up by the empty string to find
                        // its tracks; the same mapping is used when selecting.
                        if(artistName == "Unknown")
                            artistName = string.Empty;
                        var list = ArtistDataProvider.GetArtistTrackList(artistName);
                        foreach(var mediaInfo in list)
                        {
                            if(mediaInfo != null)
                            {
                                selectedItemList.Remove(mediaInfo.Id);
                            }
                        }
                        continue;
                    }
                    var album = item as MusicAlbum;
                    if( album != null)
                    {
                        album.IsSelected = false;
                        // The album's tracks are fetched again by album id, and each non-null
                        // entry's id is removed from the list.
                        var list = AlbumDataProvider.GetAlbumTrackList(album.Id);
                        foreach(var mediaInfo in list)
                        {
                            if(mediaInfo != null)
                            {
                                selectedItemList.Remove(mediaInfo.Id);
                            }
                        }
                        continue;
                    }
                    var playlist = item as PlaylistModel;
                    if( playlist != null)
                     {

                        playlist.PlaylistIsSelected= false;
                        // A playlist contributes a single id, its PlaylistId turned into a string;
                        // List.Remove drops only the first matching entry.
                        selectedItemList.Remove(playlist.PlaylistId.ToString());
                     }
                }
            }
            foreach (var item in currentItem)
            {
                if (item != null && !previousItem.Contains(item))
                {
                    itemCount++;
                    var track = item as Track;
                    if(track != null)
                    {
                        track.IsSelected = true;
                        selectedItemList.Add(track.Id);
                        continue;
                    }
                    var artist = item as Artist;
                    if(artist != null)
                    {
                        artist.IsSelected = true;
                        string artistName = artist.ArtistName;
                        if(artistName == "Unknown")
                            artistName = string.Empty;
                        var list = ArtistDataProvider.GetArtistTrackList(artistName);
                        foreach(var mediaInfo in list)
                        {
                            if(mediaInfo != null)
                            {
                                // Adding an artist appends one id per non-null track, so the list
                                // grows by the artist's track count while itemCount grows by one.
                                selectedItemList.Add(mediaInfo.Id);
                            }
                        }
                        continue;
                    }
                    var album = item as MusicAlbum;
                    if( album != null)
                    {
                        album.IsSelected = true;
                        var list = AlbumDataProvider.GetAlbumTrackList(album.Id);
                        foreach(var mediaInfo in list)
                        {
                            if(mediaInfo != null)
                            {
                                selectedItemList.Add(mediaInfo.Id);
                            }
                        }
                        continue;
                    }
                    var playlist = item as PlaylistModel;
                    if( playlist != null)
                     {

                        playlist.PlaylistIsSelected= true;
                        // Playlist ids are stored as strings so that one list can carry both track
                        // ids and playlist ids.
                        selectedItemList.Add(playlist.PlaylistId.ToString());
                       continue;
                     }
                }
            }

            // Done is enabled exactly when at least one row is selected.
            viewModel.SelectedCount = itemCount.ToString();
            if (itemCount == 0)
                doneButton.IsEnabled = false;
            else
                doneButton.IsEnabled = true;
            Tizen.Log.Debug("MUSIC_PLAYER", "Total tracks selected " + selectedItemList.Count);

            // The Select All box mirrors whether every row is selected, by comparing the row count
            // with TotalCount: selecting 5 of 5 checks it, and deselecting one unchecks it.
            if (itemCount == viewModel.TotalCount)
            {
                selAllButton.IsSelected = true;
            }
            else {
                selAllButton.IsSelected = false;
            }
        }
 #endregion CollectionView 
    }
}
