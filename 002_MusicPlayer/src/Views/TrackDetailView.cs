/*
 * Builds a page that fills its parent with one labelled line per track field taken from a
 * TrackDetailViewModel, and shows it by adding itself to the window while it is being constructed.
 * The back button and the Back key both lead to Close, which takes the view off the window and
 * disposes it, so each instance is shown once.
 */
using System;
using MusicPlayer.ViewModels;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

namespace MusicPlayer.Views
{
    /// <summary>
    /// Shows the details of a track over the window, like the other overlays; Back closes it.
    /// </summary>
    internal class TrackDetailView : View
    {
        public TrackDetailView(TrackDetailViewModel viewModel)
        {
            StyleName = "AppBackground";
            WidthResizePolicy = ResizePolicyType.FillToParent;
            HeightResizePolicy = ResizePolicyType.FillToParent;
            Layout = new LinearLayout { LinearOrientation = LinearLayout.Orientation.Vertical };

            var backButton = new Button("BackButton");
            backButton.Clicked += (o, e) => Close();
            Add(backButton);

            Add(new TextLabel("Track details") { StyleName = "TitleText" });
            AddField("Title", viewModel.TrackTitle);
            AddField("Artist", viewModel.ArtistName);
            AddField("Album", viewModel.AlbumName);
            AddField("Duration", viewModel.Duration);
            AddField("Path", viewModel.FilePath);

            Window.Instance.Add(this);
            BackKeyPressed += OnBackKeyPressed;
        }

        private void AddField(string title, string value)
        {
            // One wrapping label per field, reading for example "Artist: value"; a null value
            // concatenates as empty, giving "Artist: ".
            Add(new TextLabel(title + ": " + value) { StyleName = "ItemLabel", MultiLine = true });
        }

        private void OnBackKeyPressed(object sender, EventArgs e)
        {
            Close();
        }

        private void Close()
        {
            Window.Instance.Remove(this);
            // Removed from the window before being disposed, undoing the add made in the
            // constructor.
            Dispose();
        }
    }
}
