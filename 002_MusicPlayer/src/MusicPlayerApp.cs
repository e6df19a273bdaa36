using MusicPlayer.Core;
using MusicPlayer.Media;
using MusicPlayer.Views;
using Tizen.NUI;
using Tizen.NUI.Components;

namespace MusicPlayer
{
    /// <summary>
    /// The music player: applies the app theme and shows the main view.
    /// </summary>
    public class MusicPlayerApp : NUIApplication
    {
        public const string LogTag = "MUSIC_PLAYER";

        protected override void OnCreate()
        {
            base.OnCreate();
            ThemeManager.ApplyTheme(CreateTheme());
            Window.Instance.Add(new MainView());
        }

        protected override void OnTerminate()
        {
            PlayerController.Instance.Destroy();
            Contents.Dispose();
            base.OnTerminate();
        }

        /// <summary>
        /// The styles that give their buttons a text of their own.
        /// </summary>
        private static Theme CreateTheme()
        {
            var theme = new Theme();
            theme.AddStyle("CancelButton", new ButtonStyle { Text = "Cancel" });
            theme.AddStyle("PlaylistCreate", new ButtonStyle { Text = "Create new playlist" });
            return theme;
        }

        static void Main(string[] args)
        {
            new MusicPlayerApp().Run(args);
        }
    }
}
