/*
 * Builds a color palette from an image file without blocking the caller: GetPaletteAsync runs
 * GeneratePalette on the thread pool, which loads the file into a pixel buffer and passes it to
 * Palette.Generate.
 */
using System.Threading.Tasks;
using Tizen.NUI;

namespace MusicPlayer.Core
{
    internal static class ColorExtractor
    {
        public static async Task<Palette> GetPaletteAsync(string imagePath)
        {
            Tizen.Log.Debug("MUSIC_PLAYER", "Main Thread Id: " + System.Threading.Thread.CurrentThread.ManagedThreadId);
            // Callers get null instead of an exception when the buffer fails to load or palette
            // generation throws ArgumentNullException.
            return await Task.Run(() => GeneratePalette(imagePath));
        }

        private static Palette GeneratePalette(string imagePath)
        {
            var pixelBuffer = ImageLoader.LoadImageFromFile(imagePath);
            if(pixelBuffer == null){
                Tizen.Log.Error("MUSIC_PLAYER", "Pixel buffer is null");
                return null;
            }

            Palette palette = null;
            try{
                palette = Palette.Generate(pixelBuffer);
            }catch(System.ArgumentNullException ane){
                Tizen.Log.Error("MUSIC_PLAYER", "ArgumentNullException: " + ane.Message);
            }
            
            return palette;
        }
    }
}
