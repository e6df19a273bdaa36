/*
 * Small helpers shared by the views: an orientation test read from the current window size, the
 * folder of the lottie resources, one separator color and two font-style property maps.
 */
using Tizen.NUI;

namespace MusicPlayer.Common
{
    internal static class DeviceInfo
    {
        /// <summary>
        /// True only when the window is strictly taller than wide, so a square window counts as
        /// landscape.
        /// </summary>
        public static bool IsPortrait => Window.Instance.WindowSize.Width < Window.Instance.WindowSize.Height;
    }

    internal static class Resources
    {
        /// <summary>
        /// The folder of the app's lottie files, with a trailing slash.
        /// </summary>
        public static string GetLottiePath()
        {
            return Tizen.Applications.Application.Current.DirectoryInfo.Resource + "lottie/";
        }
    }

    internal static class UIColors
    {
        public static readonly Color ItemSeperator = new Color("#C3CAD2");
    }

    internal static class UIFontStyles
    {
        public static readonly PropertyMap NormalLight = new PropertyMap().Add("width", new PropertyValue("normal")).Add("weight", new PropertyValue("light"));

        public static readonly PropertyMap AllNormal = new PropertyMap().Add("width", new PropertyValue("normal")).Add("weight", new PropertyValue("normal")).Add("slant", new PropertyValue("normal"));
    }
}
