/*
 * Maps a template name to a concrete Card subclass and prints it. GetPrintableCardByName matches
 * the name against a fixed switch and builds the card from the given print data and background
 * image path, returning null for any unknown name; Print uses that result, runs the card's own
 * Print and then disposes the card.
 */
using Ixrodex.BolUtils.Printable;


namespace Ixrodex.BolUtils.BolPrinter.Printable
{
	public static class CardPrinter
	{
		// Templates naming convention is the following:
		// .\Printable\Cards\<template-category>\<template-name>.cs
		// <template-category>.<template-name>

		public static Card GetPrintableCardByName(string cardName, PrintData printData, string backgroundImage)
		{
			// The match is ordinal and case-sensitive, so "cards.default.season" falls through to
			// default. A new template class is reachable only after a case is added here;
			// following the folder convention above does not register it on its own.
			switch(cardName)
			{
				case "Cards.Default.Customer":
					return new Cards.Default.Customer(printData, backgroundImage);
				case "Cards.Default.Season":
					return new Cards.Default.Season(printData, backgroundImage);

				case "Cards.GenericoPostoNum.Season":
					return new Cards.GenericoPostoNum.Season(printData, backgroundImage);
				case "Cards.GenericoPostoNum.SeasonNoOwner":
					return new Cards.GenericoPostoNum.SeasonNoOwner(printData, backgroundImage);
				case "Cards.GenericoPostoNumQR.Season":
					return new Cards.GenericoPostoNumQR.Season(printData, backgroundImage);
				case "Cards.GenericoPostoNumQR.SeasonNoOwner":
					return new Cards.GenericoPostoNumQR.SeasonNoOwner(printData, backgroundImage);
				case "Cards.GenericoPostoUnico.Season":
					return new Cards.GenericoPostoUnico.Season(printData, backgroundImage);
				case "Cards.GenericoPostoUnico.SeasonNoOwner":
					return new Cards.GenericoPostoUnico.SeasonNoOwner(printData, backgroundImage);
				case "Cards.GenericoPostoUnicoQR.Season":
					return new Cards.GenericoPostoUnicoQR.Season(printData, backgroundImage);
				case "Cards.GenericoPostoUnicoQR.SeasonNoOwner":
					return new Cards.GenericoPostoUnicoQR.SeasonNoOwner(printData, backgroundImage);

				case "Cards.Test.Test":
					return new Cards.Test.Test(printData, backgroundImage);

				case "Cards.TalviLix.Season":
					return new Cards.TalviLix.Season(printData, backgroundImage);
				case "Cards.WelneNo.Season":
					return new Cards.WelneNo.Season(printData, backgroundImage);
				case "Cards.ZaltaVan.Season":
					return new Cards.ZaltaVan.Season(printData, backgroundImage);
				case "Cards.SyvaRio.Season":
					return new Cards.SyvaRio.Season(printData, backgroundImage);
				case "Cards.TelneNex.Season":
					return new Cards.TelneNex.Season(printData, backgroundImage);
				case "Cards.SelteTec.Season":
					return new Cards.SelteTec.Season(printData, backgroundImage);
				case "Cards.SelteTecV2.Season":
					return new Cards.SelteTecV2.Season(printData, backgroundImage);
				case "Cards.MibeTra.Season":
					return new Cards.MibeTra.Season(printData, backgroundImage);
				case "Cards.PelvoNo.Season":
					return new Cards.PelvoNo.Season(printData, backgroundImage);
				case "Cards.TaltaTia.Customer":
					return new Cards.TaltaTia.Customer(printData, backgroundImage);
				case "Cards.TaltaTia.Season":
					return new Cards.TaltaTia.Season(printData, backgroundImage);
				case "Cards.NorsaNo.Season":
					return new Cards.NorsaNo.Season(printData, backgroundImage);
				case "Cards.TelvoLor.Season":
					return new Cards.TelvoLor.Season(printData, backgroundImage);
				case "Cards.AllaRel.Season":
					return new Cards.AllaRel.Season(printData, backgroundImage);
				case "Cards.Wealth.Season":
					return new Cards.Wealth.Season(printData, backgroundImage);

				// Null rather than an exception signals an unknown name, and Print relies on this
				// to return false.
				default:
					return null;
			}
		}

		/// <summary>
		/// Returns true only when a card was found and its Print call returned without throwing.
		/// Exceptions from the card are not caught and reach the caller, while the using block
		/// still disposes the card.
		/// </summary>
		public static bool Print(string printerName, PrintData printData, string cardTemplateName, string backgroundImage, bool useLandscapeOrientation)
		{
			bool printed = false;
			// A null resource is allowed in a using statement, so the null check can sit inside
			// the block and no Dispose is called on null.
			using(Card printableCard = GetPrintableCardByName(cardTemplateName, printData, backgroundImage))
			{
				if(printableCard == null)
					return false;

				printableCard.Print(printerName, useLandscapeOrientation);
				printed = true;
			}
			return printed;
		}
	}
}
