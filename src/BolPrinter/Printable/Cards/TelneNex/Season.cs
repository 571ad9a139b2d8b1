/*
 * Lays out a season-ticket card with the holder's name and a Code 39 barcode of the fiscal seal.
 * The constructor titles the print job from the first data row's UNID1. PrintPage reads that row
 * into text lines and stacks them at x=12 from y=4.5, with 1.5 gaps between blocks. It then draws
 * the barcode rotated near the left edge, followed by the fixed strip image. No event dots are
 * drawn; the event count appears only in the text.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using Ixrodex.BolUtils.Printable;


namespace Ixrodex.BolUtils.BolPrinter.Printable.Cards.TelneNex
{
	public class Season : Card
	{
		public Season(PrintData printData, string backgroundImage)
			: base(printData, backgroundImage)
		{
			// Setting the job name for the print queue
			string name = string.Format("Cards.TelneNex.Season.{0:000000000}", printData[0]["UNID1"]);
			this.SetTitle(name);
		}

		protected override void PrintPage(object sender, PrintPageEventArgs e)
		{
			this.SetGraphics(e.Graphics);

			/* INITIALIZE RESOURCES ***********************************************************************************************************************************/
			
			string sansSerifFontFileName = string.Format(@"./Resources/Fonts/{0}", FontLoader.DefaultTextFontFileName);
			// A Code 39 font renders characters as bars, so the seal becomes a barcode through
			// ordinary text drawing rather than a generated image.
			string code39FontFileName = string.Format(@"./Resources/Fonts/{0}", FontLoader.DefaultBarCodeFontFileName);
			using(FontFamily sansSerifFontFamily = FontLoader.LoadFontFamilyFromFile(sansSerifFontFileName))
			using(FontFamily code39FontFamily = FontLoader.LoadFontFamilyFromFile(code39FontFileName))
			using(Font fontSmallSizeRegular = new Font(sansSerifFontFamily, 1.9f, FontStyle.Regular, GraphicsUnit.Millimeter))
			using(Font fontNormalSizeRegular = new Font(sansSerifFontFamily, 2.3f, FontStyle.Regular, GraphicsUnit.Millimeter))
			using(Font fontNormalSizeBold = new Font(sansSerifFontFamily, 2.7f, FontStyle.Bold, GraphicsUnit.Millimeter))
			using(Font fontBigSize = new Font(sansSerifFontFamily, 3.2f, FontStyle.Bold, GraphicsUnit.Millimeter))
			using(Font code39Font = new Font(code39FontFamily, 5.5f, FontStyle.Regular, GraphicsUnit.Millimeter))
			{
				/* CALCULATE ELEMENTS POSITIONS AND SIZES ***************************************************************************************************************/
				
				DataRow row = this.PrintData[0];

				string information1 = string.Format("Organizzatore: {0} - {1}", row["NomeOrg"], row["CfPivaOrg"]);
				string information12 = ((string)row["NomeAbb"]).ToUpper();
				// NumEventiAbb is passed as an object and never unboxed here, so any numeric
				// column type formats without a cast error.
				string information2 = string.Format("Cod.: {0}/{1}, num.: {2}, valido per {3} eventi",
					row["CodAbb"],
					row["ProgrAbb"],
					row["Numero"],
					row["NumEventiAbb"]
				);
				// The string cast throws InvalidCastException on DBNull, so a missing holder stops
				// the page before anything is drawn; the same holds for the other direct string
				// casts here.
				string information3 = ((string)row["TitolareAbb"]).ToUpper();
				string information4 = string.Format("Titolare: {0}", information3);
				string information5 = (string)row["NomeLocale"];
				string information65 = ((string)row["NomeTariffa"]).ToUpper();
				// Amounts follow the current culture, e.g. 1234.5 prints as "1.234,50" under an
				// Italian culture and "1,234.50" under an English one.
				string information6 = string.Format("PREZZO: € {0:#,##0.00} + PREV: € {1:#,##0.00}", row["Netto"], row["Prevendita"]);
				string information7 = string.Format("TOTALE: € {0:#,##0.00}", row["Prezzo"]);
				string information8 = string.Format("Carta / progressivo: {0}/{1}", row["CodCarta"], row["ProgrCarta"]);
				string information9 = string.Format("Sigillo: {0}", row["SigFisc"]).ToUpper();
				// DataOra fills both placeholders. The date's "/" follows the culture's date
				// separator, while the time's "." is literal, so 9:30 prints as "09.30".
				string information10 = string.Format("Emesso il {0:dd/MM/yyyy} alle ore {0:HH.mm}", row["DataOra"]);
				string information11 = string.Format("Titolare sistema: {0} - {1}", row["NomeTit"], row["CfPivaTit"]);
				// Convert.ToString maps DBNull to an empty string, so a missing address prints a
				// blank line instead of throwing.
				string information12a = Convert.ToString(row["IndirizzoTit"]);
				string information13 = (string)row["SigFisc"];

				this.SetLineSpacing(0.5f);
				this.SetLinePosition(4.5f);
				this.DrawString(12.0f, this.LinePosition, 0f, fontNormalSizeRegular, information1);
				this.AddLinePosition(1.5f);
				this.DrawString(12.0f, this.LinePosition, 0f, fontBigSize, information12);
				this.DrawString(12.0f, this.LinePosition, 0f, fontNormalSizeBold, information2);
				this.AddLinePosition(1.5f);
				this.DrawString(12.0f, this.LinePosition, 0f, fontNormalSizeBold, information4);
				this.AddLinePosition(1.5f);

				this.DrawString(12.0f, this.LinePosition, 0f, fontNormalSizeRegular, information5);
				this.AddLinePosition(1.5f);
				this.DrawString(12.0f, this.LinePosition, 0f, fontNormalSizeRegular, information65);
				this.DrawString(12.0f, this.LinePosition, 0f, fontNormalSizeRegular, information6);
				this.DrawString(12.0f, this.LinePosition, 0f, fontNormalSizeRegular, information7);
				this.AddLinePosition(1.5f);
				this.DrawString(12.0f, this.LinePosition, 0f, fontSmallSizeRegular, information8);
				this.DrawString(12.0f, this.LinePosition, 0f, fontSmallSizeRegular, information9);
				this.DrawString(12.0f, this.LinePosition, 0f, fontSmallSizeRegular, information10);
				this.DrawString(12.0f, this.LinePosition, 0f, fontSmallSizeRegular, information11);
				this.DrawString(12.0f, this.LinePosition, 0f, fontSmallSizeRegular, information12a);

				// Code 39 frames data with "*" start and stop characters, so a seal "ABC12" is
				// drawn as "*ABC12*". The -90 angle makes the barcode run vertically from the
				// point (5, 51).
				this.DrawString(5.0f, 51.0f, -90f, code39Font, "*{0}*", information13);

				using(Bitmap backgroundImage = new Bitmap(@"./Resources/Images/LiveTicketCard.png"))
				{
					// The same 4 by 40 strip at x=1 as the other cards; the bitmap is disposed as
					// soon as it is drawn.
					this.DrawImage(1.0f, 7.0f, 4.0f, 40.0f, 0f, backgroundImage);
				}
			}
		}
	}
}
