/*
 * Lays out a named season-ticket card with an optional full-page background, holder, seat, price
 * and seal text, a QR code of the seal, fixed conditions text and numbered event dots. The
 * constructor titles the print job from the first data row's UNID1. PrintPage reads that row and
 * draws the background first, so everything later lies over it. It then flows the text down from
 * VERT_OFFSET and adds the QR code, the overridable DrawVerboseNotes block, a fixed strip image
 * and DrawEventsDots, which splits the count into a top row of up to MAX_DOTS_PER_ROW dots and a
 * bottom row for the rest.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using Ixrodex.BolUtils.Printable;


namespace Ixrodex.BolUtils.BolPrinter.Printable.Cards.Wealth
{
	public class Season : Card
	{
		private const float VERT_OFFSET = 6.5f;
		private const float HORIZ_OFFSET = 6f;
		private const float SEPARATOR_LINE_HEIGHT = 1.2f;

		private const float DOTS_ARRAY_WIDTH = 76f;
		private const float DOTS_ARRAY_ANGLE = 0f;
		private const float DOT_DIAMETER = 3f;

		private const int MAX_DOTS_PER_ROW = 11;

		public Season(PrintData printData, string backgroundImage)
			: base(printData, backgroundImage)
		{
			// Setting the job name for the print queue
			string name = string.Format("Cards.GenericoPostoNumQR.Season.{0:000000000}", printData[0]["UNID1"]);
			// With an integral UNID1 the nine-zero format pads to nine digits, e.g. 42 becomes
			// 000000042.
			this.SetTitle(name);
		}

		protected override void PrintPage(object sender, PrintPageEventArgs e)
		{
			this.SetGraphics(e.Graphics);

			/* INITIALIZE RESOURCES ***********************************************************************************************************************************/
			
			string sansSerifFontFileName = string.Format(@"./Resources/Fonts/{0}", FontLoader.DefaultTextFontFileName);
			using(FontFamily sansSerifFontFamily = FontLoader.LoadFontFamilyFromFile(sansSerifFontFileName))
			using(Font fontMicroSizeRegular = new Font(sansSerifFontFamily, 1.2f, FontStyle.Regular, GraphicsUnit.Millimeter))
			using(Font fontSmallSizeRegular = new Font(sansSerifFontFamily, 2f, FontStyle.Regular, GraphicsUnit.Millimeter))
			using(Font fontNormalSizeBold = new Font(sansSerifFontFamily, 2.5f, FontStyle.Bold, GraphicsUnit.Millimeter))
			using(Font fontBigSizeBold = new Font(sansSerifFontFamily, 3f, FontStyle.Bold, GraphicsUnit.Millimeter))
			{
				/* CALCULATE ELEMENTS POSITIONS AND SIZES ***************************************************************************************************************/
				
				DataRow row = this.PrintData[0];

				string information1 = string.Format("Organizzatore: {0} - {1}", row["NomeOrg"], row["CfPivaOrg"]);
				string information12 = ((string)row["NomeAbb"]).ToUpper();
				// Unboxing needs an Int32 column exactly; the count feeds both the text line and
				// DrawEventsDots.
				int eventsNumber = (int)row["NumEventiAbb"];
				string information2 = string.Format("Cod.: {0}/{1}, valido per {2} eventi",
					row["CodAbb"],
					row["ProgrAbb"],
					eventsNumber
				);
				// A direct string cast throws InvalidCastException on DBNull, as do the other
				// string casts here. Only IndirizzoTit goes through Convert.ToString, which yields
				// an empty string.
				string information3 = ((string)row["TitolareAbb"]).ToUpper();
				string information4 = string.Format("Titolare: {0}", information3);

				string information5 = string.Format("{0} a {1}", row["NomeLocale"], row["ComuneLocale"]);
				string information55 = (string)row["NomeSettore"];
				string information56 = (string)row["NomePosto"];

				string information65 = ((string)row["NomeTariffa"]).ToUpper();
				// Amounts follow the current culture, e.g. 1234.5 prints as "1.234,50" under an
				// Italian culture and "1,234.50" under an English one.
				string information6 = string.Format("PREZZO: € {0:#,##0.00} + PREV: € {1:#,##0.00}", row["Netto"], row["Prevendita"]);
				string information7 = string.Format("TOTALE: € {0:#,##0.00}", row["Prezzo"]);

				string information8 = string.Format("Carta / progressivo: {0}/{1}", row["CodCarta"], row["ProgrCarta"]);
				string information9 = string.Format("Sigillo: {0}", row["SigFisc"]).ToUpper();
				string information10 = string.Format("Emesso il {0:dd/MM/yyyy} alle ore {0:HH.mm}", row["DataOra"]);
				string information11 = string.Format("Titolare sistema: {0} - {1}", row["NomeTit"], row["CfPivaTit"]);
				string information12a = Convert.ToString(row["IndirizzoTit"]);
				string information13 = (string)row["SigFisc"];

				// Skipped for a null or empty path. Otherwise the image is stretched to DocWidth
				// by DocHeight from the origin. It must come before the text, QR code and dots,
				// because later drawing paints over earlier drawing.
				if(string.IsNullOrEmpty(this.BackgroundImagePath) == false)
				{
					using(Bitmap backgroundImage = new Bitmap(this.BackgroundImagePath))
					{
						this.DrawImage(0f, 0f, DocWidth, DocHeight, 0f, backgroundImage);
					}
				}

				this.SetLineSpacing(0.4f);
				this.SetLinePosition(VERT_OFFSET);
				this.DrawString(HORIZ_OFFSET, this.LinePosition, 0f, fontSmallSizeRegular, information1);
				this.AddLinePosition(SEPARATOR_LINE_HEIGHT);
				this.DrawString(HORIZ_OFFSET, this.LinePosition, 0f, fontBigSizeBold, information12);
				this.DrawString(HORIZ_OFFSET, this.LinePosition, 0f, fontNormalSizeBold, information2);
				this.AddLinePosition(SEPARATOR_LINE_HEIGHT);
				this.DrawString(HORIZ_OFFSET, this.LinePosition, 0f, fontNormalSizeBold, information4);
				this.AddLinePosition(SEPARATOR_LINE_HEIGHT);

				this.DrawString(HORIZ_OFFSET, this.LinePosition, 0f, fontSmallSizeRegular, information5);
				this.DrawString(HORIZ_OFFSET, this.LinePosition, 0f, fontSmallSizeRegular, information55);
				this.DrawString(HORIZ_OFFSET, this.LinePosition, 0f, fontSmallSizeRegular, information56);
				this.AddLinePosition(SEPARATOR_LINE_HEIGHT);
				this.DrawString(HORIZ_OFFSET, this.LinePosition, 0f, fontSmallSizeRegular, information65);
				this.DrawString(HORIZ_OFFSET, this.LinePosition, 0f, fontSmallSizeRegular, information6);
				this.DrawString(HORIZ_OFFSET, this.LinePosition, 0f, fontSmallSizeRegular, information7);
				this.AddLinePosition(SEPARATOR_LINE_HEIGHT);
				this.DrawString(HORIZ_OFFSET, this.LinePosition, 0f, fontMicroSizeRegular, information8);
				this.DrawString(HORIZ_OFFSET, this.LinePosition, 0f, fontMicroSizeRegular, information9);
				this.DrawString(HORIZ_OFFSET, this.LinePosition, 0f, fontMicroSizeRegular, information10);
				this.DrawString(HORIZ_OFFSET, this.LinePosition, 0f, fontMicroSizeRegular, information11);
				this.DrawString(HORIZ_OFFSET, this.LinePosition, 0f, fontMicroSizeRegular, information12a);

				// The 20 by 20 QR box ends at y=36.5, just above the notes that DrawVerboseNotes
				// starts at 38.5.
				this.DrawQrCode(62f, 16.5f, 20f, 20f, 0f, information13);

				// DrawVerboseNotes sets LinePosition itself, so it does not depend on where the
				// text block ended.
				this.DrawVerboseNotes(fontMicroSizeRegular);

				using(Bitmap backgroundImage = new Bitmap(@"./Resources/Images/LiveTicketCard.png"))
				{
					this.DrawImage(1.0f, 7.0f, 4.0f, 40.0f, 0f, backgroundImage);
				}

				// With DOT_DIAMETER 3, the top row at y=2 ends at 5, above its line at 6 and the
				// text that starts at VERT_OFFSET 6.5.
				this.DrawEventsDots(eventsNumber);
			}
		}

		/// <summary>
		/// Starts at an absolute 38.5 and draws each note at x=40, one line per array entry. A
		/// derived card can override it to change or drop the conditions text.
		/// </summary>
		protected virtual void DrawVerboseNotes(Font font)
		{
			this.SetLinePosition(38.5f);

			string[] notes = new string[] {
				@"Gli abbonamenti sono nominativi, non cedibili e danno diritto al titolare di",
				@"assistere esclusivamente dal posto indicato alle partite interne della Squadra",
				@"Esempio Sportiva, nella competizione cui il titolo si riferisce e nel",
				@"rispetto del calendario stabilito dall'organizzatore della competizione e sue ",
				@"variazioni, qualunque sia la causa di queste ultime."
			};

			foreach(string note in notes)
			{
				this.DrawString(40.0f, this.LinePosition, 0f, font, note);
			}
		}

		/// <summary>
		/// With 15 events, the top row is labelled 1 to 11 and the bottom row 12 to 15. With 7
		/// events there is only a top row of 7. A count of 0 or less draws no dots and no lines.
		/// The bottom row takes every remaining event, so 30 events put 19 dots in it over the same
		/// DOTS_ARRAY_WIDTH.
		/// </summary>
		private void DrawEventsDots(int eventsCount)
		{
			// Places first row of dots anyway otherways it'll seem strange
			int firstRowDotsNumber = MAX_DOTS_PER_ROW;
			int secondRowDotsNumber;

			if(eventsCount > firstRowDotsNumber)
			{
				secondRowDotsNumber = eventsCount - firstRowDotsNumber;
			}
			else
			{
				firstRowDotsNumber = eventsCount;
				secondRowDotsNumber = 0;
			}

			if(firstRowDotsNumber > 0)
			{
				string[] labels = Card.PrepareNumberedLabels(1, firstRowDotsNumber, 1);
				this.DrawDotsArray(HORIZ_OFFSET, 2f, DOT_DIAMETER, false, labels, DOTS_ARRAY_WIDTH, DOTS_ARRAY_ANGLE, 0f);
				this.DrawLine(HORIZ_OFFSET, 6f, DOTS_ARRAY_WIDTH, 0f);
			}

			if(secondRowDotsNumber > 0)
			{
				// Numbering continues from the top row: with 15 events this passes 12 and 15.
				string[] labels = Card.PrepareNumberedLabels(1 + firstRowDotsNumber, firstRowDotsNumber + secondRowDotsNumber, 1);
				this.DrawDotsArray(HORIZ_OFFSET, 48f, DOT_DIAMETER, false, labels, DOTS_ARRAY_WIDTH, DOTS_ARRAY_ANGLE, 0f);
				this.DrawLine(HORIZ_OFFSET, 47f, DOTS_ARRAY_WIDTH, 0f);
			}
		}
	}
}
