/*
 * Builds a full-window search overlay: a top bar with back button, title and search box, plus a
 * grouped result list, attached straight to the window and swallowing all touches. Each text
 * change feeds the query to the view model, then UpdateSearchView swaps between the list and a "no
 * results" panel based on the model's group count, with noItemFound recording which one is
 * attached. Choosing an artist or album raises LaunchDetailView and a track is played through the
 * view model. Any selected SearchModel starts a one-shot timer whose tick removes and disposes the
 * view. The back key and back button do this removal at once.
 */
using System;
using System.Collections.Generic;
using MusicPlayer.Common;
using MusicPlayer.Models;
using MusicPlayer.ViewModels;
using MusicPlayer.Views.Utils;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.NUI.Components;
using DeviceInfo = MusicPlayer.Common.DeviceInfo;

namespace MusicPlayer.Views;

internal class SearchView : View
{
    /// <summary>
    /// Delay in milliseconds between a selection and teardown, so disposal runs after
    /// OnItemSelection and the list's selection dispatch have returned.
    /// </summary>
    private const int DisposeTimerInterval = 100;
    private CollectionView? collectionView;
    private View? topView;
    /// <summary>
    /// True while noItemView is attached in place of collectionView; UpdateSearchView and Dispose
    /// use it to know which of the two to remove.
    /// </summary>
    private bool noItemFound;
    private View? noItemView;
    private LottieAnimationView? noItemsAnimation;
    private TextField? textField;
    private Button? backButton;
    private Button? crossButton;
    private View? searchBox;
    private TextLabel? searchLabel;
    private Timer? disposeTimer;
    private readonly SearchViewModel viewModel;

    public event EventHandler<SubContentViewAddEventArgs>? LaunchDetailView;

    public SearchView(SearchViewModel viewModel)
    {
        StyleName = "AppBackground";
        ThemeChangeSensitive = true;

        this.viewModel = viewModel;
        noItemFound = false;
        noItemView = null;
        WidthResizePolicy = ResizePolicyType.FillToParent;
        HeightResizePolicy = ResizePolicyType.FillToParent;

        var flexLayout = new FlexLayout()
        {
            Direction = FlexLayout.FlexDirection.Column,
            ItemsAlignment = FlexLayout.AlignmentType.FlexStart,
            Justification = FlexLayout.FlexJustification.FlexStart,
        };
        flexLayout.Padding = DeviceInfo.IsPortrait ? new Extents(32, 32, 0, 0).SpToPx() : new Extents(64, 64, 0, 0).SpToPx();
        Layout = flexLayout;
        // Order matters: AddSearchBox and AddTopViewElements dereference topView, and searchLabel
        // uses searchBox as its right anchor, so searchBox must exist before AddTopViewElements.
        AddTopView();
        AddSearchBox();
        AddTopViewElements();
        AddCollectionView();
        // Runs last because it may need to detach the already-added collectionView and attach the
        // no-results panel when the model starts empty.
        UpdateSearchView();

        TouchEvent += (source, e) =>
        {
            // Returning true consumes the touch, so it does not reach the views under this overlay.
            return true;
        };

        // The view lives directly on the window rather than in a parent, so DeleteSearchView must
        // remove it from the window itself.
        Window.Instance.Add(this);

        BackKeyPressed += OnBackKeyPressed;

        // Created stopped; only OnItemSelection starts it.
        disposeTimer = new Timer(DisposeTimerInterval);
        disposeTimer.Tick += OnTimerTick;
    }

    protected override void Dispose(DisposeTypes type)
    {
        if (Disposed)
        {
            return;
        }

        // Children are taken apart only on explicit disposal; other disposal goes straight to the
        // base class.
        if(type == DisposeTypes.Explicit)
        {
            // Unregister events.
            BackKeyPressed -= OnBackKeyPressed;

            if (searchBox is not null)
            {
                List<View> searchBoxChildren = searchBox.Children;
                // Always takes index 0, and the loop relies on Remove shrinking this same list to
                // end; stepping by index while removing would skip every second child.
                while (searchBoxChildren.Count > 0)
                {
                    View child = searchBoxChildren[0];
                    searchBox.Remove(child);
                    child?.Dispose();
                }
                // Both were children of searchBox and were disposed in the loop, so the fields are
                // cleared to drop references to disposed views.
                textField = null;
                crossButton = null;
            }

            if (topView is not null)
            {
                List<View> topViewChildren = topView.Children;
                while (topViewChildren.Count > 0)
                {
                    View child = topViewChildren[0];
                    topView.Remove(child);
                    child?.Dispose();
                }

                // Both were children of topView and were disposed in the loop above.
                backButton = null;
                searchBox = null;
                Remove(topView);
                topView?.Dispose();
                topView = null;
            }

            // Only one of the two views is attached at a time, as tracked by noItemFound, so only
            // that one is removed.
            if (noItemFound)
            {
                Remove(noItemView);
            }
            else
            {
                Remove(collectionView);
            }

            // Disposed even when detached, which is the case while the no-results panel is
            // showing.
            if (collectionView is not null)
            {
                collectionView?.Dispose();
                collectionView = null;
            }

            if (noItemView is not null)
            {
                List<View> noItemViewChildren = noItemView.Children;
                while (noItemViewChildren.Count > 0)
                {
                    View child = noItemViewChildren[0];
                    noItemView.Remove(child);
                    child?.Dispose();
                }
                noItemView?.Dispose();
                noItemView = null;
            }

            disposeTimer?.Dispose();
            disposeTimer = null;
        }

        // Call base class Dispose
        base.Dispose(type);
    }

    private void OnBackKeyPressed(object? sender, EventArgs e)
    {
        DeleteSearchView();
    }

    /// <summary>
    /// Returning false stops the timer after this single tick, so teardown happens once.
    /// </summary>
    private bool OnTimerTick(object? source, Timer.TickEventArgs e)
    {
        Tizen.Log.Debug("MUSIC_PLAYER", "Deleting the Search view");
        DeleteSearchView();
        return false;
    }

    private void AddTopView()
    {
        topView = new View()
        {
            BackgroundColor = Color.Transparent,
            WidthSpecification = LayoutParamPolicies.MatchParent,
            HeightSpecification = 120.SpToPx(),
            Layout = new RelativeLayout(),
        };
        Add(topView);
    }

    private void AddTopViewElements()
    {
        backButton = new Button("BackButton")
        {
            ThemeChangeSensitive = true,
            WidthSpecification = 48.SpToPx(),
            HeightSpecification = 48.SpToPx(),
            Margin = new Extents(0, 24, 0, 0).SpToPx(),
        };
        topView!.Add(backButton);
        // Pins the back button to the left edge of topView, centred vertically.
        RelativeLayout.SetLeftTarget(backButton, topView);
        RelativeLayout.SetLeftRelativeOffset(backButton, 0);
        RelativeLayout.SetHorizontalAlignment(backButton, RelativeLayout.Alignment.Start);
        RelativeLayout.SetVerticalAlignment(backButton, RelativeLayout.Alignment.Center);
        backButton.Clicked += BackButtonClicked;

        searchLabel = new TextLabel()
        {
            StyleName = "PageLabel",
            ThemeChangeSensitive = true,
            HeightSpecification = 48.SpToPx(),
            Text = "Search",
            PixelSize = 36.SpToPx(),
            FontFamily = "BreezeSans",
            Margin = new Extents(0, 32, 0, 0).SpToPx(),
            VerticalAlignment = VerticalAlignment.Center,
            HorizontalAlignment = HorizontalAlignment.Begin,
            FontStyle = UIFontStyles.NormalLight,
        };
        topView.Add(searchLabel);
        // The label spans from the back button's far edge (offset 1) to searchBox's near edge
        // (offset 0) and fills that gap.
        RelativeLayout.SetLeftTarget(searchLabel, backButton);
        RelativeLayout.SetLeftRelativeOffset(searchLabel, 1);
        RelativeLayout.SetRightTarget(searchLabel, searchBox);
        RelativeLayout.SetRightRelativeOffset(searchLabel, 0);
        RelativeLayout.SetFillHorizontal(searchLabel, true);
        RelativeLayout.SetHorizontalAlignment(searchLabel, RelativeLayout.Alignment.Start);
        RelativeLayout.SetVerticalAlignment(searchLabel, RelativeLayout.Alignment.Center);

    }

    private void AddSearchBox()
    {
        // Width is 60% of the window width capped at 648 before scaling; a 1920-wide window gives
        // 1152, so 648 is used, while a 720-wide window gives 432. The cap is compared against
        // unscaled pixels.
        searchBox = new View()
        {
            StyleName = "SearchBox",
            ThemeChangeSensitive = true,
            WidthSpecification = (int)(Window.Instance.WindowSize.Width * 0.6f) > 648 ? 648.SpToPx() : ((int)(Window.Instance.WindowSize.Width * 0.6f)).SpToPx(),
            HeightSpecification = 60.SpToPx(),
            Padding = new Extents(24, 24, 0, 0).SpToPx(),
            Layout = new FlexLayout()
            {
                Direction = FlexLayout.FlexDirection.Row,
                ItemsAlignment = FlexLayout.AlignmentType.Center,
                Justification = FlexLayout.FlexJustification.FlexStart,
            },
        };
        topView!.Add(searchBox);
        // Anchored to topView's right end so it sits at the far right of the bar.
        RelativeLayout.SetRightTarget(searchBox, topView);
        RelativeLayout.SetRightRelativeOffset(searchBox, 1);
        RelativeLayout.SetHorizontalAlignment(searchBox, RelativeLayout.Alignment.End);
        RelativeLayout.SetVerticalAlignment(searchBox, RelativeLayout.Alignment.Center);

        Button searchIcon = new Button("SearchIcon")
        {
            ThemeChangeSensitive = true,
            Name = "searchbutton",
            Margin = new Extents(0, 20, 0, 0).SpToPx(),
        };
        searchBox.Add(searchIcon);

        textField = new TextField
        {
            StyleName = "TextField",
            ThemeChangeSensitive = true,
            Name = "Textfield",
            WidthSpecification = 256.SpToPx(),
            HeightSpecification = 60.SpToPx(),
            BackgroundColor = Color.Transparent,
            PixelSize = 32.SpToPx(),
            PlaceholderText = "Type Here",
            PlaceholderTextFocused = "Search music",
            HorizontalAlignment = HorizontalAlignment.Begin,
            VerticalAlignment = VerticalAlignment.Center,
        };
        searchBox.Add(textField);
        // The field grows to take whatever width the icon and clear button leave.
        FlexLayout.SetFlexGrow(textField, 1f);
        textField.TextChanged += TextFieldTextChanged;

        crossButton = new Button("ClearButton")
        {
            ThemeChangeSensitive = true,
            Name = "crossButton",
            Margin = new Extents(20, 0, 0, 0).SpToPx(),
        };
        searchBox.Add(crossButton);
        crossButton.Clicked += CrossButtonClicked;
        // Hidden at first because the field starts empty; TextFieldTextChanged shows it once there
        // is text.
        crossButton.Hide();
    }

    private void TextFieldTextChanged(object? sender, TextField.TextChangedEventArgs e)
    {
        string? text = e.TextField.Text;

        if (string.IsNullOrEmpty(text))
        {
            crossButton?.Hide();
        }
        else
        {
            crossButton?.Show();
        }

        // The model must be updated first, since UpdateSearchView decides what to show from
        // GroupListViewModel.Count.
        viewModel.UpdateSearchViewModel(text);
        UpdateSearchView();
    }

    private void CrossButtonClicked(object? sender, ClickedEventArgs e)
    {
        textField!.Text = "";
    }

    private void BackButtonClicked(object? sender, ClickedEventArgs e)
    {
        DeleteSearchView();
    }

    private void AddCollectionView()
    {
        // Rows bind Thumbnail, Title and SubTitle; with IsGrouped set, the source is read as
        // groups whose headers bind DataCount.
        collectionView = new CollectionView
        {
            ThemeChangeSensitive = true,
            StyleName = "ListBackground",
            WidthSpecification = LayoutParamPolicies.MatchParent,
            ItemsLayouter = new LinearLayouter(),
            ItemTemplate = new DataTemplate(() =>
            {
                var layout = new ListItemLayout(false);
                layout.Icon.SetBinding(ImageView.ResourceUrlProperty, "Thumbnail");
                layout.TitleLabel.SetBinding(TextLabel.TextProperty, "Title");
                layout.SubtitleLabel.SetBinding(TextLabel.TextProperty, "SubTitle");
                return layout;
            }),
            GroupHeaderTemplate = new DataTemplate(() =>
            {
                var defaultTitleItem = new DefaultTitleItem("DefaultTitle");
                defaultTitleItem.Label.FontStyle = UIFontStyles.AllNormal;
                defaultTitleItem.Label.SetBinding(TextLabel.TextProperty, "DataCount");
                defaultTitleItem.Label.HorizontalAlignment = HorizontalAlignment.Begin;
                defaultTitleItem.Label.VerticalAlignment = VerticalAlignment.Center;
                return defaultTitleItem;
            }),
            IsGrouped = true,
            ScrollingDirection = ScrollableBase.Direction.Vertical,
            HeightSpecification = LayoutParamPolicies.WrapContent,
            SelectionMode = ItemSelectionMode.Single
        };

        // The scrollbar shows only during a drag and is hidden again when the scroll animation
        // ends.
        collectionView.ScrollDragStarted += (object? o, ScrollEventArgs e) => {
            collectionView!.HideScrollbar = false;
        };

        collectionView.ScrollAnimationEnded += (object? o, ScrollEventArgs e) => {
            collectionView!.HideScrollbar = true;
        };

        Add(collectionView);
        // Grow and shrink let the list take exactly the height left under topView in the column
        // layout.
        FlexLayout.SetFlexGrow(collectionView, 1f);
        FlexLayout.SetFlexShrink(collectionView, 1f);
        // Set once; later results appear only through changes to this same GroupListViewModel
        // object, as nothing reassigns ItemsSource.
        collectionView.ItemsSource = viewModel.GroupListViewModel;
        collectionView.SelectionChanged += OnItemSelection;
    }

    private void OnItemSelection(object? sender, SelectionChangedEventArgs e)
    {
        // Reads SelectedItem from the list because the handler works in single-selection mode.
        object? dataItem = collectionView!.SelectedItem;

        if (dataItem is SearchModel searchModel)
        {
            // ItemType is an int compared against enum casts; a type matching none of the three
            // still falls through to start the timer.
            if (searchModel.ItemType == (int)CategoryItemType.Artist)
            {
                // Assumes the detail property matching ItemType is populated; a null one would
                // throw here.
                Artist artist = searchModel.ArtistDetail!;
                SubContentViewAddEventArgs eventArgs = new(SubContentViewType.ArtistDetails, artist.ArtistName, artist);
                LaunchDetailView?.Invoke(this, eventArgs);
            }
            else if (searchModel.ItemType == (int)CategoryItemType.Album)
            {
                MusicAlbum album = searchModel.AlbumDetail!;
                SubContentViewAddEventArgs eventArgs = new(SubContentViewType.AlbumDetails, album.AlbumName, album);
                LaunchDetailView?.Invoke(this, eventArgs);
            }
            else if (searchModel.ItemType == (int)CategoryItemType.Track)
            {
                Track track = searchModel.TrackDetail!;
                viewModel.PlayTrack(track);
            }
            // The view removes and disposes itself about DisposeTimerInterval later, on the
            // timer's first tick.
            disposeTimer?.Start();
        }
    }

    public void UpdateSearchView()
    {
        if (viewModel.GroupListViewModel.Count > 0)
        {
            // The list is re-attached only when leaving the no-results state, so repeated
            // non-empty updates do not add it again.
            if (noItemFound)
            {
                noItemsAnimation?.Stop();
                Remove(noItemView);
                Add(collectionView);
            }
            noItemFound = false;
        }
        else
        {
            // The panel and its animation are built once, on the first empty result, and reused
            // afterwards.
            if ((noItemView is null))
            {
                noItemView = new View
                {
                    BackgroundColor = Color.Transparent,
                    WidthSpecification = LayoutParamPolicies.MatchParent,
                    HeightResizePolicy = ResizePolicyType.FillToParent,
                    Layout = new FlexLayout()
                    {
                        Direction = FlexLayout.FlexDirection.Column,
                        ItemsAlignment = FlexLayout.AlignmentType.Center,
                        Justification = FlexLayout.FlexJustification.FlexStart,
                    }
                };

                // The panel is pushed down 482 sp in portrait but only 40 sp in landscape.
                noItemView.Layout.Padding = DeviceInfo.IsPortrait ? new Extents(0, 0, 482, 0).SpToPx() : new Extents(0, 0, 40, 0).SpToPx();

                // A LoopCount of -1 keeps the animation repeating while the panel is shown.
                noItemsAnimation = new LottieAnimationView(1f, true)
                {
                    URL = Common.Resources.GetLottiePath() + "search_no_result.json",
                    Size2D = new Size2D(264, 292).SpToPx(),
                    LoopCount = -1,
                    BackgroundColor = Color.Transparent,
                };
                noItemView.Add(noItemsAnimation);

                TextLabel noItemLabel = new()
                {
                    StyleName = "TitleText",
                    WidthSpecification = LayoutParamPolicies.MatchParent,
                    HeightSpecification = 36.SpToPx(),
                    Text = "No results found",
                    PixelSize = 24.SpToPx(),
                    FontFamily = "BreezeSans",
                    HorizontalAlignment = HorizontalAlignment.Center,
                    Margin = new Extents(0, 0, 32, 0).SpToPx(),
                };

                noItemView.Add(noItemLabel);
            }

            // The swap happens only on the transition into the empty state, so repeated empty
            // updates leave the tree unchanged.
            if (!noItemFound)
            {
                Remove(collectionView);
                Add(noItemView);
            }

            // Play is called on every empty update, while Stop is called only when switching back
            // to the list.
            noItemsAnimation?.Play();
            noItemFound = true;
        }
    }

    /// <summary>
    /// Shared exit for the back key, back button and timer tick: the view is detached from the
    /// window first and then disposed; a repeated call is absorbed by the Disposed check in
    /// Dispose.
    /// </summary>
    public void DeleteSearchView()
    {
        Window.Instance.Remove(this);
        Dispose();
    }
}
