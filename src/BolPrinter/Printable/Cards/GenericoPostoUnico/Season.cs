/*
 * Prints a single-seat season card from the first row of PrintData. The constructor names the
 * print job from that row's UNID1. PrintPage is the page-event handler: it loads the text and
 * barcode font families from the resources folder, builds fifteen text lines, and stacks them in
 * five blocks using the running LinePosition kept by Card. It then draws the seal as a rotated
 * barcode, a fixed side image and one numbered dot per event. Other rows of PrintData are never
 * read, and every font and image lives only inside its using block, so all drawing must stay
 * inside those blocks.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using Ixrodex.BolUtils.Printable;
using System.Data;

namespace Ixrodex.BolUtils.BolPrinter.Printable.Cards.GenericoPostoUnico
{
    public class Season : Card
    {
        /// <summary>
        /// Layout constants passed straight to the base drawing calls: VERT_OFFSET is where the
        /// first text line starts, HORIZ_OFFSET is the left edge shared by text and dot rows, and
        /// SEPARATOR_LINE_HEIGHT is the extra gap added before each new block.
        /// </summary>
        private const float VERT_OFFSET = 6.5f;
        private const float HORIZ_OFFSET = 12.5f;
        private const float SEPARATOR_LINE_HEIGHT = 1.2f;
        private const float DOTS_ARRAY_WIDTH = 70.0f;
        private const float DOTS_ARRAY_ANGLE = 0.0f;
        private const float DOT_DIAMETER = 3.0f;
        /// <summary>
        /// Cap on dots in the upper row; DrawEventsDots moves every event past this count into the
        /// lower row.
        /// </summary>
        private const int MAX_DOTS_PER_ROW = 11;

        public Season(PrintData printData, string backgroundImage) : base(printData, backgroundImage)
        {
            // A numeric UNID1 is zero-padded to nine digits, so 42 gives
            // "Cards.GenericoPostoUnico.Season.000000042"; a string value is inserted unchanged
            // because the numeric format applies only to formattable values.
            string title = String.Format("Cards.GenericoPostoUnico.Season.{0:000000000}", printData[0]["UNID1"]);
            SetTitle(title);
        }

        protected override void PrintPage(Object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            base.SetGraphics(e.Graphics);

            string defaultFontFile = String.Format(@"./Resources/Fonts/{0}", FontLoader.DefaultTextFontFileName);
            // ottiene il nome del font a barre EAN del 100% da utilizzare
            string barCodeFontFile = String.Format(@"./Resources/Fonts/{0}", FontLoader.DefaultBarCodeFontFileName);

            // Crea la famiglia di font a partire dal file nella cartella dei font
            using (FontFamily defaultFont = FontLoader.LoadFontFamilyFromFile(defaultFontFile))
            using (FontFamily barCodeFont = FontLoader.LoadFontFamilyFromFile(barCodeFontFile))
            using (Font titoliFont1 = new Font(defaultFont, 1.2f, FontStyle.Regular, GraphicsUnit.Millimeter))
            using (Font titoliFont2 = new Font(defaultFont, 2, FontStyle.Regular, GraphicsUnit.Millimeter))
            using (Font titoliFont3 = new Font(defaultFont, 2.5f, FontStyle.Bold, GraphicsUnit.Millimeter))
            using (Font titoliFont4 = new Font(defaultFont, 3, FontStyle.Bold, GraphicsUnit.Millimeter))
            using (Font codiceFont = new Font(barCodeFont, 5.5f, FontStyle.Regular, GraphicsUnit.Millimeter))
            {
                // Riga singola
                DataRow r = this.PrintData[0];

                string riga01 = String.Format("Organizzatore: {0} - {1}", r["NomeOrg"], r["CfPivaOrg"]);
                // Direct (string) and (int) casts require these columns to hold non-null values of
                // exactly that type; a DBNull throws InvalidCastException and stops the page
                // before anything is drawn.
                string riga02 = ((string)r["NomeAbb"]).ToUpper();
                int numEventiAbb = (int) r["NumEventiAbb"];
                string riga03 = String.Format("Cod.: {0}/{1}, valido per {2} eventi", r["CodAbb"], r["ProgrAbb"], numEventiAbb);
                string titolare = ((string) r["TitolareAbb"]).ToUpper();
                string riga04 = String.Format("Titolare: {0}", titolare);
                string riga05 = String.Format("{0} a {1}", r["NomeLocale"], r["ComuneLocale"]);
                string riga06 = ((string)r["NomeSettore"]);
                string riga07 = String.Format("Abbonamento n. {0}", r["Numero"]);
                string riga08 = ((string)r["NomeTariffa"]).ToUpper();
                // The #,##0.00 format always prints two decimals with group separators, and those
                // separators follow the current culture, so 1234.5 comes out as 1,234.50 or
                // 1.234,50.
                string riga09 = String.Format("PREZZO: € {0:#,##0.00} + PREV: € {1:#,##0.00}", r["Netto"], r["Prevendita"]);
                string riga10 = String.Format("TOTALE: € {0:#,##0.00}", r["Prezzo"]);
                string riga11 = String.Format("Carta / progressivo: {0}/{1}", r["CodCarta"], r["ProgrCarta"]);
                string riga12 = String.Format("Sigillo: {0}", r["SigFisc"]).ToUpper();
                // The same DataOra value feeds both placeholders: first as day/month/four-digit
                // year, then as 24-hour time with a dot between hours and minutes.
                string riga13 = String.Format("Emesso il {0:dd/MM/yyyy} alle ore {0:HH.mm}", r["DataOra"]);
                string riga14 = String.Format("Titolare sistema: {0} - {1}", r["NomeTit"], r["CfPivaTit"]);
                // Convert.ToString turns a DBNull address into an empty line instead of throwing,
                // unlike the casts above.
                string riga15 = Convert.ToString(r["IndirizzoTit"]);
                // The barcode carries the raw seal text, while riga12 shows the same value
                // upper-cased.
                string barcode = ((string)r["SigFisc"]);

                // Spacing and start position are state held by Card and must be set before the
                // first DrawString, because every text call below reads base.LinePosition.
                base.SetLineSpacing(0.4f);

                base.SetLinePosition(VERT_OFFSET);
                base.DrawString(HORIZ_OFFSET, base.LinePosition, 0, titoliFont2, riga01);

                // Each AddLinePosition opens a SEPARATOR_LINE_HEIGHT gap before a new block; lines
                // inside a block get no extra gap, so moving a call across one of these changes
                // which block a line belongs to.
                base.AddLinePosition(SEPARATOR_LINE_HEIGHT);
                base.DrawString(HORIZ_OFFSET, base.LinePosition, 0, titoliFont4, riga02);
                base.DrawString(HORIZ_OFFSET, base.LinePosition, 0, titoliFont3, riga03);

                base.AddLinePosition(SEPARATOR_LINE_HEIGHT); 
                base.DrawString(HORIZ_OFFSET, base.LinePosition, 0, titoliFont3, riga04);            

                base.AddLinePosition(SEPARATOR_LINE_HEIGHT);    
                base.DrawString(HORIZ_OFFSET, base.LinePosition, 0, titoliFont2, riga05);
                base.DrawString(HORIZ_OFFSET, base.LinePosition, 0, titoliFont2, riga06);
                base.DrawString(HORIZ_OFFSET, base.LinePosition, 0, titoliFont2, riga07);

                base.AddLinePosition(SEPARATOR_LINE_HEIGHT);    
                base.DrawString(HORIZ_OFFSET, base.LinePosition, 0, titoliFont2, riga08);
                base.DrawString(HORIZ_OFFSET, base.LinePosition, 0, titoliFont2, riga09);
                base.DrawString(HORIZ_OFFSET, base.LinePosition, 0, titoliFont2, riga10);

                base.AddLinePosition(SEPARATOR_LINE_HEIGHT);    
                base.DrawString(HORIZ_OFFSET, base.LinePosition, 0, titoliFont1, riga11);
                base.DrawString(HORIZ_OFFSET, base.LinePosition, 0, titoliFont1, riga12);
                base.DrawString(HORIZ_OFFSET, base.LinePosition, 0, titoliFont1, riga13);
                base.DrawString(HORIZ_OFFSET, base.LinePosition, 0, titoliFont1, riga14);
                base.DrawString(HORIZ_OFFSET, base.LinePosition, 0, titoliFont1, riga15);

                // This is placed at fixed coordinates outside the LinePosition flow and rotated
                // -90 degrees; the format string wraps the seal in asterisks.
                base.DrawString(5.0f, 51.0f, -90, codiceFont, "*{0}*", barcode);

                // The bitmap is disposed as soon as it is drawn. A missing file makes the Bitmap
                // constructor throw, and then neither the image nor the event dots are printed.
                using (Bitmap dotsImg = new Bitmap(@"./Resources/Images/LiveTicketCard.png"))
                    base.DrawImage(1.0f, 7.0f, 4.0f, 40.0f, 0, dotsImg);

                DrawEventsDots(numEventiAbb);
            }
        }

        /// <summary>
        /// Splits eventsCount into an upper row of at most MAX_DOTS_PER_ROW dots and a lower row
        /// for the rest. Each row is numbered in sequence and drawn with a rule beside it.
        /// </summary>
        private void DrawEventsDots(int eventsCount){
            int col2Dots = MAX_DOTS_PER_ROW;
            int col1Dots;

            // Example: 15 events gives col1Dots 11 and col2Dots 4, while 7 events gives 7 and 0;
            // the lower row is not capped and takes every event past the eleventh.
            if(eventsCount > col2Dots)
            {
                col1Dots = col2Dots;
                col2Dots = eventsCount - col2Dots;
            }else{
                col1Dots = eventsCount;
                col2Dots = 0;
            }

            // A count of zero or less leaves col1Dots at or below zero, so neither row nor rule is
            // drawn.
            if(col1Dots > 0){
                string[] upperDots = Card.PrepareNumberedLabels(1, col1Dots, 1);
                // The upper row sits near the top at fixed coordinates, with its rule drawn just
                // below it.
                base.DrawDotsArray(HORIZ_OFFSET, 2f, DOT_DIAMETER, false, upperDots, DOTS_ARRAY_WIDTH, DOTS_ARRAY_ANGLE, 0f);
                base.DrawLine(HORIZ_OFFSET, 6f, DOTS_ARRAY_WIDTH, DOTS_ARRAY_ANGLE);
            }

            if(col2Dots > 0){
                // Numbering continues from the upper row: with 15 events, the bounds passed are 12
                // and 15.
                string[] lowerDots = Card.PrepareNumberedLabels(1+col1Dots, col1Dots + col2Dots, 1);
                // The lower row sits near the bottom, with its rule drawn just above it.
                base.DrawDotsArray(HORIZ_OFFSET, 48f, DOT_DIAMETER, false, lowerDots, DOTS_ARRAY_WIDTH, DOTS_ARRAY_ANGLE, 0f);
                base.DrawLine(HORIZ_OFFSET, 47f, DOTS_ARRAY_WIDTH, DOTS_ARRAY_ANGLE);
            } 
        }
    }
}
