/*
 * The GenericoPostoUnico no-owner season card under its own job title, set after the base
 * constructor: UNID1 7 gives "Cards.GenericoPostoNum.SeasonNoOwner.000000007".
 */
using System;
using Ixrodex.BolUtils.Printable;

namespace Ixrodex.BolUtils.BolPrinter.Printable.Cards.GenericoPostoNum
{
    public class SeasonNoOwner : GenericoPostoUnico.SeasonNoOwner
    {
        public SeasonNoOwner(PrintData printData, string backgroundImage) : base(printData, backgroundImage)
        {
            string title = String.Format("Cards.GenericoPostoNum.SeasonNoOwner.{0:000000000}", printData[0]["UNID1"]);
            SetTitle(title);
        }
    }
}
