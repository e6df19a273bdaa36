/*
 * Builds the account screen, a transparent app bar with a back button and a title over a white
 * page with a fixed message, and reports when the user leaves it. The constructor creates the app
 * bar first, because the content page attaches it. GetContentPage hands the page to the widget for
 * display, and UpdateView refits the page and title to the window on each resize. A back-button
 * click disposes both views through CleanUp and only then raises ApplicationClosed, so its
 * handlers must not touch them.
 */
using MainAccount.Views;
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using ButtonStateType = Tizen.NUI.Components.Button.StateType;
using Log = Tizen.Log;

namespace MainAccount
{
    internal class ViewManager
    {
        AppBar appBar;
        ContentPage contentPage;

        public ViewManager()
        {
            // Order matters: CreateContentPage reads appBar, which would still be null if this ran
            // second.
            CreateAppBar();
            CreateContentPage();
        }

        public void CleanUp()
        {
            appBar?.Dispose();
            contentPage?.Dispose();
        }

        public ContentPage GetContentPage()
        {
            return contentPage;
        }

        private void CreateAppBar()
        {
            appBar = new AppBar()
            {
                AutoNavigationContent = false,
                BackgroundColor = Color.Transparent,
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = 100.SpToPx()
            };

            // The theme's AppBar style is read only to copy its back-button look, and it is
            // disposed once the button exists.
            var appBarStyle = ThemeManager.GetStyle("Tizen.NUI.Components.AppBar") as AppBarStyle;

            var backButton = new Button(appBarStyle.BackButton);
            backButton.Clicked += (object source, ClickedEventArgs e) =>
            {
                CloseAccount();
            };
            appBar.NavigationContent = backButton;
            // Pins the back button to the app bar's left edge, centred vertically.
            RelativeLayout.SetLeftTarget(appBar.NavigationContent, appBar);
            RelativeLayout.SetLeftRelativeOffset(appBar.NavigationContent, 0.0f);
            RelativeLayout.SetVerticalAlignment(appBar.NavigationContent, RelativeLayout.Alignment.Center);

            appBarStyle.Dispose();

            var title = new TextLabel("Accounts")
            {
                WidthSpecification = Window.Instance.Size.Width - 175.SpToPx()
            };
            title.PixelSize = 40.SpToPx();
            title.FontFamily = "BreezeSans";
            appBar.TitleContent = title;
            RelativeLayout.SetLeftTarget(appBar.TitleContent, appBar.NavigationContent);
            // Offset 1.0 places the title's left edge at the back button's right edge.
            RelativeLayout.SetLeftRelativeOffset(appBar.TitleContent, 1.0f);
            RelativeLayout.SetVerticalAlignment(appBar.TitleContent, RelativeLayout.Alignment.Center);
        }

        public event EventHandler<EventArgs> ApplicationClosed;

        private void CloseAccount()
        {
            CleanUp();
            // CleanUp runs before the event, so subscribers receive it after both views are
            // disposed.
            ApplicationClosed(this, new EventArgs());
        }

        private void CreateContentPage()
        {
            contentPage = new ContentPage()
            {
                AppBar = appBar,
                BackgroundColor = Color.White,
                Content = new TextLabel()
                {
                    HeightResizePolicy = ResizePolicyType.FillToParent,
                    WidthResizePolicy = ResizePolicyType.FillToParent,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                    TextColor = Color.Black,
                    PointSize = 15.0f,
                    Text = "Account provider not available"
                }
            };
        }

        public void UpdateView()
        {
            Log.Info("TESTAPP", "UpdateVIew");
            // The size comes from Window.Instance, not from the widget's window.
            contentPage.Size2D = new Size2D(Window.Instance.Size.Width, Window.Instance.Size.Height);
            // Repeats the title-width formula from CreateAppBar so the title follows width
            // changes.
            appBar.TitleContent.WidthSpecification = Window.Instance.Size.Width - 175.SpToPx();
        }
    }
}
