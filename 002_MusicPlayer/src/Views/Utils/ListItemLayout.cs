/*
 * Builds one reusable list row for a RecyclerView: a square icon on the left, a vertical stack of
 * title and subtitle placed against the icon's right edge, and, when the constructor flag is set,
 * a thin separator along the bottom. The row only lays out empty views; callers fill them through
 * the Icon, TitleLabel and SubtitleLabel properties.
 */
using MusicPlayer.Common;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

namespace MusicPlayer.Views.Utils
{
    /// <summary>
    /// A list row: an icon, then a title over a subtitle; with a separator along the bottom when
    /// asked for.
    /// </summary>
    internal class ListItemLayout : RecyclerViewItem
    {
        /// <summary>
        /// Side of the square icon, given in SP and converted to pixels with SpToPx where it is
        /// used.
        /// </summary>
        private const int IconSize = 70;

        public ListItemLayout(bool showSeperator)
        {
            WidthSpecification = LayoutParamPolicies.MatchParent;
            HeightSpecification = 108.SpToPx();
            Layout = new RelativeLayout();
            BackgroundColor = Color.Transparent;

            Icon = new ImageView
            {
                WidthSpecification = IconSize.SpToPx(),
                HeightSpecification = IconSize.SpToPx(),
            };
            Add(Icon);
            RelativeLayout.SetVerticalAlignment(Icon, RelativeLayout.Alignment.Center);

            var textView = new View
            {
                HeightSpecification = 84.SpToPx(),
                Margin = new Extents(32, 0, 0, 0).SpToPx(),
                Layout = new LinearLayout { LinearOrientation = LinearLayout.Orientation.Vertical },
            };
            Add(textView);
            // Targeting the icon with a relative offset of 1.0 puts the text's left edge at the
            // icon's right edge; the 32 SP left margin then leaves the gap between them.
            RelativeLayout.SetLeftTarget(textView, Icon);
            RelativeLayout.SetLeftRelativeOffset(textView, 1.0f);
            RelativeLayout.SetVerticalAlignment(textView, RelativeLayout.Alignment.Center);

            TitleLabel = new TextLabel
            {
                StyleName = "ItemLabel",
                PixelSize = 32.SpToPx(),
                FontStyle = UIFontStyles.NormalLight,
                Ellipsis = true
            };
            textView.Add(TitleLabel);

            SubtitleLabel = new TextLabel
            {
                StyleName = "ItemLabel",
                PixelSize = 24.SpToPx(),
                FontStyle = UIFontStyles.AllNormal,
                Ellipsis = true
            };
            textView.Add(SubtitleLabel);

            // Aligned to End vertically, the 2 SP separator sits on the bottom edge across the
            // full width; the row keeps its fixed 108 SP height, so the separator lies inside it
            // rather than adding to it.
            if (showSeperator)
            {
                var seperator = new View
                {
                    WidthSpecification = LayoutParamPolicies.MatchParent,
                    HeightSpecification = 2.SpToPx(),
                    BackgroundColor = UIColors.ItemSeperator
                };
                Add(seperator);
                RelativeLayout.SetVerticalAlignment(seperator, RelativeLayout.Alignment.End);
            }
        }

        public ImageView Icon { get; }

        public TextLabel TitleLabel { get; }

        public TextLabel SubtitleLabel { get; }
    }
}
