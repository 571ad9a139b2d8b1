/*
 * Prints a customer card from the first row of the print data: the constructor names the print job
 * after the row's Id, and each page loads the text and bar code fonts from Resources/Fonts, draws
 * the customer's first and last name, and below it the Id in the bar code font.
 */
using System;
using Ixrodex.BolUtils.Printable;

namespace Ixrodex.BolUtils.BolPrinter.Printable.Cards.Default
{
    internal class Customer : Card
    {
        public Customer(PrintData printData, string backgroundImage) : base(printData, backgroundImage)
        {
            // An integer Id of 42 gives "Cards.Default.Customer.000000042".
            SetTitle(string.Format("Cards.Default.Customer.{0:000000000}", printData[0]["Id"]));
        }

        protected override void PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            SetGraphics(e.Graphics);

            string textFontFileName = string.Format(@"./Resources/Fonts/{0}", FontLoader.DefaultTextFontFileName);
            string barCodeFontFileName = string.Format(@"./Resources/Fonts/{0}", FontLoader.DefaultBarCodeFontFileName);

            using (var textFontFamily = FontLoader.LoadFontFamilyFromFile(textFontFileName))
            using (var barCodeFontFamily = FontLoader.LoadFontFamilyFromFile(barCodeFontFileName))
            using (var font = new System.Drawing.Font(textFontFamily, 5, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Millimeter))
            using (var barCodeFont = new System.Drawing.Font(barCodeFontFamily, 7, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Millimeter))
            {
                var row = PrintData[0];

                DrawString(3, 3, 0, font, "{0}", string.Format("{0} {1}", row["Nome"], row["Cognome"]));
                // An Id of 1234 prints as "*00001234*"; Convert.ToInt32 throws for an Id that is
                // not an int.
                DrawString(3, 16, 0, barCodeFont, "*{0:00000000}*", Convert.ToInt32(row["Id"]));
            }
        }
    }
}
