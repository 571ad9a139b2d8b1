/*
 * Carries the outcome of a remote emission request as public fields filled by the positional
 * constructor. Two factories build placeholder instances, using empty strings, zeros,
 * DateTime.MinValue and one-element arrays, for a failure or a successful preview. Only the
 * failure path sets the error text, through StripResponseMessage and the chained SetError.
 * IsDigital reads IdentObjectValue but refuses to answer for the short version of the data.
 */
using System;

namespace Ixrodex.BolUtils.Shared
{
    /// <summary>
    /// Classe per il trasporto della risposta del servizio di emissione remota
    /// </summary>
    public class RemoteEmissionResponse
    {
        /// <summary>
        /// Returns this so that MakeFailureResponse can set the error in the same expression that
        /// builds the instance.
        /// </summary>
        private RemoteEmissionResponse SetError(string error)
        {
            Error_ = error;
            return this;
        }

        #region Private data fields

        /// <summary>
        /// Errore emerso durante l'operazione
        /// </summary>
        private string Error_;

        #endregion

        #region Public data fields

        /// <summary>
        /// Fields are public and writable, so any holder can change them after construction;
        /// IsShortVersion gates IsDigital.
        /// </summary>
        public bool IsSuccessful;
        public bool IsShortVersion;
        public string SystemCode;
        public string SystemOwnerName;
        public string SystemOwnerVatCode;
        public string OwnerName;
        public string OwnerVatCode;
        public string OrganizerName;
        public string OrganizerVatCode;
        public string SeasonName;
        public string SeasonFullCode;
        public int SeasonAllowedEntrances;
        public DateTime SeasonExpirationDate;
        public string Participant;
        public string LocationName;
        public string LocationTown;
        public string EventTitle;
        public DateTime EventDateTime;
        public string EventNotes;
        public string SeatId;
        public string SeatName;
        public int SeatState;
        public string SectorName;
        public string FareName;
        public string[] ExtraFareNames;
        public decimal BasePrice;
        public decimal[] ExtraPrices;
        public decimal PresaleFee;
        public decimal TotalPrice;
        public DateTime EmissionDateTime;
        public string CardCode;
        public int CardCounter;
        public string IdentObjectType;
        public string IdentObjectValue;
        public string Seal;
        public string TicketNotes;
        #endregion

        #region Public properties

        public bool IsDigital
        {
            get
            {
                // Short-version data cannot tell digital from traditional tickets, so the property
                // throws NotSupportedException instead of guessing.
                if (this.IsShortVersion)
                    throw new NotSupportedException("Questa istanza di RemoteEmissionResponse contiene i dati di emissione abbreviati pertanto non è possibile determinare se riguardi di un biglietto digitale o tradizionale.");

                // True when IdentObjectValue is non-empty; it must not be null, and both factories
                // set it to an empty string, which gives false.
                return (this.IdentObjectValue.Length > 0);
            }
        }

        /// <summary>
        /// Read-only view of Error_; it is empty for every instance built by the constructor unless
        /// SetError runs afterwards.
        /// </summary>
        public string Error
        {
            get { return this.Error_; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Costruttore di default
        /// </summary>
        private RemoteEmissionResponse()
        {
        }

        /// <summary>
        /// Costruttore complesso
        /// </summary>
        public RemoteEmissionResponse(bool isSuccessful, bool isShortVersion, string ownerName, string ownerVatCode, string organizerName, string organizerVatCode, 
            string seasonName, string seasonFullCode, int seasonAllowedEntrances, DateTime seasonExpirationDate, string participant, string locationName, string locationTown, 
            string eventTitle, DateTime eventDateTime, string eventNotes, string seatId, string seatName, int seatState, string sectorName, string fareName, string[] extraFareNames, 
            decimal basePrice, decimal[] extraPrices, decimal presaleFee, decimal totalPrice, DateTime emissionDateTime, string systemCode, string systemOwnerName, string systemOwnerVatCode, 
            string cardCode, int cardCounter, string identObjectType, string identObjectValue, string ticketSeal, string ticketNotes)
            : this()
        {
            // The signature's order differs from the field list: systemCode, systemOwnerName and
            // systemOwnerVatCode come after emissionDateTime, and ticketSeal fills Seal, so
            // positional callers must follow the signature.
            this.IsSuccessful = isSuccessful;
            this.IsShortVersion = isShortVersion;
            this.OwnerName = ownerName;
            this.OwnerVatCode = ownerVatCode;
            this.OrganizerName = organizerName;
            this.OrganizerVatCode = organizerVatCode;
            this.SeasonName = seasonName;
            this.SeasonFullCode = seasonFullCode;
            this.SeasonAllowedEntrances = seasonAllowedEntrances;
            this.SeasonExpirationDate = seasonExpirationDate;
            this.Participant = participant;
            this.LocationName = locationName;
            this.LocationTown = locationTown;
            this.EventTitle = eventTitle;
            this.EventDateTime = eventDateTime;
            this.EventNotes = eventNotes;
            this.SeatId = seatId;
            this.SeatName = seatName;
            this.SeatState = seatState;
            this.SectorName = sectorName;
            this.FareName = fareName;
            this.ExtraFareNames = extraFareNames;
            this.BasePrice = basePrice;
            this.ExtraPrices = extraPrices;
            this.PresaleFee = presaleFee;
            this.TotalPrice = totalPrice;
            this.SystemCode = systemCode;
            this.SystemOwnerName = systemOwnerName;
            this.SystemOwnerVatCode = systemOwnerVatCode;
            this.EmissionDateTime = emissionDateTime;
            this.CardCode = cardCode;
            this.CardCounter = cardCounter;
            this.IdentObjectType = identObjectType;
            this.IdentObjectValue = identObjectValue;
            this.TicketNotes = ticketNotes;
            this.Seal = ticketSeal;

            // Starting Error_ as an empty string keeps Error from being null on the successful and
            // preview paths.
            this.Error_ = "";
        }

        public static RemoteEmissionResponse MakeFailureResponse(string error)
        {
            // Arguments follow the constructor order: IsSuccessful is false and IsShortVersion is
            // false, so IsDigital can still be read, then placeholders follow; the message is
            // cleaned before being stored.
            return new RemoteEmissionResponse(false, false, "", "", "", "", "", "", 0, DateTime.MinValue, "", "", "", "", DateTime.MinValue, "", "", "", 0, "", "", new string[] { "" }, 
                0, new decimal[] { 0 }, 0, 0, DateTime.MinValue, "", "", "", "", 0, "", "", "", "")
                .SetError(StripResponseMessage(error));
        }

        public static RemoteEmissionResponse MakeSuccessfulPreviewResponse()
        {
            // Same placeholders as the failure response, but with IsSuccessful true and Error left
            // empty.
            return new RemoteEmissionResponse(true, false, "", "", "", "", "", "", 0, DateTime.MinValue, "", "", "", "", DateTime.MinValue, "", "", "", 0, "", "", new string[] { "" }, 
                0, new decimal[] { 0 }, 0, 0, DateTime.MinValue, "", "", "", "", 0, "", "", "", "");
        }

        #endregion

        #region Experimental methods

        internal static string StripResponseMessage(string text)
        {
            // Null or empty input returns an empty string without the trailing period, so a
            // failure with no message has an empty Error.
            if (string.IsNullOrEmpty(text))
                return "";

            // Removes the markers and list tags anywhere in the text and turns each <li> into a
            // newline and dash; e.g. KO;<ul><li>Seat taken</li></ul> becomes \n -Seat taken, and
            // the final period makes it \n -Seat taken. The last Replace drops
            // Environment.NewLine, which on Windows is \r\n, so the inserted \n stays in place.
            string sret = text.Replace("KO;", "").Replace("==NEXT_OPERATION==", "").Replace("==NEXT_DATA==", "").Replace("<ul>", "").Replace("</ul>", "").Replace("<li>", "\n -").Replace("</li>", "").Replace(Environment.NewLine, "");

            // Appends a period only when one is missing, so Errore becomes Errore., while text
            // already ending in a period is unchanged.
            if (!sret.EndsWith("."))
                sret += ".";

            return sret;
        }

        #endregion
    }
}
