/*
 * Builds the full-screen player from a PlayerViewModel: the image and labels bind to its
 * properties by name, and the buttons call PlaybackHelper to hide the player or switch play and
 * pause, or ask the view model for track details. AddTrackControls is static so MiniPlayer can add
 * the same title, artist and play controls to itself, bound to its own BindingContext. The view
 * subscribes to the view model's PropertyChanged and, on each ThumbnailPath change, extracts a
 * palette from the new art asynchronously and recolours its background.
 */
using System.ComponentModel;
using MusicPlayer.Core;
using MusicPlayer.ViewModels;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

namespace MusicPlayer.Views
{
    /// <summary>
    /// The full player: the current track's art, title and artist, play / pause and its details;
    /// the background takes the dominant colour of the track's art.
    /// </summary>
    internal class PlayerView : View
    {
        private readonly PlayerViewModel viewModel;

        public PlayerView(PlayerViewModel viewModel)
        {
            this.viewModel = viewModel;
            // The SetBinding calls below look up names such as ThumbnailPath on this context.
            BindingContext = viewModel;
            WidthResizePolicy = ResizePolicyType.FillToParent;
            HeightResizePolicy = ResizePolicyType.FillToParent;
            BackgroundColor = Color.White;
            Layout = new LinearLayout { LinearOrientation = LinearLayout.Orientation.Vertical };

            var backButton = new Button("BackButton");
            backButton.Clicked += (o, e) => PlaybackHelper.Instance.HidePlayer();
            Add(backButton);

            var albumArt = new ImageView { Size2D = new Size2D(520, 520).SpToPx() };
            albumArt.SetBinding(ImageView.ResourceUrlProperty, "ThumbnailPath");
            Add(albumArt);

            AddTrackControls(this);

            var detailsButton = new Button { Text = "Details" };
            detailsButton.Clicked += (o, e) => viewModel.ShowTrackDetails();
            Add(detailsButton);

            // Only ThumbnailPath changes have an effect; the handler ignores every other property.
            viewModel.PropertyChanged += OnViewModelPropertyChanged;
        }

        /// <summary>
        /// Adds the title and artist of the current track and the play / pause button, bound to
        /// the parent's PlayerViewModel.
        /// </summary>
        internal static void AddTrackControls(View parent)
        {
            var titleLabel = new TextLabel { StyleName = "TitleText", PixelSize = 36.SpToPx(), Ellipsis = true };
            titleLabel.SetBinding(TextLabel.TextProperty, "TrackTitle");
            parent.Add(titleLabel);

            var artistLabel = new TextLabel { StyleName = "ItemLabel", PixelSize = 28.SpToPx(), Ellipsis = true };
            artistLabel.SetBinding(TextLabel.TextProperty, "ArtistName");
            parent.Add(artistLabel);

            var playButton = new Button();
            playButton.SetBinding(Button.TextProperty, "PlayButtonText");
            playButton.Clicked += (o, e) => PlaybackHelper.Instance.ChangePlayingStatus();
            parent.Add(playButton);
        }

        public void ShowView()
        {
            Show();
        }

        public void HideView()
        {
            Hide();
        }

        /// <summary>
        /// Each ThumbnailPath change starts its own extraction, so several can be awaited at once
        /// and finish in any order.
        /// </summary>
        private async void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(PlayerViewModel.ThumbnailPath))
            {
                return;
            }
            // Captured before the await so that the finished palette can be matched to the
            // thumbnail it was made from.
            string thumbnailPath = viewModel.ThumbnailPath;
            var palette = await ColorExtractor.GetPaletteAsync(thumbnailPath);
            // A palette that arrives after the track changed again is dropped.
            if (thumbnailPath == viewModel.ThumbnailPath)
            {
                // White when the palette is null or has no dominant swatch.
                BackgroundColor = palette?.GetDominantSwatch()?.GetRgb() ?? Color.White;
            }
        }
    }
}
