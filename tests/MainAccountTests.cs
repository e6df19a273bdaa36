/*
 * Runs the accounts program's Main in this process through Host.Run, feeding it console commands,
 * then checks the printed view tree and the window's views afterwards. The tests cover the start
 * page, the back button, resizing and back keys.
 */
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Xunit;

namespace Tests
{
    public class MainAccountTests
    {
        private static readonly System.Reflection.Assembly Program = typeof(MainAccount.Program).Assembly;

        /// <summary>
        /// Lists every descendant of a view, each one before its own descendants.
        /// </summary>
        private static IEnumerable<View> All(View view) => view.Children.SelectMany(child => All(child).Prepend(child));

        [Fact]
        public void StartsOnTheAccountsPage()
        {
            var output = Host.Run(Program, "tree");

            // Four spaces put the app bar and the message at one depth, and six put the bar's
            // button and title one level deeper.
            Assert.Contains("    AppBar\n      Button BackButton\n      TextLabel \"Accounts\"\n    TextLabel \"Account provider not available\"", output);
        }

        [Fact]
        public void BackButtonPopsTheWidgetAndEndsTheRun()
        {
            var output = Host.Run(Program, "click BackButton", "tree");

            Assert.Contains("content info: WIDGET_ACTION=POP\nwidget terminated", output);
            // No prompt for the later tree command means the run ended before reading it.
            Assert.DoesNotContain("> tree", output);
            Assert.Empty(Window.Instance.GetDefaultNavigator().Children);
        }

        [Fact]
        public void ResizeFitsPageAndTitleToTheWindow()
        {
            Host.Run(Program, "resize 720 1280");

            var views = All(Window.Instance.GetDefaultLayer()).ToList();
            var page = views.OfType<ContentPage>().Single();
            Assert.Equal((720, 1280), (page.Size2D.Width, page.Size2D.Height));
            // The title is the window width less 175, so 720 - 175 = 545.
            Assert.Equal(720 - 175, views.OfType<TextLabel>().Single(label => label.Text == "Accounts").WidthSpecification);
        }

        [Fact]
        public void BackAndEscapeKeysEndTheApplicationOtherKeysDoNot()
        {
            Assert.Contains("> tree\nNavigator", Host.Run(Program, "key a", "tree"));
            Assert.DoesNotContain("> tree", Host.Run(Program, "key Escape", "tree"));
            Assert.DoesNotContain("> tree", Host.Run(Program, "key XF86Back", "tree"));
        }
    }
}
