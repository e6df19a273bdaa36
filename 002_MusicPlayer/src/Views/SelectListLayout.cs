/*
 * Builds one row of a recycler list used for selection: a check box at the start, an icon to its
 * right, a vertical column holding a title and a subtitle that stretches to the right padding, and
 * a thin separator across the bottom. The parts are placed with relative-layout targets, so each
 * one is positioned from the one before it. Callers fill and read the row through the read-only
 * properties. On explicit disposal the children are detached and disposed, with the two labels
 * taken out of their column before the column itself.
 */
using MusicPlayer.Common;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

namespace MusicPlayer.Views
{
    /// <summary>
    /// This class defines the select list layout.
    /// </summary>
    internal class SelectListLayout : RecyclerViewItem
    {
        /// <summary>
        /// The box size.
        /// </summary>
        private const int BoxSize = 36;

        /// <summary>
        /// The icon size.
        /// </summary>
        private const int IconSize = 70;

        /// <summary>
        /// Check box at the row's start. Like the other child fields, it is set to null on explicit
        /// disposal, so the properties return null after that.
        /// </summary>
        private CheckBox checkBox;

        /// <summary>
        /// An instance of View for item seperator.
        /// </summary>
        private View itemSeperator;

        /// <summary>
        /// An instance of View for text view.
        /// </summary>
        private View textView;

        /// <summary>
        /// An instance of TextLabel for title.
        /// </summary>
        private TextLabel titleLabel;

        /// <summary>
        /// An instance of TextLabel for subtitle.
        /// </summary>
        private TextLabel subtitleLabel;

        /// <summary>
        /// An instance of ImageView for icon. 
        /// </summary>
        private ImageView icon;

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectListLayout"/> class.
        /// </summary>
        public SelectListLayout()
        {
            OnInitialize();

            WidthSpecification = LayoutParamPolicies.MatchParent;
            // The row is 108 scaled units tall. The text column inside it is 84, which is the
            // title's 48 plus the subtitle's 36 (BoxSize), so both labels fit with room above and
            // below.
            HeightSpecification = (108).SpToPx();
            // Padding is 32 on each side in portrait and 64 in landscape. It is chosen once here,
            // so a row built before a rotation keeps its old padding.
            Layout = new RelativeLayout
            {
                Padding = (DeviceInfo.IsPortrait ? new Extents(32, 32, 0, 0) : new Extents(64, 64, 0, 0)).SpToPx()
            };
            BackgroundColor = Color.Transparent;

            checkBox = new CheckBox("CheckBox");
            checkBox.Icon.Opacity = 1.0f;
            // BoxSize is also used as the subtitle's height, so changing it changes both.
            checkBox.Icon.Size = new Size2D(BoxSize, BoxSize).SpToPx();
            Add(checkBox);

            RelativeLayout.SetVerticalAlignment(checkBox, RelativeLayout.Alignment.Center);
            RelativeLayout.SetHorizontalAlignment(checkBox, RelativeLayout.Alignment.Start);
            // With no left target set, an offset of 0 pins the check box to the parent's left
            // edge, inside the padding.
            RelativeLayout.SetLeftRelativeOffset(checkBox, 0.0f);

            icon = new ImageView
            {
                WidthSpecification = IconSize.SpToPx(),
                HeightSpecification = IconSize.SpToPx(),
                Margin = new Extents(32, 0, 0, 0).SpToPx(),
            };
            Add(icon);

            // Using the check box as left target with offset 1.0 puts the icon's left edge at the
            // check box's right edge. The 32-unit margin then adds the gap between them.
            RelativeLayout.SetLeftTarget(icon, checkBox);
            RelativeLayout.SetLeftRelativeOffset(icon, 1.0f);
            RelativeLayout.SetVerticalAlignment(icon, RelativeLayout.Alignment.Center);

            textView = new View()
            {
                BackgroundColor = Color.Transparent,
                HeightSpecification = 84.SpToPx(),
                Layout = new LinearLayout()
                {
                    LinearOrientation = LinearLayout.Orientation.Vertical,
                    HorizontalAlignment = HorizontalAlignment.Begin,
                    VerticalAlignment = VerticalAlignment.Top,
                    Margin = new Extents(32, 0, 0, 0).SpToPx()
                }
            };
            Add(textView);

            // The column starts at the icon's right edge. A right offset of 1.0 with no right
            // target ties its right side to the parent's right edge. Filling horizontally lets the
            // width stretch between the two, so long titles are cut off with an ellipsis instead
            // of overflowing.
            RelativeLayout.SetLeftTarget(textView, icon);
            RelativeLayout.SetLeftRelativeOffset(textView, 1.0f);
            RelativeLayout.SetRightRelativeOffset(textView, 1.0f);
            RelativeLayout.SetVerticalAlignment(textView, RelativeLayout.Alignment.Center);
            RelativeLayout.SetFillHorizontal(textView, true);

            titleLabel = new TextLabel
            {
                StyleName = "ItemLabel",
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = (48).SpToPx(),
                PixelSize = 32.SpToPx(),
                FontFamily = "BreezeSans",
                HorizontalAlignment = HorizontalAlignment.Begin,
                VerticalAlignment = VerticalAlignment.Center,
                FontStyle = UIFontStyles.NormalLight,
                Ellipsis = true
            };
            textView.Add(titleLabel);

            subtitleLabel = new TextLabel
            {
                StyleName = "ItemLabel",
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = BoxSize.SpToPx(),
                PixelSize = 24.SpToPx(),
                FontFamily = "BreezeSans",
                HorizontalAlignment = HorizontalAlignment.Begin,
                VerticalAlignment = VerticalAlignment.Center,
                FontStyle = UIFontStyles.AllNormal,
                Ellipsis = true
            };
            textView.Add(subtitleLabel);

            itemSeperator = new View
            {
                WidthSpecification = LayoutParamPolicies.MatchParent,
                HeightSpecification = (2).SpToPx(),
                BackgroundColor = UIColors.ItemSeperator
            };
            Add(itemSeperator);

            // End vertical alignment puts the 2-unit separator on the row's bottom edge, under the
            // other children.
            RelativeLayout.SetVerticalAlignment(itemSeperator, RelativeLayout.Alignment.End);

            // Rows start unselected. The check box has no binding of its own in this class.
            IsSelected = false;
        }

        /// <summary>
        /// Gets the instance of ImageView for icon.
        /// </summary>
        public ImageView Icon
        {
            get => icon;
        }

        /// <summary>
        /// Gets the instance of TextLabel for title.
        /// </summary>
        public TextLabel TitleLabel
        {
            get => titleLabel;
        }

        /// <summary>
        /// Gets the instance of TextLabel for subtitle.
        /// </summary>
        public TextLabel SubtitleLabel
        {
            get => subtitleLabel;
        }

        /// <summary>
        /// Gets the instance of CheckBox.
        /// </summary>
        public CheckBox Checkbox
        {
            get => checkBox;
        }

        /// <summary>
        /// Dispose all native resources created by this instance.
        /// </summary>
        /// <param name="type">Dispose object type</param>
        protected override void Dispose(DisposeTypes type)
        {
            // A second call returns at once, so the children are never removed or disposed twice.
            if (Disposed)
            {
                return;
            }

            // Only explicit disposal touches the child views. Other dispose types go straight to
            // the base class.
            if (type == DisposeTypes.Explicit)
            {
                Remove(itemSeperator);
                itemSeperator?.Dispose();
                itemSeperator = null;

                Remove(checkBox);
                checkBox?.Dispose();
                checkBox = null;

                Remove(icon);
                icon?.Dispose();
                icon = null;

                // Both labels are removed through textView before textView is disposed and set to
                // null. This order is needed because these calls go through that field.
                textView.Remove(titleLabel);
                titleLabel?.Dispose();
                titleLabel = null;

                textView.Remove(subtitleLabel);
                subtitleLabel?.Dispose();
                subtitleLabel = null;

                Remove(textView);
                textView?.Dispose();
                textView = null;
            }

            // The base class disposal runs last, for every dispose type that gets past the guard.
            base.Dispose(type);
        }
    }
}
