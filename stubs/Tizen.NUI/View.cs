// Stand-in for the UI toolkit's views: a real tree of views with binding; what only changes the look
// is a plain property, nothing is laid out or drawn.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Tizen.NUI.Binding;

namespace Tizen.NUI
{
    public enum DisposeTypes
    {
        Explicit
    }

    public delegate R EventHandlerWithReturnType<T, U, R>(T source, U e);
}

namespace Tizen.NUI.BaseComponents
{
    public class View : IDisposable
    {
        private readonly List<View> children = new List<View>();
        private readonly List<(BindableProperty Property, string Path)> bindings = new List<(BindableProperty, string)>();
        private View parent;
        private object bindingContext;
        private bool hasBindingContext;
        private INotifyPropertyChanged boundSource;

        public static readonly BindableProperty IsEnabledProperty = new BindableProperty(typeof(bool), (view, value) => view.IsEnabled = (bool)value);

        public View()
        {
        }

        public List<View> Children => children;
        internal View ParentView => parent;
        internal bool Visible { get; private set; } = true;
        protected bool Disposed { get; private set; }

        public string Name { get; set; }
        public string StyleName { get; set; }
        public bool ThemeChangeSensitive { get; set; }
        public Color BackgroundColor { get; set; }
        public Size2D Size2D { get; set; }
        public Size2D Size { get; set; }
        public float SizeWidth { get; set; }
        public Position2D Position2D { get; set; }
        public float Opacity { get; set; }
        public int WidthSpecification { get; set; }
        public int HeightSpecification { get; set; }
        public Extents Margin { get; set; }
        public Extents Padding { get; set; }
        public LayoutItem Layout { get; set; }
        public Vector4 CornerRadius { get; set; }
        public Position PivotPoint { get; set; }
        public ResizePolicyType WidthResizePolicy { get; set; }
        public ResizePolicyType HeightResizePolicy { get; set; }
        public virtual bool IsEnabled { get; set; } = true;

        public bool IsOnWindow => Window.Instance.Contains(this);

        public event EventHandlerWithReturnType<object, TouchEventArgs, bool> TouchEvent;
        public event EventHandler BackKeyPressed;
        public event EventHandler RemovedFromWindow;

        public class TouchEventArgs : EventArgs
        {
        }

        /// <summary>A view is true while it exists and is not disposed.</summary>
        public static bool operator true(View view) => view != null && !view.Disposed;
        public static bool operator false(View view) => view == null || view.Disposed;

        /// <summary>Inherited from the parent until the view gets one of its own.</summary>
        public object BindingContext
        {
            get => hasBindingContext ? bindingContext : parent?.BindingContext;
            set
            {
                bindingContext = value;
                hasBindingContext = true;
                OnBindingContextChanged();
            }
        }

        /// <summary>Shows the property at path of the binding context, and follows its changes.</summary>
        public void SetBinding(BindableProperty property, string path)
        {
            bindings.Add((property, path));
            OnBindingContextChanged();
        }

        private void OnBindingContextChanged()
        {
            if (boundSource != null)
            {
                boundSource.PropertyChanged -= OnSourcePropertyChanged;
            }
            boundSource = bindings.Count > 0 ? BindingContext as INotifyPropertyChanged : null;
            if (boundSource != null)
            {
                boundSource.PropertyChanged += OnSourcePropertyChanged;
            }
            foreach (var binding in bindings)
            {
                PushBinding(binding.Property, binding.Path);
            }
            foreach (var child in children.Where(child => !child.hasBindingContext))
            {
                child.OnBindingContextChanged();
            }
        }

        private void OnSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            foreach (var binding in bindings.Where(binding => binding.Path == e.PropertyName))
            {
                PushBinding(binding.Property, binding.Path);
            }
        }

        private void PushBinding(BindableProperty property, string path)
        {
            var context = BindingContext;
            // The path is looked up as a single public property name on the context's type, so a
            // dotted path such as "Item.Name" finds nothing and the view keeps its current value,
            // whereas NUI's binding follows each step of the path.
            var source = context?.GetType().GetProperty(path);
            if (source != null)
            {
                property.SetValue(this, source.GetValue(context));
            }
        }

        /// <summary>Writes a value the user changed back to the bound property of the context.</summary>
        internal void WriteBack(BindableProperty property, object value)
        {
            var context = BindingContext;
            foreach (var binding in bindings.Where(binding => binding.Property == property))
            {
                var target = context?.GetType().GetProperty(binding.Path);
                if (target != null && target.CanWrite && !Equals(target.GetValue(context), value))
                {
                    target.SetValue(context, value);
                }
            }
        }

        protected virtual void OnInitialize()
        {
        }

        public virtual void Add(View child)
        {
            child.Unparent();
            children.Add(child);
            child.parent = this;
            if (!child.hasBindingContext)
            {
                child.OnBindingContextChanged();
            }
        }

        public virtual void Remove(View child)
        {
            if (child == null)
            {
                return;
            }
            var wasOnWindow = child.IsOnWindow;
            if (children.Remove(child))
            {
                child.parent = null;
                if (wasOnWindow)
                {
                    child.OnRemovedFromWindow();
                }
            }
        }

        private void OnRemovedFromWindow()
        {
            RemovedFromWindow?.Invoke(this, EventArgs.Empty);
            foreach (var child in children.ToList())
            {
                child.OnRemovedFromWindow();
            }
        }

        /// <summary>A touch on the view's own area: whether a TouchEvent handler consumed it.</summary>
        internal bool Touch()
        {
            return TouchEvent?.Invoke(this, new TouchEventArgs()) == true;
        }

        internal void OnBackKeyPressed()
        {
            BackKeyPressed?.Invoke(this, EventArgs.Empty);
        }

        public void Unparent()
        {
            parent?.Remove(this);
        }

        public void Show()
        {
            Visible = true;
        }

        public void Hide()
        {
            Visible = false;
        }

        /// <summary>The children the console shows and clicks, in the order they appear.</summary>
        internal virtual IEnumerable<View> ShownChildren => children.Where(child => child.Visible);

        /// <summary>What the console prints of this view.</summary>
        internal virtual string DisplayText => null;
        internal virtual bool IsSelectedForDisplay => false;

        public void Dispose()
        {
            Dispose(DisposeTypes.Explicit);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }
            Unparent();
            Disposed = true;
        }
    }

    public class TextLabel : View
    {
        public static readonly BindableProperty TextProperty = new BindableProperty(typeof(string), (view, value) => ((TextLabel)view).Text = (string)value);

        public TextLabel()
        {
        }

        public TextLabel(string text)
        {
            Text = text;
        }

        public string Text { get; set; }
        public float PixelSize { get; set; }
        public float PointSize { get; set; }
        public string FontFamily { get; set; }
        public Color TextColor { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public bool MultiLine { get; set; }
        public bool Ellipsis { get; set; }
        public float FontSizeScale { get; set; }
        public PropertyMap FontStyle { get; set; }

        internal override string DisplayText => Text;
    }

    public class TextField : View
    {
        private string text;

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public class TextChangedEventArgs : EventArgs
        {
            public TextField TextField { get; internal set; }
        }

        /// <summary>Setting a different text raises TextChanged.</summary>
        public string Text
        {
            get => text;
            set
            {
                if (text == value)
                {
                    return;
                }
                text = value;
                TextChanged?.Invoke(this, new TextChangedEventArgs { TextField = this });
            }
        }

        public string PlaceholderText { get; set; }
        public string PlaceholderTextFocused { get; set; }
        public float PixelSize { get; set; }
        public int MaxLength { get; set; }
        public PropertyMap FontStyle { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }

        internal override string DisplayText => Text;
    }

    public class ImageView : View
    {
        public static readonly BindableProperty ResourceUrlProperty = new BindableProperty(typeof(string), (view, value) => ((ImageView)view).ResourceUrl = (string)value);

        public string ResourceUrl { get; set; }
    }

    /// <summary>Plays nothing: it only checks that its animation file can be read.</summary>
    public class LottieAnimationView : ImageView
    {
        /// <summary>
        /// Both arguments are ignored: the view is never scaled, and shown set to false still
        /// leaves it visible, whereas NUI's constructor scales the animation and hides the view
        /// when shown is false.
        /// </summary>
        public LottieAnimationView(float scale, bool shown)
        {
        }

        public string URL { get; set; }
        public int LoopCount { get; set; }

        public void Play()
        {
            if (!System.IO.File.Exists(URL))
            {
                Log.Error("NUI", "LottieAnimationView: cannot read " + URL);
            }
        }

        public void Stop()
        {
        }
    }
}

namespace Tizen.NUI.Binding
{
    using Tizen.NUI.BaseComponents;

    /// <summary>A view property that a binding can set; values are converted to its type.</summary>
    public class BindableProperty
    {
        private readonly Type type;
        private readonly Action<View, object> setter;

        internal BindableProperty(Type type, Action<View, object> setter)
        {
            this.type = type;
            this.setter = setter;
        }

        internal void SetValue(View view, object value)
        {
            // Only a string property converts, through ToString with null kept as null; any other
            // value reaches the setter unchanged, so the IsEnabled setter's cast throws for the
            // string "true", which NUI's binding would convert to a bool.
            setter(view, type == typeof(string) ? value?.ToString() : value);
        }
    }

    public class DataTemplate
    {
        private readonly Func<object> loadTemplate;

        public DataTemplate(Func<object> loadTemplate)
        {
            this.loadTemplate = loadTemplate;
        }

        public object CreateContent()
        {
            return loadTemplate();
        }
    }
}
