/*
 * Holds one user's session with the remote gateway and the selections made in the UI, and turns
 * gateway replies into DataTables. Each Load method encodes a command Hashtable and posts it as
 * "Comando=..." to BolProxyPageUrl with the shared cookies. It then decodes the reply and returns
 * false when "Successo" is false; otherwise it fills rows from "Dati". Calls need an order: Login,
 * then LoadLocationsList, then SetLocationId. Later commands send LocationId, and
 * ParseSeasonEmissionData copies the stored owner, organizer and location fields into its row.
 */
using System;
using System.Data;
using System.Collections;
using System.Configuration;
using System.Drawing;
using System.Net;

using Ixrodex.BolUtils.Shared;
using Ixrodex.BolUtils.BolPrinter.Helpers;

namespace Ixrodex.BolUtils.BolPrinter.Objects
{
    public class Model
    {
        private string _BolUserName;
        private bool _IsLogged;
        private int _LocationId;
        private string _LocationName;
        private string _LocationTown;
        private int _SeasonId;
        private int _SeasonEmissionId;
        private int _CustomerId;

        private string _OwnerName;
        private string _OwnerVatCode;
        private string _OwnerAddress;
        private string _OrganizerName;
        private string _OrganizerVatCode;
        private string _OrganizerAddress;

        /// <summary>
        /// Path of the photo to upload. OptimizeCustomerPhoto may repoint it to the resized copy in
        /// Temp.
        /// </summary>
        private string _NewCustomerPhotoSource;

        private bool _ManageSeasons;
        private bool _ManagePrinting;
        private bool _ManageSettings;

        /// <summary>
        /// Read from the settings file in the constructor and by LoadSettings, and written back
        /// only by SaveSettings. Edits made in between stay in memory.
        /// </summary>
        public Hashtable Settings;

        /// <summary>
        /// Holds the table from the last successful LoadLocationsList, keyed on Id; SetLocationId
        /// searches it.
        /// </summary>
        private DataTable _LocationsList;

        /// <summary>
        /// Passed by ref to every remote call, so login, keep-alive and data requests share one
        /// session, and the helpers can update or replace it.
        /// </summary>
        private CookieCollection _SessionCookies;

        public bool IsLogged { get { return _IsLogged; } }
        public int LocationId { get { return _LocationId; } }
        public string LocationName { get { return _LocationName; } }
        public string LocationTown { get { return _LocationTown; } }
        public int SeasonId { get { return _SeasonId; } }
        public int SeasonEmissionId { get { return _SeasonEmissionId; } }
        public int CustomerId { get { return _CustomerId; } }
        public string OwnerName { get { return _OwnerName; } }
        public string OwnerVatCode { get { return _OwnerVatCode; } }
        public string OwnerAddress { get { return _OwnerAddress; } }
        public string OrganizerName { get { return _OrganizerName; } }
        public string OrganizerVatCode { get { return _OrganizerVatCode; } }
        public string OrganizerAddress { get { return _OrganizerAddress; } }
        public string NewCustomerPhotoSource { get { return _NewCustomerPhotoSource; } }
        public bool ManageSeasons { get { return _ManageSeasons; } }
        public bool ManagePrinting { get { return _ManagePrinting; } }
        public bool ManageSettings { get { return _ManageSettings; } }

        public string BolProxyPageUrl { get { return string.Format("https://{0}/Gateway/{1}", RemoteBolHelper.BolHost, System.Configuration.ConfigurationManager.AppSettings["BolHelper:BolGatewayCommandPageName"]); } } 

        public Model()
        {
            _IsLogged = false;
            _BolUserName = "";
            _LocationId = 0;
            _LocationName = "";
            _LocationTown = "";
            _SeasonId = 0;

            // A flag is true only when its app setting is exactly "1". A missing key or any other
            // value, such as "true", gives false.
            this._ManageSeasons = ConfigurationManager.AppSettings["BolPrinter:ManageSeasons"] == "1";
            this._ManagePrinting = ConfigurationManager.AppSettings["BolPrinter:ManagePrinting"] == "1";
            this._ManageSettings = ConfigurationManager.AppSettings["BolPrinter:ManageSettings"] == "1";
            
            _SessionCookies = new CookieCollection();

            // This must come before LoadSettings, which opens the settings file; EnsureAppData
            // creates that file with defaults when it is absent.
            ApplicationHelper.EnsureAppData();

            LoadSettings();
        }

        /// <summary>
        /// Loads the chosen photo into a Bitmap and passes it, with 200, 200 and "white", to
        /// GraphicsHelper.SmartImageSave, targeting Temp/upload.jpg. NewCustomerPhotoSource is
        /// repointed to that copy only when the save reports success; otherwise the original path
        /// stays. The method returns true either way, and an unreadable image makes the Bitmap
        /// constructor throw.
        /// </summary>
        private bool OptimizeCustomerPhoto()
        {
            string dest = string.Format(@"{0}/{1}", ApplicationHelper.GetAppTempFolderPath(), "upload.jpg");
            
            using (Bitmap b = new System.Drawing.Bitmap(NewCustomerPhotoSource))
            {
                if (GraphicsHelper.SmartImageSave(b, 200, 200, "white", dest))
                {
                    this.SetNewCustomerPhotoSource(dest);
                }
            }

            return true;
        }

        public void SetLocationsList(DataTable listData)
        {
            _LocationsList = listData;
        }

        /// <summary>
        /// Stores the id, then copies name, town, owner and organizer details from the matching
        /// row. Rows.Find depends on the primary key set by LoadLocationsList. With no list loaded
        /// or no row for the id, the lookup or the indexing throws, and a non-string cell makes its
        /// cast throw.
        /// </summary>
        public void SetLocationId(int locationId)
        {
            _LocationId = locationId;
            
            DataRow row = _LocationsList.Rows.Find(locationId);

            _LocationName = (string)row["Nome"];
            _LocationTown = (string)row["Comune"];
            _OwnerName = (string)row["NomeTit"];
            _OwnerVatCode = (string)row["CfPivaTit"];
            _OwnerAddress = (string)row["IndirizzoTit"];
            _OrganizerName = (string)row["NomeOrg"];
            _OrganizerVatCode = (string)row["CfPivaOrg"];
            _OrganizerAddress = (string)row["IndirizzoOrg"];
        }

        public void SetSeasonId(int seasonId)
        {
            _SeasonId = seasonId;
        }

        public void SetSeasonEmissionId(int seasonEmissionId)
        {
            _SeasonEmissionId = seasonEmissionId;
        }

        public void SetCustomerId(int customerId)
        {
            _CustomerId = customerId;
        }

        public void SetNewCustomerPhotoSource(string newPhotoSource)
        {
            _NewCustomerPhotoSource = newPhotoSource;
        }

        /// <summary>
        /// RemoteBolHelper updates the shared cookies. The user name is kept on success and cleared
        /// on failure.
        /// </summary>
        public bool Login(string username, string password)
        {
            _IsLogged = RemoteBolHelper.RequestLogin(username, password, ref _SessionCookies);

            if (!_IsLogged) _BolUserName = "";
            else            _BolUserName = username;

            return _IsLogged;
        }

        public bool Logout()
        {
            // _IsLogged becomes the inverse of the logout result. A successful logout leaves it
            // false and returns true; a failed one leaves the user counted as logged in.
            _IsLogged = !RemoteBolHelper.RequestLogout(ref _SessionCookies);

            return !_IsLogged;
        }

        /// <summary>
        /// Replaces Settings with a fresh read of the file, dropping any unsaved changes held in
        /// memory.
        /// </summary>
        public bool LoadSettings()
        {
            Settings = ApplicationHelper.LoadSettings();

            return true;
        }

        public bool LoadLocationsList(out DataTable list)
        {
            Hashtable data = new Hashtable(1);
            data["Operazione"] = "CaricaElencoLocali";

            string dataSerialized = string.Format("Comando={0}", json.JParser.encode(data));

            string responseData;

            HttpHelper.MakeHttpPostRequest(this.BolProxyPageUrl, dataSerialized, true, ref _SessionCookies, out responseData);

            Hashtable response = (Hashtable)json.JParser.decode(responseData);
            
            list = new DataTable();
            list.Columns.Add("Id", typeof(int));
            list.Columns.Add("Nome", typeof(string));
            list.Columns.Add("Comune", typeof(string));
            list.Columns.Add("NomeTit", typeof(string));
            list.Columns.Add("CfPivaTit", typeof(string));
            list.Columns.Add("IndirizzoTit", typeof(string));
            list.Columns.Add("NomeOrg", typeof(string));
            list.Columns.Add("CfPivaOrg", typeof(string));
            list.Columns.Add("IndirizzoOrg", typeof(string));

            // The primary key on Id is what lets SetLocationId use Rows.Find.
            list.PrimaryKey = new DataColumn[] { list.Columns["Id"] };

            // The schema is built before this check, so on failure the caller still gets an empty
            // nine-column table. _LocationsList keeps its previous value, since SetLocationsList
            // is reached only on success.
            if (!(bool)response["Successo"]) return false;

            ArrayList dati = (ArrayList)response["Dati"];

            // Values are added in column order. A duplicate Id in the reply breaks the primary key
            // and makes Rows.Add throw.
            foreach (Hashtable row in dati)
            {
                list.Rows.Add
                    (
                      row["Id"],
                      row["Nome"],
                      row["Comune"],
                      row["NomeTit"],
                      row["CfPivaTit"],
                      row["IndirizzoTit"],
                      row["NomeOrg"],
                      row["CfPivaOrg"],
                      row["IndirizzoOrg"]
                    );
            }

            SetLocationsList(list);

            return true;
        }

        /// <summary>
        /// Lists the seasons of the current LocationId. The columns are untyped, so values are
        /// stored as strings, and this table is not kept in the model.
        /// </summary>
        public bool LoadSeasonsList(out DataTable list)
        {
            Hashtable data = new Hashtable(1);
            data["Operazione"] = "CaricaElencoAbbonamentiFissi";
            data["IdLocale"] = LocationId.ToString();

            string dataSerialized = string.Format("Comando={0}", json.JParser.encode(data));

            string responseData;
            HttpHelper.MakeHttpPostRequest(this.BolProxyPageUrl, dataSerialized, true, ref _SessionCookies, out responseData);

            Hashtable response = (Hashtable)json.JParser.decode(responseData);

            list = new DataTable();
            list.Columns.Add("Id");
            list.Columns.Add("Nome");

            if (!(bool)response["Successo"]) return false;

            ArrayList rows = (ArrayList)response["Dati"];

            foreach (Hashtable row in rows)
            {
                list.Rows.Add(row["Id"], row["Nome"]);
            }

            return true;
        }

        /// <summary>
        /// Lists emissions for the current location and season. The server does not send CodOrdPos;
        /// it is derived from each CodAbb. Prezzo and DataOra go through GatewayHelper decoders to
        /// fit their decimal and DateTime columns.
        /// </summary>
        public bool LoadSeasonEmissionsList(out DataTable list)
        {
            list = new DataTable();
            list.Columns.Add("UNID", typeof(int));
            list.Columns.Add("Numero", typeof(string));
            list.Columns.Add("NomePosto", typeof(string));
            list.Columns.Add("CodAbb", typeof(string));
            list.Columns.Add("ProgrAbb", typeof(int));
            list.Columns.Add("CodOrdPos", typeof(string));
            list.Columns.Add("NumEventiAbb", typeof(int));
            list.Columns.Add("TitolareAbb", typeof(string));
            list.Columns.Add("NomeTariffa", typeof(string));
            list.Columns.Add("Prezzo", typeof(decimal));
            list.Columns.Add("DataOra", typeof(DateTime));
            list.Columns.Add("TesseraStampata", typeof(bool));

            Hashtable data = new Hashtable(1);
            data["Operazione"] = "CaricaElencoEmissioniAbbonamentoFisso";
            data["IdLocale"] = LocationId.ToString();
            data["IdAbbonamento"] = SeasonId.ToString();

            string dataSerialized = string.Format("Comando={0}", json.JParser.encode(data));

            string responseData;
            HttpHelper.MakeHttpPostRequest(this.BolProxyPageUrl, dataSerialized, true, ref _SessionCookies, out responseData);

            Hashtable response = (Hashtable)json.JParser.decode(responseData);
            
            if (!(bool)response["Successo"]) return false;

            ArrayList rows = (ArrayList)response["Dati"];

            foreach (Hashtable row in rows)
            {
                string seasonCode = (string)row["CodAbb"];
                // A code that SeasonCode cannot handle yields an empty CodOrdPos instead of
                // aborting the whole list.
                string seatOrderCode = FromSeasonCodeToSeatOrderCode(seasonCode);

                list.Rows.Add(
                        row["UNID"],        
                        row["Numero"],
                        row["NomePosto"],
                        seasonCode,
                        row["ProgrAbb"],                        
                        seatOrderCode,
                        row["NumEventiAbb"],
                        row["TitolareAbb"],
                        row["NomeTariffa"],
                        GatewayHelper.DecodeBolGatewayDecimalValue(row["Prezzo"]),
                        GatewayHelper.DecodeBolGatewayDateTimeValue(row["DataOra"]),
                        Convert.ToBoolean(row["TesseraStampata"])
                    );    
            }
            
            return true;
        }

        /// <summary>
        /// Lists the current location's customers into five untyped string columns.
        /// </summary>
        public bool LoadCustomersList(out DataTable list)
        {
            Hashtable data = new Hashtable(1);
            data["Operazione"] = "CaricaElencoClienti";
            data["IdLocale"] = LocationId.ToString();

            string dataSerialized = string.Format("Comando={0}", json.JParser.encode(data));

            string responseData;
            HttpHelper.MakeHttpPostRequest(this.BolProxyPageUrl, dataSerialized, true, ref _SessionCookies, out responseData);

            Hashtable response = (Hashtable)json.JParser.decode(responseData);

            list = new DataTable();
            list.Columns.Add("Id");
            list.Columns.Add("Cognome");
            list.Columns.Add("Nome");
            list.Columns.Add("Citta");
            list.Columns.Add("Email");

            if (!(bool)response["Successo"]) return false;

            ArrayList rows = (ArrayList)response["Dati"];

            foreach (Hashtable row in rows)
            {
                list.Rows.Add(
                        row["Id"],
                        row["Cognome"],
                        row["Nome"],
                        row["Citta"],
                        row["Email"]
                    );
            }

            return true;
        }

        /// <summary>
        /// Fetches one emission by log id, sending searchForOther as "1" or "0" in CercaAnalogo.
        /// Parsing is shared with the SigFisc variant, so both return the same one-row table shape.
        /// </summary>
        public bool LoadSeasonEmissionDataByLogId(int seasonEmissionId, bool searchForOther, out DataTable data)
        {
            Hashtable command = new Hashtable(1);
            command["Operazione"] = "CaricaDatiEmissioneAbbonamentoFissoDaUnid";
            command["IdLocale"] = LocationId.ToString();
            command["IdLog"] = seasonEmissionId.ToString();
            command["CercaAnalogo"] = searchForOther ? "1" : "0";

            string dataSerialized = string.Format("Comando={0}", json.JParser.encode(command));

            string responseData;
            HttpHelper.MakeHttpPostRequest(this.BolProxyPageUrl, dataSerialized, true, ref _SessionCookies, out responseData);

            return ParseSeasonEmissionData(responseData, out data);
        }

        /// <summary>
        /// Same command shape as the log-id lookup, but keyed on sigFisc, which is sent as given.
        /// </summary>
        public bool LoadSeasonEmissionDataBySigFisc(string sigFisc, bool searchForOther, out DataTable data)
        {
            Hashtable command = new Hashtable(1);
            command["Operazione"] = "CaricaDatiEmissioneAbbonamentoFissoDaSigFisc";
            command["IdLocale"] = LocationId.ToString();
            command["SigFisc"] = sigFisc;
            command["CercaAnalogo"] = searchForOther ? "1" : "0";

            string dataSerialized = string.Format("Comando={0}", json.JParser.encode(command));

            string responseData;
            HttpHelper.MakeHttpPostRequest(this.BolProxyPageUrl, dataSerialized, true, ref _SessionCookies, out responseData);

            return ParseSeasonEmissionData(responseData, out data);
        }

        /// <summary>
        /// Here "Dati" must be a single Hashtable rather than a list, so the table gets exactly one
        /// row. Server fields are mixed with the owner, organizer and location values held by this
        /// model. SetLocationId must therefore have run for the location in use, or those columns
        /// hold values from another location or none.
        /// </summary>
        private bool ParseSeasonEmissionData(string textData, out DataTable data)
        {
            Hashtable response = (Hashtable)json.JParser.decode(textData);

            data = new DataTable();
            data.Columns.Add("UNID1", typeof(int));
            data.Columns.Add("UNID2", typeof(int));
            data.Columns.Add("UNID3", typeof(int));
            data.Columns.Add("UNID1V2", typeof(int));
            data.Columns.Add("IdTeatro1V2", typeof(int));
            data.Columns.Add("UNID2V2", typeof(int));
            data.Columns.Add("IdTeatro2V2", typeof(int));
            data.Columns.Add("Numero", typeof(string));
            data.Columns.Add("NomeTit", typeof(string));
            data.Columns.Add("CfPivaTit", typeof(string));
            data.Columns.Add("IndirizzoTit", typeof(string));
            data.Columns.Add("NomeOrg", typeof(string));
            data.Columns.Add("CfPivaOrg", typeof(string));
            data.Columns.Add("IndirizzoOrg", typeof(string));
            data.Columns.Add("NomeLocale", typeof(string));
            data.Columns.Add("ComuneLocale", typeof(string));
            data.Columns.Add("NomeSettore", typeof(string));
            data.Columns.Add("NomePosto", typeof(string));
            data.Columns.Add("NomeAbb", typeof(string));
            data.Columns.Add("CodAbb", typeof(string));
            data.Columns.Add("ProgrAbb", typeof(int));
            data.Columns.Add("NumEventiAbb", typeof(int));
            data.Columns.Add("TitolareAbb", typeof(string));
            data.Columns.Add("NomeTariffa", typeof(string));
            data.Columns.Add("NotaTariffa", typeof(string));
            data.Columns.Add("Netto", typeof(decimal));
            data.Columns.Add("Prevendita", typeof(decimal));
            data.Columns.Add("Prezzo", typeof(decimal));
            data.Columns.Add("DataOra", typeof(DateTime));
            data.Columns.Add("CodCarta", typeof(string));
            data.Columns.Add("ProgrCarta", typeof(int));
            data.Columns.Add("SigFisc", typeof(string));
            data.Columns.Add("TesseraStampata", typeof(bool));

            // On failure the caller gets the full 33-column schema with no rows.
            if (!(bool)response["Successo"]) return false;

            Hashtable row = (Hashtable)response["Dati"];

            // Values must stay in the exact order of the columns above. Netto, Prevendita and
            // Prezzo are decoded to decimal, and DataOra to DateTime.
            data.Rows.Add(
                         row["UNID1"],
                         row["UNID2"],
                         row["UNID3"],
                         row["UNID1V2"],
                         row["IdTeatro1V2"],
                         row["UNID2V2"],
                         row["IdTeatro2V2"],
                         row["Numero"],
                         OwnerName, OwnerVatCode, OwnerAddress,
                         OrganizerName, OrganizerVatCode, OrganizerAddress,
                         LocationName, LocationTown,
                         row["NomeSettore"],
                         row["NomePosto"],
                         row["NomeAbb"],
                         row["CodAbb"],
                         row["ProgrAbb"], 
                         row["NumEventiAbb"],
                         row["TitolareAbb"],
                         row["NomeTariffa"],
                         row["NotaTariffa"],
                         GatewayHelper.DecodeBolGatewayDecimalValue(row["Netto"]),
                         GatewayHelper.DecodeBolGatewayDecimalValue(row["Prevendita"]),
                         GatewayHelper.DecodeBolGatewayDecimalValue(row["Prezzo"]),
                         GatewayHelper.DecodeBolGatewayDateTimeValue(row["DataOra"]),
                         row["CodCarta"],
                         row["ProgrCarta"], 
                         row["SigFisc"],
                         Convert.ToBoolean(row["TesseraStampata"])
                         );

            return true;
        }
        
        /// <summary>
        /// Loads the customer whose id was last passed to SetCustomerId. Id is an int column; the
        /// others are string columns.
        /// </summary>
        public bool LoadCustomerData(out DataTable data)
        {
            data = new DataTable();
            data.Columns.Add("Id", typeof(int));
            data.Columns.Add("Nome");
            data.Columns.Add("Cognome");
            data.Columns.Add("Indirizzo");
            data.Columns.Add("Citta");
            data.Columns.Add("Provincia");
            data.Columns.Add("CAP");
            data.Columns.Add("Email");
            data.Columns.Add("Telefono");
            data.Columns.Add("Qualifica");
            data.Columns.Add("Categoria");
            data.Columns.Add("CfPiva");
            
            Hashtable command = new Hashtable(1);
            command["Operazione"] = "CaricaDatiCliente";
            command["IdCliente"] = CustomerId.ToString();
            
            string dataSerialized = string.Format("Comando={0}", json.JParser.encode(command));

            string responseData;
            HttpHelper.MakeHttpPostRequest(this.BolProxyPageUrl, dataSerialized, true, ref _SessionCookies, out responseData);

            Hashtable response = (Hashtable)json.JParser.decode(responseData);

            if (!(bool)response["Successo"]) return false;

            Hashtable row = (Hashtable)response["Dati"];

            data.Rows.Add(
                          row["Id"],
                          row["Nome"],
                          row["Cognome"],
                          row["Indirizzo"],
                          row["Citta"], 
                          row["Provincia"],
                          row["CAP"],
                          row["Email"],
                          row["Telefono"],
                          row["Qualifica"],
                          row["Categoria"],
                          row["CfPiva"]);

            return true;
        }

        /// <summary>
        /// Writes the whole Settings table, replacing the file's contents.
        /// </summary>
        public bool SaveSettings()
        {
            ApplicationHelper.SaveSettings(Settings);

            return true;
        }

        /// <summary>
        /// Returns false without any request when logged out or when LocationId is 0. Otherwise it
        /// sends the current CustomerId and the fields to RemoteBolHelper. The call passes province
        /// before cap, the reverse of this method's parameter order.
        /// </summary>
        public bool SaveCustomerData
            (
                string firstName, string lastName,
                string address, string city,
                string cap, string province,
                string mailAddress,
                string phoneNumber,
                string vatCode
            )
        {
            if (!_IsLogged) return false;
            if (this.LocationId == 0) return false;

            int newCustomerId;
            bool result = RemoteBolHelper.RequestCustomerSave(this.LocationId, this.CustomerId,
                firstName, lastName, address, city, province, cap, mailAddress, phoneNumber, vatCode,
                ref _SessionCookies, out newCustomerId);
            // CustomerId takes the returned id whether or not the save succeeded, and later
            // SaveCustomerPhoto and LoadCustomerData calls use it.
            SetCustomerId(newCustomerId);

            return result;
        }

        /// <summary>
        /// Resizes first, so the upload sends the Temp copy when resizing worked. The file is
        /// posted to anag_crea_foto.asp with CustomerId in the query. Success needs the upload
        /// status to equal "OK" and the page body to start with "OK", both compared ignoring case.
        /// </summary>
        public bool SaveCustomerPhoto()
        {
            OptimizeCustomerPhoto();

            string destPage = string.Format("https://{0}/anag_crea_foto.asp?ID={1}", RemoteBolHelper.BolHost, this.CustomerId);

            string jsonResponse;

            string response = HttpHelper.UploadFilesToRemoteUrl
                                                (
                                                  destPage, new string[] { this.NewCustomerPhotoSource }, 
                                                  out jsonResponse, ref _SessionCookies, true
                                                );

            if (0 != String.Compare(response, "OK", true) ) return false;

            // This check keeps Substring from running on a null or empty body.
            if (string.IsNullOrEmpty(jsonResponse)) return false;
            if (0 != String.Compare(jsonResponse.Substring(0, 2), "OK", true )) return false;

            return true;
        }

        /// <summary>
        /// Any exception, whether from the post, the decode or a missing Successo key, becomes
        /// false. The Load methods, by contrast, let exceptions through.
        /// </summary>
        public bool SetSeasonEmissionPrintedFlag(int logId)
        {
            try
            {
                Hashtable data = new Hashtable(2);
                data["Operazione"] = "ImpostaStampato";
                data["IdLog"] = logId.ToString();

                string dataSerialized = string.Format("Comando={0}", json.JParser.encode(data));

                string responseData;
                HttpHelper.MakeHttpPostRequest(this.BolProxyPageUrl, dataSerialized, true, ref _SessionCookies, out responseData);

                Hashtable response = (Hashtable)json.JParser.decode(responseData);

                if (!(bool)response["Successo"]) return false;
                
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// A failed keep-alive sets _IsLogged to false, so IsLogged reflects the most recent check.
        /// </summary>
        public bool KeepAlive()
        {
            _IsLogged = RemoteBolHelper.RequestKeepAlive(ref _SessionCookies);

            return this.IsLogged;
        }

        /// <summary>
        /// Reads SeatOrder from a SeasonCode built from the code. Any exception in that step gives
        /// an empty string.
        /// </summary>
        private string FromSeasonCodeToSeatOrderCode(string seasonCode)
        {
            try
            {
                return new SeasonCode(seasonCode).SeatOrder;
            }
            catch
            {
                return "";
            }
        }
    }
}
