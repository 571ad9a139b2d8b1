/*
 * Prints a fixed sample card without reading PrintData: a test photo, a name line, a barcode line
 * and a rotated label, all with 6 mm fonts.
 */
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.IO;

using Ixrodex.BolUtils.Printable;

namespace Ixrodex.BolUtils.BolPrinter.Printable.Cards.Test
{
    /// <summary>
    /// With no access modifier, the class is internal to its assembly.
    /// </summary>
    class Test : Card
    {
        public Test(PrintData printData, string backgroundImage)
            : base(printData, backgroundImage)
        {
            // Set title
            SetTitle("Cards.Test.Test");
        }

        /// <summary>
        /// Handler per l'evento di stampa
        /// </summary>
        protected override void PrintPage(object sender, PrintPageEventArgs e)
        {
            // Set before any drawing, so the helpers work on this page's Graphics.
            SetGraphics(e.Graphics);

            // Path del font di default
            string defaultFontPath = string.Format(@"./Resources/Fonts/{0}", FontLoader.DefaultTextFontFileName);

            // Path del font barcode
            string barCodeFontPath = string.Format(@"./Resources/Fonts/{0}", FontLoader.DefaultBarCodeFontFileName);

            // Utilizzo di default
            using (FontFamily ff = FontLoader.LoadFontFamilyFromFile(defaultFontPath))
            {
                // Barcode
                using (FontFamily barCodeFF = FontLoader.LoadFontFamilyFromFile(barCodeFontPath))
                {
                    using (Font normal = new Font(ff, 6, FontStyle.Regular, GraphicsUnit.Millimeter))
                    {
                        using (Font barCode = new Font(barCodeFF, 6f, FontStyle.Regular, GraphicsUnit.Millimeter))
                        {
                            // Immagine di prova
                            using (Bitmap image = new Bitmap(@"./Resources/Images/foto-test.jpg"))
                            {                                
                                // The 20 mm square image at 3,3 ends at x 23, which leaves the
                                // text at x 26 clear of it.
                                DrawImage(3, 3, 20, 20, 0, image);
                            }

                            // Righe di prova 
                            DrawString(26f, 1, 0, normal, null, "Utente Generico");
                            // The text is wrapped in asterisks, as the TalviLix card does for its
                            // seal code, and drawn in the barcode font.
                            DrawString(26f, 6, 0, barCode, null, "*0123456789ABCDEF*");

                            // Angle 270 at x 3, y 36 exercises rotated text like the SelteTecV2
                            // header.
                            DrawString(3f, 36, 270, normal, null, "Vert");
                        }
                    }
                }
            }
        }
    }
}
