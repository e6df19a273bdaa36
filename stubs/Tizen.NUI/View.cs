// Stand-in for the UI toolkit's views: a real tree of views; what only changes the look is a plain
// property, nothing is laid out or drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.NUI
{
    public enum DisposeTypes
    {
        Explicit,
        Implicit
    }
}

namespace Tizen.NUI.BaseComponents
{
    public class View : IDisposable
    {
        private readonly List<View> children = new List<View>();
        private View parent;

        public View()
        {
        }

        public IList<View> Children => children.AsReadOnly();
        internal View ParentView => parent;
        internal bool Visible { get; private set; } = true;
        protected bool Disposed { get; private set; }

        public string Name { get; set; }
        public Color BackgroundColor { get; set; }
        public Size2D Size2D { get; set; }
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

        public virtual void Add(View child)
        {
            child.Unparent();
            children.Add(child);
            child.parent = this;
        }

        public virtual void Remove(View child)
        {
            if (children.Remove(child))
            {
                child.parent = null;
            }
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

        /// <summary>What the console prints of this view: its text, name or style name.</summary>
        internal virtual string DisplayText => null;
        internal virtual string StyleName => null;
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
        public float FontSizeScale { get; set; }
        public PropertyMap FontStyle { get; set; }

        internal override string DisplayText => Text;
    }
}
