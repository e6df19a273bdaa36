// Stand-in for the UI toolkit's image loading and palette: files are decoded by StbImageSharp, and
// the palette's swatches are computed from the decoded pixels.
using System;
using System.IO;
using System.Linq;
using StbImageSharp;

namespace Tizen.NUI
{
    /// <summary>Decoded pixels, four bytes (red, green, blue, alpha) a pixel.</summary>
    public class PixelBuffer
    {
        internal PixelBuffer(byte[] pixels)
        {
            Pixels = pixels;
        }

        internal byte[] Pixels { get; }
    }

    public static class ImageLoader
    {
        /// <summary>The decoded image, or null when the file can't be read or decoded.</summary>
        public static PixelBuffer LoadImageFromFile(string url)
        {
            try
            {
                return new PixelBuffer(ImageResult.FromMemory(File.ReadAllBytes(url), ColorComponents.RedGreenBlueAlpha).Data);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is InvalidOperationException)
            {
                Log.Error("NUI", "cannot load image " + url + ": " + e.Message);
                return null;
            }
        }
    }

    /// <summary>
    /// The colours of an image: pixels are grouped by colour (four bits a channel, transparent ones
    /// left out), and each group is a swatch of its average colour and its pixel count.
    /// </summary>
    public class Palette
    {
        private readonly Swatch[] swatches;

        private Palette(Swatch[] swatches)
        {
            this.swatches = swatches;
        }

        public class Swatch
        {
            private readonly Color color;

            internal Swatch(Color color, int population)
            {
                this.color = color;
                Population = population;
            }

            internal int Population { get; }

            public Color GetRgb() => color;
        }

        public static Palette Generate(PixelBuffer pixelBuffer)
        {
            if (pixelBuffer == null)
            {
                throw new ArgumentNullException(nameof(pixelBuffer));
            }
            var pixels = pixelBuffer.Pixels;
            var swatches = Enumerable.Range(0, pixels.Length / 4).Where(i => pixels[i * 4 + 3] >= 128)
                .GroupBy(i => (pixels[i * 4] >> 4) << 8 | (pixels[i * 4 + 1] >> 4) << 4 | pixels[i * 4 + 2] >> 4)
                .Select(group => new Swatch(new Color(
                    (float)group.Average(i => pixels[i * 4]) / 255f,
                    (float)group.Average(i => pixels[i * 4 + 1]) / 255f,
                    (float)group.Average(i => pixels[i * 4 + 2]) / 255f, 1f), group.Count()))
                .OrderByDescending(swatch => swatch.Population).ToArray();
            return new Palette(swatches);
        }

        /// <summary>The swatch of the most pixels; null for an image with no opaque pixel.</summary>
        public Swatch GetDominantSwatch()
        {
            return swatches.FirstOrDefault();
        }
    }
}
