/*
 * Prints one season-ticket card from the first row of the print data. The constructor names the
 * job after that row's UNID1 value. PrintPage binds the page graphics, loads the text and barcode
 * fonts, formats the row's fields into strings and draws them top to bottom from a shared line
 * position. It then draws the fiscal seal as a rotated barcode and a side image. Last,
 * DrawEventsDots draws one numbered dot per event in the season, split over up to two rows.
 */
using System;
using Ixrodex.BolUtils.BolPrinter.Helpers;
using Ixrodex.BolUtils.Printable;

namespace Ixrodex.BolUtils.BolPrinter.Printable.Cards.MibeTra
{
    public class Season : Card
    {
        /// <summary>
        /// Starting line position of the text block; every text line shares HORIZ_OFFSET as its x,
        /// and the dot rows start there too.
        /// </summary>
        private const float VERT_OFFSET = 6.85f;
        private const float HORIZ_OFFSET = 12.50f;
        private const float SEPARATOR_LINE_HEIGHT = 1.0f;
        private const float DOTS_ARRAY_WIDTH = 70.0f;
        private const float DOTS_ARRAY_ANGLE = 0.0f;
        private const float DOT_DIAMETER = 3.0f;
        /// <summary>
        /// Events beyond this count go into the second dot row in DrawEventsDots.
        /// </summary>
        private const int MAX_DOTS_PER_ROW = 11;
        /// <summary>
        /// Maximum piece length passed to SplitText for the tariff note; only the first two pieces
        /// are ever printed.
        /// </summary>
        private const int MAX_NOTES_LENGTH = 90;

        public Season(PrintData printData, string backgroundImage) : base(printData, backgroundImage)
        {
            // The {0:000000000} format zero-pads a numeric UNID1 to nine digits, so 42 gives
            // Cards.MibeTra.Season.000000042.
            SetTitle(string.Format("Cards.MibeTra.Season.{0:000000000}", printData[0]["UNID1"]));
        }

        protected override void PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            SetGraphics(e.Graphics);

            string textFontFileName = string.Format(@"./Resources/Fonts/{0}", FontLoader.DefaultTextFontFileName);
            string barCodeFontFileName = string.Format(@"./Resources/Fonts/{0}", FontLoader.DefaultBarCodeFontFileName);

            using (var textFontFamily = FontLoader.LoadFontFamilyFromFile(textFontFileName))
            using (var barCodeFontFamily = FontLoader.LoadFontFamilyFromFile(barCodeFontFileName))
            using (var mainFont = new System.Drawing.Font(textFontFamily, 1.2f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Millimeter))
            using (var secondaryFont = new System.Drawing.Font(textFontFamily, 2.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Millimeter))
            using (var headerBoldFont = new System.Drawing.Font(textFontFamily, 2.5f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Millimeter))
            using (var headerBiggerBoldFont = new System.Drawing.Font(textFontFamily, 3.0f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Millimeter))
            using (var tariffNotesFont = new System.Drawing.Font(textFontFamily, 1.7f, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Millimeter))
            using (var barCodeFont = new System.Drawing.Font(barCodeFontFamily, 6f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Millimeter))
            {
                // Only the first row is read, so any further rows in PrintData are ignored by this
                // card.
                var dataRow = PrintData[0];

                var organizer = string.Format("Organizzatore: {0} - {1}", dataRow["NomeOrg"], dataRow["CfPivaOrg"]);
                // The direct casts here and below throw InvalidCastException when a column holds
                // DBNull or another type; IndirizzoTit alone goes through Convert.ToString, which
                // turns DBNull into an empty string.
                var seasonName = ((string)dataRow["NomeAbb"]).ToUpper();
                int eventsCount = (int)dataRow["NumEventiAbb"];
                var ticketCode = string.Format("Cod.: {0}/{1}, valido per {2} eventi", dataRow["CodAbb"], dataRow["ProgrAbb"], eventsCount);
                var location = string.Format("{0} a {1}", dataRow["NomeLocale"], dataRow["ComuneLocale"]);
                var sectorName = (string)dataRow["NomeSettore"];
                var seatName = (string)dataRow["NomePosto"];
                var tariff = ((string)dataRow["NomeTariffa"]).ToUpper();
                var tariffNotes = TextHelper.SplitText((string)dataRow["NotaTariffa"], MAX_NOTES_LENGTH);
                // #,##0.00 uses the current culture's separators, so 1234.5 prints as 1.234,50
                // under an Italian culture.
                var priceComposite = string.Format("PREZZO: € {0:#,##0.00} + PREV: € {1:#,##0.00}", dataRow["Netto"], dataRow["Prevendita"]);
                var price = string.Format("TOTALE: € {0:#,##0.00}", dataRow["Prezzo"]);
                var ticketCodeComposite = string.Format("Carta / progressivo: {0}/{1}", dataRow["CodCarta"], dataRow["ProgrCarta"]);
                var ticketSealCode = string.Format("Sigillo: {0}", dataRow["SigFisc"]).ToUpper();
                // The single DataOra argument is formatted twice, once as a date and once as a
                // time, so 14:05 prints as ore 14.05.
                var emissionDate = string.Format("Emesso il {0:dd/MM/yyyy} alle ore {0:HH.mm}", dataRow["DataOra"]);
                var systemOwner = string.Format("Titolare sistema: {0} - {1}", dataRow["NomeTit"], dataRow["CfPivaTit"]);
                var systemOwnerAddress = Convert.ToString(dataRow["IndirizzoTit"]);
                var seal = (string)dataRow["SigFisc"];

                // Spacing and starting position must be set before the first DrawString that reads
                // LinePosition.
                SetLineSpacing(0.4f);
                SetLinePosition(VERT_OFFSET);
                DrawString(HORIZ_OFFSET, LinePosition, 0.0f, secondaryFont, organizer);
                AddLinePosition(SEPARATOR_LINE_HEIGHT);
                DrawString(HORIZ_OFFSET, LinePosition, 0.0f, headerBiggerBoldFont, seasonName);
                DrawString(HORIZ_OFFSET, LinePosition, 0.0f, headerBoldFont, ticketCode);
                AddLinePosition(SEPARATOR_LINE_HEIGHT);
                DrawString(HORIZ_OFFSET, LinePosition, 0.0f, secondaryFont, location);
                DrawString(HORIZ_OFFSET, LinePosition, 0.0f, secondaryFont, sectorName);
                DrawString(HORIZ_OFFSET, LinePosition, 0.0f, secondaryFont, seatName);
                AddLinePosition(SEPARATOR_LINE_HEIGHT);
                DrawString(HORIZ_OFFSET, LinePosition, 0.0f, secondaryFont, tariff);
                // The note can split into any number of pieces, but at most two are drawn; when
                // SplitText returns none, nothing is drawn.
                if (tariffNotes.Length > 0)
                {
                    DrawString(HORIZ_OFFSET, LinePosition, 0.0f, tariffNotesFont, tariffNotes[0]);
                }
                if (tariffNotes.Length > 1)
                {
                    DrawString(HORIZ_OFFSET, LinePosition, 0.0f, tariffNotesFont, tariffNotes[1]);
                }
                DrawString(HORIZ_OFFSET, LinePosition, 0.0f, secondaryFont, price);
                DrawString(HORIZ_OFFSET, LinePosition, 0.0f, secondaryFont, priceComposite);
                AddLinePosition(SEPARATOR_LINE_HEIGHT);
                DrawString(HORIZ_OFFSET, LinePosition, 0.0f, mainFont, ticketCodeComposite);
                DrawString(HORIZ_OFFSET, LinePosition, 0.0f, mainFont, ticketSealCode);
                DrawString(HORIZ_OFFSET, LinePosition, 0.0f, mainFont, emissionDate);
                DrawString(HORIZ_OFFSET, LinePosition, 0.0f, mainFont, systemOwner);
                DrawString(HORIZ_OFFSET, LinePosition, 0.0f, mainFont, systemOwnerAddress);
                // The seal is wrapped in asterisks as the barcode start and stop marks, and is
                // drawn at angle -90 from a fixed spot rather than the line position.
                DrawString(5, 53.5f, -90, barCodeFont, "*{0}*", seal);

                // The bitmap comes from a working-directory-relative path and is disposed as soon
                // as it has been drawn.
                using (var img = new System.Drawing.Bitmap(@"./Resources/Images/LiveTicketCard.png"))
                {
                    DrawImage(1.0f, 7.0f, 4.0f, 40.0f, 0.0f, img);
                }
                DrawEventsDots(eventsCount);
            }
        }

        /// <summary>
        /// Splits eventsCount into a first row of up to MAX_DOTS_PER_ROW dots and a second row
        /// holding the rest, then draws each non-empty row with numbered labels and a line. For 15
        /// events, the first row gets 11 dots labelled 1 to 11 at y 2, and the second gets 4 dots
        /// labelled 12 to 15 at y 48. A count of zero or less draws nothing, and the second row is
        /// not capped.
        /// </summary>
        private void DrawEventsDots(int eventsCount)
        {
            var dotsPerRow = MAX_DOTS_PER_ROW;
            int firstRowEventsCount;
            int secondRowEventsCount;
            if (eventsCount > dotsPerRow)
            {
                firstRowEventsCount = dotsPerRow;
                secondRowEventsCount = eventsCount - dotsPerRow;
            }
            else
            {
                firstRowEventsCount = eventsCount;
                secondRowEventsCount = 0;
            }
            // The span returned by the first DrawDotsArray call is passed into the second,
            // chaining the two rows.
            float span = 0.0f;
            if (firstRowEventsCount > 0)
            {
                var labels = PrepareNumberedLabels(1, firstRowEventsCount, 1);
                span = DrawDotsArray(HORIZ_OFFSET, 2.0f, DOT_DIAMETER, false, labels, DOTS_ARRAY_WIDTH, DOTS_ARRAY_ANGLE, span);
                DrawLine(HORIZ_OFFSET, 6, DOTS_ARRAY_WIDTH, 0.0f);
            }
            if (secondRowEventsCount > 0)
            {
                var labels = PrepareNumberedLabels(1 + firstRowEventsCount, firstRowEventsCount + secondRowEventsCount, 1);
                span = DrawDotsArray(HORIZ_OFFSET, 48.0f, DOT_DIAMETER, false, labels, DOTS_ARRAY_WIDTH, DOTS_ARRAY_ANGLE, span);
                DrawLine(HORIZ_OFFSET, 47, DOTS_ARRAY_WIDTH, 0.0f);
            }
        }
    }
}
