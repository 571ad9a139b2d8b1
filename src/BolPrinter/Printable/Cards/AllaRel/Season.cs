/*
 * Prints one season card from the first row of its print data. The constructor sets the card title
 * from that row's UNID1. Each PrintPage call hands the page graphics to the base card and loads
 * text and barcode fonts from files. It then formats the row's columns into Italian captions and
 * draws them in groups, and finally draws the fiscal seal as barcode text and a fixed image.
 */
using Ixrodex.BolUtils.Printable;
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;

namespace Ixrodex.BolUtils.BolPrinter.Printable.Cards.AllaRel
{
    public class Season : Card
    {
        public Season(PrintData printData, string backgroundImage) : base(printData, backgroundImage)
        {
            // With a numeric UNID1 the nine-digit zero format pads it, so 42 gives
            // Cards.AllaRel.Season.000000042; only row 0 is read, so the print data needs at least
            // one row.
            string title = string.Format("Cards.AllaRel.Season.{0:000000000}",
                printData[0]["UNID1"]);

            base.SetTitle(title);
        }

        protected override void PrintPage(object sender, PrintPageEventArgs e)
        {
            base.SetGraphics(e.Graphics);

            // These relative paths resolve against the process working directory, not the assembly
            // folder, so the font and image files must sit under ./Resources there.
            string textFontPath = string.Format(@"./Resources/Fonts/{0}", FontLoader.DefaultTextFontFileName);
            string barCodeFontPath = string.Format(@"./Resources/Fonts/{0}", FontLoader.DefaultBarCodeFontFileName);

            // The stacked using blocks dispose all five fonts and both families when the page is
            // done, even if drawing throws; sizes are in millimetres, so they do not depend on
            // printer resolution.
            using (FontFamily textFontFamily = FontLoader.LoadFontFamilyFromFile(textFontPath))
            using (FontFamily barCodeFontFamily = FontLoader.LoadFontFamilyFromFile(barCodeFontPath))
            using (Font smallFont = new Font(textFontFamily, 1.9f, FontStyle.Regular, GraphicsUnit.Millimeter))
            using (Font normalFont = new Font(textFontFamily, 2.3f, FontStyle.Regular, GraphicsUnit.Millimeter))
            using (Font mediumFont = new Font(textFontFamily, 2.7f, FontStyle.Bold, GraphicsUnit.Millimeter))
            using (Font bigFont = new Font(textFontFamily, 3.2f, FontStyle.Bold, GraphicsUnit.Millimeter))
            using (Font barCodeFont = new Font(barCodeFontFamily, 5.5f, FontStyle.Regular, GraphicsUnit.Millimeter))
            {
                DataRow row = base.PrintData[0];

                string organizerInfo = string.Format("Organizzatore: {0} - {1}", row["NomeOrg"], row["CfPivaOrg"]);
                // The direct string casts on NomeAbb, NomeTariffa and SigFisc throw
                // InvalidCastException on a DBNull column, while Convert.ToString on IndirizzoTit
                // turns DBNull into an empty string.
                string ticket = ((string)row["NomeAbb"]).ToUpper();
                string caption = string.Format("Cod.: {0}/{1}, num.: {2}, valido per {3} eventi", row["CodAbb"], row["ProgrAbb"], row["Numero"], row["NumEventiAbb"]);
                string locale = string.Format("{0} a {1}", row["NomeLocale"], row["ComuneLocale"]);
                string fare = ((string)row["NomeTariffa"]).ToUpper();
                // Amounts use the current culture's separators, so under an Italian culture 1234.5
                // prints as 1.234,50.
                string price = string.Format("PREZZO: € {0:#,##0.00} + PREV: € {1:#,##0.00}", row["Netto"], row["Prevendita"]);
                string total = string.Format("TOTALE: € {0:#,##0.00}", row["Prezzo"]);
                string card = string.Format("Carta / progressivo: {0}/{1}", row["CodCarta"], row["ProgrCarta"]);
                // ToUpper applies to the whole formatted result, so the label itself prints as
                // SIGILLO.
                string fisc = string.Format("Sigillo: {0}", row["SigFisc"]).ToUpper();
                // The same DataOra value feeds both placeholders, once as day/month/year and once
                // as hours.minutes.
                string dateTime = string.Format("Emesso il {0:dd/MM/yyyy} alle ore {0:HH.mm}", row["DataOra"]);
                string titolare = string.Format("Titolare sistema: {0} - {1}", row["NomeTit"], row["CfPivaTit"]);
                string indirizzotit = Convert.ToString(row["IndirizzoTit"]);
                string sigfisc = ((string)row["SigFisc"]);

                base.SetLineSpacing(0.5f);
                base.SetLinePosition(4.5f);

                base.DrawString(12, base.LinePosition, 0, normalFont, organizerInfo);
                base.AddLinePosition(1.5f);

                base.DrawString(12, base.LinePosition, 0, bigFont, ticket);
                base.DrawString(12, base.LinePosition, 0, mediumFont, caption);
                base.AddLinePosition(1.5f);

                base.DrawString(12, base.LinePosition, 0, normalFont, locale);
                base.AddLinePosition(1.5f);

                base.DrawString(12, base.LinePosition, 0, normalFont, fare);
                base.DrawString(12, base.LinePosition, 0, normalFont, price);
                base.DrawString(12, base.LinePosition, 0, normalFont, total);
                base.AddLinePosition(1.5f);

                base.DrawString(12, base.LinePosition, 0, smallFont, card);
                base.DrawString(12, base.LinePosition, 0, smallFont, fisc);
                base.DrawString(12, base.LinePosition, 0, smallFont, dateTime);
                base.DrawString(12, base.LinePosition, 0, smallFont, titolare);
                base.DrawString(12, base.LinePosition, 0, smallFont, indirizzotit);

                // The seal is wrapped in asterisks, so ABC12 is drawn as *ABC12* in the barcode
                // font, at x 5, y 51 with angle argument -90.
                base.DrawString(5, 51, -90, barCodeFont, "*{0}*", sigfisc);

                // The image is read from disk on every page and released right after drawing.
                using (Bitmap image = new Bitmap(@"./Resources/Images/LiveTicketCard.png"))
                    base.DrawImage(1f, 7f, 4f, 40f, 0f, image);
            }
        }
    }
}
