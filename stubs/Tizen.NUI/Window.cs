// Stand-in for the UI host's one window: its layer of views, key and resize events.
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

namespace Tizen.NUI
{
    public class Layer : View
    {
    }

    public class Key
    {
        public enum StateType
        {
            Down,
            Up
        }

        public StateType State { get; internal set; }
        public string KeyPressedName { get; internal set; }
    }

    public class Window
    {
        private readonly Layer defaultLayer = new Layer();
        private Navigator navigator;

        public static Window Instance { get; internal set; } = new Window();

        public Size2D Size { get; set; } = new Size2D(1920, 1080);
        public Size2D WindowSize => Size;
        public Color BackgroundColor { get; set; }

        public event EventHandler<KeyEventArgs> KeyEvent;
        public event EventHandler<ResizedEventArgs> Resized;

        public class KeyEventArgs : EventArgs
        {
            public Key Key { get; internal set; }
        }

        public class ResizedEventArgs : EventArgs
        {
        }

        public void Add(View view)
        {
            defaultLayer.Add(view);
        }

        public void Remove(View view)
        {
            defaultLayer.Remove(view);
        }

        public Layer GetDefaultLayer()
        {
            return defaultLayer;
        }

        public Navigator GetDefaultNavigator()
        {
            if (navigator == null)
            {
                navigator = new Navigator();
                Add(navigator);
            }
            return navigator;
        }

        public void SetTransparency(bool transparent)
        {
        }

        internal bool Contains(View view)
        {
            while (view.ParentView != null)
            {
                view = view.ParentView;
            }
            return view == defaultLayer;
        }

        /// <summary>The shown views attached to the window, depth first, with their depth.</summary>
        internal IEnumerable<(View View, int Depth)> ShownViews()
        {
            return ShownViews(defaultLayer, 0);
        }

        /// <summary>
        /// The shown views a touch can reach: those of the last view added to the window first,
        /// since it lies over the others; a touch that misses them lands on that view's own area,
        /// and reaches the views below only when its TouchEvent does not consume it.
        /// </summary>
        internal IEnumerable<View> TouchableViews()
        {
            foreach (var top in defaultLayer.ShownChildren.Reverse())
            {
                foreach (var view in ShownViews(top, 0).Select(item => item.Item1).Prepend(top))
                {
                    yield return view;
                }
                if (top.Touch())
                {
                    yield break;
                }
            }
        }

        private static IEnumerable<(View, int)> ShownViews(View parent, int depth)
        {
            return parent.ShownChildren.SelectMany(child => new[] { (child, depth) }.Concat(ShownViews(child, depth + 1)));
        }

        /// <summary>Whether the view or one of its shown descendants shows label.</summary>
        internal static bool Shows(View view, string label)
        {
            return view.DisplayText == label || ShownViews(view, 0).Any(item => item.Item1.DisplayText == label);
        }

        /// <summary>Key down then up; the back keys also reach the last view added to the window.</summary>
        internal void FeedKey(string name)
        {
            foreach (var state in new[] { Key.StateType.Down, Key.StateType.Up })
            {
                KeyEvent?.Invoke(this, new KeyEventArgs { Key = new Key { State = state, KeyPressedName = name } });
            }
            if (name == "XF86Back" || name == "Escape")
            {
                defaultLayer.Children.LastOrDefault()?.OnBackKeyPressed();
            }
        }

        internal void Resize(int width, int height)
        {
            Size = new Size2D(width, height);
            Resized?.Invoke(this, new ResizedEventArgs());
        }
    }
}
