/*
 * Runs one card print from start to finish. It logs a Model in, loads the season emission for the
 * given location, and can also load a linked second emission. It then logs out, adds the
 * price-print option to the first row and passes the combined PrintData to CardPrinter. The Model
 * holds state across calls: Login has to come first, and SetLocationId decides which location the
 * next emission load runs against.
 */
using System;
using System.Data;

using Ixrodex.BolUtils.Printable;
using Ixrodex.BolUtils.BolPrinter.Printable;
using Ixrodex.BolUtils.BolPrinter.Objects;

namespace Ixrodex.BolUtils.BolPrinter.Helpers
{
    public static class PrintTester
    {
        #region Public Methods

        /// <summary>
        /// Returns false only when a linked second emission exists but fails to load. Otherwise it
        /// returns whatever CardPrinter.Print returns.
        /// </summary>
        public static bool Print(Model model, string username, string password, string templateName, int locationId, int emissionId,
                                 string printerName, bool printPrice, string backgroundImage, bool useLandscapeOrientation,
                                 int forcedOtherLocationId, int forcedOtherEmissionId, int forcedEventsCount)
        {
            DataTable locationsListData;

            var printData = new PrintData();

            model.Login(username, password);
            model.LoadLocationsList(out locationsListData);
            model.SetLocationId(locationId);

            DataTable emissionData;

            // Rows[0] of this table is read below, so the load is expected to produce at least one
            // row.
            model.LoadSeasonEmissionDataByLogId(emissionId, true, out emissionData);

            printData.Add(emissionData);

            int otherEmissionId;
            int otherLocationId;

            // The forced ids win only when both are positive. Otherwise the linked ids come from
            // UNID2V2 and IdTeatro2V2, a DBNull becomes 0, and the int casts need int-typed
            // columns.
            if (forcedOtherEmissionId > 0 && forcedOtherLocationId > 0)
            {
                otherEmissionId = forcedOtherEmissionId;
                otherLocationId = forcedOtherLocationId;
            }
            else
            {
                if (emissionData.Rows[0]["UNID2V2"] != null && emissionData.Rows[0]["UNID2V2"] != DBNull.Value)
                    otherEmissionId = (int)emissionData.Rows[0]["UNID2V2"];
                else
                    otherEmissionId = 0;
                if (emissionData.Rows[0]["IdTeatro2V2"] != null && emissionData.Rows[0]["IdTeatro2V2"] != DBNull.Value)
                    otherLocationId = (int)emissionData.Rows[0]["IdTeatro2V2"];
                else
                    otherLocationId = 0;
            }

            // A second emission is loaded only when both ids are positive, so a zero in either one
            // leaves printData with just the main table.
            if (otherEmissionId > 0 && otherLocationId > 0)
            {
                model.SetLocationId(otherLocationId);
                DataTable otherEmissionData;

                bool otherLoaded = model.LoadSeasonEmissionDataByLogId(otherEmissionId, false, out otherEmissionData);

                // Switches back to the main location before the result is checked, so the model is
                // on locationId again whether or not the load worked.
                model.SetLocationId(locationId);

                if (!otherLoaded)
                {
                    model.Logout();
                    return false;
                }

                printData.Add(otherEmissionData);
            }

            model.Logout();

            //another field

            printData.Columns.Add("OpzStampaPrezzo", typeof(bool));

            // Set on row 0, the row every card reads as its main data. A positive
            // forcedEventsCount replaces NumEventiAbb, which drives the printed event count and
            // the dot labels.
            printData[0]["OpzStampaPrezzo"] = printPrice;

            if (forcedEventsCount > 0)
                printData[0]["NumEventiAbb"] = forcedEventsCount;

            return CardPrinter.Print(printerName, printData, templateName, backgroundImage, useLandscapeOrientation);
        }

        #endregion

    }
}
