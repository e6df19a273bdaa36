using System;
using System.Linq;
using Tizen;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.NUI.Components;
using MusicPlayer.Models;
using MusicPlayer.Common;
using MusicPlayer.ViewModels;
using static Tizen.NUI.GraphicsTypeExtensions;

namespace MusicPlayer.Views
{
    /// <summary>
    /// Playlist selector view to show create playlist and playlist list for add tracks.
    /// </summary>
    internal class PlaylistSelectorView : View
    {
        /// <summary>
        /// Interval in ms to delete the Playlist selector view.
        /// </summary>
        private const int DisposeTimerInterval = 100;

        /// <summary>
        /// View to add playlist selector content area on select playlist dialog.
        /// </summary>
        private View selectPlaylistContentArea;

        /// <summary>
        /// View to add playlist selector content area on create playlist dialog.
        /// </summary>
        private View createPlaylistContentArea;

        /// <summary>
        /// View to add user interface objects for InputArea.
        /// </summary>
        private View inputArea;

        /// <summary>
        /// Button to create new playlist.
        /// </summary>
        private Button createNewPlaylistButton;

        /// <summary>
        /// TextLabel to show that there are no playlists available.
        /// </summary>
        private TextLabel noListText;

        /// <summary>
        /// TextLabel to show the message that can't enter more than 64 characters.
        /// </summary>
        private TextLabel underText;

        /// <summary>
        /// CollectionView to show list of playlists available.
        /// </summary>
        private CollectionView collectionView;

        /// <summary>
        /// View to add actions for select playlist dialog.
        /// </summary>
        private View selectPlaylistActionArea;

        /// <summary>
        /// Button to cancel the select playlist dialog.
        /// </summary>
        private Button selectPlaylistCancelButton;

        /// <summary>
        /// View to add actions for create playlist dialog.
        /// </summary>
        private View createPlaylistButtonArea;

        /// <summary>
        /// Button to cancel the create playlist dialog.
        /// </summary>
        private Button createPlaylistCancelButton;

        /// <summary>
        /// Button to create the playlist.
        /// </summary>
        private Button createPlaylistCreateButton;

        /// <summary>
        /// AlertDialog for selecting playlists.
        /// </summary>
        private AlertDialog selectPlaylistDialog;

        /// <summary>
        /// AlertDialog for creating new playlists.
        /// </summary>
        private AlertDialog createPlaylistDialog;

        /// <summary>
        /// TextField to add/enter playlist name.
        /// </summary>
        private TextField textField;

        /// <summary>
        /// Button to clear the entered text in text field.
        /// </summary>
        private Button crossButton;

        /// <summary>
        /// PlaylistSelectorViewModel to add track to playlist.
        /// </summary>
        private readonly PlaylistSelectorViewModel viewModel;

        /// <summary>
        /// Timer to delete the PlaylistSelectorView.
        /// </summary>
        private Timer disposeTimer;

        /// <summary>
        /// Event that occurs when tracks are added to a playlist or the selection is cancelled.
        /// </summary>
        public event EventHandler<PlaylistMemberAddEventArgs> PlaylistMemberAdd;

        /// <summary>
        /// Playlist Selector view to show create playlist and playlist list to add tracks.
        /// </summary>
        /// <param name="viewModel">Playlist selector viewmodel instance.</param>
        public PlaylistSelectorView(PlaylistSelectorViewModel viewModel)
        {
            this.viewModel = viewModel;

            // A count of zero or one counts as "no playlists" for sizing only: the dialog gets 544
            // instead of 652, a difference of 108, which is one list row's height.
            bool noPlaylists = viewModel.ListViewModel.Count <= 1;

            AddSelectPlaylistContentArea();
            AddSelectPlaylistCancelButton();

            selectPlaylistDialog = new AlertDialog()
            {
                StyleName = "Dialogs",
                WidthSpecification = DeviceInfo.IsPortrait ? Window.Instance.Size.Width - SpToPx(64) : (int)(Window.Instance.Size.Width * 0.6f),
                HeightSpecification = SpToPx(noPlaylists ? 544 : 652),
                Layout = new LinearLayout
                {
                    Padding = SpToPx(new Extents(80, 80, 40, 40)),
                    Margin = SpToPx(new Extents(32, 32, 0, 0)),
                    LinearOrientation = LinearLayout.Orientation.Vertical,
                    HorizontalAlignment = HorizontalAlignment.Begin,
                    VerticalAlignment = VerticalAlignment.Top
                },
                TitleContent = CreateAlertDialogTitle("Add to playlist"),
                Content = selectPlaylistContentArea,
                ActionContent = selectPlaylistActionArea,
            };

            // The dialog is attached to the window directly, not to this view, so it must be
            // removed and disposed explicitly.
            Window.Instance.Add(selectPlaylistDialog);

            selectPlaylistDialog.BackKeyPressed += OnBackKeyPressed;

            disposeTimer = new Timer(DisposeTimerInterval);
            disposeTimer.Tick += OnTimerTick;
        }

        /// <summary>
        /// Creates AlertDialog title with the specified string.
        /// </summary>
        /// <param name="titleText">Text for alert dialog title.</param>
        /// <returns>TextLabel instance for alert dialog title.</returns>
        private TextLabel CreateAlertDialogTitle(string titleText)
        {
            TextLabel textLabel = new TextLabel()
            {
                Name = "AlertDialogTitle",
                StyleName = "LabelText",
                ThemeChangeSensitive = true,
                PixelSize = SpToPx(40),
                FontFamily = "BreezeSans",
                FontStyle = UIFontStyles.AllNormal,
                Text = titleText,
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
            };

            return textLabel;
        }

        /// <summary>
        /// Callback when the back key is pressed.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void OnBackKeyPressed(object sender, EventArgs e)
        {
            OnBackKey();
        }

        /// <summary>
        /// This will be called when the timer ticks and will notify to delete the playlist selector view.
        /// </summary>
        /// <param name="source">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        /// <returns>Boolean value to stop the timer event.</returns>
        private bool OnTimerTick(object source, Timer.TickEventArgs e)
        {
            Log.Debug(MusicPlayerApp.LogTag, $"Deleting the Playlist selector view");

            DeleteSelectorView();

            // Returning false stops the timer, so the tick fires only once and the view is deleted
            // a single time.
            return false;
        }

        /// <summary>
        /// Adds content area view for select playlist dialog.
        /// </summary>
        private void AddSelectPlaylistContentArea()
        {
            selectPlaylistContentArea = new View()
            {
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = SpToPx(viewModel.ListViewModel.Count <= 1 ? 216 : 324),
                BackgroundColor = Color.Transparent,
                Layout = new FlexLayout()
                {
                    Direction = FlexLayout.FlexDirection.Column,
                    ItemsAlignment = FlexLayout.AlignmentType.FlexStart,
                    Justification = FlexLayout.FlexJustification.FlexStart,
                    Margin = SpToPx(new Extents(0, 0, 40, 0)),
                },
            };

            AddCreatePlayListButton();

            // Only an empty list shows the label, while the sizing above already treats one entry
            // as empty.
            if (viewModel.ListViewModel.Count == 0)
            {
                // If there is no list show the NoList string.
                AddNoListText();
            }

            AddCollectionView();
        }

        /// <summary>
        /// To add the Button to create new playlist.
        /// </summary>
        private void AddCreatePlayListButton()
        {
            createNewPlaylistButton = new Button("PlaylistCreate")
            {
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = SpToPx(108),
                TextAlignment = HorizontalAlignment.Begin,
                IsEnabled = true,
                IsSelectable = false,
                ItemHorizontalAlignment = HorizontalAlignment.Begin,
                ItemVerticalAlignment = VerticalAlignment.Center,
            };

            createNewPlaylistButton.TextAlignment = HorizontalAlignment.Begin;
            createNewPlaylistButton.BindingContext = viewModel;
            // The binding on CanCreatePlaylist replaces the IsEnabled value set in the
            // initializer.
            createNewPlaylistButton.SetBinding(IsEnabledProperty, "CanCreatePlaylist");

            selectPlaylistContentArea.Add(createNewPlaylistButton);

            View itemSeparator = new View()
            {
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = SpToPx(2),
                BackgroundColor = UIColors.ItemSeperator,
            };

            selectPlaylistContentArea.Add(itemSeparator);

            createNewPlaylistButton.Clicked += CreateNewPlaylistButtonClicked;
        }

        /// <summary>
        /// Callback on click of create new playlist button.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void CreateNewPlaylistButtonClicked(object sender, ClickedEventArgs e)
        {
            // The select dialog is only detached, not disposed, so cancelling the create dialog
            // can add it back.
            RemoveTheSelectPopup();
            AddCreatePlaylistContentArea();
            AddCreatePlaylistButtons();

            createPlaylistDialog = new AlertDialog()
            {
                StyleName = "Dialogs",
                WidthSpecification = DeviceInfo.IsPortrait ? Window.Instance.Size.Width - SpToPx(64) : (int)(Window.Instance.Size.Width * 0.6f),
                HeightSpecification = SpToPx(465),
                Layout = new LinearLayout
                {
                    Padding = SpToPx(new Extents(80, 80, 40, 40)),
                    Margin = SpToPx(new Extents(32, 32, 0, 0)),
                    LinearOrientation = LinearLayout.Orientation.Vertical,
                    HorizontalAlignment = HorizontalAlignment.Begin,
                    VerticalAlignment = VerticalAlignment.Top
                },
                TitleContent = CreateAlertDialogTitle("Create playlist"),
                Content = createPlaylistContentArea,
                ActionContent = createPlaylistButtonArea,
            };

            // Both buttons are capped at half the dialog width minus 40sp so they fit side by
            // side. For example, in a 1000 px dialog where SpToPx(40) is 40, each is capped at 460
            // px.
            if (createPlaylistCancelButton.SizeWidth > createPlaylistDialog.SizeWidth / 2 - SpToPx(40))
            {
                createPlaylistCancelButton.SizeWidth = (createPlaylistDialog.SizeWidth / 2) - SpToPx(40);
                createPlaylistCreateButton.SizeWidth = (createPlaylistDialog.SizeWidth / 2) - SpToPx(40);
            }

            Window.Instance.Add(createPlaylistDialog);

            createPlaylistDialog.BackKeyPressed += OnPlaylistCreateDialogBackKey;
        }

        /// <summary>
        /// This callback function will be called when the key on the device is pressed.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments or captured events.</param>
        private void OnPlaylistCreateDialogBackKey(object sender, EventArgs e)
        {
            OnCreateDialogBackKeyPressed();
        }

        /// <summary>
        /// Add collectionView which holds the playlist tracks.
        /// </summary>
        private void AddCollectionView()
        {
            collectionView = new CollectionView()
            {
                ThemeChangeSensitive = true,
                StyleName = "ListBackground",
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = SpToPx(108),
                ItemsLayouter = new LinearLayouter(),
                ScrollingDirection = ScrollableBase.Direction.Vertical,
                SelectionMode = ItemSelectionMode.Single,
            };

            // The scrollbar is shown only from the start of a drag until the scroll animation
            // ends.
            collectionView.ScrollDragStarted += (object o, ScrollEventArgs e) =>
            {
                collectionView.HideScrollbar = false;
            };

            collectionView.ScrollAnimationEnded += (object o, ScrollEventArgs e) =>
            {
                collectionView.HideScrollbar = true;
            };

            selectPlaylistContentArea.Add(collectionView);
            // Grow and shrink let the list take whatever height is left below the create button
            // and separator.
            FlexLayout.SetFlexGrow(collectionView, 1);
            FlexLayout.SetFlexShrink(collectionView, 1);

            // updating item template for the collection View.
            collectionView.ItemTemplate = new DataTemplate(() =>
            {
                DefaultLinearItem linearItem = new DefaultLinearItem("LinearItem")
                {
                    WidthSpecification = LayoutParamPolicies.MatchParent,
                    HeightSpecification = SpToPx(108),
                };

                linearItem.Seperator.BackgroundColor = UIColors.ItemSeperator;
                linearItem.Seperator.Padding = SpToPx(new Extents(0, 0, 0, 0));
                linearItem.Seperator.Margin = SpToPx(new Extents(0, 0, 0, 0));
                linearItem.Seperator.WidthSpecification = LayoutParamPolicies.MatchParent;

                linearItem.Label.SetBinding(TextLabel.TextProperty, "PlaylistName");

                linearItem.Label.FontStyle = UIFontStyles.NormalLight;
                linearItem.Padding = SpToPx(new Extents(0, 0, 0, 0));
                linearItem.Margin = SpToPx(new Extents(0, 0, 0, 0));

                return linearItem;
            });

            // Set ListItem data to Collection View.
            collectionView.ItemsSource = viewModel.ListViewModel;

            collectionView.BindingContext = viewModel;
            collectionView.SetBinding(CollectionView.SelectedItemProperty, "PlaylistSelectedItem");

            collectionView.SelectionChanged += OnSelectionChange;
        }

        /// <summary>
        /// Event callback to be called on CollectionView selection change.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void OnSelectionChange(object sender, SelectionChangedEventArgs e)
        {
            var collectionView = sender as CollectionView;

            var selectedItem = collectionView.SelectedItem;
            // A null selection happens when a failure branch below resets SelectedItem, so it is
            // logged and nothing is added.
            if (selectedItem == null)
            {
                Log.Error(MusicPlayerApp.LogTag, "Selected item is null");
                return;
            }

            var result = viewModel.AddTracksToPlaylist(selectedItem);
            switch (result)
            {
                case PlaylistMemberAddStatus.MemberCountExceeded:
                    ShowInfoMessage("Can't add more than 1000 tracks to a playlist");
                    // Clearing the selection lets the user pick the same playlist again to retry.
                    // It also raises SelectionChanged again with a null item, which the null check
                    // below ignores.
                    collectionView.SelectedItem = null;
                    return;
                case PlaylistMemberAddStatus.PlaylistCreationFailed:
                    ShowInfoMessage("Failed to create playlist");
                    collectionView.SelectedItem = null;
                    return;
                case PlaylistMemberAddStatus.Failed:
                    ShowInfoMessage("Failed to add member to playlist");
                    collectionView.SelectedItem = null;
                    return;
                case PlaylistMemberAddStatus.Added:
                    Log.Debug(MusicPlayerApp.LogTag, $"Tracks are added to playlist");
                    break;
            }

            // The create button handler never closes its own dialog on success. This closes it
            // when a selection completes while that dialog is still shown.
            if (createPlaylistDialog != null && createPlaylistDialog.IsOnWindow)
            {
                RemoveTheCreatePopup();
            }

            // Listeners get Added before the dialog is removed and before disposal is scheduled,
            // while the view is still intact.
            PlaylistMemberAdd?.Invoke(this, new PlaylistMemberAddEventArgs(PlaylistMemberAddStatus.Added));

            RemoveTheSelectPopup();
            // Disposal is deferred to the timer tick, so this view is not torn down while the
            // collection view that raised this event is still dispatching it.
            disposeTimer.Start();
        }

        /// <summary>
        /// Adds the label to show that there is no playlist created.
        /// </summary>
        private void AddNoListText()
        {
            noListText = new TextLabel()
            {
                StyleName = "ItemLabel",
                ThemeChangeSensitive = true,
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = SpToPx(108),
                PixelSize = SpToPx(32),
                Text = "No playlists available",
                HorizontalAlignment = HorizontalAlignment.Begin,
                VerticalAlignment = VerticalAlignment.Center,
                FontFamily = "BreezeSans",
                FontStyle = UIFontStyles.NormalLight,
            };

            selectPlaylistContentArea.Add(noListText);
        }

        /// <summary>
        /// Adds the button to cancel the select playlist dialog.
        /// </summary>
        private void AddSelectPlaylistCancelButton()
        {
            selectPlaylistActionArea = new View()
            {
                BackgroundColor = Color.Transparent,
                HeightSpecification = SpToPx(96),
                WidthSpecification = LayoutParamPolicies.MatchParent,
                Layout = new LinearLayout
                {
                    Margin = SpToPx(new Extents(0, 0, 64, 0)),
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center
                },
            };

            selectPlaylistCancelButton = new Button()
            {
                Size2D = SpToPx(new Size2D(336, 96)),
                Text = "Cancel",
                PointSize = SpToPx(32),
            };

            selectPlaylistActionArea.Add(selectPlaylistCancelButton);

            selectPlaylistCancelButton.TextLabel.FontStyle = UIFontStyles.AllNormal;
            selectPlaylistCancelButton.IsSelectable = true;

            selectPlaylistCancelButton.Clicked += SelectPlaylistCancelButtonClicked;
        }

        /// <summary>
        /// This callback function will be called when the key on the device is pressed.
        /// </summary>
        private void OnBackKey()
        {
            // Cancelled is reported before teardown. This path disposes immediately, unlike the
            // selection path, which waits for the timer.
            PlaylistMemberAdd?.Invoke(this, new PlaylistMemberAddEventArgs(PlaylistMemberAddStatus.Cancelled));

            RemoveTheSelectPopup();
            DeleteSelectorView();
        }

        /// <summary>
        /// Callback on click of select playlist dialog cancel button.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void SelectPlaylistCancelButtonClicked(object sender, ClickedEventArgs e)
        {
            OnBackKey();
        }

        /// <summary>
        /// Adds content area for create playlist dialog.
        /// </summary>
        private void AddCreatePlaylistContentArea()
        {
            createPlaylistContentArea = new View()
            {
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = SpToPx(146),
                BackgroundColor = Color.Transparent,
                Layout = new FlexLayout()
                {
                    Direction = FlexLayout.FlexDirection.Column,
                    ItemsAlignment = FlexLayout.AlignmentType.FlexStart,
                    Justification = FlexLayout.FlexJustification.FlexStart,
                    Margin = SpToPx(new Extents(0, 0, 40, 0)),
                },
            };

            var textLabel = new TextLabel()
            {
                StyleName = "TitleText",
                ThemeChangeSensitive = true,
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = SpToPx(48),
                PixelSize = SpToPx(32),
                Text = "Add playlist name.",
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                FontFamily = "BreezeSans",
                FontStyle = UIFontStyles.NormalLight,
                Margin = SpToPx(new Extents(0, 0, 0, 24)),
            };

            createPlaylistContentArea.Add(textLabel);

            AddInputArea();

            View itemSeparator = new View()
            {
                BackgroundColor = UIColors.ItemSeperator,
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = SpToPx(2),
            };

            createPlaylistContentArea.Add(itemSeparator);

            underText = new TextLabel()
            {
                StyleName = "ItemLabel",
                ThemeChangeSensitive = true,
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = SpToPx(36),
                PixelSize = SpToPx(24),
                Text = "Can't enter more than 64 characters.",
                HorizontalAlignment = HorizontalAlignment.Begin,
                VerticalAlignment = VerticalAlignment.Center,
                FontFamily = "BreezeSans",
                FontStyle = UIFontStyles.AllNormal,
            };

            createPlaylistContentArea.Add(underText);
        }

        /// <summary>
        /// Creates input area including text field and cross button.
        /// </summary>
        private void AddInputArea()
        {
            inputArea = new View()
            {
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = SpToPx(48),
                Layout = new FlexLayout()
                {
                    Direction = FlexLayout.FlexDirection.Row,
                    ItemsAlignment = FlexLayout.AlignmentType.Center,
                    Justification = FlexLayout.FlexJustification.FlexStart,
                },
            };

            textField = new TextField()
            {
                ThemeChangeSensitive = true,
                StyleName = "TextField",
                PixelSize = SpToPx(32),
                Size2D = SpToPx(new Size2D(DeviceInfo.IsPortrait ? 808 : 928, 48)),
                Position2D = SpToPx(new Position2D(0, 0)),
                Margin = SpToPx(new Extents(0, (ushort)(DeviceInfo.IsPortrait ? 0 : 48), 0, 0)),
                FontStyle = UIFontStyles.NormalLight,
                MaxLength = 65,
            };
            // The initial name is set before the handler is attached, so prefilled text does not
            // run TextFieldTextChanged and leaves the clear and create buttons in their default
            // state.
            textField.Text = viewModel.NewPlayListName;

            textField.TextChanged += TextFieldTextChanged;

            crossButton = new Button("ClearButton")
            {
                ThemeChangeSensitive = true,
                Position2D = SpToPx(new Position2D(DeviceInfo.IsPortrait ? 808 : 976, 6)),
            };

            crossButton.Clicked += (object o, ClickedEventArgs e) =>
            {
                textField.Text = string.Empty;
            };

            inputArea.Add(textField);
            inputArea.Add(crossButton);

            createPlaylistContentArea.Add(inputArea);
        }

        /// <summary>
        /// Event callback to be called on input area text field change.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void TextFieldTextChanged(object sender, TextField.TextChangedEventArgs e)
        {
            // Empty text hides the clear button and disables Create, so an empty name cannot be
            // submitted by click.
            var text = e.TextField.Text;
            if (string.IsNullOrEmpty(text))
            {
                crossButton.Hide();
                crossButton.IsSelectable = false;

                createPlaylistCreateButton.IsSelectable = false;
                createPlaylistCreateButton.IsEnabled = false;
            }
            else
            {
                crossButton.Show();
                crossButton.IsSelectable = true;

                createPlaylistCreateButton.IsSelectable = true;
                createPlaylistCreateButton.IsEnabled = true;
            }

            if (text.Length > 64)
            {
                ShowInfoMessage("Maximum number of characters reached");
                underText.Text = "Can't enter more than 64 characters.";
                // Assigning Text raises TextChanged again with 64 characters, which passes this
                // check, so the trim does not loop.
                textField.Text = text.Substring(0, 64);
            }
        }

        /// <summary>
        /// Adds buttons for create playlist dialog.
        /// </summary>
        private void AddCreatePlaylistButtons()
        {
            createPlaylistButtonArea = new View()
            {
                BackgroundColor = Color.Transparent,
                HeightSpecification = SpToPx(96),
                WidthSpecification = LayoutParamPolicies.MatchParent,
                Layout = new RelativeLayout
                {
                    Margin = SpToPx(new Extents(0, 0, 54, 0)),
                },
            };

            createPlaylistCancelButton = new Button("CancelButton")
            {
                ThemeChangeSensitive = true,
            };

            createPlaylistCancelButton.TextLabel.FontStyle = UIFontStyles.AllNormal;
            createPlaylistCancelButton.IsSelectable = true;
            createPlaylistCancelButton.Clicked += CreatePlaylistCancelButtonClicked;
            createPlaylistButtonArea.Add(createPlaylistCancelButton);

            RelativeLayout.SetLeftRelativeOffset(createPlaylistCancelButton, 0.0f);
            RelativeLayout.SetHorizontalAlignment(createPlaylistCancelButton, RelativeLayout.Alignment.Start);
            RelativeLayout.SetVerticalAlignment(createPlaylistCancelButton, RelativeLayout.Alignment.Start);

            createPlaylistCreateButton = new Button()
            {
                Size2D = SpToPx(new Size2D(336, 96)),
                Text = "Create",
                PointSize = SpToPx(32),
            };

            createPlaylistCreateButton.TextLabel.FontStyle = UIFontStyles.AllNormal;
            createPlaylistCreateButton.IsSelectable = true;
            createPlaylistCreateButton.Clicked += CreatePlaylistCreateButtonClicked;
            createPlaylistButtonArea.Add(createPlaylistCreateButton);

            RelativeLayout.SetRightRelativeOffset(createPlaylistCreateButton, 1.0f);
            RelativeLayout.SetHorizontalAlignment(createPlaylistCreateButton, RelativeLayout.Alignment.End);
            RelativeLayout.SetVerticalAlignment(createPlaylistCreateButton, RelativeLayout.Alignment.Start);
        }

        /// <summary>
        /// This callback function will be called when the key on the device is pressed on createPlaylistView.
        /// </summary>
        private void OnCreateDialogBackKeyPressed()
        {
            // The create dialog is detached before disposal, then the kept select dialog is shown
            // again.
            RemoveTheCreatePopup();
            DeleteTheCreatePopup();
            ShowTheSelectPopup();
        }

        /// <summary>
        /// Callback for clicking cancel button in create playlist dialog.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void CreatePlaylistCancelButtonClicked(object sender, ClickedEventArgs e)
        {
            OnCreateDialogBackKeyPressed();
        }

        /// <summary>
        /// Shows the info messages.
        /// </summary>
        /// <param name="message">String to show in info message.</param>
        private void ShowInfoMessage(string message)
        {
            Notification.MakeToast(message, Notification.ToastBottom).
                Post(Notification.ToastShort);
        }

        /// <summary>
        /// Callback for clicking create button in the Create playlist dialog.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void CreatePlaylistCreateButtonClicked(object sender, ClickedEventArgs e)
        {
            // IsNullOrWhiteSpace alone already covers null and empty. Either way, blank names are
            // rejected before the view model is asked.
            if (string.IsNullOrEmpty(textField.Text) || string.IsNullOrWhiteSpace(textField.Text))
            {
                ShowInfoMessage("Can't create playlist with empty or whitespace only characters");
            }
            // Check playlist exists.
            else if (!viewModel.CreatePlaylist(textField.Text))
            {
                ShowInfoMessage("Playlist name already in use.");
                underText.Text = "Playlist name already in use.";
            }
        }

        /// <summary>
        /// Delete/Remove the create popup when user cancels or select a playlist.
        /// </summary>
        private void DeleteTheCreatePopup()
        {
            // Also called from Dispose when the create dialog was never opened, so the null case
            // is expected.
            if (createPlaylistDialog == null)
            {
                Log.Debug(MusicPlayerApp.LogTag, $"CreatePlaylistDialog is not created yet");
                return;
            }

            // Unsubscribe before disposing so the handler holds no reference to the disposed
            // dialog.
            createPlaylistDialog.BackKeyPressed -= OnPlaylistCreateDialogBackKey;

            // Remove Children from inputArea.
            inputArea?.Remove(textField);
            textField?.Dispose();
            textField = null;

            inputArea?.Remove(crossButton);
            crossButton?.Dispose();
            crossButton = null;

            if (createPlaylistContentArea != null)
            {
                var children = createPlaylistContentArea.Children;
                // Remove shrinks Children, so always taking index 0 ends when the area is empty.
                // The text field and clear button were already removed above, so they are not
                // disposed twice here.
                while (children.Count > 0)
                {
                    View child = children[0];
                    createPlaylistContentArea.Remove(child);
                    child?.Dispose();
                }
            }

            inputArea = null;
            underText = null;

            // Remove Children from createPlaylistDialog.
            createPlaylistButtonArea.Remove(createPlaylistCancelButton);
            createPlaylistCancelButton?.Dispose();
            createPlaylistCancelButton = null;

            createPlaylistButtonArea.Remove(createPlaylistCreateButton);
            createPlaylistCreateButton?.Dispose();
            createPlaylistCreateButton = null;

            createPlaylistDialog.Dispose();
            createPlaylistDialog = null;

            createPlaylistContentArea = null;
        }

        /// <summary>
        /// Dispose the visuals of playlist selector view.
        /// </summary>
        /// <param name="type">Specified as Type values.</param>
        protected override void Dispose(DisposeTypes type)
        {
            // Repeated calls, for example a timer tick after a back key, return here without
            // touching cleared fields.
            if (Disposed)
            {
                return;
            }

            // Managed children are only released on explicit disposal; base disposal runs in every
            // case.
            if (type == DisposeTypes.Explicit)
            {
                // The create dialog is torn down first, because it may exist even though the
                // select dialog is the one still referenced below.
                DeleteTheCreatePopup();

                if (selectPlaylistDialog != null)
                {
                    selectPlaylistDialog.BackKeyPressed -= OnBackKeyPressed;
                }

                // Remove Children from selectPlaylistContentArea.
                if (selectPlaylistContentArea != null)
                {
                    var children = selectPlaylistContentArea.Children;
                    while (children.Count > 0)
                    {
                        View child = children[0];
                        selectPlaylistContentArea.Remove(child);
                        child?.Dispose();
                    }
                }

                // These children were already disposed by the loop above; only the fields are
                // cleared.
                createNewPlaylistButton = null;
                collectionView = null;
                noListText = null;

                // The cancel button lives in the action area, not the content area, so the loop
                // above does not reach it.
                selectPlaylistActionArea.Remove(selectPlaylistCancelButton);
                selectPlaylistCancelButton?.Dispose();
                selectPlaylistCancelButton = null;

                selectPlaylistDialog?.Dispose();
                selectPlaylistDialog = null;

                selectPlaylistContentArea = null;
                disposeTimer.Dispose();
                disposeTimer = null;
            }

            base.Dispose(type);
        }

        /// <summary>
        /// Delete/Remove the PlaylistSelectorView from the screen.
        /// </summary>
        private void DeleteSelectorView()
        {
            Dispose(DisposeTypes.Explicit);
        }

        /// <summary>
        /// Delete/Remove the select playlist dialog from the screen.
        /// </summary>
        private void RemoveTheSelectPopup()
        {
            // Only detaches the dialog from the window; it stays alive until Dispose.
            Window.Instance.Remove(selectPlaylistDialog);
        }

        /// <summary>
        /// Shows the select playlist dialog when user cancels the create playlist dialog.
        /// </summary>
        private void ShowTheSelectPopup()
        {
            if (selectPlaylistDialog != null)
            {
                Window.Instance.Add(selectPlaylistDialog);
            }
        }

        /// <summary>
        /// Delete/Remove the create playlist dialog from the screen.
        /// </summary>
        private void RemoveTheCreatePopup()
        {
            Window.Instance.Remove(createPlaylistDialog);
        }
    }
}
