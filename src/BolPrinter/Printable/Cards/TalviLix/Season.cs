/*
 * Prints a season card for a single ticket, the first row of PrintData, with no sorting. PrintPage
 * stacks the text lines at x 12.5 from y 6.5 and separates the groups with SEPARATOR_LINE_HEIGHT.
 * It then draws the SigFisc seal in a barcode font and the logo. Last, it passes NumEventiAbb to
 * DrawEventsDots, which fills a top dot row with up to MAX_DOTS_PER_ROW (8) events and puts the
 * rest in a bottom row.
 */
using System;
using System.Data;
using Ixrodex.BolUtils.Printable;
using System.Drawing;
using System.Drawing.Printing;

namespace Ixrodex.BolUtils.BolPrinter.Printable.Cards.TalviLix
{
    /// <summary>
    /// Classe rappresentativa di una card carnet
    /// </summary>
    public class Season : Card
    {
        /// <summary>
        /// Offset verticale
        /// </summary>
        private const float VERT_OFFSET = 6.5f;

        /// <summary>
        /// Offset orizzontale
        /// </summary>
        private const float HORIZ_OFFSET = 12.5f;

        /// <summary>
        /// Spessore della linea di separeazione
        /// </summary>
        private const float SEPARATOR_LINE_HEIGHT = 1.2f;

        /// <summary>
        /// Larghezza dell'area all'interno della quale sono disposti i puntini stampabili
        /// </summary>
        private const float DOTS_ARRAY_WIDTH = 70f; 

        /// <summary>
        /// Inclinazione dell'area dei puntini rispetto all'origine del foglio
        /// </summary>
        private const float DOTS_ARRAY_ANGLE = 0f; // Gradi

        /// <summary>
        /// Diametro del puntino
        /// </summary>
        private const float DOT_DIAMETER = 3f; // mm

        /// <summary>
        /// Max numero di puntini stampabili per riga
        /// </summary>
        private const int MAX_DOTS_PER_ROW = 8;

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="printData">Dati di stampa</param>
        public Season(PrintData printData, string backgroundImage)
            : base (printData, backgroundImage)
        {
            // Set title
            string cardTitle = string.Format("Cards.TalviLix.Season.{0:000000000}", PrintData[0]["UNID1"]);
            // Unlike the SelteTecV2 card, rows are not sorted, so UNID1 comes from row 0 as
            // supplied, padded to nine digits.
            SetTitle(cardTitle);
        }

        /// <summary>
        /// Handler per l'evento di stampa
        /// </summary>
        protected override void PrintPage(object sender, PrintPageEventArgs e)
        {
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
                    // Diversi stili utilizzati
                    using (Font tiny = new Font(ff, 1.2f, FontStyle.Regular, GraphicsUnit.Millimeter))
                    {
                        using (Font normal = new Font(ff, 2, FontStyle.Regular, GraphicsUnit.Millimeter))
                        {
                            using (Font bold = new Font(ff, 2.5f, FontStyle.Bold, GraphicsUnit.Millimeter))
                            {
                                using (Font extrabold = new Font(ff, 3, FontStyle.Bold, GraphicsUnit.Millimeter))
                                {
                                    // The 5.5 mm barcode font from barCodeFF is used only for the
                                    // seal code; like the other fonts, it is disposed when
                                    // PrintPage returns.
                                    using (Font barCode = new Font(barCodeFF, 5.5f, FontStyle.Regular, GraphicsUnit.Millimeter))
                                    {
                                        // Every field comes from row 0; any further rows are not
                                        // printed.
                                        DataRow row = PrintData[0];

                                        string organizerTag = string.Format("Organizzatore: {0} - {1}", row["NomeOrg"], row["CfPivaOrg"]);
                                        // The (string) casts on NomeAbb, TitolareAbb, NomePosto,
                                        // NomeTariffa and SigFisc throw InvalidCastException on
                                        // DBNull; ToUpper uses the current culture.
                                        string ticketDesc = ((string)row["NomeAbb"]).ToUpper();

                                        // Unboxing cast: NumEventiAbb must be a boxed Int32 or
                                        // InvalidCastException is thrown; the same value drives
                                        // the text and the dot rows.
                                        int eventsCount = (int)row["NumEventiAbb"];
                                        string ticketAdditionalDesc = string.Format("Cod.: {0}/{1}, valido per {2} eventi", row["CodAbb"], row["ProgrAbb"], eventsCount);

                                        string holderDesc = ((string)row["TitolareAbb"]).ToUpper();
                                        string cardCodeDesc = string.Format("Titolare: {0}", holderDesc);
                                        string locationDesc = string.Format("{0} a {1}", row["NomeLocale"], row["ComuneLocale"]);
                                        string seatDesc = (string)row["NomePosto"];
                                        string fareDesc = ((string)row["NomeTariffa"]).ToUpper();
                                        string priceDesc = string.Format("PREZZO: € {0:#,##0.00} + PREV: € {1:#,##0.00}", row["Netto"], row["Prevendita"]);
                                        string totalDesc = string.Format("TOTALE: € {0:#,##0.00}", row["Prezzo"]);
                                        string cardCodeDesc2 = string.Format("Carta / progressivo: {0}/{1}", row["CodCarta"], row["ProgrCarta"]);
                                        // ToUpper applies to the whole formatted text, label
                                        // included, so a seal abc123 prints as SIGILLO: ABC123.
                                        string sealDesc = string.Format("Sigillo: {0}", row["SigFisc"]).ToUpper();
                                        // Index 0 is used twice, so date and time both come from
                                        // DataOra; HH.mm gives 24-hour time with a literal dot,
                                        // e.g. 21.05.
                                        string emissionDesc = string.Format("Emesso il {0:dd/MM/yyyy} alle ore {0:HH.mm}", row["DataOra"]);
                                        string systemOwnerDesc = string.Format("Titolare sistema: {0} - {1}", row["NomeTit"], row["CfPivaTit"]);
                                        // Convert.ToString returns an empty string for DBNull or
                                        // null, so a missing address prints a blank line instead
                                        // of throwing.
                                        string systemOwnerAddress = Convert.ToString(row["IndirizzoTit"]);

                                        // Kept as read, not uppercased like sealDesc, and later
                                        // wrapped as *{0}* for the barcode font, drawn at x 5, y
                                        // 51 with angle -90.
                                        string sealCode = (string)row["SigFisc"];

                                        SetLineSpacing(0.4f);

                                        // The block starts at VERT_OFFSET (6.5), just below the
                                        // line at y 6 that DrawEventsDots draws when there are top
                                        // dots.
                                        SetLinePosition(VERT_OFFSET);
                                        DrawString(HORIZ_OFFSET, LinePosition, 0, normal, organizerTag);
                                        // Each AddLinePosition(SEPARATOR_LINE_HEIGHT) adds 1.2
                                        // between the groups: organizer, ticket, holder, location
                                        // and seat, fare and prices, then the tiny card lines.
                                        AddLinePosition(SEPARATOR_LINE_HEIGHT);

                                        DrawString(HORIZ_OFFSET, LinePosition, 0, extrabold, ticketDesc);
                                        DrawString(HORIZ_OFFSET, LinePosition, 0, bold, ticketAdditionalDesc);
                                        AddLinePosition(SEPARATOR_LINE_HEIGHT);

                                        DrawString(HORIZ_OFFSET, LinePosition, 0, bold, cardCodeDesc);
                                        AddLinePosition(SEPARATOR_LINE_HEIGHT);

                                        DrawString(HORIZ_OFFSET, LinePosition, 0, normal, locationDesc);
                                        DrawString(HORIZ_OFFSET, LinePosition, 0, normal, seatDesc);
                                        AddLinePosition(SEPARATOR_LINE_HEIGHT);

                                        DrawString(HORIZ_OFFSET, LinePosition, 0, normal, fareDesc);
                                        DrawString(HORIZ_OFFSET, LinePosition, 0, normal, priceDesc);
                                        DrawString(HORIZ_OFFSET, LinePosition, 0, normal, totalDesc);
                                        AddLinePosition(SEPARATOR_LINE_HEIGHT);

                                        // The five tiny lines run with no separator between them.
                                        DrawString(HORIZ_OFFSET, LinePosition, 0, tiny, cardCodeDesc2);
                                        DrawString(HORIZ_OFFSET, LinePosition, 0, tiny, sealDesc);
                                        DrawString(HORIZ_OFFSET, LinePosition, 0, tiny, emissionDesc);

                                        DrawString(HORIZ_OFFSET, LinePosition, 0, tiny, systemOwnerDesc);
                                        DrawString(HORIZ_OFFSET, LinePosition, 0, tiny, systemOwnerAddress);

                                        // Codice a barre nel campo "SigFisc" (mediante font)
                                        DrawString(5, 51, -90, barCode, "*{0}*", sealCode);

                                        // Logo
                                        using (Bitmap drarebexImage = new Bitmap(@"./Resources/Images/DrareBexCard.png"))
                                        {
                                            // Same logo image and placement as the SelteTecV2
                                            // card; the Bitmap is loaded per page and disposed
                                            // after drawing.
                                            DrawImage(1f, 7f, 4, 40, 0, drarebexImage);
                                        }

                                        // Disegna i pallini corrispondenti al numero di eventi
                                        DrawEventsDots(eventsCount);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Disegna nell'area del carnet i puntini corrispondenti al numero di eventi 
        /// </summary>
        /// <param name="eventsCount">Numero di eventi</param>
        private void DrawEventsDots(int eventsCount)
        {
            // Splits the count over two rows, e.g. 13 events give a top row of 8 and a bottom row
            // of 5; the bottom row takes every remaining event.
            int top;
            int bottom;

            // Strictly greater, so exactly 8 events stay in the top row with bottom 0.
            if (eventsCount > MAX_DOTS_PER_ROW)
            {
                top = MAX_DOTS_PER_ROW;
                bottom = eventsCount - MAX_DOTS_PER_ROW;
            }
            else
            {
                // A zero or negative count lands here and then fails both > 0 checks, so nothing
                // is drawn.
                top = eventsCount;
                bottom = 0;
            }

            // span starts at 0, and the top row's DrawDotsArray result is passed into the bottom
            // row's call.
            float span = 0;

            if (top > 0)
            {
                string[] labelsTop = PrepareNumberedLabels(1, top, 2);
                span = DrawDotsArray(HORIZ_OFFSET, 2/*INITIAL_OFFSET*/, DOT_DIAMETER, false, labelsTop, DOTS_ARRAY_WIDTH, DOTS_ARRAY_ANGLE, span);

                // The separator lines at 6 and 47 are drawn only when their row has dots, unlike
                // the SelteTecV2 card, which always draws both.
                DrawLine(HORIZ_OFFSET, 6, DOTS_ARRAY_WIDTH);
            }

            if (bottom > 0)
            {
                // Numbering continues after the top row, e.g. 13 events pass arguments 9 and 13;
                // the third argument 2 is the same for both rows.
                string[] labelsBottom = PrepareNumberedLabels(1 + top, top + bottom, 2);
                // Offset 48 places the bottom dots below the line at 47.
                span = DrawDotsArray(HORIZ_OFFSET, 48/*INITIAL_OFFSET*/, DOT_DIAMETER, false, labelsBottom, DOTS_ARRAY_WIDTH, DOTS_ARRAY_ANGLE, span);

                DrawLine(HORIZ_OFFSET, 47, DOTS_ARRAY_WIDTH);
            }
        }
    }
}
