// Stand-in for the UI toolkit's components: buttons, app bar, pages and navigator, and the theme
// that gives styles by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;

namespace Tizen.NUI.Components
{
    public class Control : View
    {
        /// <summary>Puts value in a slot of the control, in place of the view it held.</summary>
        internal void Replace(ref View slot, View value)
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

        /// <summary>The shown children, the first slot's view first and the second's next.</summary>
        internal IEnumerable<View> SlotsFirst(View first, View second)
        {
            return base.ShownChildren.OrderBy(child => child == first ? 0 : child == second ? 1 : 2);
        }
    }

    public class ClickedEventArgs : EventArgs
    {
    }

    public class Button : Control
    {
        public static readonly BindableProperty TextProperty = new BindableProperty(typeof(string), (view, value) => ((Button)view).Text = (string)value);
        public static readonly BindableProperty IsSelectedProperty = new BindableProperty(typeof(bool), (view, value) => ((Button)view).IsSelected = (bool)value);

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
            StyleName = style;
        }

        public Button(ButtonStyle buttonStyle)
        {
            Text = buttonStyle?.Text;
            StyleName = buttonStyle?.Name;
        }

        public string Text { get; set; }
        public bool IsSelectable { get; set; }
        public bool IsSelected { get; set; }
        public float PointSize { get; set; }
        public HorizontalAlignment TextAlignment { get; set; }
        public HorizontalAlignment ItemHorizontalAlignment { get; set; }
        public VerticalAlignment ItemVerticalAlignment { get; set; }
        public TextLabel TextLabel { get; } = new TextLabel();
        public ImageView Icon { get; } = new ImageView();

        public event EventHandler<ClickedEventArgs> Clicked;

        internal override string DisplayText => Text;
        internal override bool IsSelectedForDisplay => IsSelected;

        internal virtual void Click()
        {
            Clicked?.Invoke(this, new ClickedEventArgs());
        }
    }

    public class CheckBox : Button
    {
        /// <summary>Takes the theme's default check box style.</summary>
        public CheckBox() : base("Tizen.NUI.Components.CheckBox")
        {
        }

        public CheckBox(string style) : base(style)
        {
        }

        /// <summary>A click toggles the check before Clicked is raised.</summary>
        internal override void Click()
        {
            IsSelected = !IsSelected;
            base.Click();
        }
    }

    public class RecyclerViewItem : Button
    {
    }

    /// <summary>A list item showing a label, with a separator under it.</summary>
    public class DefaultLinearItem : RecyclerViewItem
    {
        public DefaultLinearItem()
        {
            Add(Label);
            Add(Seperator);
        }

        public DefaultLinearItem(string style) : this()
        {
            StyleName = style;
        }

        public TextLabel Label { get; } = new TextLabel();
        public View Seperator { get; } = new View();
        public new string Text
        {
            get => Label.Text;
            set => Label.Text = value;
        }
        public HorizontalAlignmentType CellHorizontalAlignment { get; set; }
        public VerticalAlignmentType CellVerticalAlignment { get; set; }

        internal override string DisplayText => Label.Text;
        internal override IEnumerable<View> ShownChildren => base.ShownChildren.Where(child => child != Label && child != Seperator);
    }

    public class DefaultTitleItem : DefaultLinearItem
    {
        public DefaultTitleItem(string style) : base(style)
        {
        }
    }

    public class ScrollOutOfBoundEventArgs : EventArgs
    {
    }

    public class ScrollEventArgs : EventArgs
    {
    }

    public class ScrollableBase : Control
    {
        public enum Direction
        {
            Vertical
        }

        public Direction ScrollingDirection { get; set; }
        public bool HideScrollbar { get; set; }

        /// <summary>
        /// This stub does no scrolling, so it never raises these events; the toolkit raises them
        /// when the user starts a drag and when a scroll animation ends.
        /// </summary>
        public event EventHandler<ScrollEventArgs> ScrollDragStarted;
        public event EventHandler<ScrollEventArgs> ScrollAnimationEnded;
    }

    public enum ItemSelectionMode
    {
        Single,
        Multiple
    }

    public class ItemsLayouter
    {
    }

    public class LinearLayouter : ItemsLayouter
    {
    }

    public class SelectionChangedEventArgs : EventArgs
    {
        internal SelectionChangedEventArgs(IEnumerable<object> previous, IEnumerable<object> current)
        {
            PreviousSelection = previous;
            CurrentSelection = current;
        }

        public IEnumerable<object> PreviousSelection { get; }
        public IEnumerable<object> CurrentSelection { get; }
    }

    /// <summary>
    /// Builds an item view per item of ItemsSource from ItemTemplate, with the item as its binding
    /// context (grouped: a header per group, then its items), and follows the source's changes.
    /// </summary>
    public class CollectionView : ScrollableBase
    {
        public static readonly BindableProperty SelectedItemProperty = new BindableProperty(typeof(object), (view, value) => ((CollectionView)view).SelectedItem = value);

        private readonly Dictionary<View, object> itemViews = new Dictionary<View, object>();
        private readonly SelectionList selectedItems;
        private IEnumerable itemsSource;
        private DataTemplate itemTemplate;
        private object selectedItem;

        public CollectionView()
        {
            selectedItems = new SelectionList(this);
        }

        public IEnumerable ItemsSource
        {
            get => itemsSource;
            set
            {
                if (itemsSource is INotifyCollectionChanged oldSource)
                {
                    oldSource.CollectionChanged -= OnSourceChanged;
                }
                itemsSource = value;
                if (value is INotifyCollectionChanged newSource)
                {
                    newSource.CollectionChanged += OnSourceChanged;
                }
                Rebuild();
            }
        }

        public DataTemplate ItemTemplate
        {
            get => itemTemplate;
            set
            {
                itemTemplate = value;
                Rebuild();
            }
        }

        public DataTemplate GroupHeaderTemplate { get; set; }
        public bool IsGrouped { get; set; }
        public ItemSelectionMode SelectionMode { get; set; }
        public ItemsLayouter ItemsLayouter { get; set; }

        public object SelectedItem
        {
            get => selectedItem;
            set
            {
                if (Equals(selectedItem, value))
                {
                    return;
                }
                var previous = selectedItem;
                selectedItem = value;
                WriteBack(SelectedItemProperty, value);
                OnSelectionChanged(new[] { previous }, new[] { value });
            }
        }

        public IList<object> SelectedItems => selectedItems;

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        private void OnSourceChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Rebuild();
        }

        private void OnSelectionChanged(IEnumerable<object> previous, IEnumerable<object> current)
        {
            foreach (var (view, item) in itemViews)
            {
                ((Button)view).IsSelected = Equals(item, selectedItem) && item != null || selectedItems.Contains(item);
            }
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(previous, current));
        }

        private void Rebuild()
        {
            // Every item gets its own view, and all of them are rebuilt from scratch on each
            // change, whereas the toolkit's CollectionView creates views only for the items in
            // sight and recycles them while scrolling.
            foreach (var view in Children.ToList())
            {
                Remove(view);
            }
            itemViews.Clear();
            if (itemsSource == null || itemTemplate == null)
            {
                return;
            }
            foreach (var entry in itemsSource)
            {
                if (IsGrouped)
                {
                    var header = (View)GroupHeaderTemplate.CreateContent();
                    header.BindingContext = entry;
                    Add(header);
                    foreach (var item in (IEnumerable)entry)
                    {
                        AddItem(item);
                    }
                }
                else
                {
                    AddItem(entry);
                }
            }
        }

        private void AddItem(object item)
        {
            var view = (View)itemTemplate.CreateContent();
            view.BindingContext = item;
            itemViews[view] = item;
            Add(view);
        }

        /// <summary>The user taps the shown item whose view shows label.</summary>
        internal bool Tap(string label)
        {
            foreach (var (view, item) in itemViews)
            {
                if (view.Visible && Window.Shows(view, label))
                {
                    if (SelectionMode == ItemSelectionMode.Multiple)
                    {
                        if (!selectedItems.Remove(item))
                        {
                            selectedItems.Add(item);
                        }
                    }
                    else if (SelectionMode == ItemSelectionMode.Single)
                    {
                        SelectedItem = item;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>The selected items of Multiple mode; each change raises SelectionChanged.</summary>
        private class SelectionList : Collection<object>
        {
            private readonly CollectionView owner;

            internal SelectionList(CollectionView owner)
            {
                this.owner = owner;
            }

            private void Change(Action change)
            {
                var previous = this.ToList();
                change();
                owner.OnSelectionChanged(previous, this.ToList());
            }

            protected override void InsertItem(int index, object item) => Change(() => base.InsertItem(index, item));
            protected override void RemoveItem(int index) => Change(() => base.RemoveItem(index));
            protected override void ClearItems() => Change(() => base.ClearItems());
        }
    }

    /// <summary>A dialog of a title, a content and an action area, shown in that order.</summary>
    public class AlertDialog : Control
    {
        private View titleContent, content, actionContent;

        public View TitleContent
        {
            get => titleContent;
            set => Replace(ref titleContent, value);
        }

        public View Content
        {
            get => content;
            set => Replace(ref content, value);
        }

        public View ActionContent
        {
            get => actionContent;
            set => Replace(ref actionContent, value);
        }

        internal override IEnumerable<View> ShownChildren => SlotsFirst(titleContent, content);
    }

    /// <summary>Toasts are printed as "toast: text".</summary>
    public class Notification
    {
        private readonly string text;

        public static readonly Position ToastBottom = new Position(0.5f, 1.0f, 0.0f);
        public const uint ToastShort = 2000;

        private Notification(string text)
        {
            this.text = text;
        }

        public static Notification MakeToast(string text, Position position)
        {
            // The position argument is ignored here, whereas the toolkit places the toast at that
            // position on the screen.
            return new Notification(text);
        }

        public void Post(uint duration)
        {
            // The duration is ignored and the text is printed once, whereas the toolkit shows a
            // toast window and dismisses it after duration milliseconds.
            Console.WriteLine("toast: " + text);
        }
    }

    public class ViewStyle : IDisposable
    {
        /// <summary>The name the console shows for a view made from this style.</summary>
        internal string Name { get; set; }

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
            return styles.TryGetValue(styleName, out var style) ? style : null;
        }
    }

    public static class ThemeManager
    {
        private static Theme theme = CreateDefaultTheme();

        public static ViewStyle GetStyle(string styleName)
        {
            return theme.GetStyle(styleName);
        }

        public static void ApplyTheme(Theme appTheme)
        {
            theme = appTheme;
        }

        private static Theme CreateDefaultTheme()
        {
            var theme = new Theme();
            // The default theme here holds only the app bar style, whose back button style carries
            // the name BackButton; any other style name, such as the one the parameterless
            // CheckBox asks for, gives null, whereas the toolkit's default theme has a style for
            // each of its components.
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

        internal override IEnumerable<View> ShownChildren => SlotsFirst(navigationContent, titleContent);
    }

    public class Page : Control
    {
    }

    public class ContentPage : Page
    {
        private View appBar, content;

        public AppBar AppBar
        {
            get => (AppBar)appBar;
            set => Replace(ref appBar, value);
        }

        public View Content
        {
            get => content;
            set => Replace(ref content, value);
        }

        internal override IEnumerable<View> ShownChildren => SlotsFirst(appBar, content);
    }

    /// <summary>
    /// A stack of pages: only the top one is shown; a pushed page whose app bar has automatic
    /// navigation content gets a back button that pops it when a page lies below.
    /// </summary>
    public class Navigator : Control
    {
        private readonly List<Page> pages = new List<Page>();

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
                // An empty stack gives null here, whereas the toolkit's Navigator throws
                // InvalidOperationException when there is no page to pop.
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
