/*
 * Prints every card template through CardPrinter with data loaded by the Model and checks the PDF
 * text produced for each. Each template gets a row of season emission data, or customer data for
 * Customer templates, and is run with and without the owner's address where the template draws
 * one. The expected text is read from that row, and the PDF is found as the file that was not
 * there before printing.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Xunit;
using Ixrodex.BolUtils.BolPrinter.Objects;
using Ixrodex.BolUtils.BolPrinter.Printable;
using Ixrodex.BolUtils.Printable;

namespace BolPrinter.Tests
{
    [Collection("Bol")]
    public class TemplatesTests
    {
        /// <summary>
        /// Each name gives one case with the address kept; names that draw an owner address also
        /// get a case with it removed.
        /// </summary>
        public static IEnumerable<object[]> TemplateNames()
        {
            return new[]
            {
                "Cards.Default.Customer", "Cards.Default.Season",
                "Cards.GenericoPostoNum.Season", "Cards.GenericoPostoNum.SeasonNoOwner",
                "Cards.GenericoPostoNumQR.Season", "Cards.GenericoPostoNumQR.SeasonNoOwner",
                "Cards.GenericoPostoUnico.Season", "Cards.GenericoPostoUnico.SeasonNoOwner",
                "Cards.GenericoPostoUnicoQR.Season", "Cards.GenericoPostoUnicoQR.SeasonNoOwner",
                "Cards.Test.Test", "Cards.TalviLix.Season", "Cards.WelneNo.Season", "Cards.ZaltaVan.Season",
                "Cards.SyvaRio.Season", "Cards.TelneNex.Season", "Cards.SelteTec.Season", "Cards.SelteTecV2.Season",
                "Cards.MibeTra.Season", "Cards.PelvoNo.Season", "Cards.TaltaTia.Customer", "Cards.TaltaTia.Season",
                "Cards.NorsaNo.Season", "Cards.TelvoLor.Season", "Cards.AllaRel.Season", "Cards.Wealth.Season",
            }.SelectMany(name => name.EndsWith(".Customer") || name == "Cards.Default.Season" || name == "Cards.Test.Test" // these draw no owner address
                                 ? new[] { new object[] { name, true } }
                                 : new[] { new object[] { name, true }, new object[] { name, false } });
        }

        [Theory]
        [MemberData(nameof(TemplateNames))]
        public void EachTemplatePrintsWhatItDrawsFromItsRow(string templateName, bool withOwnerAddress)
        {
            // The Model logs in, chooses location 5047 and loads the row to print, then logs out
            // before printing.
            var model = new Model();
            DataTable locations, row;
            Assert.True(model.Login("example_test_user", "<TEST_PASSWORD>"));
            model.LoadLocationsList(out locations);
            model.SetLocationId(5047);

            string expected;
            if (templateName.EndsWith(".Customer"))
            {
                model.SetCustomerId(1502);
                Assert.True(model.LoadCustomerData(out row));
                // A customer card must show first and last name joined by a space.
                expected = string.Format("{0} {1}", row.Rows[0]["Nome"], row.Rows[0]["Cognome"]);
            }
            else
            {
                Assert.True(model.LoadSeasonEmissionDataByLogId(43116205, false, out row));
                // The added column turns on price printing for the season row.
                row.Columns.Add("OpzStampaPrezzo", typeof(bool));
                row.Rows[0]["OpzStampaPrezzo"] = true;
                if (!withOwnerAddress) row.Rows[0]["IndirizzoTit"] = System.DBNull.Value; // a system owner with no address
                // Default and Test templates print a fixed word; the others print the season's
                // name in upper case.
                expected = templateName == "Cards.Default.Season" ? "Abbonamento"
                         : templateName == "Cards.Test.Test" ? "Utente"
                         : ((string)row.Rows[0]["NomeAbb"]).ToUpper();
            }
            model.Logout();

            var printData = new PrintData();
            printData.Add(row);
            // A list of the PDFs already there, so WaitForNew can pick out the one this print
            // makes.
            string[] before = PrintedPdf.Existing();

            Assert.True(CardPrinter.Print(PrintedPdf.Printer, printData, templateName, "", false));

            string text = PrintedPdf.Text(PrintedPdf.WaitForNew(before));
            Assert.Contains(expected, text);
            if (templateName.StartsWith("Cards.Generico")) Assert.DoesNotContain("Esempio Sportiva", text); // no team's notes on a generic card
            // The templates listed here are not checked for the event number row.
            if (!new[] { "Default", "Test", "TaltaTia.Customer", "TalviLix", "SelteTecV2", "AllaRel", "TelneNex" }.Any(t => templateName.StartsWith("Cards." + t)))
                Assert.Matches(@"\b1\s+2\s+3\s+4\s+5\s+6\s+7\s+8\b", text); // the season's 8 events: one row of dots, up to 11
        }

        [Fact]
        public void AnUnknownTemplatePrintsNothing()
        {
            // An unknown template name makes Print return false.
            Assert.False(CardPrinter.Print(PrintedPdf.Printer, new PrintData(), "Cards.Nessuno.Season", "", false));
        }
    }
}
