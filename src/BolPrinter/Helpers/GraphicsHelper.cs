/*
 * Letterboxes a bitmap into a JPEG of fixed size. It scales the image to fit while keeping its
 * aspect ratio and centres it on a background of the named colour. Any failure is reported as
 * false rather than thrown.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Ixrodex.BolUtils.BolPrinter.Helpers
{
    public static class GraphicsHelper
    {
        /// <summary>
        /// Salva in JPEG l'immagine adattata alle dimensioni indicate, centrata su uno sfondo del colore indicato.
        /// </summary>
        public static bool SmartImageSave(Bitmap image, int width, int height, string colourName, string path)
        {
            try
            {
                // Taking the smaller ratio makes the image fit both sides. A 400x200 image into
                // 100x100 gives scale 0.25, so it is drawn 100x50 at offset (0, 25).
                float scale = Math.Min((float)width / image.Width, (float)height / image.Height);
                int scaledWidth = (int)(image.Width * scale);
                int scaledHeight = (int)(image.Height * scale);

                using (Bitmap result = new Bitmap(width, height))
                using (Graphics g = Graphics.FromImage(result))
                {
                    g.Clear(Color.FromName(colourName));
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    g.DrawImage(image, (width - scaledWidth) / 2, (height - scaledHeight) / 2, scaledWidth, scaledHeight);
                    result.Save(path, ImageFormat.Jpeg);
                }

                return true;
            }
            catch
            {
                // Any exception ends here, including one from a zero target size or an unwritable
                // path.
                return false;
            }
        }
    }
}
