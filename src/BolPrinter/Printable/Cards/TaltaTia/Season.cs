/*
 * The GenericoPostoUnico season card, retitled after its constructor with the first row's UNID1 in
 * nine digits, e.g. "Cards.TaltaTia.Season.000000012".
 */
using System;
using Ixrodex.BolUtils.Printable;

namespace Ixrodex.BolUtils.BolPrinter.Printable.Cards.TaltaTia
{
    public class Season : GenericoPostoUnico.Season
    {
        public Season(PrintData printData, string backgroundImage) : base(printData, backgroundImage)
        {
            string title = String.Format("Cards.TaltaTia.Season.{0:000000000}", printData[0]["UNID1"]);
            SetTitle(title);
        }
    }
}
