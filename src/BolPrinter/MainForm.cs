using System;
using System.Data;
using System.Drawing.Printing;
using System.Windows.Forms;

using Ixrodex.BolUtils.Printable;
using Ixrodex.BolUtils.BolPrinter.Helpers;
using Ixrodex.BolUtils.BolPrinter.Objects;
using Ixrodex.BolUtils.BolPrinter.Printable;

namespace BolPrinter
{
	/// <summary>
	/// Finestra principale: accesso alla BOL, scelta del locale, stampa delle tessere
	/// degli abbonamenti e dei clienti, impostazioni.
	/// </summary>
	public class MainForm : Form
	{
		// Nomi dei modelli di tessera, come li conosce CardPrinter.GetPrintableCardByName
		private static readonly string[] TemplateNames =
		{
			"Cards.Default.Customer", "Cards.Default.Season",
			"Cards.GenericoPostoNum.Season", "Cards.GenericoPostoNum.SeasonNoOwner",
			"Cards.GenericoPostoNumQR.Season", "Cards.GenericoPostoNumQR.SeasonNoOwner",
			"Cards.GenericoPostoUnico.Season", "Cards.GenericoPostoUnico.SeasonNoOwner",
			"Cards.GenericoPostoUnicoQR.Season", "Cards.GenericoPostoUnicoQR.SeasonNoOwner",
			"Cards.Test.Test", "Cards.TalviLix.Season", "Cards.WelneNo.Season", "Cards.ZaltaVan.Season",
			"Cards.SyvaRio.Season", "Cards.TelneNex.Season", "Cards.SelteTec.Season", "Cards.SelteTecV2.Season",
			"Cards.MibeTra.Season", "Cards.PelvoNo.Season", "Cards.TaltaTia.Customer", "Cards.TaltaTia.Season",
			"Cards.NorsaNo.Season", "Cards.TelvoLor.Season", "Cards.AllaRel.Season", "Cards.Wealth.Season"
		};

		private readonly Model model;

		// Vero mentre le griglie vengono ricaricate dal codice (la selezione non è dell'utente)
		private bool bindingGrid;

		// Ultimo messaggio mostrato all'utente
		internal string LastMessage;

		public MainForm(Model model)
		{
			InitializeComponent();

			this.model = model;

			this.txtSeasonTemplate.AutoCompleteCustomSource.AddRange(TemplateNames);
			this.txtCustomerTemplate.AutoCompleteCustomSource.AddRange(TemplateNames);

			this.grpSeasons.Visible = model.ManageSeasons;
			this.btnPrintSeason.Enabled = model.ManagePrinting;
			this.chkPrintPrice.Enabled = model.ManagePrinting;
			this.txtSigFisc.Enabled = model.ManagePrinting;
			this.grpSettings.Enabled = model.ManageSettings;

			ShowSettings();
			SetLoggedState(false);
		}

		#region Accesso

		private void MainForm_Shown(object sender, EventArgs e)
		{
#if DEBUG
			if (Program.DO_AUTO_AUTH_WHEN_DEBUG_MODE)
			{
				this.txtUser.Text = Program.AUTO_AUTH_USER;
				this.txtPassword.Text = Program.AUTO_AUTH_PASS;
				Login();
			}
#endif
		}

		private void btnLogin_Click(object sender, EventArgs e)
		{
			Login();
		}

		private void Login()
		{
			bool logged = false;
			if (!Try("Impossibile accedere alla BOL", () => logged = model.Login(this.txtUser.Text, this.txtPassword.Text)))
				return;
			if (!logged)
			{
				ShowMessage("Accesso non riuscito: nome utente o password errati.");
				return;
			}

			SetLoggedState(true);

			DataTable locations = null;
			bool loaded = false;
			if (!Try("Impossibile caricare l'elenco dei locali", () => loaded = model.LoadLocationsList(out locations)))
				return;
			if (!loaded)
			{
				ShowMessage("Impossibile caricare l'elenco dei locali.");
				return;
			}
			// il primo locale dell'elenco viene scelto subito
			Bind(this.cmbLocations, locations, "Nome", "Id");
		}

		private void btnLogout_Click(object sender, EventArgs e)
		{
			Try("Impossibile uscire dalla BOL", () => model.Logout());
			SetLoggedState(false);
		}

		private void tmrKeepAlive_Tick(object sender, EventArgs e)
		{
			bool alive = false;
			Try(null, () => alive = model.KeepAlive());
			if (!alive)
				SetLoggedState(false);
		}

		private void SetLoggedState(bool logged)
		{
			this.txtUser.Enabled = !logged;
			this.txtPassword.Enabled = !logged;
			this.btnLogin.Enabled = !logged;
			this.btnLogout.Enabled = logged;
			this.cmbLocations.Enabled = logged;
			this.grpSeasons.Enabled = false;
			this.grpCustomers.Enabled = false;

			if (logged)
			{
				this.tmrKeepAlive.Start();
				return;
			}

			this.tmrKeepAlive.Stop();
			Bind(this.cmbLocations, null, "Nome", "Id");
			Bind(this.lstSeasons, null, "Nome", "Id");
			this.lblLocationName.Text = "";
			this.lblLocationTown.Text = "";
			this.grdEmissions.DataSource = null;
			this.grdCustomers.DataSource = null;
			ShowCustomer(null);
		}

		private void cmbLocations_SelectedIndexChanged(object sender, EventArgs e)
		{
			DataRowView location = this.cmbLocations.SelectedItem as DataRowView;
			if (location == null)
				return;

			Try("Impossibile aprire il locale", () =>
			{
				model.SetLocationId(Convert.ToInt32(location["Id"]));
				this.lblLocationName.Text = model.LocationName;
				this.lblLocationTown.Text = model.LocationTown;
				this.grpSeasons.Enabled = true;
				this.grpCustomers.Enabled = true;

				if (model.ManageSeasons)
					LoadSeasons();
				model.SetCustomerId(0);
				ShowCustomer(null);
				LoadCustomers();
			});
		}

		#endregion

		#region Abbonamenti

		private void LoadSeasons()
		{
			DataTable seasons;
			if (!model.LoadSeasonsList(out seasons))
				ShowMessage("Impossibile caricare l'elenco degli abbonamenti.");
			this.grdEmissions.DataSource = null;
			// il primo abbonamento dell'elenco viene scelto subito
			Bind(this.lstSeasons, seasons, "Nome", "Id");
		}

		private void lstSeasons_SelectedIndexChanged(object sender, EventArgs e)
		{
			DataRowView season = this.lstSeasons.SelectedItem as DataRowView;
			if (season == null)
				return;

			Try("Impossibile caricare le emissioni dell'abbonamento", () =>
			{
				model.SetSeasonId(Convert.ToInt32(season["Id"]));
				LoadEmissions(0);
			});
		}

		// Ricarica le emissioni e vi sceglie quella data (nessuna, se 0)
		private void LoadEmissions(int selectedLogId)
		{
			DataTable emissions;
			if (!model.LoadSeasonEmissionsList(out emissions))
				ShowMessage("Impossibile caricare le emissioni dell'abbonamento.");
			BindGrid(this.grdEmissions, emissions, "UNID", selectedLogId);
		}

		private void btnPrintSeason_Click(object sender, EventArgs e)
		{
			DataRowView emission = SelectedRow(this.grdEmissions);
			if (emission == null)
			{
				ShowMessage("Scegliere l'emissione di cui stampare la tessera.");
				return;
			}

			int logId = Convert.ToInt32(emission["UNID"]);
			DataTable emissionData = null;
			bool loaded = false;
			if (!Try("Impossibile caricare i dati dell'emissione", () => loaded = model.LoadSeasonEmissionDataByLogId(logId, true, out emissionData)))
				return;
			if (!loaded)
			{
				ShowMessage(string.Format("L'emissione {0} non è stata trovata.", logId));
				return;
			}

			PrintSeasonCard(emissionData, logId);
		}

		private void txtSigFisc_KeyDown(object sender, KeyEventArgs e)
		{
			// il lettore di codici a barre digita il sigillo e poi Invio
			e.SuppressKeyPress = true;

			if (e.KeyCode != Keys.Enter)
			{
				this.txtSigFisc.AppendText(ApplicationHelper.FromKeyCodeToValidSigFiscChar(e.KeyCode));
				return;
			}

			string sigFisc = this.txtSigFisc.Text;
			this.txtSigFisc.Clear();
			if (sigFisc.Length == 0)
				return;

			DataTable emissionData = null;
			bool loaded = false;
			if (!Try("Impossibile caricare i dati del sigillo", () => loaded = model.LoadSeasonEmissionDataBySigFisc(sigFisc, true, out emissionData)))
				return;
			if (!loaded || emissionData.Rows.Count == 0)
			{
				ShowMessage(string.Format("Il sigillo fiscale '{0}' non è stato trovato.", sigFisc));
				return;
			}

			PrintSeasonCard(emissionData, Convert.ToInt32(emissionData.Rows[0]["UNID1"]));
		}

		// Stampa la tessera dell'emissione (e di quella abbinata, se la BOL la indica), come PrintTester
		private void PrintSeasonCard(DataTable emissionData, int logId)
		{
			string template = Setting("PrintableDocNameForSeason");
			bool printed = false;

			model.SetSeasonEmissionId(logId);

			if (!Try(PrintErrorText(template), () =>
			{
				using (PrintData printData = new PrintData())
				{
					printData.Add(emissionData);

					DataRow row = emissionData.Rows[0];
					int otherEmissionId = row["UNID2V2"] == DBNull.Value ? 0 : (int)row["UNID2V2"];
					int otherLocationId = row["IdTeatro2V2"] == DBNull.Value ? 0 : (int)row["IdTeatro2V2"];

					if (otherEmissionId > 0 && otherLocationId > 0)
					{
						int locationId = model.LocationId;
						DataTable otherEmissionData;
						try
						{
							model.SetLocationId(otherLocationId);
							if (!model.LoadSeasonEmissionDataByLogId(otherEmissionId, false, out otherEmissionData))
								throw new InvalidOperationException(string.Format("Impossibile caricare l'emissione abbinata {0} del locale {1}.", otherEmissionId, otherLocationId));
						}
						finally
						{
							model.SetLocationId(locationId);
						}
						printData.Add(otherEmissionData);
					}

					printData.Columns.Add("OpzStampaPrezzo", typeof(bool));
					printData[0]["OpzStampaPrezzo"] = this.chkPrintPrice.Checked;

					printed = PrintCard(printData, template);
				}
			}))
				return;

			if (!printed)
			{
				ShowMessage(string.Format("Il modello di tessera '{0}' non esiste.", template));
				return;
			}

			if (!model.SetSeasonEmissionPrintedFlag(logId))
				ShowMessage("Tessera stampata, ma la BOL non l'ha segnata come stampata.");

			Try("Impossibile ricaricare le emissioni", () => LoadEmissions(logId));
		}

		#endregion

		#region Clienti

		private void LoadCustomers()
		{
			DataTable customers;
			if (!model.LoadCustomersList(out customers))
				ShowMessage("Impossibile caricare l'elenco dei clienti.");
			BindGrid(this.grdCustomers, customers, "Id", model.CustomerId);
		}

		private void grdCustomers_SelectionChanged(object sender, EventArgs e)
		{
			DataRowView customer = SelectedRow(this.grdCustomers);
			if (this.bindingGrid || customer == null)
				return;

			Try("Impossibile caricare i dati del cliente", () =>
			{
				model.SetCustomerId(Convert.ToInt32(customer["Id"]));
				DataTable data;
				if (!model.LoadCustomerData(out data) || data.Rows.Count == 0)
				{
					ShowMessage("Impossibile caricare i dati del cliente.");
					return;
				}
				ShowCustomer(data.Rows[0]);
			});
		}

		private void ShowCustomer(DataRow row)
		{
			this.txtNome.Text = row == null ? "" : Convert.ToString(row["Nome"]);
			this.txtCognome.Text = row == null ? "" : Convert.ToString(row["Cognome"]);
			this.txtIndirizzo.Text = row == null ? "" : Convert.ToString(row["Indirizzo"]);
			this.txtCitta.Text = row == null ? "" : Convert.ToString(row["Citta"]);
			this.txtProvincia.Text = row == null ? "" : Convert.ToString(row["Provincia"]);
			this.txtCAP.Text = row == null ? "" : Convert.ToString(row["CAP"]);
			this.txtEmail.Text = row == null ? "" : Convert.ToString(row["Email"]);
			this.txtTelefono.Text = row == null ? "" : Convert.ToString(row["Telefono"]);
			this.txtCfPiva.Text = row == null ? "" : Convert.ToString(row["CfPiva"]);
			this.txtQualifica.Text = row == null ? "" : Convert.ToString(row["Qualifica"]);
			this.txtCategoria.Text = row == null ? "" : Convert.ToString(row["Categoria"]);
		}

		private void btnNewCustomer_Click(object sender, EventArgs e)
		{
			model.SetCustomerId(0);
			ShowCustomer(null);
			this.bindingGrid = true;
			this.grdCustomers.ClearSelection();
			this.bindingGrid = false;
			this.txtNome.Focus();
		}

		private void btnSaveCustomer_Click(object sender, EventArgs e)
		{
			bool saved = false;
			if (!Try("Impossibile salvare il cliente", () => saved = model.SaveCustomerData(
					this.txtNome.Text, this.txtCognome.Text, this.txtIndirizzo.Text, this.txtCitta.Text,
					this.txtCAP.Text, this.txtProvincia.Text, this.txtEmail.Text, this.txtTelefono.Text, this.txtCfPiva.Text)))
				return;
			if (!saved)
				ShowMessage("Il cliente non è stato salvato.");

			Try("Impossibile ricaricare l'elenco dei clienti", () => LoadCustomers());
		}

		private void btnCustomerPhoto_Click(object sender, EventArgs e)
		{
			if (model.CustomerId == 0)
			{
				ShowMessage("Salvare il cliente prima di caricarne la foto.");
				return;
			}

			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Title = "Foto del cliente";
				dialog.Filter = "Immagini|*.jpg;*.jpeg;*.png;*.bmp;*.gif|Tutti i file|*.*";
				if (dialog.ShowDialog(this) != DialogResult.OK)
					return;
				model.SetNewCustomerPhotoSource(dialog.FileName);
			}

			bool saved = false;
			if (Try("Impossibile caricare la foto", () => saved = model.SaveCustomerPhoto()) && !saved)
				ShowMessage("La foto non è stata caricata.");
		}

		private void btnPrintCustomer_Click(object sender, EventArgs e)
		{
			if (model.CustomerId == 0)
			{
				ShowMessage("Scegliere il cliente di cui stampare la tessera.");
				return;
			}

			string template = Setting("PrintableDocNameForCustomer");
			bool loaded = true;
			bool printed = false;
			if (!Try(PrintErrorText(template), () =>
			{
				DataTable data;
				loaded = model.LoadCustomerData(out data) && data.Rows.Count > 0;
				if (!loaded)
					return;
				using (PrintData printData = new PrintData())
				{
					printData.Add(data);
					printed = PrintCard(printData, template);
				}
			}))
				return;

			if (!loaded)
				ShowMessage("Impossibile caricare i dati del cliente.");
			else if (!printed)
				ShowMessage(string.Format("Il modello di tessera '{0}' non esiste.", template));
		}

		#endregion

		#region Impostazioni

		private void ShowSettings()
		{
			this.cmbPrinter.Items.Clear();
			Try(null, () =>
			{
				foreach (string printer in PrinterSettings.InstalledPrinters)
					this.cmbPrinter.Items.Add(printer);
			});
			this.cmbPrinter.Text = Setting("PrinterName");
			this.txtSeasonTemplate.Text = Setting("PrintableDocNameForSeason");
			this.txtCustomerTemplate.Text = Setting("PrintableDocNameForCustomer");
			this.cmbOrientation.SelectedItem = Setting("PrintableDocOrientation") == "Portrait" ? "Portrait" : "Landscape";
			this.txtBackgroundImage.Text = Setting("BackgroundImage");
		}

		private void btnBackgroundImage_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Title = "Immagine di sfondo";
				dialog.Filter = "Immagini|*.jpg;*.jpeg;*.png;*.bmp;*.gif|Tutti i file|*.*";
				if (dialog.ShowDialog(this) == DialogResult.OK)
					this.txtBackgroundImage.Text = dialog.FileName;
			}
		}

		private void btnSaveSettings_Click(object sender, EventArgs e)
		{
			Try("Impossibile salvare le impostazioni", () =>
			{
				ApplicationHelper.SetSettingsVariable(model.Settings, "PrinterName", this.cmbPrinter.Text);
				ApplicationHelper.SetSettingsVariable(model.Settings, "PrintableDocNameForSeason", this.txtSeasonTemplate.Text);
				ApplicationHelper.SetSettingsVariable(model.Settings, "PrintableDocNameForCustomer", this.txtCustomerTemplate.Text);
				ApplicationHelper.SetSettingsVariable(model.Settings, "PrintableDocOrientation", this.cmbOrientation.Text);
				ApplicationHelper.SetSettingsVariable(model.Settings, "BackgroundImage", this.txtBackgroundImage.Text);
				model.SaveSettings();
			});
		}

		private void mnuCheckUpdates_Click(object sender, EventArgs e)
		{
			Try("Impossibile verificare gli aggiornamenti", () => ApplicationHelper.CheckForUpdates());
		}

		private string Setting(string name)
		{
			return model.Settings == null ? "" : Convert.ToString(model.Settings[name]);
		}

		#endregion

		#region Aiuti

		// Stampa con la stampante, lo sfondo e l'orientamento delle impostazioni
		private bool PrintCard(PrintData printData, string template)
		{
			return CardPrinter.Print(Setting("PrinterName"), printData, template, Setting("BackgroundImage"),
				Setting("PrintableDocOrientation") == "Landscape");
		}

		private string PrintErrorText(string template)
		{
			return string.Format("Impossibile stampare la tessera con il modello '{0}' sulla stampante '{1}'", template, Setting("PrinterName"));
		}

		// Esegue l'azione; se fallisce mostra il messaggio (se c'è) con il motivo e restituisce false
		private bool Try(string message, Action action)
		{
			try
			{
				action();
				return true;
			}
			catch (Exception ex)
			{
				if (message != null)
					ShowMessage(string.Format("{0}:\n{1}", message, ex.Message));
				return false;
			}
		}

		private void ShowMessage(string message)
		{
			this.LastMessage = message;
			MessageBox.Show(this, message, "BolPrinter", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		private static void Bind(ListControl list, DataTable data, string displayMember, string valueMember)
		{
			list.DataSource = null;
			list.DisplayMember = displayMember;
			list.ValueMember = valueMember;
			list.DataSource = data;
		}

		// Ricarica la griglia e vi sceglie la riga che ha l'id dato (nessuna, se non c'è)
		private void BindGrid(DataGridView grid, DataTable data, string idColumn, int id)
		{
			this.bindingGrid = true;
			try
			{
				grid.DataSource = data;
				grid.ClearSelection();
				foreach (DataGridViewRow row in grid.Rows)
				{
					DataRowView item = row.DataBoundItem as DataRowView;
					if (item != null && Convert.ToString(item[idColumn]) == id.ToString())
						row.Selected = true;
				}
			}
			finally
			{
				this.bindingGrid = false;
			}
		}

		private static DataRowView SelectedRow(DataGridView grid)
		{
			return grid.SelectedRows.Count == 0 ? null : grid.SelectedRows[0].DataBoundItem as DataRowView;
		}

		#endregion

		#region Codice del designer

		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.mnuMain = new System.Windows.Forms.MenuStrip();
			this.mnuTools = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuCheckUpdates = new System.Windows.Forms.ToolStripMenuItem();
			this.tmrKeepAlive = new System.Windows.Forms.Timer(this.components);
			this.grpLogin = new System.Windows.Forms.GroupBox();
			this.lblUser = new System.Windows.Forms.Label();
			this.txtUser = new System.Windows.Forms.TextBox();
			this.lblPassword = new System.Windows.Forms.Label();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.btnLogin = new System.Windows.Forms.Button();
			this.btnLogout = new System.Windows.Forms.Button();
			this.lblLocation = new System.Windows.Forms.Label();
			this.cmbLocations = new System.Windows.Forms.ComboBox();
			this.lblLocationName = new System.Windows.Forms.Label();
			this.lblLocationTown = new System.Windows.Forms.Label();
			this.grpSettings = new System.Windows.Forms.GroupBox();
			this.lblPrinter = new System.Windows.Forms.Label();
			this.cmbPrinter = new System.Windows.Forms.ComboBox();
			this.lblSeasonTemplate = new System.Windows.Forms.Label();
			this.txtSeasonTemplate = new System.Windows.Forms.TextBox();
			this.lblCustomerTemplate = new System.Windows.Forms.Label();
			this.txtCustomerTemplate = new System.Windows.Forms.TextBox();
			this.lblOrientation = new System.Windows.Forms.Label();
			this.cmbOrientation = new System.Windows.Forms.ComboBox();
			this.lblBackgroundImage = new System.Windows.Forms.Label();
			this.txtBackgroundImage = new System.Windows.Forms.TextBox();
			this.btnBackgroundImage = new System.Windows.Forms.Button();
			this.btnSaveSettings = new System.Windows.Forms.Button();
			this.grpSeasons = new System.Windows.Forms.GroupBox();
			this.lstSeasons = new System.Windows.Forms.ListBox();
			this.grdEmissions = new System.Windows.Forms.DataGridView();
			this.chkPrintPrice = new System.Windows.Forms.CheckBox();
			this.btnPrintSeason = new System.Windows.Forms.Button();
			this.lblSigFisc = new System.Windows.Forms.Label();
			this.txtSigFisc = new System.Windows.Forms.TextBox();
			this.grpCustomers = new System.Windows.Forms.GroupBox();
			this.grdCustomers = new System.Windows.Forms.DataGridView();
			this.btnNewCustomer = new System.Windows.Forms.Button();
			this.btnSaveCustomer = new System.Windows.Forms.Button();
			this.btnCustomerPhoto = new System.Windows.Forms.Button();
			this.btnPrintCustomer = new System.Windows.Forms.Button();
			this.lblNome = new System.Windows.Forms.Label();
			this.txtNome = new System.Windows.Forms.TextBox();
			this.lblCognome = new System.Windows.Forms.Label();
			this.txtCognome = new System.Windows.Forms.TextBox();
			this.lblIndirizzo = new System.Windows.Forms.Label();
			this.txtIndirizzo = new System.Windows.Forms.TextBox();
			this.lblCitta = new System.Windows.Forms.Label();
			this.txtCitta = new System.Windows.Forms.TextBox();
			this.lblProvincia = new System.Windows.Forms.Label();
			this.txtProvincia = new System.Windows.Forms.TextBox();
			this.lblCAP = new System.Windows.Forms.Label();
			this.txtCAP = new System.Windows.Forms.TextBox();
			this.lblEmail = new System.Windows.Forms.Label();
			this.txtEmail = new System.Windows.Forms.TextBox();
			this.lblTelefono = new System.Windows.Forms.Label();
			this.txtTelefono = new System.Windows.Forms.TextBox();
			this.lblCfPiva = new System.Windows.Forms.Label();
			this.txtCfPiva = new System.Windows.Forms.TextBox();
			this.lblQualifica = new System.Windows.Forms.Label();
			this.txtQualifica = new System.Windows.Forms.TextBox();
			this.lblCategoria = new System.Windows.Forms.Label();
			this.txtCategoria = new System.Windows.Forms.TextBox();
			this.mnuMain.SuspendLayout();
			this.grpLogin.SuspendLayout();
			this.grpSettings.SuspendLayout();
			this.grpSeasons.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.grdEmissions)).BeginInit();
			this.grpCustomers.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.grdCustomers)).BeginInit();
			this.SuspendLayout();
			//
			// mnuMain
			//
			this.mnuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.mnuTools });
			this.mnuMain.Location = new System.Drawing.Point(0, 0);
			this.mnuMain.Name = "mnuMain";
			this.mnuMain.Size = new System.Drawing.Size(1180, 24);
			this.mnuMain.TabIndex = 0;
			//
			// mnuTools
			//
			this.mnuTools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.mnuCheckUpdates });
			this.mnuTools.Name = "mnuTools";
			this.mnuTools.Text = "&Strumenti";
			//
			// mnuCheckUpdates
			//
			this.mnuCheckUpdates.Name = "mnuCheckUpdates";
			this.mnuCheckUpdates.Text = "Verifica aggiornamenti";
			this.mnuCheckUpdates.Click += new System.EventHandler(this.mnuCheckUpdates_Click);
			//
			// tmrKeepAlive
			//
			this.tmrKeepAlive.Interval = 60000;
			this.tmrKeepAlive.Tick += new System.EventHandler(this.tmrKeepAlive_Tick);
			//
			// grpLogin
			//
			this.grpLogin.Controls.Add(this.lblUser);
			this.grpLogin.Controls.Add(this.txtUser);
			this.grpLogin.Controls.Add(this.lblPassword);
			this.grpLogin.Controls.Add(this.txtPassword);
			this.grpLogin.Controls.Add(this.btnLogin);
			this.grpLogin.Controls.Add(this.btnLogout);
			this.grpLogin.Controls.Add(this.lblLocation);
			this.grpLogin.Controls.Add(this.cmbLocations);
			this.grpLogin.Controls.Add(this.lblLocationName);
			this.grpLogin.Controls.Add(this.lblLocationTown);
			this.grpLogin.Location = new System.Drawing.Point(12, 32);
			this.grpLogin.Name = "grpLogin";
			this.grpLogin.Size = new System.Drawing.Size(400, 140);
			this.grpLogin.TabIndex = 1;
			this.grpLogin.TabStop = false;
			this.grpLogin.Text = "Accesso";
			//
			// lblUser
			//
			this.lblUser.Location = new System.Drawing.Point(10, 25);
			this.lblUser.Name = "lblUser";
			this.lblUser.Size = new System.Drawing.Size(70, 20);
			this.lblUser.Text = "Utente:";
			//
			// txtUser
			//
			this.txtUser.Location = new System.Drawing.Point(80, 22);
			this.txtUser.Name = "txtUser";
			this.txtUser.Size = new System.Drawing.Size(160, 20);
			this.txtUser.TabIndex = 0;
			//
			// lblPassword
			//
			this.lblPassword.Location = new System.Drawing.Point(10, 52);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new System.Drawing.Size(70, 20);
			this.lblPassword.Text = "Password:";
			//
			// txtPassword
			//
			this.txtPassword.Location = new System.Drawing.Point(80, 49);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.Size = new System.Drawing.Size(160, 20);
			this.txtPassword.TabIndex = 1;
			this.txtPassword.UseSystemPasswordChar = true;
			//
			// btnLogin
			//
			this.btnLogin.Location = new System.Drawing.Point(250, 20);
			this.btnLogin.Name = "btnLogin";
			this.btnLogin.Size = new System.Drawing.Size(140, 25);
			this.btnLogin.TabIndex = 2;
			this.btnLogin.Text = "Accedi";
			this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
			//
			// btnLogout
			//
			this.btnLogout.Location = new System.Drawing.Point(250, 48);
			this.btnLogout.Name = "btnLogout";
			this.btnLogout.Size = new System.Drawing.Size(140, 25);
			this.btnLogout.TabIndex = 3;
			this.btnLogout.Text = "Esci";
			this.btnLogout.Click += new System.EventHandler(this.btnLogout_Click);
			//
			// lblLocation
			//
			this.lblLocation.Location = new System.Drawing.Point(10, 83);
			this.lblLocation.Name = "lblLocation";
			this.lblLocation.Size = new System.Drawing.Size(70, 20);
			this.lblLocation.Text = "Locale:";
			//
			// cmbLocations
			//
			this.cmbLocations.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbLocations.Location = new System.Drawing.Point(80, 80);
			this.cmbLocations.Name = "cmbLocations";
			this.cmbLocations.Size = new System.Drawing.Size(310, 21);
			this.cmbLocations.TabIndex = 4;
			this.cmbLocations.SelectedIndexChanged += new System.EventHandler(this.cmbLocations_SelectedIndexChanged);
			//
			// lblLocationName
			//
			this.lblLocationName.Location = new System.Drawing.Point(80, 110);
			this.lblLocationName.Name = "lblLocationName";
			this.lblLocationName.Size = new System.Drawing.Size(200, 20);
			//
			// lblLocationTown
			//
			this.lblLocationTown.Location = new System.Drawing.Point(285, 110);
			this.lblLocationTown.Name = "lblLocationTown";
			this.lblLocationTown.Size = new System.Drawing.Size(105, 20);
			//
			// grpSettings
			//
			this.grpSettings.Controls.Add(this.lblPrinter);
			this.grpSettings.Controls.Add(this.cmbPrinter);
			this.grpSettings.Controls.Add(this.lblSeasonTemplate);
			this.grpSettings.Controls.Add(this.txtSeasonTemplate);
			this.grpSettings.Controls.Add(this.lblCustomerTemplate);
			this.grpSettings.Controls.Add(this.txtCustomerTemplate);
			this.grpSettings.Controls.Add(this.lblOrientation);
			this.grpSettings.Controls.Add(this.cmbOrientation);
			this.grpSettings.Controls.Add(this.lblBackgroundImage);
			this.grpSettings.Controls.Add(this.txtBackgroundImage);
			this.grpSettings.Controls.Add(this.btnBackgroundImage);
			this.grpSettings.Controls.Add(this.btnSaveSettings);
			this.grpSettings.Location = new System.Drawing.Point(420, 32);
			this.grpSettings.Name = "grpSettings";
			this.grpSettings.Size = new System.Drawing.Size(748, 140);
			this.grpSettings.TabIndex = 2;
			this.grpSettings.TabStop = false;
			this.grpSettings.Text = "Impostazioni";
			//
			// lblPrinter
			//
			this.lblPrinter.Location = new System.Drawing.Point(10, 25);
			this.lblPrinter.Name = "lblPrinter";
			this.lblPrinter.Size = new System.Drawing.Size(130, 20);
			this.lblPrinter.Text = "Stampante:";
			//
			// cmbPrinter
			//
			this.cmbPrinter.Location = new System.Drawing.Point(140, 22);
			this.cmbPrinter.Name = "cmbPrinter";
			this.cmbPrinter.Size = new System.Drawing.Size(225, 21);
			this.cmbPrinter.TabIndex = 0;
			//
			// lblSeasonTemplate
			//
			this.lblSeasonTemplate.Location = new System.Drawing.Point(10, 52);
			this.lblSeasonTemplate.Name = "lblSeasonTemplate";
			this.lblSeasonTemplate.Size = new System.Drawing.Size(130, 20);
			this.lblSeasonTemplate.Text = "Tessera abbonamento:";
			//
			// txtSeasonTemplate
			//
			this.txtSeasonTemplate.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.txtSeasonTemplate.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
			this.txtSeasonTemplate.Location = new System.Drawing.Point(140, 49);
			this.txtSeasonTemplate.Name = "txtSeasonTemplate";
			this.txtSeasonTemplate.Size = new System.Drawing.Size(225, 20);
			this.txtSeasonTemplate.TabIndex = 1;
			//
			// lblCustomerTemplate
			//
			this.lblCustomerTemplate.Location = new System.Drawing.Point(10, 79);
			this.lblCustomerTemplate.Name = "lblCustomerTemplate";
			this.lblCustomerTemplate.Size = new System.Drawing.Size(130, 20);
			this.lblCustomerTemplate.Text = "Tessera cliente:";
			//
			// txtCustomerTemplate
			//
			this.txtCustomerTemplate.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.txtCustomerTemplate.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
			this.txtCustomerTemplate.Location = new System.Drawing.Point(140, 76);
			this.txtCustomerTemplate.Name = "txtCustomerTemplate";
			this.txtCustomerTemplate.Size = new System.Drawing.Size(225, 20);
			this.txtCustomerTemplate.TabIndex = 2;
			//
			// lblOrientation
			//
			this.lblOrientation.Location = new System.Drawing.Point(380, 25);
			this.lblOrientation.Name = "lblOrientation";
			this.lblOrientation.Size = new System.Drawing.Size(90, 20);
			this.lblOrientation.Text = "Orientamento:";
			//
			// cmbOrientation
			//
			this.cmbOrientation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbOrientation.Items.AddRange(new object[] { "Landscape", "Portrait" });
			this.cmbOrientation.Location = new System.Drawing.Point(475, 22);
			this.cmbOrientation.Name = "cmbOrientation";
			this.cmbOrientation.Size = new System.Drawing.Size(150, 21);
			this.cmbOrientation.TabIndex = 3;
			//
			// lblBackgroundImage
			//
			this.lblBackgroundImage.Location = new System.Drawing.Point(380, 52);
			this.lblBackgroundImage.Name = "lblBackgroundImage";
			this.lblBackgroundImage.Size = new System.Drawing.Size(90, 20);
			this.lblBackgroundImage.Text = "Sfondo:";
			//
			// txtBackgroundImage
			//
			this.txtBackgroundImage.Location = new System.Drawing.Point(475, 49);
			this.txtBackgroundImage.Name = "txtBackgroundImage";
			this.txtBackgroundImage.Size = new System.Drawing.Size(225, 20);
			this.txtBackgroundImage.TabIndex = 4;
			//
			// btnBackgroundImage
			//
			this.btnBackgroundImage.Location = new System.Drawing.Point(705, 47);
			this.btnBackgroundImage.Name = "btnBackgroundImage";
			this.btnBackgroundImage.Size = new System.Drawing.Size(33, 24);
			this.btnBackgroundImage.TabIndex = 5;
			this.btnBackgroundImage.Text = "...";
			this.btnBackgroundImage.Click += new System.EventHandler(this.btnBackgroundImage_Click);
			//
			// btnSaveSettings
			//
			this.btnSaveSettings.Location = new System.Drawing.Point(475, 76);
			this.btnSaveSettings.Name = "btnSaveSettings";
			this.btnSaveSettings.Size = new System.Drawing.Size(150, 25);
			this.btnSaveSettings.TabIndex = 6;
			this.btnSaveSettings.Text = "Salva";
			this.btnSaveSettings.Click += new System.EventHandler(this.btnSaveSettings_Click);
			//
			// grpSeasons
			//
			this.grpSeasons.Controls.Add(this.lstSeasons);
			this.grpSeasons.Controls.Add(this.grdEmissions);
			this.grpSeasons.Controls.Add(this.chkPrintPrice);
			this.grpSeasons.Controls.Add(this.btnPrintSeason);
			this.grpSeasons.Controls.Add(this.lblSigFisc);
			this.grpSeasons.Controls.Add(this.txtSigFisc);
			this.grpSeasons.Location = new System.Drawing.Point(12, 180);
			this.grpSeasons.Name = "grpSeasons";
			this.grpSeasons.Size = new System.Drawing.Size(1156, 250);
			this.grpSeasons.TabIndex = 3;
			this.grpSeasons.TabStop = false;
			this.grpSeasons.Text = "Abbonamenti";
			//
			// lstSeasons
			//
			this.lstSeasons.Location = new System.Drawing.Point(10, 22);
			this.lstSeasons.Name = "lstSeasons";
			this.lstSeasons.Size = new System.Drawing.Size(250, 212);
			this.lstSeasons.TabIndex = 0;
			this.lstSeasons.SelectedIndexChanged += new System.EventHandler(this.lstSeasons_SelectedIndexChanged);
			//
			// grdEmissions
			//
			this.grdEmissions.AllowUserToAddRows = false;
			this.grdEmissions.AllowUserToDeleteRows = false;
			this.grdEmissions.Location = new System.Drawing.Point(270, 22);
			this.grdEmissions.MultiSelect = false;
			this.grdEmissions.Name = "grdEmissions";
			this.grdEmissions.ReadOnly = true;
			this.grdEmissions.RowHeadersVisible = false;
			this.grdEmissions.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.grdEmissions.Size = new System.Drawing.Size(876, 185);
			this.grdEmissions.TabIndex = 1;
			//
			// chkPrintPrice
			//
			this.chkPrintPrice.Location = new System.Drawing.Point(270, 215);
			this.chkPrintPrice.Name = "chkPrintPrice";
			this.chkPrintPrice.Size = new System.Drawing.Size(110, 24);
			this.chkPrintPrice.TabIndex = 2;
			this.chkPrintPrice.Text = "Stampa prezzo";
			//
			// btnPrintSeason
			//
			this.btnPrintSeason.Location = new System.Drawing.Point(390, 214);
			this.btnPrintSeason.Name = "btnPrintSeason";
			this.btnPrintSeason.Size = new System.Drawing.Size(130, 25);
			this.btnPrintSeason.TabIndex = 3;
			this.btnPrintSeason.Text = "Stampa tessera";
			this.btnPrintSeason.Click += new System.EventHandler(this.btnPrintSeason_Click);
			//
			// lblSigFisc
			//
			this.lblSigFisc.Location = new System.Drawing.Point(560, 219);
			this.lblSigFisc.Name = "lblSigFisc";
			this.lblSigFisc.Size = new System.Drawing.Size(100, 20);
			this.lblSigFisc.Text = "Sigillo fiscale:";
			//
			// txtSigFisc
			//
			this.txtSigFisc.Location = new System.Drawing.Point(665, 216);
			this.txtSigFisc.Name = "txtSigFisc";
			this.txtSigFisc.Size = new System.Drawing.Size(200, 20);
			this.txtSigFisc.TabIndex = 4;
			this.txtSigFisc.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtSigFisc_KeyDown);
			//
			// grpCustomers
			//
			this.grpCustomers.Controls.Add(this.grdCustomers);
			this.grpCustomers.Controls.Add(this.btnNewCustomer);
			this.grpCustomers.Controls.Add(this.btnSaveCustomer);
			this.grpCustomers.Controls.Add(this.btnCustomerPhoto);
			this.grpCustomers.Controls.Add(this.btnPrintCustomer);
			this.grpCustomers.Controls.Add(this.lblNome);
			this.grpCustomers.Controls.Add(this.txtNome);
			this.grpCustomers.Controls.Add(this.lblCognome);
			this.grpCustomers.Controls.Add(this.txtCognome);
			this.grpCustomers.Controls.Add(this.lblIndirizzo);
			this.grpCustomers.Controls.Add(this.txtIndirizzo);
			this.grpCustomers.Controls.Add(this.lblCitta);
			this.grpCustomers.Controls.Add(this.txtCitta);
			this.grpCustomers.Controls.Add(this.lblProvincia);
			this.grpCustomers.Controls.Add(this.txtProvincia);
			this.grpCustomers.Controls.Add(this.lblCAP);
			this.grpCustomers.Controls.Add(this.txtCAP);
			this.grpCustomers.Controls.Add(this.lblEmail);
			this.grpCustomers.Controls.Add(this.txtEmail);
			this.grpCustomers.Controls.Add(this.lblTelefono);
			this.grpCustomers.Controls.Add(this.txtTelefono);
			this.grpCustomers.Controls.Add(this.lblCfPiva);
			this.grpCustomers.Controls.Add(this.txtCfPiva);
			this.grpCustomers.Controls.Add(this.lblQualifica);
			this.grpCustomers.Controls.Add(this.txtQualifica);
			this.grpCustomers.Controls.Add(this.lblCategoria);
			this.grpCustomers.Controls.Add(this.txtCategoria);
			this.grpCustomers.Location = new System.Drawing.Point(12, 438);
			this.grpCustomers.Name = "grpCustomers";
			this.grpCustomers.Size = new System.Drawing.Size(1156, 300);
			this.grpCustomers.TabIndex = 4;
			this.grpCustomers.TabStop = false;
			this.grpCustomers.Text = "Clienti";
			//
			// grdCustomers
			//
			this.grdCustomers.AllowUserToAddRows = false;
			this.grdCustomers.AllowUserToDeleteRows = false;
			this.grdCustomers.Location = new System.Drawing.Point(10, 22);
			this.grdCustomers.MultiSelect = false;
			this.grdCustomers.Name = "grdCustomers";
			this.grdCustomers.ReadOnly = true;
			this.grdCustomers.RowHeadersVisible = false;
			this.grdCustomers.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.grdCustomers.Size = new System.Drawing.Size(600, 235);
			this.grdCustomers.TabIndex = 0;
			this.grdCustomers.SelectionChanged += new System.EventHandler(this.grdCustomers_SelectionChanged);
			//
			// btnNewCustomer
			//
			this.btnNewCustomer.Location = new System.Drawing.Point(10, 265);
			this.btnNewCustomer.Name = "btnNewCustomer";
			this.btnNewCustomer.Size = new System.Drawing.Size(100, 25);
			this.btnNewCustomer.TabIndex = 1;
			this.btnNewCustomer.Text = "Nuovo";
			this.btnNewCustomer.Click += new System.EventHandler(this.btnNewCustomer_Click);
			//
			// btnSaveCustomer
			//
			this.btnSaveCustomer.Location = new System.Drawing.Point(115, 265);
			this.btnSaveCustomer.Name = "btnSaveCustomer";
			this.btnSaveCustomer.Size = new System.Drawing.Size(100, 25);
			this.btnSaveCustomer.TabIndex = 2;
			this.btnSaveCustomer.Text = "Salva";
			this.btnSaveCustomer.Click += new System.EventHandler(this.btnSaveCustomer_Click);
			//
			// btnCustomerPhoto
			//
			this.btnCustomerPhoto.Location = new System.Drawing.Point(220, 265);
			this.btnCustomerPhoto.Name = "btnCustomerPhoto";
			this.btnCustomerPhoto.Size = new System.Drawing.Size(100, 25);
			this.btnCustomerPhoto.TabIndex = 3;
			this.btnCustomerPhoto.Text = "Foto...";
			this.btnCustomerPhoto.Click += new System.EventHandler(this.btnCustomerPhoto_Click);
			//
			// btnPrintCustomer
			//
			this.btnPrintCustomer.Location = new System.Drawing.Point(325, 265);
			this.btnPrintCustomer.Name = "btnPrintCustomer";
			this.btnPrintCustomer.Size = new System.Drawing.Size(130, 25);
			this.btnPrintCustomer.TabIndex = 4;
			this.btnPrintCustomer.Text = "Stampa tessera";
			this.btnPrintCustomer.Click += new System.EventHandler(this.btnPrintCustomer_Click);
			//
			// lblNome
			//
			this.lblNome.Location = new System.Drawing.Point(620, 25);
			this.lblNome.Name = "lblNome";
			this.lblNome.Size = new System.Drawing.Size(75, 20);
			this.lblNome.Text = "Nome:";
			//
			// txtNome
			//
			this.txtNome.Location = new System.Drawing.Point(700, 22);
			this.txtNome.Name = "txtNome";
			this.txtNome.Size = new System.Drawing.Size(170, 20);
			this.txtNome.TabIndex = 5;
			//
			// lblCognome
			//
			this.lblCognome.Location = new System.Drawing.Point(620, 52);
			this.lblCognome.Name = "lblCognome";
			this.lblCognome.Size = new System.Drawing.Size(75, 20);
			this.lblCognome.Text = "Cognome:";
			//
			// txtCognome
			//
			this.txtCognome.Location = new System.Drawing.Point(700, 49);
			this.txtCognome.Name = "txtCognome";
			this.txtCognome.Size = new System.Drawing.Size(170, 20);
			this.txtCognome.TabIndex = 6;
			//
			// lblIndirizzo
			//
			this.lblIndirizzo.Location = new System.Drawing.Point(620, 79);
			this.lblIndirizzo.Name = "lblIndirizzo";
			this.lblIndirizzo.Size = new System.Drawing.Size(75, 20);
			this.lblIndirizzo.Text = "Indirizzo:";
			//
			// txtIndirizzo
			//
			this.txtIndirizzo.Location = new System.Drawing.Point(700, 76);
			this.txtIndirizzo.Name = "txtIndirizzo";
			this.txtIndirizzo.Size = new System.Drawing.Size(170, 20);
			this.txtIndirizzo.TabIndex = 7;
			//
			// lblCitta
			//
			this.lblCitta.Location = new System.Drawing.Point(620, 106);
			this.lblCitta.Name = "lblCitta";
			this.lblCitta.Size = new System.Drawing.Size(75, 20);
			this.lblCitta.Text = "Città:";
			//
			// txtCitta
			//
			this.txtCitta.Location = new System.Drawing.Point(700, 103);
			this.txtCitta.Name = "txtCitta";
			this.txtCitta.Size = new System.Drawing.Size(170, 20);
			this.txtCitta.TabIndex = 8;
			//
			// lblProvincia
			//
			this.lblProvincia.Location = new System.Drawing.Point(620, 133);
			this.lblProvincia.Name = "lblProvincia";
			this.lblProvincia.Size = new System.Drawing.Size(75, 20);
			this.lblProvincia.Text = "Provincia:";
			//
			// txtProvincia
			//
			this.txtProvincia.Location = new System.Drawing.Point(700, 130);
			this.txtProvincia.Name = "txtProvincia";
			this.txtProvincia.Size = new System.Drawing.Size(170, 20);
			this.txtProvincia.TabIndex = 9;
			//
			// lblCAP
			//
			this.lblCAP.Location = new System.Drawing.Point(620, 160);
			this.lblCAP.Name = "lblCAP";
			this.lblCAP.Size = new System.Drawing.Size(75, 20);
			this.lblCAP.Text = "CAP:";
			//
			// txtCAP
			//
			this.txtCAP.Location = new System.Drawing.Point(700, 157);
			this.txtCAP.Name = "txtCAP";
			this.txtCAP.Size = new System.Drawing.Size(170, 20);
			this.txtCAP.TabIndex = 10;
			//
			// lblEmail
			//
			this.lblEmail.Location = new System.Drawing.Point(880, 25);
			this.lblEmail.Name = "lblEmail";
			this.lblEmail.Size = new System.Drawing.Size(75, 20);
			this.lblEmail.Text = "Email:";
			//
			// txtEmail
			//
			this.txtEmail.Location = new System.Drawing.Point(960, 22);
			this.txtEmail.Name = "txtEmail";
			this.txtEmail.Size = new System.Drawing.Size(185, 20);
			this.txtEmail.TabIndex = 11;
			//
			// lblTelefono
			//
			this.lblTelefono.Location = new System.Drawing.Point(880, 52);
			this.lblTelefono.Name = "lblTelefono";
			this.lblTelefono.Size = new System.Drawing.Size(75, 20);
			this.lblTelefono.Text = "Telefono:";
			//
			// txtTelefono
			//
			this.txtTelefono.Location = new System.Drawing.Point(960, 49);
			this.txtTelefono.Name = "txtTelefono";
			this.txtTelefono.Size = new System.Drawing.Size(185, 20);
			this.txtTelefono.TabIndex = 12;
			//
			// lblCfPiva
			//
			this.lblCfPiva.Location = new System.Drawing.Point(880, 79);
			this.lblCfPiva.Name = "lblCfPiva";
			this.lblCfPiva.Size = new System.Drawing.Size(75, 20);
			this.lblCfPiva.Text = "CF/P.IVA:";
			//
			// txtCfPiva
			//
			this.txtCfPiva.Location = new System.Drawing.Point(960, 76);
			this.txtCfPiva.Name = "txtCfPiva";
			this.txtCfPiva.Size = new System.Drawing.Size(185, 20);
			this.txtCfPiva.TabIndex = 13;
			//
			// lblQualifica
			//
			this.lblQualifica.Location = new System.Drawing.Point(880, 106);
			this.lblQualifica.Name = "lblQualifica";
			this.lblQualifica.Size = new System.Drawing.Size(75, 20);
			this.lblQualifica.Text = "Qualifica:";
			//
			// txtQualifica
			//
			this.txtQualifica.Location = new System.Drawing.Point(960, 103);
			this.txtQualifica.Name = "txtQualifica";
			this.txtQualifica.ReadOnly = true;
			this.txtQualifica.Size = new System.Drawing.Size(185, 20);
			this.txtQualifica.TabIndex = 14;
			//
			// lblCategoria
			//
			this.lblCategoria.Location = new System.Drawing.Point(880, 133);
			this.lblCategoria.Name = "lblCategoria";
			this.lblCategoria.Size = new System.Drawing.Size(75, 20);
			this.lblCategoria.Text = "Categoria:";
			//
			// txtCategoria
			//
			this.txtCategoria.Location = new System.Drawing.Point(960, 130);
			this.txtCategoria.Name = "txtCategoria";
			this.txtCategoria.ReadOnly = true;
			this.txtCategoria.Size = new System.Drawing.Size(185, 20);
			this.txtCategoria.TabIndex = 15;
			//
			// MainForm
			//
			this.ClientSize = new System.Drawing.Size(1180, 750);
			this.Controls.Add(this.grpLogin);
			this.Controls.Add(this.grpSettings);
			this.Controls.Add(this.grpSeasons);
			this.Controls.Add(this.grpCustomers);
			this.Controls.Add(this.mnuMain);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MainMenuStrip = this.mnuMain;
			this.MaximizeBox = false;
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "BolPrinter - Stampa tessere";
			this.Shown += new System.EventHandler(this.MainForm_Shown);
			this.mnuMain.ResumeLayout(false);
			this.mnuMain.PerformLayout();
			this.grpLogin.ResumeLayout(false);
			this.grpLogin.PerformLayout();
			this.grpSettings.ResumeLayout(false);
			this.grpSettings.PerformLayout();
			this.grpSeasons.ResumeLayout(false);
			this.grpSeasons.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.grdEmissions)).EndInit();
			this.grpCustomers.ResumeLayout(false);
			this.grpCustomers.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.grdCustomers)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		internal System.Windows.Forms.MenuStrip mnuMain;
		internal System.Windows.Forms.ToolStripMenuItem mnuTools;
		internal System.Windows.Forms.ToolStripMenuItem mnuCheckUpdates;
		internal System.Windows.Forms.Timer tmrKeepAlive;
		internal System.Windows.Forms.GroupBox grpLogin;
		internal System.Windows.Forms.Label lblUser;
		internal System.Windows.Forms.TextBox txtUser;
		internal System.Windows.Forms.Label lblPassword;
		internal System.Windows.Forms.TextBox txtPassword;
		internal System.Windows.Forms.Button btnLogin;
		internal System.Windows.Forms.Button btnLogout;
		internal System.Windows.Forms.Label lblLocation;
		internal System.Windows.Forms.ComboBox cmbLocations;
		internal System.Windows.Forms.Label lblLocationName;
		internal System.Windows.Forms.Label lblLocationTown;
		internal System.Windows.Forms.GroupBox grpSettings;
		internal System.Windows.Forms.Label lblPrinter;
		internal System.Windows.Forms.ComboBox cmbPrinter;
		internal System.Windows.Forms.Label lblSeasonTemplate;
		internal System.Windows.Forms.TextBox txtSeasonTemplate;
		internal System.Windows.Forms.Label lblCustomerTemplate;
		internal System.Windows.Forms.TextBox txtCustomerTemplate;
		internal System.Windows.Forms.Label lblOrientation;
		internal System.Windows.Forms.ComboBox cmbOrientation;
		internal System.Windows.Forms.Label lblBackgroundImage;
		internal System.Windows.Forms.TextBox txtBackgroundImage;
		internal System.Windows.Forms.Button btnBackgroundImage;
		internal System.Windows.Forms.Button btnSaveSettings;
		internal System.Windows.Forms.GroupBox grpSeasons;
		internal System.Windows.Forms.ListBox lstSeasons;
		internal System.Windows.Forms.DataGridView grdEmissions;
		internal System.Windows.Forms.CheckBox chkPrintPrice;
		internal System.Windows.Forms.Button btnPrintSeason;
		internal System.Windows.Forms.Label lblSigFisc;
		internal System.Windows.Forms.TextBox txtSigFisc;
		internal System.Windows.Forms.GroupBox grpCustomers;
		internal System.Windows.Forms.DataGridView grdCustomers;
		internal System.Windows.Forms.Button btnNewCustomer;
		internal System.Windows.Forms.Button btnSaveCustomer;
		internal System.Windows.Forms.Button btnCustomerPhoto;
		internal System.Windows.Forms.Button btnPrintCustomer;
		internal System.Windows.Forms.Label lblNome;
		internal System.Windows.Forms.TextBox txtNome;
		internal System.Windows.Forms.Label lblCognome;
		internal System.Windows.Forms.TextBox txtCognome;
		internal System.Windows.Forms.Label lblIndirizzo;
		internal System.Windows.Forms.TextBox txtIndirizzo;
		internal System.Windows.Forms.Label lblCitta;
		internal System.Windows.Forms.TextBox txtCitta;
		internal System.Windows.Forms.Label lblProvincia;
		internal System.Windows.Forms.TextBox txtProvincia;
		internal System.Windows.Forms.Label lblCAP;
		internal System.Windows.Forms.TextBox txtCAP;
		internal System.Windows.Forms.Label lblEmail;
		internal System.Windows.Forms.TextBox txtEmail;
		internal System.Windows.Forms.Label lblTelefono;
		internal System.Windows.Forms.TextBox txtTelefono;
		internal System.Windows.Forms.Label lblCfPiva;
		internal System.Windows.Forms.TextBox txtCfPiva;
		internal System.Windows.Forms.Label lblQualifica;
		internal System.Windows.Forms.TextBox txtQualifica;
		internal System.Windows.Forms.Label lblCategoria;
		internal System.Windows.Forms.TextBox txtCategoria;

		#endregion
	}
}
