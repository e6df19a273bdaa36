using MusicPlayer.Core;
using MusicPlayer.ViewModels;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

namespace MusicPlayer.Views
{
    /// <summary>
    /// The bar under the main view that shows the current track once the full player is closed;
    /// it pauses and resumes, and opens the full player again.
    /// </summary>
    internal class MiniPlayer : View
    {
        public MiniPlayer(PlayerViewModel viewModel)
        {
            BindingContext = viewModel;
            WidthSpecification = LayoutParamPolicies.MatchParent;
            HeightSpecification = 120.SpToPx();
            Layout = new LinearLayout { LinearOrientation = LinearLayout.Orientation.Horizontal };

            var openButton = new Button { Name = "OpenPlayer" };
            openButton.Clicked += (o, e) => PlaybackHelper.Instance.ShowPlayer();
            Add(openButton);

            PlayerView.AddTrackControls(this);
        }

        public void ShowView()
        {
            Show();
        }

        public void HideView()
        {
            Hide();
        }
    }
}
