using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using Xunit;
using Ixrodex.BolUtils;
using Ixrodex.BolUtils.BolPrinter.Helpers;
using Ixrodex.BolUtils.BolPrinter.Objects;

namespace BolPrinter.Tests
{
    /// <summary>The Model's jobs and PrintTester.Print against the BOL stand-in.</summary>
    [Collection("Bol")]
    public class ModelTests
    {
        private const string User = "example_test_user", Pass = "<TEST_PASSWORD>";

        private static Model LoggedAt(int locationId)
        {
            var model = new Model();
            Assert.True(model.Login(User, Pass));
            DataTable locations;
            Assert.True(model.LoadLocationsList(out locations));
            model.SetLocationId(locationId);
            return model;
        }

        private static DataRow Row(DataTable table, string column, object value)
        {
            // Compares as text, so an int test value matches whatever type the column holds;
            // Single throws unless exactly one row matches.
            return table.Rows.Cast<DataRow>().Single(r => Convert.ToString(r[column]) == Convert.ToString(value));
        }

        [Fact]
        public void LoginRefusesAWrongPasswordAndKeepAliveEndsWithLogout()
        {
            var model = new Model();
            Assert.False(model.Login(User, "sbagliata"));
            Assert.False(model.IsLogged);

            Assert.True(model.Login(User, Pass));
            Assert.True(model.IsLogged);
            Assert.True(model.KeepAlive());
            Assert.True(model.Logout());
            // KeepAlive fails once the session has ended with Logout.
            Assert.False(model.KeepAlive());
        }

        [Fact]
        public void SetLocationIdTakesNameAndTownFromTheList()
        {
            var model = new Model();
            Assert.True(model.Login(User, Pass));
            DataTable locations;
            Assert.True(model.LoadLocationsList(out locations));
            // The row is taken before SetLocationId so that the Model's name and town can be
            // compared with the list.
            DataRow row = Row(locations, "Id", 5047);

            model.SetLocationId(5047);

            Assert.Equal(5047, model.LocationId);
            Assert.Equal("Teatro Comunale Giuseppe Verdi", model.LocationName);
            Assert.Equal(row["Nome"], model.LocationName);
            Assert.Equal(row["Comune"], model.LocationTown);
        }

        [Fact]
        public void SeasonEmissionsCarryTheSeatOrderOfTheirSeasonCode()
        {
            Model model = LoggedAt(5047);
            DataTable seasons, emissions;
            Assert.True(model.LoadSeasonsList(out seasons));
            // Ids come back as strings in no fixed order, so they are sorted before the
            // comparison.
            Assert.Equal(new[] { "11", "12" }, seasons.Rows.Cast<DataRow>().Select(r => (string)r["Id"]).OrderBy(s => s));

            model.SetSeasonId(11);
            Assert.True(model.LoadSeasonEmissionsList(out emissions));

            Assert.Contains(emissions.Rows.Cast<DataRow>(), r => (int)r["UNID"] == 43116203);
            foreach (DataRow r in emissions.Rows)
                Assert.Equal(new SeasonCode((string)r["CodAbb"]).SeatOrder, (string)r["CodOrdPos"]);
            Assert.Equal("PA", Row(emissions, "UNID", 43116203)["CodOrdPos"]);
        }

        [Fact]
        public void EmissionDataByUnidAndBySealNamesThePairedEmission()
        {
            Model model = LoggedAt(5047);
            DataTable byUnid, bySeal, unknown;

            Assert.True(model.LoadSeasonEmissionDataByLogId(43116203, true, out byUnid));
            // The same emission is fetched once by its id and once by its seal, and both rows must
            // name the same paired emission and location.
            Assert.True(model.LoadSeasonEmissionDataBySigFisc("3F9A0C27B5D1E864", true, out bySeal));
            foreach (DataRow r in new[] { byUnid.Rows[0], bySeal.Rows[0] })
            {
                Assert.Equal(43116203, r["UNID1"]);
                Assert.Equal("3F9A0C27B5D1E864", r["SigFisc"]);
                Assert.Equal(43117001, r["UNID2V2"]);
                Assert.Equal(5048, r["IdTeatro2V2"]);
            }

            Assert.False(model.LoadSeasonEmissionDataBySigFisc("0000000000000000", true, out unknown));
        }

        [Fact]
        public void PrintedFlagShowsInTheEmissionsList()
        {
            Model model = LoggedAt(5047);
            model.SetSeasonId(11);
            DataTable before, after;
            Assert.True(model.LoadSeasonEmissionsList(out before));
            // Emission 43116204 starts unprinted and no other test here uses it, so the flag found
            // true below comes from this call.
            Assert.False((bool)Row(before, "UNID", 43116204)["TesseraStampata"]);

            Assert.True(model.SetSeasonEmissionPrintedFlag(43116204));

            Assert.True(model.LoadSeasonEmissionsList(out after));
            Assert.True((bool)Row(after, "UNID", 43116204)["TesseraStampata"]);
        }

        [Fact]
        public void CustomersListAndData()
        {
            Model model = LoggedAt(5047);
            DataTable list, data;
            Assert.True(model.LoadCustomersList(out list));
            Assert.Equal("Rossi", Row(list, "Id", 1501)["Cognome"]);

            model.SetCustomerId(1502);
            Assert.True(model.LoadCustomerData(out data));
            Assert.Equal("Bianchi", data.Rows[0]["Cognome"]);
            Assert.Equal("BNCGLI55M41G888T", data.Rows[0]["CfPiva"]);
        }

        [Fact]
        public void SaveCustomerDataCreatesThenUpdates()
        {
            Model model = LoggedAt(5047);
            // CustomerId 0 makes the save create a customer; the new id is then read from
            // CustomerId.
            model.SetCustomerId(0);
            Assert.True(model.SaveCustomerData("Elena", "Test", "Via Roma 1", "Pordenone", "33170", "PN", "elena@example.it", "0434 1", "TSTLNE90A41G888X"));
            int id = model.CustomerId;
            Assert.True(id > 0);
            DataTable list, data;
            Assert.True(model.LoadCustomersList(out list));
            Assert.Equal("Test", Row(list, "Id", id)["Cognome"]);

            // The second save, with CustomerId now set, updates the customer instead of creating
            // another.
            Assert.True(model.SaveCustomerData("Elena", "Test", "Via Roma 2", "Sacile", "33077", "PN", "elena@example.it", "0434 2", "TSTLNE90A41G888X"));
            Assert.Equal(id, model.CustomerId);
            Assert.True(model.LoadCustomerData(out data));
            DataRow row = data.Rows[0];
            // The arguments of SaveCustomerData give city, CAP and then province, so these columns
            // check that no values were swapped.
            Assert.Equal(new object[] { "Via Roma 2", "Sacile", "33077", "0434 2", "TSTLNE90A41G888X" },
                         new[] { row["Indirizzo"], row["Citta"], row["CAP"], row["Telefono"], row["CfPiva"] });
        }

        [Fact]
        public void SaveCustomerPhotoUploadsItAndTheBolServesIt()
        {
            // A unique folder, deleted in the finally block even when an assertion fails.
            string folder = Path.Combine(Path.GetTempPath(), "ModelTests" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string jpeg = Path.Combine(folder, "photo.jpg");
                using (var b = new Bitmap(320, 240))
                {
                    using (Graphics g = Graphics.FromImage(b)) g.Clear(Color.SteelBlue);
                    b.Save(jpeg, ImageFormat.Jpeg);
                }
                Model model = LoggedAt(5047);
                model.SetCustomerId(1503);
                // Only the source path is set here; the upload happens in SaveCustomerPhoto.
                model.SetNewCustomerPhotoSource(jpeg);

                Assert.True(model.SaveCustomerPhoto());

                byte[] served = new WebClient().DownloadData(string.Format("https://localhost:{0}/anag_foto/1503.jpg", BolStandIn.Port));
                using (var image = new Bitmap(new MemoryStream(served)))
                    Assert.Equal(new Size(200, 200), image.Size); // the Model's resized upload
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        private static string Print(string template)
        {
            // Each call builds its own Model and logs in; the returned path is the PDF that
            // appeared after the call.
            string[] before = PrintedPdf.Existing();
            Assert.True(PrintTester.Print(new Model(), User, Pass, template, 5047, 43116203, PrintedPdf.Printer, false, "", false, 0, 0, 0));
            return PrintedPdf.WaitForNew(before);
        }

        [Fact]
        public void PrintTesterPrintsTheEmissionWithItsPair()
        {
            // Only location 5047 is given, yet both locations appear, since the pair's location
            // comes from the emission's own data.
            string text = PrintedPdf.Text(Print("Cards.SelteTecV2.Season"));

            Assert.Contains("Teatro Comunale Giuseppe Verdi a Pordenone", text);
            Assert.Contains("Auditorium Zanon a Udine", text);

            // a pair that the BOL does not give: no card
            Assert.False(PrintTester.Print(new Model(), User, Pass, "Cards.SelteTecV2.Season", 5047, 43116203, PrintedPdf.Printer, false, "", false, 5048, 43119999, 0));
        }

        [Fact]
        public void PrintTesterPrintsAQrTemplateWithItsCode()
        {
            // a card without a QR code gives one image (the page's bitmap); the QR code is a second one
            Assert.True(PrintedPdf.ImageCount(Print("Cards.GenericoPostoUnicoQR.Season")) >= 2);
        }
    }
}
