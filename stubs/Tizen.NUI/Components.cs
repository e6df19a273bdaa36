// Stand-in for the UI toolkit's components: buttons, app bar, pages and navigator, and the theme
// that gives styles by name.
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI.Components
{
    public class Control : View
    {
    }

    public class ClickedEventArgs : EventArgs
    {
    }

    public class Button : Control
    {
        private readonly string styleName;

        public enum StateType
        {
            Normal,
            Focused,
            Disabled,
            Selected,
            Pressed
        }

        public Button()
        {
        }

        public Button(string style) : this(ThemeManager.GetStyle(style) as ButtonStyle)
        {
            styleName = style;
        }

        public Button(ButtonStyle buttonStyle)
        {
            Text = buttonStyle?.Text;
            styleName = buttonStyle?.Name;
        }

        public string Text { get; set; }
        public bool IsSelectable { get; set; }

        public event EventHandler<ClickedEventArgs> Clicked;

        internal override string DisplayText => Text;
        internal override string StyleName => styleName;

        internal virtual void Click()
        {
            Clicked?.Invoke(this, new ClickedEventArgs());
        }
    }

    public class RecyclerViewItem : Button
    {
    }

    public class DefaultLinearItem : RecyclerViewItem
    {
        public HorizontalAlignmentType CellHorizontalAlignment { get; set; }
        public VerticalAlignmentType CellVerticalAlignment { get; set; }
    }

    public class ScrollOutOfBoundEventArgs : EventArgs
    {
    }

    public class ScrollableBase : Control
    {
        public enum Direction
        {
            Horizontal,
            Vertical
        }

        public Direction ScrollingDirection { get; set; }
        public bool HideScrollbar { get; set; }
    }

    public class ViewStyle : IDisposable
    {
        /// <summary>The name the console shows for a view made from this style.</summary>
        internal string Name { get; set; }

        internal virtual ViewStyle Clone()
        {
            return (ViewStyle)MemberwiseClone();
        }

        public void Dispose()
        {
        }
    }

    public class ControlStyle : ViewStyle
    {
    }

    public class ButtonStyle : ControlStyle
    {
        public string Text { get; set; }
    }

    public class AppBarStyle : ControlStyle
    {
        public ButtonStyle BackButton { get; set; }

        internal override ViewStyle Clone()
        {
            var clone = (AppBarStyle)base.Clone();
            clone.BackButton = (ButtonStyle)BackButton?.Clone();
            return clone;
        }
    }

    public class Theme
    {
        private readonly Dictionary<string, ViewStyle> styles = new Dictionary<string, ViewStyle>();

        public void AddStyle(string styleName, ViewStyle style)
        {
            style.Name ??= styleName;
            styles[styleName] = style;
        }

        internal ViewStyle GetStyle(string styleName)
        {
            return styles.TryGetValue(styleName, out var style) ? style.Clone() : null;
        }
    }

    public static class ThemeManager
    {
        private static readonly Theme defaultTheme = CreateDefaultTheme();

        public static ViewStyle GetStyle(string styleName)
        {
            return defaultTheme.GetStyle(styleName);
        }

        private static Theme CreateDefaultTheme()
        {
            var theme = new Theme();
            theme.AddStyle("Tizen.NUI.Components.AppBar", new AppBarStyle { BackButton = new ButtonStyle { Name = "BackButton" } });
            return theme;
        }
    }

    public class AppBar : Control
    {
        private View navigationContent, titleContent;

        public bool AutoNavigationContent { get; set; } = true;

        public View NavigationContent
        {
            get => navigationContent;
            set => Replace(ref navigationContent, value);
        }

        public View TitleContent
        {
            get => titleContent;
            set => Replace(ref titleContent, value);
        }

        public string Title
        {
            get => (titleContent as TextLabel)?.Text;
            set => TitleContent = new TextLabel(value);
        }

        internal override IEnumerable<View> ShownChildren =>
            new[] { navigationContent, titleContent }.Where(child => child != null && child.ParentView == this)
            .Concat(base.ShownChildren.Where(child => child != navigationContent && child != titleContent))
            .Where(child => child.Visible);

        private void Replace(ref View slot, View value)
        {
            if (slot != null)
            {
                Remove(slot);
            }
            slot = value;
            if (value != null)
            {
                Add(value);
            }
        }
    }

    public class Page : Control
    {
        public Navigator Navigator => ParentView as Navigator;
    }

    public class ContentPage : Page
    {
        private AppBar appBar;
        private View content;

        public AppBar AppBar
        {
            get => appBar;
            set
            {
                appBar?.Unparent();
                appBar = value;
                if (value != null)
                {
                    Add(value);
                }
            }
        }

        public View Content
        {
            get => content;
            set
            {
                content?.Unparent();
                content = value;
                if (value != null)
                {
                    Add(value);
                }
            }
        }

        internal override IEnumerable<View> ShownChildren => base.ShownChildren.OrderBy(child => child == appBar ? 0 : child == content ? 1 : 2);
    }

    /// <summary>
    /// A stack of pages: only the top one is shown; a pushed page whose app bar has automatic
    /// navigation content gets a back button that pops it when a page lies below.
    /// </summary>
    public class Navigator : Control
    {
        private readonly List<Page> pages = new List<Page>();

        public int PageCount => pages.Count;

        public void Push(Page page)
        {
            if (page is ContentPage { AppBar: { AutoNavigationContent: true, NavigationContent: null } appBar } && pages.Count > 0)
            {
                var backButton = new Button(((AppBarStyle)ThemeManager.GetStyle("Tizen.NUI.Components.AppBar")).BackButton);
                backButton.Clicked += (o, e) => Pop();
                appBar.NavigationContent = backButton;
            }
            pages.LastOrDefault()?.Hide();
            pages.Add(page);
            Add(page);
        }

        public Page Pop()
        {
            var page = pages.LastOrDefault();
            if (page == null)
            {
                return null;
            }
            Remove(page);
            return page;
        }

        public override void Remove(View child)
        {
            pages.Remove(child as Page);
            base.Remove(child);
            pages.LastOrDefault()?.Show();
        }
    }
}
