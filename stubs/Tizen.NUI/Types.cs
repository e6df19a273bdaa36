// Stand-in for the UI toolkit's value types and layouts: plain values, nothing is computed from them.
using System;
using System.Globalization;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public class Color
    {
        /// <summary>
        /// Alpha is accepted but dropped, because this stub has no A property; NUI's Color keeps
        /// the alpha and exposes it as A.
        /// </summary>
        public Color(float r, float g, float b, float a)
        {
            R = r;
            G = g;
            B = b;
        }

        /// <summary>A colour from "#RRGGBB" or "#RRGGBBAA".</summary>
        public Color(string hex)
        {
            float Part(int index) => index + 2 <= hex.Length ? int.Parse(hex.Substring(index, 2), NumberStyles.HexNumber) / 255f : 1f;
            R = Part(1);
            G = Part(3);
            B = Part(5);
        }

        public float R { get; }
        public float G { get; }
        public float B { get; }

        public static readonly Color Transparent = new Color(0, 0, 0, 0);
        public static readonly Color White = new Color(1, 1, 1, 1);
        public static readonly Color Black = new Color(0, 0, 0, 1);
    }

    public class Size2D
    {
        public Size2D(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; set; }
        public int Height { get; set; }
    }

    public class Position
    {
        /// <summary>
        /// The coordinates are discarded and this stub exposes no X, Y or Z, unlike NUI's Position,
        /// which stores them.
        /// </summary>
        public Position(float x, float y, float z)
        {
        }
    }

    public static class PivotPoint
    {
        public static readonly Position Center = new Position(0.5f, 0.5f, 0.5f);
    }

    public class Extents
    {
        /// <summary>
        /// The four values are discarded; NUI's Extents keeps them as Start, End, Top and Bottom.
        /// </summary>
        public Extents(ushort start, ushort end, ushort top, ushort bottom)
        {
        }
    }

    public class Vector4
    {
        public Vector4(float x, float y, float z, float w)
        {
        }
    }

    public static class LayoutParamPolicies
    {
        public const int MatchParent = -1;
        public const int WrapContent = -2;
    }

    public enum ResizePolicyType
    {
        FillToParent
    }

    public enum HorizontalAlignment
    {
        Begin,
        Center
    }

    public enum VerticalAlignment
    {
        Top,
        Center
    }

    public enum HorizontalAlignmentType
    {
        Center
    }

    public enum VerticalAlignmentType
    {
        Center
    }

    public class PropertyValue
    {
        public PropertyValue(string value)
        {
        }
    }

    public class PropertyMap
    {
        /// <summary>
        /// Stores nothing and returns the same map; NUI's PropertyMap keeps each key and value that
        /// is added.
        /// </summary>
        public PropertyMap Add(string key, PropertyValue value)
        {
            return this;
        }
    }

    public class Position2D
    {
        public Position2D(int x, int y)
        {
        }
    }

    public class LayoutItem
    {
        public Extents Padding { get; set; }
        public Extents Margin { get; set; }
    }

    public class LinearLayout : LayoutItem
    {
        public enum Orientation
        {
            Horizontal,
            Vertical
        }

        public Orientation LinearOrientation { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
    }

    public class FlexLayout : LayoutItem
    {
        public enum FlexDirection
        {
            Column,
            Row
        }

        public enum AlignmentType
        {
            FlexStart,
            Center
        }

        public enum FlexJustification
        {
            FlexStart
        }

        public FlexDirection Direction { get; set; }
        public AlignmentType ItemsAlignment { get; set; }
        public FlexJustification Justification { get; set; }

        /// <summary>
        /// Empty here, as are the RelativeLayout setters below; in NUI these store layout
        /// parameters on the view.
        /// </summary>
        public static void SetFlexGrow(View view, float flexGrow)
        {
        }

        public static void SetFlexShrink(View view, float flexShrink)
        {
        }
    }

    public class RelativeLayout : LayoutItem
    {
        public enum Alignment
        {
            Start,
            Center,
            End
        }

        public static void SetLeftTarget(View view, View reference)
        {
        }

        public static void SetLeftRelativeOffset(View view, float value)
        {
        }

        public static void SetVerticalAlignment(View view, Alignment value)
        {
        }

        public static void SetHorizontalAlignment(View view, Alignment value)
        {
        }

        public static void SetRightTarget(View view, View reference)
        {
        }

        public static void SetRightRelativeOffset(View view, float value)
        {
        }

        public static void SetFillHorizontal(View view, bool value)
        {
        }
    }

    /// <summary>Unit conversions: one sp is one pixel here.</summary>
    public static class GraphicsTypeExtensions
    {
        public static int SpToPx(int sp) => sp;
        public static Extents SpToPx(Extents sp) => sp;
        public static Size2D SpToPx(Size2D sp) => sp;
        public static Position2D SpToPx(Position2D sp) => sp;
    }

    /// <summary>The same conversions, called on the value.</summary>
    public static class GraphicsTypeConversions
    {
        public static int SpToPx(this int sp) => GraphicsTypeExtensions.SpToPx(sp);
        public static Extents SpToPx(this Extents sp) => GraphicsTypeExtensions.SpToPx(sp);
        public static Size2D SpToPx(this Size2D sp) => GraphicsTypeExtensions.SpToPx(sp);
    }
}
