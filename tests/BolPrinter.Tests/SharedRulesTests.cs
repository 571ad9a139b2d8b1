/*
 * Checks the parsing and helper rules that run without a server: emission response parsing,
 * participant name and phone splitting, convention card holder records, text tricks, DbHelper's
 * value mapping and column reads, and WinLog's event entries. Emission data are built by hand as a
 * header, the SMART_DATA_SEPARATOR, lines joined with CRLF and optionally a
 * SMART_OPERATION_SEPARATOR with a further operation. The event log test points Mono's event log
 * at a temporary folder through an environment variable and restores the variable afterwards.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;
using Ixrodex.BolUtils.Shared;
using Ixrodex.BolUtils.Shared.Text;

namespace BolPrinter.Tests
{
    /// <summary>The rules under the shared helpers: no stand-in needed.</summary>
    public class SharedRulesTests
    {
        /// <summary>
        /// The separator between a response's header and its data lines, as RemoteBolHelper defines
        /// it.
        /// </summary>
        private const string Sep = RemoteBolHelper.SMART_DATA_SEPARATOR;

        /// <summary>
        /// Parses a non-preview response and expects it to fail with exactly the given Error.
        /// </summary>
        private static void Fails(string error, string code, string data)
        {
            RemoteEmissionResponse r = RemoteBolHelper.ParseFullEmissionResponse(code, data, false);
            Assert.False(r.IsSuccessful);
            Assert.Equal(error, r.Error);
        }

        [Fact]
        public void EmissionResponseFailuresCarryTheirMessagePreviewIsNotParsed()
        {
            // Any code other than "OK" yields the generic communication error, whatever the data
            // say.
            Fails("Si è verificato un errore durante la comunicazione con il server della BOL.", "Impossibile connettersi al server remoto", "OK;I1;0");
            // Code "OK" with empty data is its own failure: the server answered with nothing.
            Fails("Il server della BOL ha elaborato la richiesta, ma non ha prodotto alcuna risposta.", "OK", "");
            // A "KO" reply loses its HTML list tags and gains a closing period.
            Fails("Posto PA02 già venduto.", "OK", "KO;<ul>Posto PA02 già venduto</ul>");
            Fails("OKNO;Sigillo annullato.", "OK", "OKNO;Sigillo annullato"); // starts with "OK", but its outcome is "OKNO"

            // A preview succeeds on lower-case "ok" and its data are not parsed, so Seal stays
            // empty.
            RemoteEmissionResponse preview = RemoteBolHelper.ParseFullEmissionResponse("ok", "OK;I1;0", true);
            Assert.True(preview.IsSuccessful);
            Assert.Equal("", preview.Seal);
        }

        [Fact]
        public void EmissionResponseWithFewerThan48LinesIsTheShortVersion()
        {
            // 46 lines, under 48, make the response the short version.
            var w = Enumerable.Repeat("", 46).ToArray();
            w[0] = ">12/12/2026 01/02/2027"; w[1] = "20.45";   // only the last date counts
            w[6] = "M"; w[7] = "65"; w[8] = "Mario Rossi";
            // Prices are read past the leading '>' signs, extras are split on '|', and the total
            // is read from the number before " SD": 123.40 SD gives 123.4.
            w[13] = ">>12.50"; w[14] = "1.10|2.20"; w[15] = "Confermato"; w[16] = "123.40 SD";
            w[25] = "Titolare"; w[38] = "La locandiera";
            // The trailing second operation is a KO, yet the result is still successful: only the
            // first operation is read.
            string data = "OK;PA01;1" + Sep + string.Join("\r\n", w) + RemoteBolHelper.SMART_OPERATION_SEPARATOR + "KO;seconda operazione";

            RemoteEmissionResponse r = RemoteBolHelper.ParseFullEmissionResponse("OK", data, false);

            Assert.True(r.IsSuccessful, r.Error);
            Assert.True(r.IsShortVersion);
            Assert.Equal("", r.OwnerName); // line 25 is read only from 48 lines up
            Assert.Equal("PA01", r.SeatId);
            Assert.Equal("M/65", r.SeasonFullCode);
            Assert.Equal("Mario Rossi", r.Participant);
            Assert.Equal(new DateTime(2027, 2, 1, 20, 45, 0), r.EmissionDateTime);
            Assert.Equal(12.5m, r.BasePrice);
            Assert.Equal(new[] { 1.1m, 2.2m }, r.ExtraPrices);
            // PresaleFee reads as -1 here, where no presale fee was given.
            Assert.Equal(-1m, r.PresaleFee);
            Assert.Equal(123.4m, r.TotalPrice);
            Assert.Equal("La locandiera", r.EventTitle);

            // a still shorter response: the lines it lacks read as empty
            r = RemoteBolHelper.ParseFullEmissionResponse("OK", "OK;PA01;1" + Sep + string.Join("\r\n", w.Take(10)), false);
            Assert.True(r.IsSuccessful, r.Error);
            Assert.Equal("Mario Rossi", r.Participant);
            Assert.Equal("", r.EventTitle);
            Assert.Equal(0m, r.BasePrice);
        }

        [Fact]
        public void BreakFullNameGroupsThePartsByTheirCount()
        {
            string first, last;
            // An empty name cannot be split and returns false.
            Assert.False(ParticipantsHelper.BreakFullName("", out first, out last));

            // Each row is input, expected first name, expected last name; a single word goes to
            // the last name, and runs of spaces count as one.
            var cases = new[]
            {
                new[] { "ACME", "", "ACME" },
                new[] { "Mario Rossi", "Mario", "Rossi" },
                new[] { "Mario  Rossi", "Mario", "Rossi" },
                new[] { "John von Neumann", "John", "von Neumann" },
                new[] { "Maria Grazia Rossi", "Maria Grazia", "Rossi" },
                new[] { "Carla de la Fuente", "Carla de", "la Fuente" },
                new[] { "Maria de los Angeles Garcia", "Maria de", "los Angeles Garcia" },
            };
            // The rows with three words split both 1+2 and 2+1, so the split is not set by the
            // word count alone.
            foreach (string[] c in cases)
            {
                Assert.True(ParticipantsHelper.BreakFullName(c[0], out first, out last));
                Assert.Equal(c[1] + "|" + c[2], first + "|" + last);
            }
        }

        [Fact]
        public void SamePersonIgnoresCaseAndSpacesButCountsEachWord()
        {
            // Case, spacing and word order are ignored.
            Assert.True(ParticipantsHelper.SamePerson("Maria  Grazia ROSSI", "rossi maria grazia"));
            // Each word must match once: two equal words cannot both pair with a single one.
            Assert.False(ParticipantsHelper.SamePerson("Anna Maria", "Anna Anna"));
        }

        [Fact]
        public void BreakParticipantInfoTakesTheTrailingPhone()
        {
            string name, first, last, phone;
            // The trailing phone may carry '+', spaces and dots.
            Assert.True(ParticipantsHelper.BreakParticipantInfo("Anna Verdi +39 0434 555.010", out name, out phone));
            Assert.Equal("Anna Verdi", name);
            Assert.Equal("+39 0434 555.010", phone);

            // The overload with first and last name also splits the name part as BreakFullName
            // does.
            Assert.True(ParticipantsHelper.BreakParticipantInfo("Maria Grazia Rossi 333-1234567", out first, out last, out phone));
            Assert.Equal("Maria Grazia|Rossi|333-1234567", first + "|" + last + "|" + phone);

            // Without a trailing phone the split fails, as it does for null below.
            Assert.False(ParticipantsHelper.BreakParticipantInfo("Anna Verdi", out name, out phone));
            Assert.False(ParticipantsHelper.BreakParticipantInfo(null, out first, out last, out phone));
        }

        [Fact]
        public void ConvCardHolderInfoRoundTripsSanitized()
        {
            // Fields are trimmed, ';' and '|' are removed from them, the numbers are written as
            // text and the date as yyyyMMdd.
            string info = ParticipantsHelper.BuildConvCardHolderInfo(" Mario ", "Ros;si", "RSSMRA58C12G888K", "mario@example.it", "0434|555",
                "Via Garibaldi 21", "Pordenone", "33170", "PN", 93, 1, "Udine", new DateTime(1958, 3, 12));

            var f = new string[13];
            Assert.True(ParticipantsHelper.BreakConvCardHolderInfo(info, out f[0], out f[1], out f[2], out f[3], out f[4], out f[5], out f[6],
                out f[7], out f[8], out f[9], out f[10], out f[11], out f[12]));
            Assert.Equal(new[] { "Mario", "Rossi", "RSSMRA58C12G888K", "mario@example.it", "0434555", "Via Garibaldi 21", "Pordenone",
                "33170", "PN", "93", "1", "Udine", "19580312" }, f);

            // A record with only two fields cannot fill the 13 outputs and returns false.
            Assert.False(ParticipantsHelper.BreakConvCardHolderInfo("Mario;Rossi", out f[0], out f[1], out f[2], out f[3], out f[4], out f[5],
                out f[6], out f[7], out f[8], out f[9], out f[10], out f[11], out f[12]));
        }

        [Fact]
        public void FixAccessTitleKindSwapsTicketAndSeasonWordsSetCapsChangesCase()
        {
            // Articles and plurals follow the noun: "il biglietto" becomes "l'abbonamento", "dei
            // biglietti" becomes "degli abbonamenti", and the English word is swapped too.
            Assert.Equal("Stampa l'abbonamento e la ricevuta degli abbonamenti; print the season",
                Tricks.FixAccessTitleKind("Stampa il biglietto e la ricevuta dei biglietti; print the ticket", AccessTitleKind.Season, false));
            Assert.Equal("Rinnova il biglietto, stampa i biglietti; print the tickets; prezzo del biglietto",
                Tricks.FixAccessTitleKind("Rinnova l'abbonamento, stampa gli abbonamenti; print the seasons; prezzo dell'abbonamento", AccessTitleKind.Ticket, false));
            // With the caps flag the whole result comes back upper-case, not only the swapped
            // words.
            Assert.Equal("STAMPA L'ABBONAMENTO", Tricks.FixAccessTitleKind("STAMPA il biglietto", AccessTitleKind.Season, true));
            // FirstUp lowers every letter after the first.
            Assert.Equal("Teatro verdi", Tricks.SetCaps("tEATRO VERDI", CapsChange.FirstUp));
            Assert.Equal("TEATRO", Tricks.SetCaps("Teatro", CapsChange.AllUp));
        }

        [Fact]
        public void TruncateNewlinesJoinNumbersAndCharFilters()
        {
            // With the ellipsis on, 6 characters hold 3 letters and "...".
            Assert.Equal("Tea...", Tricks.TruncateTextIfNeeded("Teatro Verdi", 6));
            Assert.Equal("Teatro", Tricks.TruncateTextIfNeeded("Teatro Verdi", 6, false));
            // At length 3 no ellipsis is added.
            Assert.Equal("Tea", Tricks.TruncateTextIfNeeded("Teatro Verdi", 3));
            Assert.Null(Tricks.TruncateTextIfNeeded(null, 3));

            // Mixed CRLF, LF and CR input all become the one chosen newline.
            Assert.Equal("a\rb\rc", Tricks.FixNewlines("a\r\nb\nc", NewlineType.CR));
            Assert.Equal("a\nb\nc", Tricks.FixNewlines("a\r\nb\rc", NewlineType.LF));
            Assert.Equal("a\r\nb\r\nc", Tricks.FixNewlines("a\rb\nc", NewlineType.CRLF));

            // Join converts the number to text and skips the null.
            Assert.Equal("Fila 3 posto", Tricks.Join("Fila", 3, "posto", null));

            Assert.True(Tricks.IsNumeric("-12"));
            // IsNumeric accepts a sign, IsNumericStrict does not, though it accepts leading zeros.
            Assert.False(Tricks.IsNumericStrict("-12"));
            Assert.True(Tricks.IsNumericStrict("0042"));

            // StripChars drops the listed characters; FilterChars keeps only them.
            Assert.Equal("0434 555", Tricks.StripChars("0434;| 555|", ";|"));
            Assert.Equal("0434555", Tricks.FilterChars("Tel. 0434-555", "0123456789"));
        }

        [Fact]
        public void FromDbAndToDbMapNullsAndConvertValues()
        {
            // DBNull and null give back the default passed in; other values are converted to the
            // default's type, such as float to double and double to decimal.
            Assert.True(DbHelper.FromDb(DBNull.Value, true));
            Assert.False(DbHelper.FromDb((object)false, true));
            Assert.Equal((short)7, DbHelper.FromDb(null, (short)7));
            Assert.Equal(42, DbHelper.FromDb((object)42, -1));
            Assert.Equal(2.5, DbHelper.FromDb((object)2.5f, 0.0));
            Assert.Equal(12.5m, DbHelper.FromDb((object)12.5, 0m));
            Assert.Equal(new DateTime(2027, 1, 16), DbHelper.FromDb((object)new DateTime(2027, 1, 16), DateTime.MinValue));
            // The third argument makes an empty string read as null.
            Assert.Null(DbHelper.FromDb((object)"", null, true));
            Assert.Equal("", DbHelper.FromDb((object)"", null, false));

            // ToDb gives DBNull when the value equals the second argument, so that argument is the
            // value that means "no data".
            Assert.Equal(DBNull.Value, DbHelper.ToDb(0, 0));
            Assert.Equal(5, DbHelper.ToDb(5, 0));
            Assert.Equal(DBNull.Value, DbHelper.ToDb(-1.0, -1.0));
            Assert.Equal(1.5m, DbHelper.ToDb(1.5m, 0m));
            Assert.Equal(DBNull.Value, DbHelper.ToDb(new DateTime(1900, 1, 1), new DateTime(1900, 1, 1)));
            Assert.Equal(DBNull.Value, DbHelper.ToDb("-", "-"));
            Assert.Equal("Verdi", DbHelper.ToDb("Verdi", "-"));
        }

        [Fact]
        public void HasColumnAndSafeReadFindColumnsByName()
        {
            // An in-memory table serves as the IDataReader, so no database is needed.
            var table = new DataTable();
            table.Columns.Add("Id", typeof(int));
            table.Columns.Add("Nome");
            table.Columns.Add("Nota");
            table.Rows.Add(5, "Mario", DBNull.Value);

            using (IDataReader rdr = table.CreateDataReader())
            {
                Assert.True(rdr.Read());
                // Column names match ignoring case, so "NOME" finds "Nome" and "id" finds "Id".
                Assert.True(DbHelper.HasColumn(rdr, "NOME"));
                Assert.False(DbHelper.HasColumn(rdr, "Cognome"));
                Assert.Equal(5, DbHelper.SafeRead(rdr, "id", 0));
                Assert.Equal("Mario", DbHelper.SafeRead(rdr, "Nome", "?"));
                // A DBNull cell and a missing column both give the default.
                Assert.Equal("-", DbHelper.SafeRead(rdr, "Nota", "-"));
                Assert.Equal("?", DbHelper.SafeRead(rdr, "Cognome", "?"));
            }
        }

        [Fact]
        public void WinLogWritesEntriesToTheEventLog()
        {
            // Mono reads MONO_EVENTLOG_TYPE whenever it makes an EventLog, so setting it here is enough
            string dir = Path.Combine(Path.GetTempPath(), "winlog-" + Guid.NewGuid().ToString("N"));
            // Keeps the old value so finally can put it back for other tests.
            string before = Environment.GetEnvironmentVariable("MONO_EVENTLOG_TYPE");
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + dir);
            try
            {
                WinLog.WriteWarning("Stampa di {0}: {1} tessere", "PA01", 2);
                WinLog.WriteInfo("100% {fatto}");

                // Each entry is written as its own .log file somewhere under the folder.
                string[] entries = Directory.GetFiles(dir, "*.log", SearchOption.AllDirectories).Select(File.ReadAllText).ToArray();
                Assert.Equal(2, entries.Length);
                Assert.All(entries, e => Assert.Contains("Source: LiveTicket", e));
                // Format arguments are applied: "{0}" and "{1}" become PA01 and 2.
                Assert.Contains(entries, e => e.Contains("EntryType: " + (int)EventLogEntryType.Warning) && e.Contains("Stampa di PA01: 2 tessere"));
                // A message with no arguments is written as given, braces and '%' included.
                Assert.Contains(entries, e => e.Contains("EntryType: " + (int)EventLogEntryType.Information) && e.Contains("100% {fatto}"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", before);
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }
    }
}
