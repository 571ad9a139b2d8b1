/*
 * Prints a fixed sample season card. On each page event it binds the page graphics and loads the
 * default text and barcode font families from Resources/Fonts. It then draws a placeholder caption
 * and a placeholder barcode.
 */
using System;
using System.Windows.Forms;
using Ixrodex.BolUtils.Printable;

namespace Ixrodex.BolUtils.BolPrinter.Printable.Cards.Default
{
    internal class Season : Card
    {
        public Season(PrintData printData, string backgroundImage) : base(printData, backgroundImage)
        {
            SetTitle("Cards.Default.Season");
        }

        protected override void PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            SetGraphics(e.Graphics);

            // The path is relative, so it resolves against the process working directory rather
            // than the executable's folder.
            string textFontFileName = string.Format(@"./Resources/Fonts/{0}", FontLoader.DefaultTextFontFileName);
            string barCodeFontFileName = string.Format(@"./Resources/Fonts/{0}", FontLoader.DefaultBarCodeFontFileName);

            using (var textFontFamily = FontLoader.LoadFontFamilyFromFile(textFontFileName))
            using (var barCodeFontFamily = FontLoader.LoadFontFamilyFromFile(barCodeFontFileName))
            using (var font = new System.Drawing.Font(textFontFamily, 6, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Millimeter))
            using (var barCodeFont = new System.Drawing.Font(barCodeFontFamily, 6, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Millimeter))
            {
                // Both strings start at x 26 and use 6 mm fonts, and the barcode line sits 5 units
                // below the caption.
                DrawString(26, 1, 0, font, null, "Abbonamento generico");
                DrawString(26, 6, 0, barCodeFont, null, "*0123456789ABCDEF*");
            }
        }
    }
}
