/*
 * Prints a season card with a named seat and a QR code. PrintPage reads the first PrintData row
 * and draws the optional stretched background. It then writes the text groups top-down through the
 * base Card's line position, indenting the venue, sector and seat group further than the rest. The
 * QR code of SigFisc, the logo strip and the numbered event dots follow at fixed positions.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;

using Ixrodex.BolUtils.Printable;

namespace Ixrodex.BolUtils.BolPrinter.Printable.Cards.SyvaRio
{
    public class Season : Card
    {
        #region Constants

        private const float VERT_OFFSET = 6.5f;
        private const float HORIZ_OFFSET = 6f;
        /// <summary>
        /// Added to HORIZ_OFFSET for the venue, sector and seat lines only, which puts them at 16
        /// instead of 6.
        /// </summary>
        private const float HORIZ_OFFSET_EXTRA = 10F;
        private const float SEPARATOR_LINE_HEIGHT = 1.2f;

        private const float DOTS_ARRAY_WIDTH = 76f;
        private const float DOTS_ARRAY_ANGLE = 0f;
        private const float DOT_DIAMETER = 3f;

        private const int MAX_DOTS_PER_ROW = 11;

        #endregion

        #region Constructors

        /// <summary>
        /// Sets the print job title from UNID1. An integer value is padded to nine digits, so 123
        /// gives "Cards.SyvaRio.Season.000000123".
        /// </summary>
        public Season(PrintData printData, string backgroundImage) : base(printData, backgroundImage)
        {
            string title = string.Format("Cards.SyvaRio.Season.{0:000000000}", printData[0]["UNID1"]);

            SetTitle(title);
        }

        #endregion

        #region Instance Method

        #region Overridden Class Methods

        /// <summary>
        /// The Graphics must be set before the first Draw call, since every helper draws on it.
        /// </summary>
        protected override void PrintPage(object sender, PrintPageEventArgs e)
        {
            SetGraphics(e.Graphics);

            string textFile = string.Format(@"./Resources/Fonts/{0}", FontLoader.DefaultTextFontFileName);

            // Fonts are disposed at the end of this block, so every draw that uses them stays
            // inside it.
            using (var textFontFamily = FontLoader.LoadFontFamilyFromFile(textFile))
            using (var smallFont = new Font(textFontFamily, 1.2F, FontStyle.Regular, GraphicsUnit.Millimeter))
            using (var defaultFont = new Font(textFontFamily, 2.0F, FontStyle.Regular, GraphicsUnit.Millimeter))
            using (var slightlyLargerBoldFont = new Font(textFontFamily, 2.5F, FontStyle.Bold, GraphicsUnit.Millimeter))
            using (var slightlyLargerFont = new Font(textFontFamily, 3.0F, FontStyle.Bold, GraphicsUnit.Millimeter))
            {
                var maindata = PrintData[0];

                var emitterName = string.Format("Organizzatore: {0} - {1}", maindata["NomeOrg"], maindata["CfPivaOrg"]);

                // Each explicit cast fails with InvalidCastException if the column holds DBNull or
                // a different type.
                var subscriptionType = ((string)maindata["NomeAbb"]).ToUpper();
                var subscriptionEventsCount = (int)maindata["NumEventiAbb"];
                var subscriptionCode = string.Format("Cod.: {0}/{1}, valido per {2} eventi", maindata["CodAbb"], maindata["ProgrAbb"], subscriptionEventsCount);

                var subscriptionHolderName = ((string)maindata["TitolareAbb"]).ToUpper();
                var subscriptionHolder = string.Format("Titolare: {0}", subscriptionHolderName);

                var eventLocale = string.Format("{0} a {1}", maindata["NomeLocale"], maindata["ComuneLocale"]);
                var eventSector = (string)maindata["NomeSettore"];
                // Unlike the number-based layouts, this card prints the NomePosto text as the seat
                // line.
                var ticketSeat = (string)maindata["NomePosto"];

                var ticketType = ((string)maindata["NomeTariffa"]).ToUpper();
                // Culture-dependent formatting: under en-US, 1234.5 prints as 1,234.50.
                var ticketPrice = string.Format("PREZZO: € {0:#,##0.00} + PREV: € {1:#,##0.00}", maindata["Netto"], maindata["Prevendita"]);
                var ticketTotal = string.Format("TOTALE: € {0:#,##0.00}", maindata["Prezzo"]);

                var ticketCardInfo = string.Format("Carta / progressivo: {0}/{1}", maindata["CodCarta"], maindata["ProgrCarta"]);
                // The whole line is uppercased, label included.
                var ticketSeal = string.Format("Sigillo: {0}", maindata["SigFisc"]).ToUpper();
                var ticketEmittedAt = string.Format("Emesso il {0:dd/MM/yyyy} alle ore {0:HH.mm}", maindata["DataOra"]);
                var ticketEmitter = string.Format("Titolare sistema: {0} - {1}", maindata["NomeTit"], maindata["CfPivaTit"]);
                // Convert.ToString returns an empty string for DBNull, so a missing address prints
                // as a blank line.
                var ticketEmitterAddress = Convert.ToString(maindata["IndirizzoTit"]);

                var barCodeData = (string)maindata["SigFisc"];

                #region Background

                // The background is drawn first so later items paint over it. It is skipped when
                // BackgroundImagePath is null or empty.
                if (!string.IsNullOrEmpty(BackgroundImagePath))
                    using (var backgroundImage = new Bitmap(BackgroundImagePath))
                        DrawImage(0, 0, DocWidth, DocHeight, 0, backgroundImage);

                #endregion

                #region Print Details

                // Line spacing and the start position must be set before the first DrawString that
                // uses LinePosition. The text starts at 6.5, below the top dot line at 6.
                SetLineSpacing(0.4f);
                SetLinePosition(VERT_OFFSET);

                DrawString(HORIZ_OFFSET, LinePosition, 0, defaultFont, emitterName);
                AddLinePosition(SEPARATOR_LINE_HEIGHT);
                DrawString(HORIZ_OFFSET, LinePosition, 0, slightlyLargerFont, subscriptionType);
                DrawString(HORIZ_OFFSET, LinePosition, 0, slightlyLargerBoldFont, subscriptionCode);
                AddLinePosition(SEPARATOR_LINE_HEIGHT);
                DrawString(HORIZ_OFFSET, LinePosition, 0, slightlyLargerBoldFont, subscriptionHolder);

                AddLinePosition(SEPARATOR_LINE_HEIGHT);

                // Only these three lines use the extra indent. The next group returns to
                // HORIZ_OFFSET.
                DrawString(HORIZ_OFFSET + HORIZ_OFFSET_EXTRA, LinePosition, 0, defaultFont, eventLocale);
                DrawString(HORIZ_OFFSET + HORIZ_OFFSET_EXTRA, LinePosition, 0, defaultFont, eventSector);
                DrawString(HORIZ_OFFSET + HORIZ_OFFSET_EXTRA, LinePosition, 0, defaultFont, ticketSeat);

                AddLinePosition(SEPARATOR_LINE_HEIGHT);

                DrawString(HORIZ_OFFSET, LinePosition, 0, defaultFont, ticketType);
                DrawString(HORIZ_OFFSET, LinePosition, 0, defaultFont, ticketPrice);
                DrawString(HORIZ_OFFSET, LinePosition, 0, defaultFont, ticketTotal);

                AddLinePosition(SEPARATOR_LINE_HEIGHT);

                DrawString(HORIZ_OFFSET, LinePosition, 0, smallFont, ticketCardInfo);
                DrawString(HORIZ_OFFSET, LinePosition, 0, smallFont, ticketSeal);
                DrawString(HORIZ_OFFSET, LinePosition, 0, smallFont, ticketEmittedAt);
                DrawString(HORIZ_OFFSET, LinePosition, 0, smallFont, ticketEmitter);
                DrawString(HORIZ_OFFSET, LinePosition, 0, smallFont, ticketEmitterAddress);

                #endregion

                #region Barcode

                // The QR code holds the raw SigFisc value, not its uppercased label line.
                DrawQrCode(62, 18, 20, 20, 0, barCodeData);

                #endregion

                // Disposed right after drawing. This needs the image file relative to the working
                // directory.
                using (var drareBexLogo = new Bitmap(@"./Resources/Images/DrareBexCard.png"))
                    DrawImage(1, 7, 4, 40, 0, drareBexLogo);                

                DrawEventsDots(subscriptionEventsCount);
            }
        }

        /// <summary>
        /// Caps the top row at MAX_DOTS_PER_ROW and moves any remaining events to a second row near
        /// the bottom. Each row has its own line.
        /// </summary>
        private void DrawEventsDots(int eventsCount)
        {
            int oddEventsCount = MAX_DOTS_PER_ROW;
            int even1stRowEventsCount, odd2ndRowEventsCount;

            // For example, 13 events give 11 on top and 2 below, while 5 events give only a top
            // row.
            if (eventsCount > oddEventsCount)
            {
                even1stRowEventsCount = oddEventsCount;
                odd2ndRowEventsCount = eventsCount - oddEventsCount;
            }
            else
            {
                even1stRowEventsCount = eventsCount;
                odd2ndRowEventsCount = 0;

            }

            if (even1stRowEventsCount > 0)
            {
                string[] labels = PrepareNumberedLabels(1, even1stRowEventsCount, 1);
                DrawDotsArray(HORIZ_OFFSET, 2f, DOT_DIAMETER, false, labels, DOTS_ARRAY_WIDTH, DOTS_ARRAY_ANGLE, 0f);

                DrawLine(HORIZ_OFFSET, 6, DOTS_ARRAY_WIDTH, DOTS_ARRAY_ANGLE);
            }
            if (odd2ndRowEventsCount > 0)
            {
                // Numbering carries on after the top row. With 13 events, this requests labels 12
                // and 13.
                string[] labels = PrepareNumberedLabels(1 + even1stRowEventsCount, even1stRowEventsCount + odd2ndRowEventsCount, 1);
                DrawDotsArray(HORIZ_OFFSET, 48f, DOT_DIAMETER, false, labels, DOTS_ARRAY_WIDTH, DOTS_ARRAY_ANGLE, 0f);

                DrawLine(HORIZ_OFFSET, 47, DOTS_ARRAY_WIDTH, DOTS_ARRAY_ANGLE);
            }
        }

        #endregion

        #endregion
    }
}
