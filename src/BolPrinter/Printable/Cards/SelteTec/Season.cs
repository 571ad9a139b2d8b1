/*
 * Prints a season-ticket card from the first row of its PrintData, with the holder's name and a
 * vertical barcode. The constructor titles the job from UNID1. PrintPage loads a text font family
 * and a barcode font family, builds every string from row columns and stacks them from a running
 * line position. It then draws the fiscal seal in the barcode font, a scaled background image and
 * the numbered event dots. DrawEventsDots passes the value returned by the upper dot row into the
 * lower one. Both font families and all fonts are disposed when PrintPage returns.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

using Ixrodex.BolUtils.BolPrinter;
using Ixrodex.BolUtils.Printable;

namespace Ixrodex.BolUtils.BolPrinter.Printable.Cards.SelteTec
{
    public class Season : Card
    {
        /// <summary>
        /// VERT_OFFSET is the starting line position; HORIZ_OFFSET, 12.5, is the left edge of all
        /// text lines and both dot rows, leaving room at the left for the rotated barcode drawn at
        /// x = 5.
        /// </summary>
        private const float VERT_OFFSET = 6.5f;
        private const float HORIZ_OFFSET = 12.5f;
        /// <summary>
        /// Gap that AddLinePosition adds before each group of lines after the first.
        /// </summary>
        private const float SEPARATOR_LINE_HEIGHT = 1.2f;
        /// <summary>
        /// Width of each dot row and of the line drawn beside it.
        /// </summary>
        private const float DOTS_ARRAY_WIDTH = 70.0f;
        private const float DOTS_ARRAY_ANGLE = 0.0f;
        private const float DOT_DIAMETER = 3.0f;
        /// <summary>
        /// Capacity of the upper row; with 20 events the upper row gets 11 dots and the lower row
        /// 9.
        /// </summary>
        private const int MAX_DOTS_PER_ROW = 11;

        public Season(PrintData printData, string backgroundImage)
            : base(printData, backgroundImage)
        {
            // UNID1 is zero-padded to nine digits when it is an integer, e.g. 7 gives 000000007.
            string cardTitle = string.Format("Cards.SelteTec.Season.{0:000000000}", printData[0]["UNID1"]);
            this.SetTitle(cardTitle);
        }

        protected override void PrintPage(object sender, PrintPageEventArgs e)
        {
            // Gives the base class this page's Graphics before any drawing call.
            this.SetGraphics(e.Graphics);

            // load the only truetype font
            string fontFamilyPath = string.Format(@"./Resources/Fonts/{0}", FontLoader.DefaultTextFontFileName);
            // Second font file, used only for the barcode string below.
            string barcodeFontPath = string.Format(@"./Resources/Fonts/{0}", FontLoader.DefaultBarCodeFontFileName);

            using (FontFamily myFontFamily = FontLoader.LoadFontFamilyFromFile(fontFamilyPath))
            {
                // Both families load from paths relative to the current directory, on every page,
                // and stay alive until all fonts built from them are disposed.
                using (FontFamily barcodeFontFamily = FontLoader.LoadFontFamilyFromFile(barcodeFontPath))
                {
                    using (Font tinyFont = new Font(myFontFamily, 1.2f, FontStyle.Regular, GraphicsUnit.Millimeter))
                    {
                        using (Font smallFont = new Font(myFontFamily, 2.0f, FontStyle.Regular, GraphicsUnit.Millimeter))
                        {
                            using (Font normalFont = new Font(myFontFamily, 2.5f, FontStyle.Bold, GraphicsUnit.Millimeter))
                            {
                                using (Font bigFont = new Font(myFontFamily, 3.0f, FontStyle.Bold, GraphicsUnit.Millimeter))
                                {
                                    // At 5.5 this is the largest font on the card; it renders the
                                    // seal as bars.
                                    using (Font normalBarcodeFont = new Font(barcodeFontFamily, 5.5f, FontStyle.Regular, GraphicsUnit.Millimeter))
                                    {
                                        DataRow row = this.PrintData[0];

                                        string orgCompany = string.Format("Organizzatore: {0} - {1}", row["NomeOrg"], row["CfPivaOrg"]);
                                        string abbCardName = ((string)row["NomeAbb"]).ToUpper();
                                        // Must be a boxed int; it appears in abbCode and sets the
                                        // number of dots.
                                        int abbEventsCount = (int)row["NumEventiAbb"];
                                        string abbCode = string.Format("Cod.: {0}/{1}, valido per {2} eventi", row["CodAbb"], row["ProgrAbb"], abbEventsCount);

                                        // Throws InvalidCastException if TitolareAbb is DBNull,
                                        // like the other (string) casts; only IndirizzoTit goes
                                        // through Convert.ToString, which yields an empty string
                                        // for DBNull.
                                        string abbCardHolderName = ((string)row["TitolareAbb"]).ToUpper();
                                        string abbCardHolderToPrint = string.Format("Titolare: {0}", abbCardHolderName);

                                        string locData = string.Format("{0} a {1}", row["NomeLocale"], row["ComuneLocale"]);
                                        string eventAreaName = (string)row["NomeSettore"];
                                        // The seat is printed as stored in NomePosto, with no
                                        // prefix.
                                        string eventSeatName = (string)row["NomePosto"];
                                        string tariff = ((string)row["NomeTariffa"]).ToUpper();
                                        // Separators follow the current culture, e.g. 1234.5 gives
                                        // 1,234.50 under English settings and 1.234,50 under
                                        // Italian.
                                        string tariffPrice = string.Format("PREZZO: \x20AC {0:#,##0.00} + PREV: \x20AC {1:#,##0.00}", row["Netto"], row["Prevendita"]);
                                        string ticketPrice = string.Format("TOTALE: \x20AC {0:#,##0.00}", row["Prezzo"]);
                                        string ticketCode = string.Format("Carta / progressivo: {0}/{1}", row["CodCarta"], row["ProgrCarta"]);
                                        string fiscalSeal = string.Format("Sigillo: {0}", row["SigFisc"]).ToUpper();
                                        // Both placeholders read DataOra; '/' is the culture's
                                        // date separator, and the '.' in the time is literal.
                                        string emissionDateTime = string.Format("Emesso il {0:dd/MM/yyyy} alle ore {0:HH.mm}", row["DataOra"]);
                                        string ticketCompany = string.Format("Titolare sistema: {0} - {1}", row["NomeTit"], row["CfPivaTit"]);
                                        string ticketAddress = Convert.ToString(row["IndirizzoTit"]);
                                        // The raw seal, not the labelled upper-case fiscalSeal, is
                                        // the text written in barcode form.
                                        string liveTicketCode = (string)row["SigFisc"];

                                        //
                                        // Print data
                                        //
                                        this.SetLineSpacing(0.4f);
                                        // Each DrawString below reads LinePosition again; in this
                                        // method only the AddLinePosition calls between groups
                                        // move it explicitly.
                                        this.SetLinePosition(VERT_OFFSET);
                                        this.DrawString(HORIZ_OFFSET, this.LinePosition, 0, smallFont, orgCompany);

                                        this.AddLinePosition(SEPARATOR_LINE_HEIGHT);
                                        this.DrawString(HORIZ_OFFSET, this.LinePosition, 0, bigFont, abbCardName);
                                        this.DrawString(HORIZ_OFFSET, this.LinePosition, 0, normalFont, abbCode);

                                        this.AddLinePosition(SEPARATOR_LINE_HEIGHT);
                                        this.DrawString(HORIZ_OFFSET, this.LinePosition, 0, normalFont, abbCardHolderToPrint);

                                        this.AddLinePosition(SEPARATOR_LINE_HEIGHT);
                                        this.DrawString(HORIZ_OFFSET, this.LinePosition, 0, smallFont, locData);
                                        this.DrawString(HORIZ_OFFSET, this.LinePosition, 0, smallFont, eventAreaName);
                                        this.DrawString(HORIZ_OFFSET, this.LinePosition, 0, smallFont, eventSeatName);

                                        this.AddLinePosition(SEPARATOR_LINE_HEIGHT);
                                        this.DrawString(HORIZ_OFFSET, this.LinePosition, 0, smallFont, tariff);
                                        this.DrawString(HORIZ_OFFSET, this.LinePosition, 0, smallFont, tariffPrice);
                                        this.DrawString(HORIZ_OFFSET, this.LinePosition, 0, smallFont, ticketPrice);

                                        this.AddLinePosition(SEPARATOR_LINE_HEIGHT);
                                        this.DrawString(HORIZ_OFFSET, this.LinePosition, 0, tinyFont, ticketCode);
                                        this.DrawString(HORIZ_OFFSET, this.LinePosition, 0, tinyFont, fiscalSeal);
                                        this.DrawString(HORIZ_OFFSET, this.LinePosition, 0, tinyFont, emissionDateTime);
                                        this.DrawString(HORIZ_OFFSET, this.LinePosition, 0, tinyFont, ticketCompany);
                                        this.DrawString(HORIZ_OFFSET, this.LinePosition, 0, tinyFont, ticketAddress);

                                        // draw a barcode
                                        this.DrawString(5.0f, 51f, -90f, normalBarcodeFont, "*{0}*", liveTicketCode);

                                        //
                                        // Print background image (scaled)
                                        //
                                        using (Bitmap backgroundImage = new Bitmap(@"./Resources/Images/LiveTicketCard.png"))
                                        {
                                            // The bitmap is disposed right after DrawImage
                                            // returns, so the drawing call cannot keep it.
                                            this.DrawImage(1, 7, 4, 40, 0, backgroundImage);
                                        }

                                        // print numbered array of dots
                                        DrawEventsDots(abbEventsCount);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Splits the event count into an upper row of up to 11 numbered dots and a lower row for
        /// the rest, each with a line beside it.
        /// </summary>
        private void DrawEventsDots(int eventsCount)
        {
            // two dot's arrays: upper array the first part; lower array the second part
            int firstPartCount = MAX_DOTS_PER_ROW;
            int upperCount, lowerCount;
            // Strictly greater: 11 events fill only the upper row, and a count of zero or less
            // draws no rows.
            if (eventsCount > firstPartCount)
            {
                upperCount = firstPartCount;
                lowerCount = eventsCount - firstPartCount;
            }
            else
            {
                upperCount = eventsCount;
                lowerCount = 0;
            }

            // draw upper dots
            float span = 0.0f;
            if (upperCount > 0)
            {
                // Labels begin at 1, e.g. 1 to 11 for a full row.
                string[] upperLabels = PrepareNumberedLabels(1, upperCount, 1);

                // Upper row at vertical position 2, with its line at 6.
                span = this.DrawDotsArray(HORIZ_OFFSET, 2, DOT_DIAMETER, false, upperLabels, DOTS_ARRAY_WIDTH, DOTS_ARRAY_ANGLE, span);
                this.DrawLine(HORIZ_OFFSET, 6, DOTS_ARRAY_WIDTH, 0f);
            }

            // draw lower dots
            if (lowerCount > 0)
            {
                // Numbering continues from the upper row: 20 events give lower labels 12 to 20.
                string[] lowerLabels = PrepareNumberedLabels(1 + upperCount, upperCount + lowerCount, 1);

                // Lower row at 48, with its line at 47 just above it.
                span = this.DrawDotsArray(HORIZ_OFFSET, 48, DOT_DIAMETER, false, lowerLabels, DOTS_ARRAY_WIDTH, DOTS_ARRAY_ANGLE, span);
                this.DrawLine(HORIZ_OFFSET, 47, DOTS_ARRAY_WIDTH, 0f);
            }
        }
    }
}
