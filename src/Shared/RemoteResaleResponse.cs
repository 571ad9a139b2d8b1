using System;

namespace Ixrodex.BolUtils.Shared
{
    /// <summary>
    /// Classe per il trasporto della risposta del servizio di rivendita remota
    /// </summary>
    public class RemoteResaleResponse
    {
        /// <summary>
        /// Errore emerso durante l'operazione
        /// </summary>
        private string Error_;

        public bool IsSuccessful;

        public string Error
        {
            get { return this.Error_; }
        }

        /// <summary>
        /// Error is "" unless the instance comes from MakeFailureResponse.
        /// </summary>
        public RemoteResaleResponse(bool isSuccessful)
        {
            this.IsSuccessful = isSuccessful;
            this.Error_ = "";
        }

        public static RemoteResaleResponse MakeFailureResponse(string error)
        {
            RemoteResaleResponse response = new RemoteResaleResponse(false);
            // Shares the emission normalisation, so the message ends with "." unless the input is
            // null or empty.
            response.Error_ = RemoteEmissionResponse.StripResponseMessage(error);
            return response;
        }
    }
}
