/*
 * Prints a season card carrying up to two tickets taken from the first two rows of PrintData. The
 * constructor asks PrintData to sort by NumEventiAbb DESC. Row 0 then supplies the title, the
 * rotated header and the top ticket block, and row 1, when present, fills the bottom block.
 * PrintPage loads the fonts and places each block's lines through SetLinePosition, LinePosition
 * and AddLinePosition. It then draws the logo and hands both event counts to DrawEventsDots, which
 * feeds the value returned by each DrawDotsArray call into the next one.
 */
using System;
using System.Data;
using Ixrodex.BolUtils.Printable;
using System.Drawing;
using System.Drawing.Printing;

namespace Ixrodex.BolUtils.BolPrinter.Printable.Cards.SelteTecV2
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
        /// Offset orizzontale per le informazioni testuali
        /// </summary>
        private const float TEXT_HORIZ_OFFSET = 6.0f;

        /// <summary>
        /// Offset orizzontale per le informazioni relative agli eventi
        /// </summary>
        private const float DOTS_HORIZ_OFFSET = 1.5f;

        /// <summary>
        /// Spessore della linea di separeazione
        /// </summary>
        private const float SEPARATOR_LINE_HEIGHT = 1.2f;

        /// <summary>
        /// Larghezza dell'area all'interno della quale sono disposti i puntini stampabili
        /// </summary>
        private const float DOTS_ARRAY_WIDTH = 67.0f; 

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
        private const int MAX_DOTS_PER_ROW = 11;

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="printData">Dati di stampa</param>
        public Season(PrintData printData, string backgroundImage)
            : base (printData, backgroundImage)
        {
            // Riordino dei dati per numero di eventi
            PrintData.Sort("NumEventiAbb DESC");

            // Set title
            string cardTitle = string.Format("Cards.SelteTec2.Season.{0:000000000}", PrintData[0]["UNID1"]);
            // Formats UNID1 of the sorted row 0 padded to nine digits, e.g. 42 gives
            // Cards.SelteTec2.Season.000000042; PrintData must hold at least one row.
            SetTitle(cardTitle);
        }

        /// <summary>
        /// Handler per l'evento di stampa
        /// </summary>
        protected override void PrintPage(object sender, PrintPageEventArgs e)
        {
            // Comes first so that every Draw call below targets the Graphics of the page being
            // printed; the font and image paths are relative, so they resolve against the process
            // working directory.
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
                        // GraphicsUnit.Millimeter makes each size a physical height: tiny is 1.2,
                        // normal 2, bold 2.5 and extrabold 3 mm, and all are disposed when
                        // PrintPage returns.
                        using (Font normal = new Font(ff, 2, FontStyle.Regular, GraphicsUnit.Millimeter))
                        {
                            using (Font bold = new Font(ff, 2.5f, FontStyle.Bold, GraphicsUnit.Millimeter))
                            {
                                using (Font extrabold = new Font(ff, 3, FontStyle.Bold, GraphicsUnit.Millimeter))
                                {
                                    DataRow row;

                                    // Both counts start at zero so that, with a single row,
                                    // DrawEventsDots skips the bottom dot array; the top count is
                                    // overwritten from row 0 below.
                                    int topEventsCount = 0;
                                    int bottomEventsCount = 0;

                                    // LATO 1 - Stampa del 1° biglietto
                                    row = PrintData[0];

                                    string organizerTag = string.Format("Organizzatore: {0} - {1}", row["NomeOrg"], row["CfPivaOrg"]);
                                    // These direct string casts throw InvalidCastException if
                                    // NomeAbb, TitolareAbb or NomeTariffa is DBNull; ToUpper
                                    // follows the current culture.
                                    string ticketDesc = ((string)row["NomeAbb"]).ToUpper();
                                    string holderDesc = ((string)row["TitolareAbb"]).ToUpper();
                                    string cardCodeDesc = string.Format("Titolare: {0}", holderDesc);
                                    string fareDesc = ((string)row["NomeTariffa"]).ToUpper();
                                    string systemOwnerTag = string.Format("Titolare sistema: {0} - {1}", row["NomeTit"], row["CfPivaTit"]);
                                    // IndirizzoTit is the only column checked for DBNull here, so
                                    // a missing address prints an empty line instead of failing.
                                    string systemOwnerAddress = (row["IndirizzoTit"] != DBNull.Value)
                                        ? (string)row["IndirizzoTit"]
                                        : "";
                                                                        
                                    SetLineSpacing(0.4f);

                                    // Testa di pagina

                                    DrawString(70, 50, 270, normal, organizerTag);
                                    // Header lines skip LinePosition and use fixed coordinates
                                    // with angle 270: y stays at 50 while x steps by 3 through 70,
                                    // 73, 76 and 79, then by 2.5 and 1.5 for the two tiny lines at
                                    // 81.5 and 83.
                                    DrawString(73, 50, 270, extrabold, ticketDesc);
                                    DrawString(76, 50, 270, bold, cardCodeDesc);
                                    DrawString(79, 50, 270, normal, fareDesc);

                                    DrawString(81.5f, 50, 270, tiny, systemOwnerTag);
                                    DrawString(83f, 50, 270, tiny, systemOwnerAddress);

                                    // Parte inferiore

                                    row = PrintData[0];
                                    
                                    // Unboxing cast: NumEventiAbb must be a boxed Int32, so a
                                    // long, decimal or DBNull value throws InvalidCastException;
                                    // the value feeds both the text and the top dot array.
                                    topEventsCount = (int)row["NumEventiAbb"];
                                    string topEventTag = string.Format("Cod.: {0}/{1}, valido per {2} eventi", row["CodAbb"], row["ProgrAbb"], topEventsCount);
                                    string topLocationTag = string.Format("{0} a {1}", row["NomeLocale"], row["ComuneLocale"]);
                                    string topSectorTag = (string)row["NomeSettore"];

                                    string topSeatTag = (string)row["NomePosto"];
                                    // #,##0.00 forces two decimals with group separators, e.g.
                                    // 1234.5 prints as 1,234.50 under a culture with comma
                                    // grouping and dot decimals; the separators follow the current
                                    // culture.
                                    string topPriceTag = string.Format("PREZZO: € {0:#,##0.00} + PREV: € {1:#,##0.00}", row["Netto"], row["Prevendita"]);
                                    string topTotalTag = string.Format("TOTALE: € {0:#,##0.00}", row["Prezzo"]);
                                    // Index 3 is used twice, so date and time both come from
                                    // DataOra; / is the culture's date separator, and HH.mm gives
                                    // 24-hour time with a literal dot, e.g. 21.05.
                                    string topCardTag = string.Format("Carta / progressivo / sigillo: {0} / {1} / {2} - Emesso il {3:dd/MM/yyyy} alle ore {3:HH.mm}",
                                        row["CodCarta"], row["ProgrCarta"], row["SigFisc"], row["DataOra"]);
                                                                        
                                    // The top block starts at 7, just below the dot separator at
                                    // 6; the bottom block starts at 27.5, past the divider drawn
                                    // at 26.7.
                                    SetLinePosition(7.0f);

                                    DrawString(TEXT_HORIZ_OFFSET, LinePosition, 0, bold, topEventTag);
                                    DrawString(TEXT_HORIZ_OFFSET, LinePosition, 0, normal, topLocationTag);
                                    DrawString(TEXT_HORIZ_OFFSET, LinePosition, 0, normal, topSectorTag);
                                    DrawString(TEXT_HORIZ_OFFSET, LinePosition, 0, normal, topSeatTag);

                                    // SEPARATOR_LINE_HEIGHT (1.2) is added between the seat group
                                    // and the pricing group, and again before the card line.
                                    AddLinePosition(SEPARATOR_LINE_HEIGHT);

                                    // Stampa delle info di pricing
                                    DrawString(TEXT_HORIZ_OFFSET, LinePosition, 0, normal, topPriceTag);
                                    DrawString(TEXT_HORIZ_OFFSET, LinePosition, 0, normal, topTotalTag);

                                    AddLinePosition(SEPARATOR_LINE_HEIGHT);

                                    DrawString(TEXT_HORIZ_OFFSET, LinePosition, 0, tiny, topCardTag);

                                    // Divider between the two ticket blocks, 67 wide from x 1.5;
                                    // it is drawn even when there is no second row.
                                    DrawLine(DOTS_HORIZ_OFFSET, 26.7f, DOTS_ARRAY_WIDTH);

                                    // LATO 2 - Stampa del 2° biglietto
                                    if (PrintData.Count > 1)
                                    {
                                        // Only rows 0 and 1 are printed; after the NumEventiAbb
                                        // DESC sort, row 1 holds the second-highest event count,
                                        // and any further rows are ignored.
                                        row = PrintData[1];

                                        bottomEventsCount = (int)row["NumEventiAbb"];
                                        // Same layout as the top code but with A appended after
                                        // ProgrAbb, which sets the second ticket's code apart on
                                        // the card.
                                        string bottomEventTag = string.Format("Cod.: {0}/{1}A, valido per {2} eventi", row["CodAbb"], row["ProgrAbb"], bottomEventsCount);
                                        string bottomLocationTag = string.Format("{0} a {1}", row["NomeLocale"], row["ComuneLocale"]);
                                        string bottomSectorTag = (string)row["NomeSettore"];

                                        string bottomSeatTag = (string)row["NomePosto"];
                                        string bottomPriceTag = string.Format("PREZZO: € {0:#,##0.00} + PREV: € {1:#,##0.00}", row["Netto"], row["Prevendita"]);
                                        string bottomTotalTag = string.Format("TOTALE: € {0:#,##0.00}", row["Prezzo"]);
                                        string bottomCardTag = string.Format("Carta / progressivo / sigillo: {0} / {1} / {2} - Emesso il {3:dd/MM/yyyy} alle ore {3:HH.mm}",
                                            row["CodCarta"], row["ProgrCarta"], row["SigFisc"], row["DataOra"]);
                                                                                
                                        // 27.5 sits just below the divider at 26.7, mirroring the
                                        // top block's start.
                                        SetLinePosition(27.5f);

                                        DrawString(TEXT_HORIZ_OFFSET, LinePosition, 0, bold, bottomEventTag);
                                        DrawString(TEXT_HORIZ_OFFSET, LinePosition, 0, normal, bottomLocationTag);
                                        DrawString(TEXT_HORIZ_OFFSET, LinePosition, 0, normal, bottomSectorTag);
                                        DrawString(TEXT_HORIZ_OFFSET, LinePosition, 0, normal, bottomSeatTag);

                                        AddLinePosition(SEPARATOR_LINE_HEIGHT);

                                        // Stampa delle info di pricing
                                        DrawString(TEXT_HORIZ_OFFSET, LinePosition, 0, normal, bottomPriceTag);
                                        DrawString(TEXT_HORIZ_OFFSET, LinePosition, 0, normal, bottomTotalTag);

                                        AddLinePosition(SEPARATOR_LINE_HEIGHT);

                                        DrawString(TEXT_HORIZ_OFFSET, LinePosition, 0, tiny, bottomCardTag);
                                    }

                                    // Logo
                                    using (Bitmap drarebexImage = new Bitmap(@"./Resources/Images/DrareBexCard.png"))
                                    {
                                        // The Bitmap is read from disk on every page and disposed
                                        // right after drawing.
                                        DrawImage(1f, 7f, 4, 40, 0, drarebexImage);
                                    }

                                    // Disegna i pallini corrispondenti al numero di eventi
                                    DrawEventsDots(topEventsCount, bottomEventsCount);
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
        /// <param name="topCount">Numero di eventi del 1° biglietto</param>
        /// <param name="bottomCount">Numero di eventi del 2° biglietto</param>
        private void DrawEventsDots(int topCount, int bottomCount)
        {
            // span starts at 0 and each DrawDotsArray result is passed into the next call, so the
            // bottom array receives the top array's result, or 0 when the top count is zero.
            float span = 0;

            // Drawn unconditionally; with the top dots at offset 2 and a 3 mm diameter, y 6 sits
            // just past 2 + 3 = 5.
            DrawLine(DOTS_HORIZ_OFFSET, 6, DOTS_ARRAY_WIDTH);

            // Zero or negative counts draw no dots and leave span unchanged.
            if (topCount > 0)
            {
                // Both calls start numbering at 1, so each ticket's dots form their own sequence.
                string[] labels = PrepareNumberedLabels(1, topCount);
                span = DrawDotsArray(DOTS_HORIZ_OFFSET, 2/*INITIAL_OFFSET*/, DOT_DIAMETER, false, labels, DOTS_ARRAY_WIDTH, DOTS_ARRAY_ANGLE, span);
            }

            if (bottomCount > 0)
            {
                string[] labels = PrepareNumberedLabels(1, bottomCount);
                // The bottom array uses offset 48, below the line at 47 drawn afterwards.
                span = DrawDotsArray(DOTS_HORIZ_OFFSET, 48/*INITIAL_OFFSET*/, DOT_DIAMETER, false, labels, DOTS_ARRAY_WIDTH, DOTS_ARRAY_ANGLE, span);
            }

            // Like the line at 6, this one appears even when bottomCount is zero.
            DrawLine(DOTS_HORIZ_OFFSET, 47, DOTS_ARRAY_WIDTH);
        }
    }
}
