/*
 * Runs RemoteBolHelper's public requests against the BOL server at RemoteBolHelper.BolHost and
 * checks the parsed responses. xUnit builds a new instance for each test, so the constructor logs
 * in every time and fills _Cookies, which each request then gets by ref to carry the session. The
 * server keeps state between calls: a sold seat stays sold and a sale with a card takes a use off
 * that card, so several checks hold only in the order their test makes the calls. The Collection
 * attribute keeps these tests from running in parallel with others of the same collection, which
 * share that server and RemoteBolHelper's static area setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Xunit;
using Ixrodex.BolUtils.Shared;

namespace BolPrinter.Tests
{
    /// <summary>RemoteBolHelper's public requests against the BOL stand-in.</summary>
    [Collection("Bol")]
    public class SharedHelpersTests
    {
        /// <summary>
        /// Session cookies from the login, passed by ref to every request so the server sees the
        /// same logged-in user.
        /// </summary>
        private CookieCollection _Cookies = new CookieCollection();

        public SharedHelpersTests()
        {
            // A failed login fails the test here, before any request goes out without a session.
            Assert.True(RemoteBolHelper.RequestLogin("operatore", "segreto", ref _Cookies));
        }

        [Fact]
        public void EmissionSellsASeatOnceThenRefusesIt()
        {
            // The first sale of seat GA01 must succeed; the identical call below must then be
            // refused, because the server now holds the seat as sold.
            RemoteEmissionResponse sold = RemoteBolHelper.RequestEmission(5047, 9002, "GA01", false, false, 0, true, false,
                "", "", "", 1601, 0, "", ref _Cookies);

            Assert.True(sold.IsSuccessful, sold.Error);
            // A seal is exactly 16 upper-case hex digits.
            Assert.Matches("^[0-9A-F]{16}$", sold.Seal);
            Assert.Equal("GA01", sold.SeatId);
            Assert.Equal("Fila A posto 1", sold.SeatName);
            Assert.Equal("Galleria", sold.SectorName);
            Assert.Equal("Sei personaggi in cerca d'autore", sold.EventTitle);
            Assert.Equal("Intero", sold.FareName);
            Assert.Equal(33m, sold.TotalPrice); // 30.00 + 3.00 presale fee
            Assert.Equal("Anna Colombo", sold.Participant);
            Assert.Equal("", sold.SeasonFullCode); // no season

            RemoteEmissionResponse again = RemoteBolHelper.RequestEmission(5047, 9002, "GA01", false, false, 0, true, false,
                "", "", "", 0, 0, "", ref _Cookies);

            // The refusal's Error names sector, seat name, seat id and event title, taken from the
            // server's message.
            Assert.False(again.IsSuccessful);
            Assert.Equal("Il posto Galleria Fila A posto 1 (GA01) per \"Sei personaggi in cerca d'autore\" è già venduto.", again.Error);
        }

        [Fact]
        public void OpenSeasonEmissionSellsToTheParticipantWithHisPhone()
        {
            // The participant text ends in a phone number: the response splits it into Participant
            // and a "Tel. " ticket note, the same split BreakParticipantInfo makes.
            RemoteEmissionResponse r = RemoteBolHelper.RequestOpenSeasonEmission(5047, 31, 0, "R1", true, "", 0, 0, 0, "",
                "Anna Verdi 333 1234567", ref _Cookies);

            Assert.True(r.IsSuccessful, r.Error);
            Assert.Matches("^[0-9A-F]{16}$", r.Seal);
            Assert.Equal("3W70V04C/2", r.SeasonFullCode); // 5047, 31, UN, R1, C; the 2nd sold
            Assert.Equal("Anna Verdi", r.Participant);
            Assert.Equal("Tel. 333 1234567", r.TicketNotes);
            Assert.Equal("Ridotto over 65", r.FareName);
            Assert.Equal(80m, r.TotalPrice);
        }

        [Fact]
        public void ParticipantChangePreviewKeepsTheTitleTheRealOneChangesIt()
        {
            const string seal = "27F4B9E0C6D13A58"; // emission 43117101 at 5048, "Paolo Ricci"

            // The fifth argument set to true asks only for a preview: it succeeds, yet the holder
            // read back through the gateway must still be the old one.
            RemoteEmissionResponse preview = RemoteBolHelper.RequestParticipantChange("LT01", seal, "Niccolò Neri", false, true, ref _Cookies);
            Assert.True(preview.IsSuccessful, preview.Error);
            Assert.Equal("", preview.Participant); // a preview's data are not parsed
            Assert.Contains("\"TitolareAbb\":\"Paolo Ricci\"", HolderBySeal(5048, seal));

            // The same call with the preview flag false changes the holder and returns the full
            // emission data under the same seal.
            RemoteEmissionResponse real = RemoteBolHelper.RequestParticipantChange("LT01", seal, "Niccolò Neri", false, false, ref _Cookies);
            Assert.True(real.IsSuccessful, real.Error);
            Assert.Equal("Niccolò Neri", real.Participant);
            Assert.Equal(seal, real.Seal);
            Assert.Equal("3W80M52A/1", real.SeasonFullCode);
            Assert.Equal(64m, real.TotalPrice);
            Assert.Contains("\"TitolareAbb\":\"Niccolò Neri\"", HolderBySeal(5048, seal));
        }

        // the emission's data as the gateway gives them to the Model
        private string HolderBySeal(int locationId, string seal)
        {
            // Reads the emission straight from the gateway, bypassing RemoteBolHelper's parsing,
            // so the holder change can be checked on the server's own data.
            string url = string.Format("https://{0}/Gateway/Comando.asp", RemoteBolHelper.BolHost);
            // The doubled braces are string.Format's escapes for the literal braces of the JSON
            // command.
            string command = string.Format("Comando={{\"Operazione\":\"CaricaDatiEmissioneAbbonamentoFissoDaSigFisc\",\"IdLocale\":\"{0}\",\"SigFisc\":\"{1}\",\"CercaAnalogo\":\"0\"}}", locationId, seal);
            string data;
            // The returned code must be "OK"; the raw response body comes back through data.
            Assert.Equal("OK", HttpHelper.MakeHttpPostRequest(url, command, true, ref _Cookies, out data));
            return data;
        }

        [Fact]
        public void ResaleThenWithdrawalAndAnUnknownSealFails()
        {
            // Resale first, then withdrawal on the same seal: the withdrawal is expected to
            // succeed only after the resale.
            Assert.True(RemoteBolHelper.RequestTicketResaleOrWithdrawal("LT01", "5E2D7A0B9C143F86", false, ref _Cookies).IsSuccessful);
            Assert.True(RemoteBolHelper.RequestTicketResaleOrWithdrawal("LT01", "5E2D7A0B9C143F86", true, ref _Cookies).IsSuccessful);

            RemoteResaleResponse unknown = RemoteBolHelper.RequestTicketResaleOrWithdrawal("LT01", "0000000000000000", false, ref _Cookies);
            Assert.False(unknown.IsSuccessful);
            Assert.Equal("Nessun titolo con sigillo 0000000000000000.", unknown.Error);
        }

        [Fact]
        public void BestCardIdsPutThePreferredConventionFirst()
        {
            // Card code TC000451 yields two card ids, 7002 before 7001, for convention 42.
            CardIdUsabilityInfo[] cards = RemoteBolHelper.RequestBestCardIdsByCardCode(5047, 9001, "TC000451", 42, ref _Cookies);
            Assert.Equal(new[] { 7002, 7001 }, cards.Select(c => c.Id));
            Assert.Equal(2, cards[0].LeftUsages); // 7001's uses change: ConventionCardCheckCountsUsesLeft sells with it

            // An unknown card code still yields one entry, with Id 0, not an empty array.
            CardIdUsabilityInfo[] none = RemoteBolHelper.RequestBestCardIdsByCardCode(5047, 9001, "TC999999", 0, ref _Cookies);
            Assert.Equal(0, none.Single().Id);

            // The area id is static on RemoteBolHelper and picks the host used by later requests.
            RemoteBolHelper.SetAreaId("DEMO"); // no demo host in the settings: the request fails
            try
            {
                Assert.Equal(0, RemoteBolHelper.RequestBestCardIdsByCardCode(5047, 9001, "TC000451", 42, ref _Cookies).Single().Id);
            }
            finally
            {
                // Resets the area in finally so a failed assertion cannot leave the other tests
                // pointed at the demo area.
                RemoteBolHelper.SetAreaId("");
            }
        }

        [Fact]
        public void OpenSeasonUsabilityCheckCountsEntriesLeft()
        {
            string message;
            // Asking for 1 entry with 3 left passes, and the message reports entries left, entries
            // asked and free seats.
            Assert.True(RemoteBolHelper.RequestOpenSeasonUsabilityCheck(5047, 9001, "PB", 43118001, 31, 1, 0, ref _Cookies, out message));
            Assert.Equal("Abbonamento utilizzabile: restano 3 ingressi, richiesti 1, posti liberi 1.", message);

            // Asking for 4 entries with only 3 left fails with a message giving both counts.
            Assert.False(RemoteBolHelper.RequestOpenSeasonUsabilityCheck(5047, 9001, "PB", 43118001, 31, 4, 0, ref _Cookies, out message));
            Assert.Equal("Ingressi insufficienti: ne restano 3, richiesti 4.", message);
        }

        [Fact]
        public void ConventionCardCheckCountsUsesLeft()
        {
            string message;
            // Two seats ask for two uses; card 7002 has exactly 2 left, so the check passes.
            Assert.True(RemoteBolHelper.RequestConvCardIdUsabilityCheck(5047, 42, 9001, 7002, new List<string> { "PA03", "PA04" }, 0, ref _Cookies, out message));
            Assert.Equal("Tessera utilizzabile: 2 utilizzi residui, richiesti 2.", message);

            Assert.False(RemoteBolHelper.RequestConvCardIdUsabilityCheck(5047, 41, 9001, 7003, new List<string> { "PA03" }, 0, ref _Cookies, out message));
            Assert.Equal("La tessera 7003 ha 0 utilizzi residui, richiesti 1.", message);

            // a sale with a card follows the same rules for its seat, and a sale that goes through takes one use off the card
            Func<int, RemoteEmissionResponse> sell = cardId => RemoteBolHelper.RequestEmission(5047, 9001, "PA05", false, true, 41, true, false,
                "", "", "", 0, cardId, "", ref _Cookies);
            // The sale is refused with the same message the usability check gives for card 7003.
            Assert.Equal("La tessera 7003 ha 0 utilizzi residui, richiesti 1.", sell(7003).Error);
            Assert.Equal("Tessera sconosciuta: 7999.", sell(7999).Error);
            // Before the sale the two cards for convention 41 have 4 and 2 uses left.
            Assert.Equal(new[] { 4, 2 }, RemoteBolHelper.RequestBestCardIdsByCardCode(5047, 9001, "TC000451", 41, ref _Cookies).Select(c => c.LeftUsages));

            RemoteEmissionResponse sold = sell(7001);
            Assert.True(sold.IsSuccessful, sold.Error);
            // The sale with 7001 took one use off: 4 becomes 3, while the other card stays at 2.
            Assert.Equal(new[] { 3, 2 }, RemoteBolHelper.RequestBestCardIdsByCardCode(5047, 9001, "TC000451", 41, ref _Cookies).Select(c => c.LeftUsages));
            Assert.True(RemoteBolHelper.RequestConvCardIdUsabilityCheck(5047, 41, 9001, 7001, new List<string> { "PA01" }, 0, ref _Cookies, out message));
            Assert.Equal("Tessera utilizzabile: 3 utilizzi residui, richiesti 1.", message);
        }

        [Fact]
        public void OpenSeasonDescriptionOfAKnownAndAnUnknownSeason()
        {
            string message;
            // The description lists entry count, the deadline date, each show with its date and
            // the allowed seat orders.
            Assert.True(RemoteBolHelper.RequestOpenSeasonUsabilityDescription(31, ref _Cookies, out message));
            Assert.Equal("Carnet prosa 5 ingressi 2026/2027: 5 ingressi entro il 31/05/2027, spettacoli: La locandiera (16/01/2027), "
                + "Sei personaggi in cerca d'autore (20/02/2027), ordini di posto: PA, PB, GA.", message);

            Assert.False(RemoteBolHelper.RequestOpenSeasonUsabilityDescription(99, ref _Cookies, out message));
            Assert.Equal("Abbonamento open sconosciuto: 99.", message);
        }
    }
}
