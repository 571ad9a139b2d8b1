/*
 * Talks to a remote BOL server over HTTPS and turns its text or JSON replies into result objects
 * or booleans. It covers ticket emission, participant change, resale, customer records, card
 * lookup, usability checks, login, logout and keep-alive. Host, user and password come from app
 * settings chosen by the static area id set through SetAreaId. Every URL property is rebuilt from
 * that host on each read, so the area id is shared state that redirects all later calls. Each
 * request passes the caller's cookie collection by ref into HttpHelper, so cookies from
 * RequestLogin can accompany later requests. Replies are checked in a fixed order (transport code
 * OK, non-empty body, body starting with OK) before any field is read.
 */
using System;
using System.Net;
using System.Web;
using System.Text;
using System.Configuration;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ixrodex.BolUtils.Shared
{
    public static class RemoteBolHelper
    {
        // -------------------------------------------------------------------
        // costanti usate nelle risposte "smart" con informazioni aggiuntive
        // -------------------------------------------------------------------

        public const string SMART_OPERATION_TOKEN = "==NEXT_OPERATION==";
        public const string SMART_DATA_TOKEN = "==NEXT_DATA==";
        /// <summary>
        /// Splits a full reply into operations; only the text before the first separator, the first
        /// operation, is parsed. Because of the leading CRLF, the token splits only where it starts
        /// a line.
        /// </summary>
        public const string SMART_OPERATION_SEPARATOR = "\r\n==NEXT_OPERATION==";
        /// <summary>
        /// Divides an operation into its parameter line and its block of numbered data lines; the
        /// CRLF on both sides keeps line breaks out of either piece.
        /// </summary>
        public const string SMART_DATA_SEPARATOR = "\r\n==NEXT_DATA==\r\n";
        /// <summary>
        /// Separates fields in a parameter line, e.g. outcome;fare code;customer id in an emission
        /// reply.
        /// </summary>
        public const string SMART_PARAM_SEPARATOR = ";";
        /// <summary>
        /// Separates several values packed into one data line, such as seat code lines or VAT
        /// rates.
        /// </summary>
        public const char MULTILINE_SEPARATOR = '|';

        // -------------------------------------------------------------------
        // costanti statiche utilizzate per il parsing delle risposte
        // -------------------------------------------------------------------

        private const string BOL_PADDING_CHAR = ">";
        /// <summary>
        /// BOL_PADDING_CHAR is replaced by this in numbers and dates, so "&gt;&gt;12.50" becomes
        /// "12.50" before the separator is handled.
        /// </summary>
        private const string NET_PADDING_CHAR = "";

        /// <summary>
        /// Numbers arrive with a dot, which is swapped for NET_DECIMAL_SEPARATOR before
        /// Decimal.TryParse. That call reads with the current culture, so the comma is a decimal
        /// point only where that culture uses one. In dates the dot is removed instead.
        /// </summary>
        private const string BOL_DECIMAL_SEPARATOR = ".";
        private const string NET_DECIMAL_SEPARATOR = ",";

        /// <summary>
        /// Failure messages returned by the emission and resale parsers: the first when the
        /// transport code is not OK, the next when the body is null or empty.
        /// </summary>
        private const string SERVER_RESPONSE_ERROR = "Si è verificato un errore durante la comunicazione con il server della BOL.";
        private const string SERVER_RESPONSE_EMPTY = "Il server della BOL ha elaborato la richiesta, ma non ha prodotto alcuna risposta.";

        // -------------------------------------------------------------------
        // il contenitore del codice di area
        // -------------------------------------------------------------------

        private static string AreaId_ = "";

        /// <summary>
        /// Replaces the shared area id and returns the one it held, which a caller can pass back
        /// later to restore it. Comparison is case-sensitive: "DEMO" and "001" select dedicated
        /// settings keys, and anything else, including the initial value, selects the default keys.
        /// </summary>
        public static string SetAreaId(string id)
        {
            string tmp = AreaId_;
            AreaId_ = id;
            return tmp;
        }

        // -------------------------------------------------------------------
        // proprietà dinamiche di configurazione
        // -------------------------------------------------------------------

        public static string BolHost
        {
            get
            {
                // Read from app settings on every access, so a later SetAreaId takes effect at
                // once. A missing key yields null, and String.Format then leaves the host empty in
                // every URL.
                if (AreaId_ == "DEMO")
                {
                    return ConfigurationManager.AppSettings["BolHelper:BolHostDemo"];
                }
                else if (AreaId_ == "001")
                {
                    return ConfigurationManager.AppSettings["BolHelper:BolHostProd"];
                }
                else
                {
                    return ConfigurationManager.AppSettings["BolHelper:BolHost"];
                }
            }
        }

        public static string BolUser
        {
            get
            {
                // Same area-to-key mapping as BolHost, for the user name.
                if (AreaId_ == "DEMO")
                {
                    return ConfigurationManager.AppSettings["BolHelper:BolUserDemo"];
                }
                else if (AreaId_ == "001")
                {
                    return ConfigurationManager.AppSettings["BolHelper:BolUserProd"];
                }
                else
                {
                    return ConfigurationManager.AppSettings["BolHelper:BolUser"];
                }
            }
        }

        public static string BolPass
        {
            get
            {
                // Same area-to-key mapping as BolHost, for the password.
                if (AreaId_ == "DEMO")
                {
                    return ConfigurationManager.AppSettings["BolHelper:BolPassDemo"];
                }
                else if (AreaId_ == "001")
                {
                    return ConfigurationManager.AppSettings["BolHelper:BolPassProd"];
                }
                else
                {
                    return ConfigurationManager.AppSettings["BolHelper:BolPass"];
                }
            }
        }

        // -------------------------------------------------------------------
        // proprietà dinamiche per la costruzione degli url
        // -------------------------------------------------------------------

        public static string BolLoginUrl
        {
            get
            {
                // Each URL property formats the current BolHost on every read, so all endpoints
                // follow the area id in force at call time.
                return
                    String.Format(
                        "https://{0}/autentica.asp",
                        BolHost);
            }
        }

        public static string BolLogoutUrl
        {
            get
            {
                return
                    String.Format(
                        "https://{0}/logout.asp",
                        BolHost);
            }
        }

        public static string BolEmissionUrl
        {
            get
            {
                return
                    String.Format(
                        "https://{0}/SmartAggiorna.asp",
                        BolHost);
            }
        }

        public static string BolResaleUrl
        {
            get
            {
                return
                    String.Format(
                        "https://{0}/SmartRivendi.asp",
                        BolHost);
            }
        }

        public static string BolCardQueryUrl
        {
            get
            {
                return
                    String.Format(
                        "https://{0}/tessera_cerca.asp",
                        BolHost);
            }
        }

        public static string BolCardCreationUrl
        {
            get
            {
                return
                    String.Format(
                        "https://{0}/tessere_op.asp",
                        BolHost);
            }
        }

        public static string BolAnagSaveUrl
        {
            get
            {
                return
                    String.Format(
                        "https://{0}/anag_crea.asp",
                        BolHost);
            }
        }

        public static string BolOpenSeasonUsabilityCheckUrl
        {
            get
            {
                return
                    String.Format(
                        "https://{0}/gateway/DetSeAbbOpenUtilizzabile.asp",
                        BolHost);
            }
        }

        public static string BolOpenSeasonUsabilityDescriptionUrl
        {
            get
            {
                return
                    String.Format(
                        "https://{0}/gateway/DetInfoValiditaAbbOpen.asp",
                        BolHost);
            }
        }

        public static string BolConventionUsabilityCheckUrl
        {
            get
            {
                return
                    String.Format(
                        "https://{0}/gateway/DetSeTessConvUtilizzabile.asp",
                        BolHost);
            }
        }

        // -------------------------------------------------------------------
        // classi membro (metodi) utilizzati per inviare (input) e ricevere (output)
        // -------------------------------------------------------------------

        public static bool RequestLogin(string user, string pass, ref CookieCollection cookies)
        {
            // HttpUtility.UrlEncode without an encoding argument uses UTF-8, so non-ASCII
            // characters become multi-byte %XX sequences.
            string encodedUser = HttpUtility.UrlEncode(user);
            string encodedPass = HttpUtility.UrlEncode(pass);
            string postData = String.Format("user={0}&pass={1}&Op=LoginAuto", encodedUser, encodedPass);

            // Only the second pass's code and body are examined; the first pass's result is
            // overwritten. Both passes get the same cookie collection by ref.
            string responseCode;
            string responseData;

            // prima passata (senza invio dei dati)
            responseCode = HttpHelper.MakeHttpPostRequest(BolLoginUrl, "", true, ref cookies, out responseData);

            // seconda passata (con invio dei dati)
            responseCode = HttpHelper.MakeHttpPostRequest(BolLoginUrl, postData, true, ref cookies, out responseData);

            // esamina i valori ricevuti dal server della BOL
            if (IsErrorCode(responseCode))
            {
                return false;
            }

            // An empty body, or one not starting with OK, counts as a failed login even when the
            // transport code was OK.
            if (IsEmptyData(responseData))
            {
                return false;
            }

            if (IsErrorData(responseData))
            {
                return false;
            }

            return true;            
        }

        public static bool RequestLogout(ref CookieCollection cookies)
        {
            string responseData;
            // Only the transport code decides the result; the body is not read.
            string responseCode = HttpHelper.MakeHttpPostRequest(BolLogoutUrl, "", true, ref cookies, out responseData);

            if (IsErrorCode(responseCode))
            {
                return false;
            }

            return true;
        }

        public static RemoteEmissionResponse RequestEmission(int locationId, int eventId, string seatId, bool isSeason, bool isExtendedSeason, int extendedSeasonId, bool applyPresaleFee, bool ignoreSeatsNumbers, string identObjectTypeCode, string identObjectValue, string govAppVoucherCode, int boxOfficeCustomerId, int cardId, string uniqueAppCode, ref CookieCollection cookies)
        {
            // Form values are the word Abbonamento or empty for the season flag and 1/0 for the
            // presale fee. SI/NO is used for both Batch and AutoNumero through the repeated {5}
            // below.
            string isSeasonParam = isSeason ? "Abbonamento" : "";
            string applyPresaleFeeParam = applyPresaleFee ? "1" : "0";
            string ignorePartsParam = ignoreSeatsNumbers ? "SI" : "NO";
            StringBuilder optionalParams = new StringBuilder();

            // Serie=1 is sent only when seat numbers are ignored, together with AutoNumero=SI.
            if (ignoreSeatsNumbers)
            {
                optionalParams.Append("&Serie=1");
            }

            if (isExtendedSeason)
            {
                optionalParams.AppendFormat("&ID_Abbonamento={0}", extendedSeasonId);
            }

            // govAppVoucherCode, identObjectTypeCode and uniqueAppCode must not be null, since
            // their Length is read directly; an empty string just leaves its parameter out.
            if (govAppVoucherCode.Length > 0)
            {
                optionalParams.AppendFormat("&CodVoucherGovApp={0}", govAppVoucherCode);
            }

            // Ids of zero or less are treated as absent and are not sent.
            if (boxOfficeCustomerId > 0)
            {
                optionalParams.AppendFormat("&ID_Anagrafica={0}", boxOfficeCustomerId);
            }

            if (cardId > 0)
            {
                optionalParams.AppendFormat("&ID_Tessera={0}", cardId);
            }

            if (identObjectTypeCode.Length > 0)
            {
                // identObjectValue is sent only alongside a non-empty type code.
                optionalParams.AppendFormat("&TipoSuppIdentPerCA={0}&CodiceSuppIdentPerCA={1}", identObjectTypeCode, identObjectValue);
            }

            if (uniqueAppCode.Length > 0)
            {
                optionalParams.AppendFormat("&CodUnivApp={0}", uniqueAppCode);
            }

            // Each optional parameter already carries its leading &, so it is appended straight
            // after AutoNumero. For example, ignoring seat numbers with card 7 ends the body with
            // AutoNumero=SI&Serie=1&ID_Tessera=7.
            string postData = String.Format("Op=ConfermaWebAutom&ID_Teatro={0}&ID_Spettacolo={1}&ID_Posto={2}&Abbonamento={3}&PreV={4}&Batch={5}&AutoNumero={5}{6}", locationId, eventId, seatId, isSeasonParam, applyPresaleFeeParam, ignorePartsParam, optionalParams);

            string responseData;
            string result = HttpHelper.MakeHttpPostRequest(BolEmissionUrl, postData, true, ref cookies, out responseData);

            // previewOnly is false, so a successful reply is parsed down to the full ticket data.
            return ParseFullEmissionResponse(result, responseData, false);
        }

        public static RemoteEmissionResponse RequestOpenSeasonEmission(int locationGroupId, int seasonId, int organizerId, string fareCode, bool applyPresaleFee, string govAppVoucherCode, int boxOfficeCustomerId, int cardId, int transactionId, string uniqueAppCode, string participant, ref CookieCollection cookies)
        {
            StringBuilder optionalParams = new StringBuilder();

            if (uniqueAppCode.Length > 0)
            {
                optionalParams.AppendFormat("&CodUnivApp={0}", uniqueAppCode);
            }

            string participantName, participantPhone;
            
            // These defaults give the phone check below a value when no participant is passed and
            // the helper is not called.
            participantName = "";
            participantPhone = "";

            if (!String.IsNullOrEmpty(participant))
            {
                // ParticipantsHelper splits the participant text into name and phone.
                ParticipantsHelper.BreakParticipantInfo(participant, out participantName, out participantPhone);
            }

            if (participantPhone.Length > 0)
            {
                // The phone goes out as escaped extra info; phone 12345 becomes
                // InfoExtra=Tel.%2012345.
                optionalParams.AppendFormat("&InfoExtra={0}", Uri.EscapeDataString(String.Format("Tel. {0}", participantPhone)));
            }            
            
            // Open-season sale. The participant name is escaped into Anagrafica, ids are sent even
            // when zero, and the optional parameters follow the transaction id.
            string postData = String.Format("Op=Vendi&Open=SI&OpenWeb=SI&Batch=SI&ID_GruppoLoc={0}&ID_Abbonamento={1}&ID_Organizzatore={2}&ID_TipoBigl={3}&PreV={4}&ID_Anagrafica={5}&Anagrafica={6}&ID_TesseraPerAbb={7}&ID_Trans_AbbOpen={8}{9}", locationGroupId, seasonId, organizerId, fareCode, (applyPresaleFee ? "1" : "0"), boxOfficeCustomerId, Uri.EscapeDataString(participantName), cardId, transactionId, optionalParams);
            // The voucher is appended after everything else; a null code would throw here, since
            // Length is read directly.
            if (govAppVoucherCode.Length > 0)
            {
                postData += String.Format("&CodVoucherGovApp={0}", govAppVoucherCode);
            }

            string responseData;
            string result = HttpHelper.MakeHttpPostRequest(BolEmissionUrl, postData, true, ref cookies, out responseData);

            return ParseFullEmissionResponse(result, responseData, false);
        }

        // FULL EMISSIONE

        public static RemoteEmissionResponse ParseFullEmissionResponse(string code, string data, bool previewOnly)
        {
            // esamina i valori ricevuti
            if (IsErrorCode(code))
            {
                // The checks run in order of transport code, empty body, then body prefix, and
                // each returns a failure response. Only the last one passes the raw body as the
                // message.
                return RemoteEmissionResponse.MakeFailureResponse(SERVER_RESPONSE_ERROR);
            }

            if (IsEmptyData(data))
            {
                return RemoteEmissionResponse.MakeFailureResponse(SERVER_RESPONSE_EMPTY);
            }

            if (IsErrorData(data))
            {
                return RemoteEmissionResponse.MakeFailureResponse(data);
            }

            // Only the first operation is read. A body like "OK;A1;42\r\n==NEXT_DATA==\r\n..."
            // gives splitData[0] = "OK;A1;42" and splitData[1] holding the numbered lines. A
            // successful non-preview reply must contain the data separator, since splitData[1] is
            // read without a length check.
            string[] splitOperations = data.Split(new string[] { SMART_OPERATION_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
            string[] splitData = splitOperations[0].Split(new string[] { SMART_DATA_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);

            // dà il via ai controlli nell'ordine di importanza
            string[] splitParams = splitData[0].Split(new string[] { SMART_PARAM_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
            // splitParams[0] is the outcome; [1] is the fare code and [2] the local customer id,
            // read further down.
            string result = splitParams[0];

            // esamina il risultato (esito) della transazione
            if (IsBadOutcome(result))
            {
                // A bad outcome also returns the full body as the failure message.
                return RemoteEmissionResponse.MakeFailureResponse(data);
            }

            // se siamo in preview, non proseguo il parsing dei risultati
            if (previewOnly)
            {
                // Preview replies stop here, so their data block is never read.
                return RemoteEmissionResponse.MakeSuccessfulPreviewResponse();
            }
            
            // Splits on both CRLF and LF and keeps empty entries, so every line keeps its index;
            // the fixed indices below depend on that order.
            string[] items = splitData[1].Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);

            // A reply with fewer than 48 lines is treated as short and flagged through anomalies.
            // Its message and season-check fields, indices 25 to 35, get defaults, and the array
            // is padded with nulls that the parsers map to default values.
            bool anomalies = items.Length < 48;
            string serverMessage, usefulServerMessage, usefulServerMessage2, usefulServerMessage3, seasonCheckMessage;
            int seasonCheckResult;
            DateTime seasonCheckDateTime;

            if (!anomalies)
            {
                serverMessage = ParseBolResponseItem(items[25], "");
                usefulServerMessage = ParseBolResponseItem(items[26], "");
                usefulServerMessage2 = ParseBolResponseItem(items[28], "");
                usefulServerMessage3 = ParseBolResponseItem(items[29], "");
                seasonCheckMessage = ParseBolResponseItem(items[33], "");
                seasonCheckResult = ParseBolResponseItem(items[34], 0);
                // An empty time string makes the season-check value fall at midnight of its date.
                seasonCheckDateTime = ParseBolResponseItem(items[35], "", DateTime.MinValue);
            }
            else
            {
                serverMessage = "";
                usefulServerMessage = "";
                usefulServerMessage2 = "";
                usefulServerMessage3 = "";
                seasonCheckMessage = "";
                seasonCheckResult = 0;
                seasonCheckDateTime = DateTime.MinValue;
                // le righe che mancano alla risposta breve vengono lette come vuote
                Array.Resize(ref items, 48);
            }

            // Sex and reduction age combine into a short category code, so "F" and 18 give "F/18".
            // With no sex the code is empty and the age is dropped.
            string customerSex = ParseBolResponseItem(items[6], "");
            int customerReductionLowerBoundAge = ParseBolResponseItem(items[7], 0);

            string customerCategoryShortCode;
            if (customerSex.Length > 0)
            {
                customerCategoryShortCode = String.Format("{0}/{1}", customerSex, customerReductionLowerBoundAge);
            }
            else
            {
                customerCategoryShortCode = "";
            }

            string documentPrintedBySystem = ParseBolResponseItem(items[8], "");
            string lastTransactionTypeDescription = ParseBolResponseItem(items[37], "");
            string dealerTitleTypeDescription = ParseBolResponseItem(items[45], "");
            string dealerEventPlaceName = ParseBolResponseItem(items[38], "");

            // Date and time come from indices 41 and 42, in the same way eventDateTime comes from
            // indices 0 and 1.
            DateTime dealerEventDateTime = ParseBolResponseItem(items[41], items[42], DateTime.MinValue);

            string dealerSeatInfo = ParseBolResponseItem(items[43], "");
            string dealerCustomerCode = ParseBolResponseItem(items[44], "");
            // The parameter line must carry at least three fields, since indices 1 and 2 are read
            // unchecked.
            string fareCode = ParseBolResponseItem(splitParams[1], "");
            string locationSystemString = ParseBolResponseItem(items[17], "");
            int localXmlCustomerId = ParseBolResponseItem(splitParams[2], 0);
            string customerCode = ParseBolResponseItem(items[19], "");
            string barcodeData = ParseBolResponseItem(items[10], "");

            string styledSeatCode;
            styledSeatCode = ParseBolResponseItem(items[12], "");
            // An empty seat code yields one empty line, not an empty array.
            string[] styledSeatCodeLines = styledSeatCode.Split(MULTILINE_SEPARATOR);

            decimal ticketPrice = ParseBolResponseItem(items[13], new decimal(0));
            var vats = new List<decimal>();
            // VAT rates come as '|'-separated decimals, so "22.00|10.00" gives two entries. An
            // empty field gives a single 0, and an unparsable entry gives -1.
            string[] vatSplit = ParseBolResponseItem(items[14], "").Split(MULTILINE_SEPARATOR);
            foreach (string vatValue in vatSplit)
            {
                vats.Add(ParseBolResponseItem(vatValue, new decimal(0)));
            }
            decimal[] vatList = vats.ToArray();

            decimal totalTax = ParseBolResponseItem(items[15], new decimal(0));
            decimal exemptTax = ParseBolResponseItem(items[16], new decimal(0));
            DateTime eventDateTime = ParseBolResponseItem(items[0], items[1], DateTime.MinValue);

            string fareDescription = ParseBolResponseItem(items[3], "");
            int behaviouralFareTypeId = ParseBolResponseItem(items[4], 0);
            string eventCode = ParseBolResponseItem(items[22], "");
            string eventDescription = ParseBolResponseItem(items[23], "");
            string eventShortDescription = ParseBolResponseItem(items[24], "");

            // serverMessage and usefulServerMessage are each passed twice, filling two constructor
            // slots. The system code is read from app settings at this point.
            return new RemoteEmissionResponse(
                                    true,
                                    anomalies,
                                    serverMessage,
                                    usefulServerMessage,
                                    usefulServerMessage2,
                                    usefulServerMessage3,
                                    seasonCheckMessage,
                                    customerCategoryShortCode,
                                    seasonCheckResult,
                                    seasonCheckDateTime,
                                    documentPrintedBySystem,
                                    lastTransactionTypeDescription,
                                    dealerTitleTypeDescription,
                                    dealerEventPlaceName,
                                    dealerEventDateTime,
                                    dealerSeatInfo,
                                    fareCode,
                                    locationSystemString,
                                    localXmlCustomerId,
                                    customerCode,
                                    barcodeData,
                                    styledSeatCodeLines,
                                    ticketPrice,
                                    vatList,
                                    totalTax,
                                    exemptTax,
                                    eventDateTime,
                                    GetSystemCode(),
                                    serverMessage,
                                    usefulServerMessage,
                                    fareDescription,
                                    behaviouralFareTypeId,
                                    eventCode,
                                    eventDescription,
                                    eventShortDescription,
                                    dealerCustomerCode);
        }

        // NOMINA TITOLI

        public static RemoteEmissionResponse RequestParticipantChange(string ltCustomerCode, string originalSeal, string newParticipant, bool isOpenSeason, bool previewOnly, ref CookieCollection cookies)
        {
            string postData;

            // Open-season titles add Open=SI&Batch=SI; both templates share the same four
            // placeholders.
            if (isOpenSeason)
            {
                postData = "Op=CambiaPartecipanteWeb&Open=SI&Batch=SI&Anagrafica={0}&GestPartecipanti_VuoleCambiare=1&GestPartecipanti_CodiceTitolo={1}&GestPartecipanti_CodLiveTicketRichiedente={2}&SoloAnteprima={3}";
            }
            else
            {
                postData = "Op=CambiaPartecipanteWeb&Anagrafica={0}&GestPartecipanti_VuoleCambiare=1&GestPartecipanti_CodiceTitolo={1}&GestPartecipanti_CodLiveTicketRichiedente={2}&SoloAnteprima={3}";
            }

            // il nuovo partecipante viene comunicato in iso-8859-1
            string encodedNewParticipant = HttpUtility.UrlEncode(newParticipant, Encoding.GetEncoding("ISO-8859-1"));
            // The ISO-8859-1 encoding turns accented letters into single bytes, so è becomes %e8
            // rather than a UTF-8 pair.
            string postDataFormatted = String.Format(postData, encodedNewParticipant, originalSeal, ltCustomerCode, previewOnly ? "1" : "0");

            string responseData;
            string result = HttpHelper.MakeHttpPostRequest(BolEmissionUrl, postDataFormatted, true, ref cookies, out responseData);

            // previewOnly is passed to the parser, so a preview returns a preview response right
            // after the outcome check.
            return ParseFullEmissionResponse(result, responseData, previewOnly);
        }

        // RIVENDITA

        public static RemoteResaleResponse RequestTicketResaleOrWithdrawal(string ltCustomerCode, string originalSeal, bool withdraw, ref CookieCollection cookies)
        {
            // Without withdraw the body requests resale; withdraw adds Ritira=1 to the same body.
            string postData = "GestPartecipanti_Provenienza=web&GestPartecipanti_CodiceTitolo={0}&GestPartecipanti_CodLiveTicketRichiedente={1}";
            if (withdraw)
            {
                postData += "&GestPartecipanti_Ritira=1";
            }

            // {0} is the seal and {1} the requesting customer code, the reverse of the method's
            // parameter order.
            string postDataFormatted = String.Format(postData, originalSeal, ltCustomerCode);

            string responseCode, responseData;
            responseCode = HttpHelper.MakeHttpPostRequest(BolResaleUrl, postDataFormatted, true, ref cookies, out responseData);

            // A successful reply carries no data; any body starting with OK yields a plain
            // successful response.
            return ParseAccessTitleResaleResponse(responseCode, responseData);
        }

        public static RemoteResaleResponse ParseAccessTitleResaleResponse(string code, string data)
        {
            // esamina i valori ricevuti
            if (IsErrorCode(code))
            {
                return RemoteResaleResponse.MakeFailureResponse(SERVER_RESPONSE_ERROR);
            }

            if (IsEmptyData(data))
            {
                return RemoteResaleResponse.MakeFailureResponse(SERVER_RESPONSE_EMPTY);
            }

            if (IsErrorData(data))
            {
                return RemoteResaleResponse.MakeFailureResponse(data);
            }

            return new RemoteResaleResponse(true);
        }

        // REGISTRAZIONE ANAGRAFICA

        public static bool RequestCustomerSave(int locationId, int customerId, string firstName, string lastName, string address, string city, string province, string cap, string mailAddress, string phoneNumber, string vatCode, ref CookieCollection cookies, out int newCustomerRecordId)
        {
            // Operation, location and, for an existing record, its ID travel in the query string;
            // the personal fields go in the POST body.
            string queryUrl = String.Format("{0}?Op=Salva&ID_Teatro={1}", BolAnagSaveUrl, locationId);
            // A customerId of zero or less means a new record, so no ID is sent.
            if (customerId > 0)
            {
                queryUrl += String.Format("&ID={0}", customerId);
            }

            // escaping valori
            string encodedFirstName = HttpUtility.UrlEncode(firstName);
            string encodedLastName = HttpUtility.UrlEncode(lastName);
            string encodedAddress = HttpUtility.UrlEncode(address);
            string encodedCity = HttpUtility.UrlEncode(city);
            string encodedProvince = HttpUtility.UrlEncode(province);
            string encodedCap = HttpUtility.UrlEncode(cap);
            string encodedMailAddress = HttpUtility.UrlEncode(mailAddress);
            string encodedPhoneNumber = HttpUtility.UrlEncode(phoneNumber);
            string encodedVatCode = HttpUtility.UrlEncode(vatCode);

            // query
            string postData = "Nome={0}&Cognome={1}&Indirizzo={2}&Citta={3}&Provincia={4}&Cap={5}&Email={6}&Telefono={7}&CfPiva={8}";
            string postDataFormatted = String.Format(postData, encodedFirstName, encodedLastName, encodedAddress, encodedCity, encodedProvince, encodedCap, encodedMailAddress, encodedPhoneNumber, encodedVatCode);

            string responseData;
            string responseCode = HttpHelper.MakeHttpPostRequest(queryUrl, postDataFormatted, true, ref cookies, out responseData);
            // Set before any check, so the out value is the input id on every failure path.
            newCustomerRecordId = customerId;

            // esamina i valori ricevuti
            if (IsErrorCode(responseCode))
            {
                return false;
            }

            if (IsEmptyData(responseData))
            {
                return false;
            }

            if (IsErrorData(responseData))
            {
                return false;
            }

            // A reply like "OK;123" sets the new id to 123. A missing or non-numeric second field
            // keeps the input id while still returning true.
            string[] parametersReceived = responseData.Split(';');
            int recordId;
            if (parametersReceived.Length > 1 && Int32.TryParse(parametersReceived[1], out recordId))
            {
                newCustomerRecordId = recordId;
            }

            return true;
        }

        // RESTITUZIONE ID TESSERA

        public static CardIdUsabilityInfo[] RequestBestCardIdsByCardCode(int locationId, int eventId, string cardCode, int preferredSeasonId, ref CookieCollection cookies)
        {
            // Every failure path returns this one-element array holding CardIdUsabilityInfo.Zero,
            // never null or an empty array.
            CardIdUsabilityInfo[] response = new CardIdUsabilityInfo[] { CardIdUsabilityInfo.Zero };

            string queryUrl = String.Format("{0}?ID_Teatro={1}&ID_Spettacolo={2}&CodTessera={3}&ID_AbbPreferito={4}&Web=1", BolCardQueryUrl, locationId, eventId, cardCode, preferredSeasonId);

            string responseData;
            // Uses GET with every value in the query string.
            string responseCode = HttpHelper.MakeHttpGetRequest(queryUrl, ref cookies, out responseData);

            if (IsErrorCode(responseCode) || IsEmptyData(responseData))
            {
                return response;
            }

            // A flat JSON object is expected, and its values are read as strings.
            var dictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(responseData);

            bool success;
            // Successo must be present, parse as a boolean and be true; bool.TryParse accepts
            // "true" in any letter case.
            if (!dictionary.ContainsKey("Successo") || !bool.TryParse(dictionary["Successo"], out success) || !success)
            {
                return response;
            }

            if (!dictionary.ContainsKey("TessElencoId") || !dictionary.ContainsKey("TessElencoResidui"))
            {
                return response;
            }

            var ids = dictionary["TessElencoId"];
            var usages = dictionary["TessElencoResidui"];

            if (string.IsNullOrEmpty(ids) || string.IsNullOrEmpty(usages))
            {
                return response;
            }

            // Both lists are colon-separated and paired by position, so ids "101:102" with
            // residues "3:0" give (101,3) and (102,0). Every entry must be an integer, because
            // Convert.ToInt32 throws otherwise.
            var idsArray = Array.ConvertAll(ids.Split(':'), Convert.ToInt32);
            var usagesArray = Array.ConvertAll(usages.Split(':'), Convert.ToInt32);

            if (idsArray.Length != usagesArray.Length)
            {
                // anomalia nel formato degli elenchi degli id tessera
                return response;
            }

            if (idsArray.Length == 0)
            {
                // elenco vuoto
                return response;
            }

            var result = new List<CardIdUsabilityInfo>(idsArray.Length);

            for (int i = 0; i < idsArray.Length; i++)
            {
                result.Add(new CardIdUsabilityInfo(idsArray[i], usagesArray[i]));
            }

            return result.ToArray();
        }


        // VERIFICA USABILITA' ABBONAMENTO

        public static bool RequestOpenSeasonUsabilityCheck(int locationId, int eventId, string seatOrderCode, int openSeasonLogId, int openSeasonId, int requestedUsagesCount, int userId, ref CookieCollection cookies, out string message)
        {
            string queryUrl = "{0}?ID_Teatro={1}&ID_Spettacolo={2}&Cod_OrdPos={3}&ID_LogAbbOpen={4}&ID_AbbOpen={5}&Num_IngressiRichiesti={6}&ID_Anagrafica={7}";
            string urlWithQuery = String.Format(queryUrl, BolOpenSeasonUsabilityCheckUrl, locationId, eventId, seatOrderCode, openSeasonLogId, openSeasonId, requestedUsagesCount, userId);

            string responseData;
            // The returned transport code is discarded; only the body decides the result.
            HttpHelper.MakeHttpGetRequest(urlWithQuery, ref cookies, out responseData);

            if (IsEmptyData(responseData))
            {
                message = "Impossibile interrogare il sistema BOL sulla validità di questo abbonamento.";
                return false;
            }

            // The reply has the form outcome;usable;message. "OK;1;text" returns true with message
            // "text", and "OK;0" returns false with an empty message.
            string[] parametersReceived = responseData.Split(';');
            if (parametersReceived == null || parametersReceived.Length < 2)
            {
                message = "Impossibile interpretare la risposta del sistema BOL sulla validità di questo abbonamento.";
                return false;
            }

            // On a bad outcome the second field carries the server's error text.
            if (IsBadOutcome(parametersReceived[0]))
            {
                message = parametersReceived[1];
                return false;
            }

            // Only exactly "1" means usable.
            bool usable = parametersReceived[1] == "1";
            message = parametersReceived.Length > 2 ? parametersReceived[2] : "";

            return usable;
        }

        public static bool RequestConvCardIdUsabilityCheck(int locationId, int seasonId, int eventId, int convCardId, List<string> requestedSeats, int userId, ref CookieCollection cookies, out string message)
        {
            string queryUrl = "{0}?ID_Teatro={1}&ID_Abbonamento={2}&ID_Spettacolo={3}&ID_Tessera={4}&ID_Anagrafica={5}&Web=1";
            string urlWithQuery = String.Format(queryUrl, BolConventionUsabilityCheckUrl, locationId, seasonId, eventId, convCardId, userId);

            // invia la lista dei posti
            string postData = String.Format("Elenco_ID_Posti={0}", String.Join("|", requestedSeats.ToArray()));

            // Seats travel in the POST body joined by '|', so seats 12 and 13 give
            // Elenco_ID_Posti=12|13. An empty list sends an empty value, and a null list throws.
            string responseData;
            // Same reply handling as RequestOpenSeasonUsabilityCheck; only the body is examined.
            HttpHelper.MakeHttpPostRequest(urlWithQuery, postData, true, ref cookies, out responseData);

            if (IsEmptyData(responseData))
            {
                message = "Impossibile interrogare il sistema BOL sulla validità di questa convenzione.";
                return false;
            }

            // --> OP_ESITO | IS_UTILIZZABILE | MESSAGGIO

            string[] parametersReceived = responseData.Split(';');
            if (parametersReceived == null || parametersReceived.Length < 2)
            {
                message = "Impossibile interpretare la risposta del sistema BOL sulla validità di questa convenzione.";
                return false;
            }

            if (IsBadOutcome(parametersReceived[0]))
            {
                message = parametersReceived[1];
                return false;
            }

            bool usable = parametersReceived[1] == "1";
            message = parametersReceived.Length > 2 ? parametersReceived[2] : "";

            return usable;
        }

        // DESCRIZIONE ABBONAMENTO

        public static bool RequestOpenSeasonUsabilityDescription(int openSeasonId, ref CookieCollection cookies, out string message)
        {
            // Same outcome;usable;message parsing as the usability checks, keyed by the open
            // season id alone.
            string urlWithQuery = String.Format("{0}?ID_AbbOpen={1}", BolOpenSeasonUsabilityDescriptionUrl, openSeasonId);

            string responseData;
            HttpHelper.MakeHttpGetRequest(urlWithQuery, ref cookies, out responseData);

            if (IsEmptyData(responseData))
            {
                message = "Impossibile interrogare il sistema BOL sulla validità di questo abbonamento.";
                return false;
            }

            string[] parametersReceived = responseData.Split(';');
            if (parametersReceived == null || parametersReceived.Length < 2)
            {
                message = "Impossibile interpretare la risposta del sistema BOL sulla validità di questo abbonamento.";
                return false;
            }

            if (IsBadOutcome(parametersReceived[0]))
            {
                message = parametersReceived[1];
                return false;
            }

            bool usable = parametersReceived[1] == "1";
            message = parametersReceived.Length > 2 ? parametersReceived[2] : "";

            return usable;
        }

        // KeepAlive

        public static bool RequestKeepAlive(ref CookieCollection cookies)
        {
            // The page name comes from app settings; a missing key leaves the URL ending in
            // /Gateway/.
            string gatewayKeepAlivePageName = ConfigurationManager.AppSettings["BolHelper:BolGatewayKeepAlivePageName"];
            string urlWithQuery = String.Format("https://{0}/Gateway/{1}", BolHost, gatewayKeepAlivePageName);

            // Uses a web client instead of HttpHelper and copies the session cookies into its
            // container; the collection passed in is never reassigned.
            using (CookiesAwareWebClient client = new CookiesAwareWebClient())
            {
                client.CookieContainer.Add(cookies);

                // Any exception, including the WebException that DownloadString raises on an HTTP
                // error status, turns into false.
                try
                {
                    string data = client.DownloadString(urlWithQuery);
                    if (IsEmptyData(data))
                    {
                        return false;
                    }
                    // The whole body is compared to OK ignoring case, so trailing text or a line
                    // break makes it fail.
                    if (IsBadOutcome(data))
                    {
                        return false;
                    }
                }
                catch
                {
                    return false;
                }
                
                return true;
            }
        }

        // -------------------------------------------------------------------
        // routine statiche di ausilio
        // -------------------------------------------------------------------

        private static int ParseBolResponseItem(string responseData, int defaultValue)
        {
            // Null or empty gives the default; anything else must be an integer string, since
            // Convert.ToInt32 throws on other text.
            if (IsEmptyData(responseData))
            {
                return defaultValue;
            }
            
            return Convert.ToInt32(responseData);
        }

        private static decimal ParseBolResponseItem(string responseData, decimal defaultValue)
        {
            if (IsEmptyData(responseData))
            {
                return defaultValue;
            }
            
            // escape di punteggiatura e padding (cifre irrilevanti)
            string decimalData = responseData.Replace(BOL_PADDING_CHAR, NET_PADDING_CHAR).Replace(BOL_DECIMAL_SEPARATOR, NET_DECIMAL_SEPARATOR);

            // ">>123.40 SD" becomes "123,40 SD", and only the first word "123,40" is parsed.
            string[] words = decimalData.Split(new char[] { ' ' });

            string decimalDataNoSpaces;
            if (words.Length > 1)
            {
                // esistono "decimali" anomali a volte: "123.40 SD", "Confermato" e simili
                decimalDataNoSpaces = words[0];
            }
            else
            {
                decimalDataNoSpaces = decimalData;
            }

            decimal retVal;
            // Unparsable text such as "Confermato" yields -1 rather than defaultValue.
            if (!Decimal.TryParse(decimalDataNoSpaces, out retVal))
            {
                retVal = -1;
            }

            return retVal;
        }

        private static DateTime ParseBolResponseItem(string responseDate, string responseTime, DateTime defaultValue)
        {
            if (IsEmptyData(responseDate))
            {
                return defaultValue;
            }
            
            // escape padding (cifre irrilevanti)
            string cleanedUpResponseDate = responseDate.Replace(BOL_PADDING_CHAR, NET_PADDING_CHAR).Replace(BOL_DECIMAL_SEPARATOR, NET_PADDING_CHAR);
            // In dates the dots are removed rather than converted. Only the last ten characters
            // are kept, so text before a dd/mm/yyyy date is dropped.
            if (cleanedUpResponseDate.Length > 10)
            {
                // date aggiuntive, definite dal protocollo BOL e non prese in considerazione
                cleanedUpResponseDate = cleanedUpResponseDate.Substring(cleanedUpResponseDate.Length - 10, 10);
            }
            
            // DateTime della data
            string[] parameters = cleanedUpResponseDate.Split(new char[] { '/' });
            // The date must be day/month/year separated by '/'; fewer than three parts or
            // non-numeric parts throw.
            int year = Convert.ToInt32(parameters[2]);
            int month = Convert.ToInt32(parameters[1]);
            int day = Convert.ToInt32(parameters[0]);

            // DateTime dell'ora, con eventuale ora salvata
            int hour, minute;
            if (!IsEmptyData(responseTime))
            {
                // Time is hh.mm, so "20.45" gives 20:45. Seconds are always 0, and with no time
                // the result is midnight.
                string[] timeParameters = responseTime.Split(new char[] { '.' });
                hour = Convert.ToInt32(timeParameters[0]);
                minute = Convert.ToInt32(timeParameters[1]);
            }
            else
            {
                hour = 0;
                minute = 0;
            }

            // completamento della data
            return new DateTime(year, month, day, hour, minute, 0);
        }

        private static string ParseBolResponseItem(string responseData, string defaultValue)
        {
            if (IsEmptyData(responseData))
            {
                return defaultValue;
            }

            // Returns the text unchanged; padding markers are not stripped from strings.
            return responseData;
        }

        public static bool IsErrorCode(string code)
        {
            // Case-insensitive, so "ok" passes; null or any other code counts as an error.
            return (String.Compare(code, "OK", true) != 0);
        }

        private static bool IsEmptyData(string data)
        {
            return String.IsNullOrEmpty(data);
        }

        private static bool IsErrorData(string data)
        {
            // Compares only the first two characters, so "OK;123" passes. Callers run IsEmptyData
            // first, and the body needs at least two characters.
            return (String.Compare(data.Substring(0, 2), "OK", true) != 0);
        }

        private static bool IsBadOutcome(string outcome)
        {
            // Compares the whole string, unlike IsErrorData, so "OK;1" counts as a bad outcome.
            return (String.Compare(outcome, "OK", true) != 0);
        }

        private static string GetSystemCode()
        {
            // Read on each call; a missing key yields null.
            return ConfigurationManager.AppSettings["BolHelper:SystemCode"];
        }
    }
}
