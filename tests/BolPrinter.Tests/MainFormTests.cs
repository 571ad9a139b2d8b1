using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using Ixrodex.BolUtils.BolPrinter.Objects;

namespace BolPrinter.Tests
{
    /// <summary>The main window's jobs, driven through its own controls (under Xvfb) against the BOL stand-in.</summary>
    [Collection("Bol")]
    public class MainFormTests : IDisposable
    {
        /// <summary>
        /// Lets GetField and GetMethod reach the form's private designer fields and handlers as
        /// well as its public members.
        /// </summary>
        private const BindingFlags Member = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        /// <summary>
        /// The tests take this file in the user's real home as the window's settings store, so the
        /// constructor keeps its content and Dispose restores it.
        /// </summary>
        private static readonly string ConfigFile = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "BolPrinter", "Config.json");
        private readonly string _SavedConfig;
        private MainForm _Form;

        public MainFormTests()
        {
            // null records that no file existed, so Dispose deletes the file instead of writing
            // content back.
            _SavedConfig = File.Exists(ConfigFile) ? File.ReadAllText(ConfigFile) : null;
        }

        public void Dispose()
        {
            if (_Form != null) _Form.Dispose();
            // Lets messages still queued for the disposed window run before the settings file is
            // restored.
            Pump();
            if (_SavedConfig != null) File.WriteAllText(ConfigFile, _SavedConfig);
            else File.Delete(ConfigFile);
        }

        // A new window, shown (a DEBUG build logs in as Program.AUTO_AUTH_USER), set to print portrait to the PDF queue
        private void Open(string customerTemplate = "Cards.Default.Customer")
        {
            // A fresh Model for each window, so no login, location or season carries over from an
            // earlier test.
            _Form = new MainForm(new Model());
            _Form.Show();
            // Lets the messages queued by Show run, so the start-up login and the location list
            // are in place before any control is read.
            Pump();
            // Every test prints to the PDF queue in portrait; only the customer template varies
            // between tests.
            SaveSettings(PrintedPdf.Printer, "Cards.GenericoPostoNum.Season", customerTemplate);
        }

        private void SaveSettings(string printer, string seasonTemplate, string customerTemplate, string background = "")
        {
            Get<ComboBox>("cmbPrinter").Text = printer;
            Get<TextBox>("txtSeasonTemplate").Text = seasonTemplate;
            Get<TextBox>("txtCustomerTemplate").Text = customerTemplate;
            Get<ComboBox>("cmbOrientation").SelectedItem = "Portrait";
            Get<TextBox>("txtBackgroundImage").Text = background;
            // Saving must finish without a message box; Modal closes any box that does open, so
            // the test fails instead of hanging.
            Assert.Null(Modal(() => Click("btnSaveSettings")));
        }

        private T Get<T>(string name)
        {
            // A renamed control makes GetField return null, and this line then throws a
            // NullReferenceException.
            return (T)typeof(MainForm).GetField(name, Member).GetValue(_Form);
        }

        private string Text(string name)
        {
            return Get<Control>(name).Text;
        }

        private static void Pump()
        {
            // Several rounds of DoEvents, not one, so that handlers which queue further messages,
            // such as a selection loading data, also get processed.
            for (int i = 0; i < 5; i++) Application.DoEvents();
        }

        private void Click(string button)
        {
            Get<Button>(button).PerformClick();
            Pump();
        }

        // Runs the action, driving (default: closing) each window it opens over the main one; gives the message it showed
        private string Modal(Action action, Action<Form> drive = null)
        {
            // Cleared first, so a message left by an earlier action is not taken as one from this
            // action.
            FieldInfo last = typeof(MainForm).GetField("LastMessage", Member);
            last.SetValue(_Form, null);
            // A Windows Forms timer ticks on the UI thread, so it still fires inside the message
            // loop of a modal dialog opened by action(); every 250 ms it closes or drives each
            // form other than the main window, which lets action return.
            using (var timer = new Timer { Interval = 250 })
            {
                timer.Tick += delegate
                {
                    // ToArray copies the list first, because closing a form changes
                    // Application.OpenForms while it is being enumerated.
                    foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f != _Form).ToArray())
                        (drive ?? (f => f.Close()))(open);
                };
                timer.Start();
                // Runs inside the using block, so the timer is stopped and disposed as soon as
                // action returns and cannot touch windows opened later.
                action();
            }
            return (string)last.GetValue(_Form);
        }

        // Mono's OpenFileDialog is a form: type the file's name in its name box and press its OK button
        private static void ChooseFile(Form dialog, string file)
        {
            // Takes the first control whose type is exactly ComboBox and whose drop-down is
            // editable as the name box; the exact type test skips any control derived from
            // ComboBox.
            ComboBox name = All(dialog).OfType<ComboBox>().FirstOrDefault(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown);
            var ok = dialog.AcceptButton as Button;
            // If the dialog has no such box or no accept button it is simply closed, so the caller
            // sees no file chosen rather than a hang.
            if (name == null || ok == null)
            {
                dialog.Close();
                return;
            }
            name.Text = file;
            ok.PerformClick();
        }

        private static Control[] All(Control parent)
        {
            // Controls holds only direct children, so this recurses through the whole tree, each
            // parent listed before its children.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c))).ToArray();
        }

        private string Printed(Action print)
        {
            // The snapshot is taken before printing so that WaitForNew can tell the new PDF from
            // the files already there.
            string[] before = PrintedPdf.Existing();
            // Printing must show no message; a message box here means the print failed.
            Assert.Null(Modal(print));
            return PrintedPdf.Text(PrintedPdf.WaitForNew(before));
        }

        private void ChooseSeason(string id)
        {
            var seasons = Get<ListBox>("lstSeasons");
            // Id is compared as text; FindIndex gives -1 when no season matches, which clears the
            // selection. The index is set inside Modal because the selection change may load
            // emissions and show a message.
            Assert.Null(Modal(() => seasons.SelectedIndex = seasons.Items.Cast<DataRowView>().ToList().FindIndex(s => Convert.ToString(s["Id"]) == id)));
            Pump();
        }

        private void Choose(string grid, string column, object value)
        {
            var g = Get<DataGridView>(grid);
            // Values are compared as strings, so an int test value matches whatever numeric type
            // the column holds; Single throws when no row or more than one row matches.
            DataGridViewRow row = g.Rows.Cast<DataGridViewRow>().Single(r => Convert.ToString(((DataRowView)r.DataBoundItem)[column]) == Convert.ToString(value));
            Assert.Null(Modal(() =>
            {
                // Both the current cell and the Selected flag are set, so the same row is chosen
                // whether the form reads the current row or the selected rows.
                g.CurrentCell = row.Cells[0];
                row.Selected = true;
                Pump();
            }));
        }

        private DataRowView Chosen(string grid)
        {
            var g = Get<DataGridView>(grid);
            // null when nothing is selected, so a test can check that a grid starts with no
            // choice.
            return g.SelectedRows.Count == 0 ? null : (DataRowView)g.SelectedRows[0].DataBoundItem;
        }

        private void TypeSeal(string seal)
        {
            // The trailing carriage return stands for the Enter that ends the reader's input.
            foreach (char c in seal + "\r")
            {
                // Digits map to D0..D9, so '5' gives Keys.D5. Any other character is cast
                // directly; for the upper-case letters A to F this equals Keys.A to Keys.F, since
                // those enum values match the ASCII codes.
                Keys key = c == '\r' ? Keys.Enter : char.IsDigit(c) ? Keys.D0 + (c - '0') : (Keys)c;
                // Calls the handler directly with KeyEventArgs instead of raising real key events,
                // so the text box's Text is not changed by this loop.
                typeof(MainForm).GetMethod("txtSigFisc_KeyDown", Member).Invoke(_Form, new object[] { Get<TextBox>("txtSigFisc"), new KeyEventArgs(key) });
            }
            Pump();
        }

        [Fact]
        public void LogsInAtStartRefusesAWrongPasswordAndShowsTheChosenLocation()
        {
            Open();
            var locations = Get<ComboBox>("cmbLocations");
            Assert.Equal("example_auto_user", Text("txtUser"));
            Assert.True(Get<Button>("btnLogout").Enabled);
            // After the start-up login the first of the two locations is shown.
            Assert.Equal(2, locations.Items.Count);
            Assert.Equal(new[] { "Teatro Comunale Giuseppe Verdi", "Pordenone" }, new[] { Text("lblLocationName"), Text("lblLocationTown") });

            // Changing the location reloads data, so it runs inside Modal in case a message
            // appears.
            Assert.Null(Modal(() => locations.SelectedIndex = 1));
            Assert.Equal(new[] { "Auditorium Zanon", "Udine" }, new[] { Text("lblLocationName"), Text("lblLocationTown") });

            Click("btnLogout");
            Assert.Empty(locations.Items);
            Get<TextBox>("txtUser").Text = "example_test_user";
            Get<TextBox>("txtPassword").Text = "sbagliata";
            Assert.Contains("Accesso non riuscito", Modal(() => Click("btnLogin")));
            // A refused login leaves logout disabled, the same state as after the logout above.
            Assert.False(Get<Button>("btnLogout").Enabled);

            Get<TextBox>("txtPassword").Text = "<TEST_PASSWORD>";
            Assert.Null(Modal(() => Click("btnLogin")));
            Assert.Equal(2, locations.Items.Count);
        }

        [Fact]
        public void PrintsTheEmissionChosenInTheGridAndMarksItPrinted()
        {
            Open();
            ChooseSeason("12");
            Assert.Null(Chosen("grdEmissions"));
            Choose("grdEmissions", "UNID", 43116301);
            // The chosen emission starts unprinted, so the flag found true below comes from this
            // print.
            Assert.False((bool)Chosen("grdEmissions")["TesseraStampata"]);

            string text = Printed(() => Click("btnPrintSeason"));

            Assert.Contains("C84E1B6F09A7D352", text);
            Assert.Contains("Fila F posto 3", text);
            DataRowView row = Chosen("grdEmissions");
            Assert.Equal(43116301, row["UNID"]);
            Assert.True((bool)row["TesseraStampata"]);

            // a paired emission that the BOL does not give: a message, no card marked printed
            var model = Get<Model>("model");
            DataTable paired;
            Assert.True(model.LoadSeasonEmissionDataByLogId(43116203, true, out paired));
            paired.Rows[0]["UNID2V2"] = 43119999;
            Assert.Contains("Impossibile caricare l'emissione abbinata 43119999 del locale 5048",
                Modal(() => typeof(MainForm).GetMethod("PrintSeasonCard", Member).Invoke(_Form, new object[] { paired, 43116203 })));
            Assert.True(model.LoadSeasonEmissionDataByLogId(43116203, false, out paired));
            Assert.False((bool)paired.Rows[0]["TesseraStampata"]);
        }

        [Fact]
        public void APrintWithNoRowChosenOrToAnUnknownPrinterGivesAMessage()
        {
            Open();
            ChooseSeason("12");
            // No emission row is chosen yet right after the season is picked.
            Assert.Contains("Scegliere l'emissione", Modal(() => Click("btnPrintSeason")));

            // A printer name the system does not know, so printing fails and shows a message.
            SaveSettings("Stampante inesistente", "Cards.GenericoPostoNum.Season", "Cards.Default.Customer");
            Choose("grdEmissions", "UNID", 43116302);
            Assert.Contains("Impossibile stampare la tessera", Modal(() => Click("btnPrintSeason")));
        }

        [Fact]
        public void PrintsTheCardOfASealTypedByTheReader()
        {
            Open();

            string text = Printed(() => TypeSeal("5E2D7A0B9C143F86"));

            Assert.Contains("5E2D7A0B9C143F86", text);
            Assert.Contains("Palco 4 posto 1", text);
            // Once the seal is found and printed, the window clears the seal box.
            Assert.Equal("", Text("txtSigFisc"));
            Assert.Contains("non è stato trovato", Modal(() => TypeSeal("0000000000000000")));
        }

        [Fact]
        public void SavesANewAndAnExistingCustomerWithAPhotoAndPrintsTheCard()
        {
            Open("Cards.TaltaTia.Customer");
            Choose("grdCustomers", "Id", 1502);
            Assert.Equal(new[] { "Bianchi", "Over 65" }, new[] { Text("txtCognome"), Text("txtCategoria") });

            Click("btnNewCustomer");
            Assert.Equal("", Text("txtCognome"));
            string[] fields = { "txtNome", "txtCognome", "txtIndirizzo", "txtCitta", "txtProvincia", "txtCAP", "txtEmail", "txtTelefono", "txtCfPiva" };
            string[] values = { "Sara", "Moretti", "Via Roma 1", "Pordenone", "PN", "33170", "sara.moretti@example.it", "0434 1", "MRTSRA90A41G888X" };
            for (int i = 0; i < fields.Length; i++) Get<TextBox>(fields[i]).Text = values[i];
            Assert.Null(Modal(() => Click("btnSaveCustomer")));
            DataRowView saved = Chosen("grdCustomers");
            Assert.Equal("Moretti", saved["Cognome"]);
            int id = Convert.ToInt32(saved["Id"]);

            Get<TextBox>("txtIndirizzo").Text = "Via Roma 2";
            Assert.Null(Modal(() => Click("btnSaveCustomer")));
            Click("btnNewCustomer");
            Choose("grdCustomers", "Id", id);
            Assert.Equal(new[] { "Sara", "Via Roma 2" }, new[] { Text("txtNome"), Text("txtIndirizzo") });

            // A unique temporary name, so the file cannot clash with one from another run.
            string jpeg = Path.Combine(Path.GetTempPath(), "MainFormTests" + Guid.NewGuid().ToString("N") + ".jpg");
            try
            {
                using (var b = new Bitmap(320, 240))
                {
                    using (Graphics g = Graphics.FromImage(b)) g.Clear(Color.SteelBlue);
                    b.Save(jpeg, ImageFormat.Jpeg);
                }
                // The drive action types the JPEG's path into the file dialog instead of closing
                // it.
                Assert.Null(Modal(() => Click("btnCustomerPhoto"), f => ChooseFile(f, jpeg)));
            }
            finally
            {
                File.Delete(jpeg);
            }
            byte[] served = new WebClient().DownloadData(string.Format("https://localhost:{0}/anag_foto/{1}.jpg", BolStandIn.Port, id));
            using (var image = new Bitmap(new MemoryStream(served)))
                Assert.Equal(new Size(200, 200), image.Size);

            Assert.Contains("Sara Moretti", Printed(() => Click("btnPrintCustomer")));
        }

        [Fact]
        public void SavedSettingsShowAgainInANewWindow()
        {
            Open();
            SaveSettings(PrintedPdf.Printer, "Cards.TaltaTia.Season", "Cards.TaltaTia.Customer", "/tmp/sfondo.png");
            _Form.Dispose();

            // Built again but not shown, so the values read below come from the saved settings,
            // not from the earlier window.
            _Form = new MainForm(new Model());

            Assert.Equal(new[] { PrintedPdf.Printer, "Cards.TaltaTia.Season", "Cards.TaltaTia.Customer", "Portrait", "/tmp/sfondo.png" },
                         new[] { "cmbPrinter", "txtSeasonTemplate", "txtCustomerTemplate", "cmbOrientation", "txtBackgroundImage" }.Select(Text));
        }

        [Fact]
        public void CheckForUpdatesGivesAMessage()
        {
            Open();

            // Any message passes; the check is that the window stays open afterwards.
            Assert.NotNull(Modal(() => Get<ToolStripMenuItem>("mnuCheckUpdates").PerformClick()));
            Assert.False(_Form.IsDisposed);
        }
    }
}
