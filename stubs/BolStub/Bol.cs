// BolStub, the stand-in for the BOL (see Program.cs): its data (seeded from BolStubData.json, kept in memory) and the BOL's answers computed from it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BolStub
{
    class BolData
    {
        public List<User> Utenti;
        public List<Location> Locali;
        public List<Fare> Tariffe;
        public List<Season> Abbonamenti;
        public List<OpenSeason> AbbonamentiOpen;
        public List<Title> Emissioni;
        public List<Customer> Clienti;
        public List<Event> Spettacoli;
        public List<Card> Tessere;
    }

    class User { public string Utente, Password; }
    class Location { public int Id; public string Nome, Comune, NomeTit, CfPivaTit, IndirizzoTit, NomeOrg, CfPivaOrg, IndirizzoOrg, CodCarta; }
    class Fare { public string Codice, Nome, Nota; }
    class Price { public string Tariffa; public long Netto, Prevendita; }
    class Season { public int Id, IdLocale, NumEventi; public string Nome, Suffisso; public DateTime Scadenza; }
    class OpenSeason
    {
        public int Id, IdLocale, Ingressi; public string Nome, Suffisso; public DateTime Scadenza;
        public List<int> Spettacoli = new List<int>(); public List<string> OrdiniPosto = new List<string>(); public List<Price> Prezzi = new List<Price>();
    }
    class Pair { public int IdLocale, UNID; }
    class Customer { public int Id, IdLocale; public string Nome, Cognome, Indirizzo, Citta, Provincia, CAP, Email, Telefono, Qualifica, Categoria, CfPiva; }
    class Seat { public string Id, Nome, Settore, OrdinePosto; public bool Venduto; }
    class Event { public int Id, IdLocale; public string Titolo, Note; public DateTime DataOra; public List<Price> Prezzi; public List<Seat> Posti; }
    class Card { public int Id, IdLocale, IdAbbonamento, Residui; public string CodTessera, Titolare; }

    // A title: an emission of a fixed season ("Fisso"), a sold open season ("Open", with the entries left) or a ticket ("Biglietto").
    class Title
    {
        public string Tipo = "Fisso";
        public int UNID, IdLocale, IdAbbonamento, ProgrAbb, IdSpettacolo, ProgrCarta, Residui;
        public string IdPosto, Settore, NomePosto, Numero, OrdinePosto, Tariffa, Titolare, CodCarta, SigFisc, TipoSupp, CodiceSupp, Note;
        public long Netto, Prevendita;
        public DateTime DataOra;
        public bool Stampata, InRivendita;
        public Pair Abbinata;
        public Title Copy() => (Title)MemberwiseClone();
    }

    class Bol
    {
        const string DataSeparator = "\r\n==NEXT_DATA==\r\n"; // RemoteBolHelper.SMART_DATA_SEPARATOR
        const string B36Digits = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        // SeasonCode's tables: the index is the number that SeasonCode reads from the code
        static readonly string[] SeatOrders = { "UN", "TA", "TB", "TC", "TD", "PA", "PB", "PC", "PD", "GA", null, "GB", "GC", "GD",
            "LA", "LB", "LC", "LD", "SA", "SB", "SC", "SD", "UA", "UB", "UC", "UD" };
        static readonly string[] FareCodes = { "I2", "I3", "I1", "P1", "R1", "R2", "R3", "R4", "R6", "RX", "O1", "O2", "O3", "O4", "O6",
            "OX", "R5", "R7", "R8", "R9", "RA", "RB", "O7", "O8", "O9", "OA", "OB", "RY", "SA" };

        readonly BolData d;
        readonly Dictionary<int, byte[]> photos = new Dictionary<int, byte[]>();

        public Bol(BolData data)
        {
            d = data;
            foreach (System.Collections.IEnumerable list in new object[] { d.Utenti, d.Locali, d.Tariffe, d.Abbonamenti, d.AbbonamentiOpen, d.Emissioni, d.Clienti, d.Spettacoli, d.Tessere })
                foreach (object item in list) NoNullStrings(item);
            foreach (Event e in d.Spettacoli) foreach (Seat s in e.Posti) NoNullStrings(s);
            foreach (Title t in d.Emissioni)
            {
                if (!Regex.IsMatch(t.SigFisc, "^[0-9A-F]{16}$")) throw new InvalidOperationException("SigFisc non valido: " + t.SigFisc);
                if (t.Tipo != "Biglietto") CodAbb(t); // throws for a season, seat order or fare that SeasonCode can't read
            }
        }

        static void NoNullStrings(object item)
        {
            foreach (var field in item.GetType().GetFields())
                if (field.FieldType == typeof(string) && field.GetValue(item) == null) field.SetValue(item, "");
        }

        // ---------------------------------------------------------------- lookups and formats

        public bool CheckUser(string user, string pass) =>
            d.Utenti.Any(u => string.Equals(u.Utente, user, StringComparison.OrdinalIgnoreCase) && u.Password == pass);

        Location Loc(int id) => d.Locali.FirstOrDefault(l => l.Id == id);
        Season FixedSeason(int id) => d.Abbonamenti.FirstOrDefault(s => s.Id == id);
        OpenSeason Open(int id) => d.AbbonamentiOpen.FirstOrDefault(s => s.Id == id);
        Event EventAt(int id, int locationId) => d.Spettacoli.FirstOrDefault(e => e.Id == id && e.IdLocale == locationId);
        Customer Cust(int id) => d.Clienti.FirstOrDefault(c => c.Id == id);
        Card CardOf(string id) => d.Tessere.FirstOrDefault(c => c.Id == Int(id));
        Fare FareOf(string code) => d.Tariffe.FirstOrDefault(f => f.Codice == code) ?? new Fare { Codice = code, Nome = code, Nota = "" };
        Title BySeal(string seal) => d.Emissioni.FirstOrDefault(t => string.Equals(t.SigFisc, seal, StringComparison.OrdinalIgnoreCase));

        static int Int(string s) => int.TryParse(s, out int v) ? v : 0;
        static string Get(Dictionary<string, string> f, string k) => Program.Get(f, k);
        static string Stamp(DateTime t) => t.ToString("yyyyMMddHHmmss");
        static string Date(DateTime t) => t.ToString("dd/MM/yyyy");
        static string Time(DateTime t) => t.ToString("HH.mm");
        static string Money(long cents) => (cents / 100m).ToString("0.00");
        static string Line(string s) => (s ?? "").Replace("\r", " ").Replace("\n", " ");

        static string B36(int value, int width)
        {
            string s = "";
            do { s = B36Digits[value % 36] + s; value /= 36; } while (value > 0);
            if (s.Length > width) throw new InvalidOperationException("Valore troppo grande per il codice abbonamento: " + value);
            return s.PadLeft(width, '0');
        }

        // the 8-character season code that SeasonCode reads: location(3) season(2) seat order(1) fare(1) suffix(1), base 36
        string CodAbb(Title t)
        {
            int seatOrder = Array.IndexOf(SeatOrders, string.IsNullOrEmpty(t.OrdinePosto) ? "UN" : t.OrdinePosto);
            int fare = Array.IndexOf(FareCodes, t.Tariffa);
            string suffix = t.Tipo == "Open" ? Open(t.IdAbbonamento)?.Suffisso : FixedSeason(t.IdAbbonamento)?.Suffisso;
            if (seatOrder < 0 || fare < 0 || suffix == null || suffix.Length != 1)
                throw new InvalidOperationException(string.Format("Emissione {0}: ordine di posto, tariffa o abbonamento non validi", t.UNID));
            return B36(t.IdLocale, 3) + B36(t.IdAbbonamento, 2) + B36Digits[seatOrder] + B36Digits[fare] + suffix;
        }

        // ---------------------------------------------------------------- gateway commands (Model)

        public static object Failure(string message) => new Dictionary<string, object> { ["Successo"] = false, ["Errore"] = message };
        static object Success(object data) => new Dictionary<string, object> { ["Successo"] = true, ["Dati"] = data };

        public object Command(string json)
        {
            JObject c;
            try { c = JObject.Parse(json); }
            catch (JsonException e) { return Failure("Comando non valido: " + e.Message); }
            string P(string key) => (string)c[key] ?? "";
            int loc = Int(P("IdLocale"));

            switch (P("Operazione"))
            {
                case "CaricaElencoLocali":
                    return Success(d.Locali.Select(l => new { l.Id, l.Nome, l.Comune, l.NomeTit, l.CfPivaTit, l.IndirizzoTit, l.NomeOrg, l.CfPivaOrg, l.IndirizzoOrg }));
                case "CaricaElencoAbbonamentiFissi":
                    if (Loc(loc) == null) return Failure("Locale sconosciuto: " + loc);
                    return Success(d.Abbonamenti.Where(s => s.IdLocale == loc).Select(s => new { s.Id, s.Nome }));
                case "CaricaElencoEmissioniAbbonamentoFisso":
                    Season season = FixedSeason(Int(P("IdAbbonamento")));
                    if (season == null || season.IdLocale != loc) return Failure("Abbonamento sconosciuto in questo locale: " + P("IdAbbonamento"));
                    return Success(d.Emissioni.Where(t => t.Tipo == "Fisso" && t.IdAbbonamento == season.Id).OrderBy(t => t.ProgrAbb).Select(t => new
                    {
                        t.UNID, t.Numero, t.NomePosto, CodAbb = CodAbb(t), t.ProgrAbb, NumEventiAbb = season.NumEventi, TitolareAbb = t.Titolare,
                        NomeTariffa = FareOf(t.Tariffa).Nome, Prezzo = t.Netto + t.Prevendita, DataOra = Stamp(t.DataOra), TesseraStampata = t.Stampata
                    }));
                case "CaricaElencoClienti":
                    if (Loc(loc) == null) return Failure("Locale sconosciuto: " + loc);
                    return Success(d.Clienti.Where(x => x.IdLocale == loc).OrderBy(x => x.Cognome).ThenBy(x => x.Nome)
                        .Select(x => new { x.Id, x.Cognome, x.Nome, x.Citta, x.Email }));
                case "CaricaDatiEmissioneAbbonamentoFissoDaUnid":
                    return EmissionData(d.Emissioni.FirstOrDefault(t => t.Tipo == "Fisso" && t.IdLocale == loc && t.UNID == Int(P("IdLog"))), P("CercaAnalogo") == "1");
                case "CaricaDatiEmissioneAbbonamentoFissoDaSigFisc":
                    return EmissionData(d.Emissioni.FirstOrDefault(t => t.Tipo == "Fisso" && t.IdLocale == loc
                        && string.Equals(t.SigFisc, P("SigFisc").Trim(), StringComparison.OrdinalIgnoreCase)), P("CercaAnalogo") == "1");
                case "CaricaDatiCliente":
                    Customer x = Cust(Int(P("IdCliente")));
                    if (x == null) return Failure("Cliente sconosciuto: " + P("IdCliente"));
                    return Success(new { x.Id, x.Nome, x.Cognome, x.Indirizzo, x.Citta, x.Provincia, x.CAP, x.Email, x.Telefono, x.Qualifica, x.Categoria, x.CfPiva });
                case "ImpostaStampato":
                    Title printed = d.Emissioni.FirstOrDefault(t => t.Tipo == "Fisso" && t.UNID == Int(P("IdLog")));
                    if (printed == null) return Failure("Emissione sconosciuta: " + P("IdLog"));
                    printed.Stampata = true;
                    return Success(new { printed.UNID, TesseraStampata = true });
                default:
                    return Failure("Operazione sconosciuta: " + P("Operazione"));
            }
        }

        object EmissionData(Title t, bool searchOther)
        {
            if (t == null) return Failure("Emissione non trovata in questo locale.");
            Season s = FixedSeason(t.IdAbbonamento);
            Title other = searchOther && t.Abbinata != null
                ? d.Emissioni.FirstOrDefault(o => o.Tipo == "Fisso" && o.UNID == t.Abbinata.UNID && o.IdLocale == t.Abbinata.IdLocale) : null;
            Fare fare = FareOf(t.Tariffa);
            return Success(new
            {
                UNID1 = t.UNID, UNID2 = other != null && other.IdLocale == t.IdLocale ? other.UNID : 0, UNID3 = 0,
                UNID1V2 = t.UNID, IdTeatro1V2 = t.IdLocale, UNID2V2 = other?.UNID ?? 0, IdTeatro2V2 = other?.IdLocale ?? 0,
                t.Numero, NomeSettore = t.Settore, t.NomePosto, NomeAbb = s.Nome, CodAbb = CodAbb(t), t.ProgrAbb, NumEventiAbb = s.NumEventi,
                TitolareAbb = t.Titolare, NomeTariffa = fare.Nome, NotaTariffa = fare.Nota, t.Netto, t.Prevendita, Prezzo = t.Netto + t.Prevendita,
                DataOra = Stamp(t.DataOra), t.CodCarta, t.ProgrCarta, t.SigFisc, TesseraStampata = t.Stampata
            });
        }

        // ---------------------------------------------------------------- customers

        public string SaveCustomer(Dictionary<string, string> query, Dictionary<string, string> form)
        {
            if (Get(query, "Op") != "Salva") return "KO;Operazione sconosciuta.";
            int loc = Int(Get(query, "ID_Teatro"));
            if (Loc(loc) == null) return "KO;Locale sconosciuto: " + loc + ".";
            if (Get(form, "Nome").Trim() == "" && Get(form, "Cognome").Trim() == "") return "KO;Indicare il nome o il cognome del cliente.";

            int id = Int(Get(query, "ID"));
            Customer c = id > 0 ? Cust(id) : null;
            if (id > 0 && c == null) return "KO;Cliente sconosciuto: " + id + ".";
            if (c == null)
            {
                c = new Customer { Id = d.Clienti.Select(x => x.Id).DefaultIfEmpty(0).Max() + 1, IdLocale = loc, Qualifica = "", Categoria = "", CfPiva = "" };
                d.Clienti.Add(c);
            }
            c.Nome = Get(form, "Nome").Trim(); c.Cognome = Get(form, "Cognome").Trim();
            c.Indirizzo = Get(form, "Indirizzo").Trim(); c.Citta = Get(form, "Citta").Trim();
            c.Provincia = Get(form, "Provincia").Trim(); c.CAP = Get(form, "Cap").Trim();
            c.Email = Get(form, "Email").Trim(); c.Telefono = Get(form, "Telefono").Trim(); c.CfPiva = Get(form, "CfPiva").Trim();
            return "OK;" + c.Id;
        }

        public string SavePhoto(string id, byte[] file)
        {
            Customer c = Cust(Int(id));
            if (c == null) return "KO;Cliente sconosciuto: " + id + ".";
            if (file == null || file.Length == 0) return "KO;Nessun file ricevuto.";
            photos[c.Id] = file;
            return "OK";
        }

        public byte[] Photo(int customerId) => photos.TryGetValue(customerId, out byte[] jpeg) ? jpeg : null;

        // ---------------------------------------------------------------- SmartAggiorna: emissions and participant changes

        public string SmartUpdate(Dictionary<string, string> f)
        {
            switch (Get(f, "Op"))
            {
                case "ConfermaWebAutom": return SellSeat(f);
                case "Vendi": return Get(f, "Open") == "SI" ? SellOpenSeason(f) : "KO;Vendita supportata solo per gli abbonamenti open (Open=SI).";
                case "CambiaPartecipanteWeb": return ChangeParticipant(f);
                default: return "KO;Operazione sconosciuta: " + Get(f, "Op") + ".";
            }
        }

        Title NewTitle(Location l, string kind)
        {
            var t = new Title
            {
                Tipo = kind, UNID = d.Emissioni.Max(x => x.UNID) + 1, IdLocale = l.Id, CodCarta = l.CodCarta, DataOra = DateTime.Now,
                ProgrCarta = d.Emissioni.Where(x => x.CodCarta == l.CodCarta).Select(x => x.ProgrCarta).DefaultIfEmpty(0).Max() + 1
            };
            NoNullStrings(t);
            return t;
        }

        void Register(Title t)
        {
            using (var sha = SHA1.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(string.Format("{0}|{1}|{2}|{3}|{4:O}", t.IdLocale, t.UNID, t.CodCarta, t.ProgrCarta, t.DataOra)));
                t.SigFisc = BitConverter.ToString(hash, 0, 8).Replace("-", "");
            }
            d.Emissioni.Add(t);
        }

        string SellSeat(Dictionary<string, string> f)
        {
            Location l = Loc(Int(Get(f, "ID_Teatro")));
            if (l == null) return "KO;Locale sconosciuto: " + Get(f, "ID_Teatro") + ".";
            Event ev = EventAt(Int(Get(f, "ID_Spettacolo")), l.Id);
            if (ev == null) return "KO;Spettacolo sconosciuto in questo locale: " + Get(f, "ID_Spettacolo") + ".";
            Seat seat = ev.Posti.FirstOrDefault(p => string.Equals(p.Id, Get(f, "ID_Posto"), StringComparison.OrdinalIgnoreCase));
            if (seat == null) return "KO;Il posto " + Get(f, "ID_Posto") + " non esiste per lo spettacolo \"" + ev.Titolo + "\".";
            if (seat.Venduto) return string.Format("KO;Il posto {0} {1} ({2}) per \"{3}\" è già venduto.", seat.Settore, seat.Nome, seat.Id, ev.Titolo);
            if (Get(f, "ID_Tessera") != "") // a sale with a convention card: the card check's rules for this seat
            {
                string check = ConventionCardCheck(f, new Dictionary<string, string> { ["Elenco_ID_Posti"] = seat.Id });
                if (!check.StartsWith("OK;1;")) return "KO;" + check.Substring(check.LastIndexOf(';') + 1);
            }

            Price price = ev.Prezzi[0];
            Customer buyer = Cust(Int(Get(f, "ID_Anagrafica")));
            Title t = NewTitle(l, "Biglietto");
            t.IdSpettacolo = ev.Id; t.IdPosto = seat.Id; t.Settore = seat.Settore; t.NomePosto = seat.Nome; t.Numero = seat.Id; t.OrdinePosto = seat.OrdinePosto;
            t.Tariffa = price.Tariffa; t.Netto = price.Netto; t.Prevendita = Get(f, "PreV") == "1" ? price.Prevendita : 0;
            t.Titolare = buyer != null ? buyer.Nome + " " + buyer.Cognome : "";
            t.TipoSupp = Get(f, "TipoSuppIdentPerCA"); t.CodiceSupp = Get(f, "CodiceSuppIdentPerCA");
            t.Note = Get(f, "CodVoucherGovApp") != "" ? "Voucher " + Get(f, "CodVoucherGovApp") : "";
            Register(t);
            seat.Venduto = true;
            Card card = CardOf(Get(f, "ID_Tessera"));
            if (card != null) card.Residui--;
            return FullResponse(t);
        }

        string SellOpenSeason(Dictionary<string, string> f)
        {
            OpenSeason s = Open(Int(Get(f, "ID_Abbonamento")));
            if (s == null) return "KO;Abbonamento open sconosciuto: " + Get(f, "ID_Abbonamento") + ".";
            Price price = s.Prezzi.FirstOrDefault(p => p.Tariffa == Get(f, "ID_TipoBigl"));
            if (price == null) return string.Format("KO;La tariffa {0} non è prevista per l'abbonamento {1}.", Get(f, "ID_TipoBigl"), s.Nome);

            Customer buyer = Cust(Int(Get(f, "ID_Anagrafica")));
            string participant = Get(f, "Anagrafica").Trim();
            if (participant == "" && buyer != null) participant = buyer.Nome + " " + buyer.Cognome;
            Title t = NewTitle(Loc(s.IdLocale), "Open");
            t.IdAbbonamento = s.Id; t.Residui = s.Ingressi; t.OrdinePosto = "UN"; t.Titolare = participant;
            t.ProgrAbb = d.Emissioni.Where(x => x.Tipo == "Open" && x.IdAbbonamento == s.Id).Select(x => x.ProgrAbb).DefaultIfEmpty(0).Max() + 1;
            t.Tariffa = price.Tariffa; t.Netto = price.Netto; t.Prevendita = Get(f, "PreV") == "1" ? price.Prevendita : 0;
            t.Note = Get(f, "InfoExtra");
            Register(t);
            return FullResponse(t);
        }

        string ChangeParticipant(Dictionary<string, string> f)
        {
            string seal = Get(f, "GestPartecipanti_CodiceTitolo");
            Title t = BySeal(seal);
            if (t == null) return "KO;Nessun titolo con sigillo " + seal + ".";
            bool open = Get(f, "Open") == "SI";
            if (open && t.Tipo != "Open") return "KO;Il titolo " + seal + " non è un abbonamento open.";
            if (!open && t.Tipo == "Open") return "KO;Il titolo " + seal + " è un abbonamento open.";
            string participant = Get(f, "Anagrafica").Trim();
            if (participant == "") return "KO;Indicare il nuovo partecipante.";

            Title changed = Get(f, "SoloAnteprima") == "1" ? t.Copy() : t; // a preview shows the result without keeping it
            changed.Titolare = participant;
            return FullResponse(changed);
        }

        // "OK;<seat id>;<seat state>", then the lines that RemoteBolHelper.ParseFullEmissionResponse reads, by index.
        // The comments name the RemoteEmissionResponse field that each line ends up in.
        string FullResponse(Title t)
        {
            Location l = Loc(t.IdLocale);
            Event ev = EventAt(t.IdSpettacolo, t.IdLocale);
            var w = Enumerable.Repeat("", 48).ToArray();
            w[0] = Date(t.DataOra); w[1] = Time(t.DataOra);               // EmissionDateTime
            w[3] = t.CodCarta; w[4] = t.ProgrCarta.ToString();              // CardCode, CardCounter
            if (t.Tipo != "Biglietto")
            {
                Season fixedSeason = FixedSeason(t.IdAbbonamento);
                OpenSeason open = Open(t.IdAbbonamento);
                w[6] = CodAbb(t); w[7] = t.ProgrAbb.ToString();             // SeasonFullCode "<CodAbb>/<ProgrAbb>"
                w[33] = t.Tipo == "Open" ? open.Nome : fixedSeason.Nome;    // SeasonName
                w[34] = (t.Tipo == "Open" ? t.Residui : fixedSeason.NumEventi).ToString(); // SeasonAllowedEntrances
                w[35] = Date(t.Tipo == "Open" ? open.Scadenza : fixedSeason.Scadenza);     // SeasonExpirationDate
            }
            w[8] = t.Titolare;                                              // Participant
            w[10] = FareOf(t.Tariffa).Nome;                                 // FareName
            w[13] = Money(t.Netto);                                         // BasePrice
            w[15] = Money(t.Prevendita);                                    // PresaleFee
            w[16] = Money(t.Netto + t.Prevendita);                          // TotalPrice
            w[17] = t.NomePosto; w[19] = t.Settore;                         // SeatName, SectorName
            w[22] = t.TipoSupp; w[23] = t.CodiceSupp;                       // IdentObjectType, IdentObjectValue
            w[24] = t.SigFisc;                                              // Seal
            w[25] = l.NomeTit; w[26] = l.CfPivaTit;                         // OwnerName/VatCode (and SystemOwnerName/VatCode)
            w[28] = l.NomeOrg; w[29] = l.CfPivaOrg;                         // OrganizerName, OrganizerVatCode
            w[37] = l.Nome; w[45] = l.Comune;                               // LocationName, LocationTown
            if (ev != null)
            {
                w[38] = ev.Titolo;                                          // EventTitle
                w[41] = Date(ev.DataOra); w[42] = Time(ev.DataOra);         // EventDateTime
                w[43] = ev.Note;                                            // EventNotes
            }
            w[44] = t.Note;                                                 // TicketNotes
            bool hasSeat = !string.IsNullOrEmpty(t.IdPosto);
            return string.Format("OK;{0};{1}", hasSeat ? t.IdPosto : "0", hasSeat ? 1 : 0)   // SeatId; SeatState (1 = sold)
                   + DataSeparator + string.Join("\r\n", w.Select(Line));
        }

        // ---------------------------------------------------------------- SmartRivendi

        public string Resale(Dictionary<string, string> f)
        {
            string seal = Get(f, "GestPartecipanti_CodiceTitolo");
            Title t = BySeal(seal);
            if (t == null) return "KO;Nessun titolo con sigillo " + seal + ".";
            bool withdraw = Get(f, "GestPartecipanti_Ritira") == "1";
            if (withdraw == t.InRivendita)
            {
                t.InRivendita = !withdraw;
                return "OK";
            }
            return "KO;Il titolo " + seal + (withdraw ? " non è in rivendita." : " è già in rivendita.");
        }

        // ---------------------------------------------------------------- cards and checks

        public Dictionary<string, string> FindCards(Dictionary<string, string> q)
        {
            string code = Get(q, "CodTessera").Trim();
            int loc = Int(Get(q, "ID_Teatro")), preferred = Int(Get(q, "ID_AbbPreferito"));
            var cards = d.Tessere.Where(c => string.Equals(c.CodTessera, code, StringComparison.OrdinalIgnoreCase) && c.IdLocale == loc)
                .OrderByDescending(c => c.IdAbbonamento == preferred).ThenByDescending(c => c.Residui).ThenBy(c => c.Id).ToList();
            if (cards.Count == 0)
                return new Dictionary<string, string> { ["Successo"] = "false", ["Messaggio"] = "Nessuna tessera con codice " + code + " in questo locale." };
            return new Dictionary<string, string>
            {
                ["Successo"] = "true",
                ["TessElencoId"] = string.Join(":", cards.Select(c => c.Id)),
                ["TessElencoResidui"] = string.Join(":", cards.Select(c => c.Residui))
            };
        }

        // answers "OK;<1|0>;<message>" or "KO;<message>"; messages hold no ';' (the client splits on it)
        public string OpenSeasonCheck(Dictionary<string, string> q)
        {
            int logId = Int(Get(q, "ID_LogAbbOpen")), seasonId = Int(Get(q, "ID_AbbOpen"));
            Title log = logId > 0 ? d.Emissioni.FirstOrDefault(t => t.Tipo == "Open" && t.UNID == logId) : null;
            if (logId > 0 && log == null) return "KO;Abbonamento open emesso sconosciuto: " + logId + ".";
            OpenSeason s = Open(log != null ? log.IdAbbonamento : seasonId);
            if (s == null) return "KO;Abbonamento open sconosciuto: " + seasonId + ".";
            if (log != null && seasonId > 0 && seasonId != log.IdAbbonamento)
                return string.Format("OK;0;Il titolo {0} non appartiene all'abbonamento {1}.", logId, seasonId);
            Event ev = EventAt(Int(Get(q, "ID_Spettacolo")), Int(Get(q, "ID_Teatro")));
            if (ev == null) return "KO;Spettacolo sconosciuto in questo locale: " + Get(q, "ID_Spettacolo") + ".";
            int requested = Int(Get(q, "Num_IngressiRichiesti"));
            if (requested <= 0) return "KO;Numero di ingressi richiesti non valido.";
            string order = Get(q, "Cod_OrdPos").Trim();

            if (!s.Spettacoli.Contains(ev.Id)) return string.Format("OK;0;Lo spettacolo \"{0}\" non è compreso nell'abbonamento {1}.", ev.Titolo, s.Nome);
            if (ev.DataOra.Date > s.Scadenza.Date) return string.Format("OK;0;L'abbonamento {0} scade il {1}, prima dello spettacolo.", s.Nome, Date(s.Scadenza));
            if (order != "" && s.OrdiniPosto.Count > 0 && !s.OrdiniPosto.Contains(order))
                return string.Format("OK;0;L'ordine di posto {0} non è compreso nell'abbonamento {1}.", order, s.Nome);
            int left = log != null ? log.Residui : s.Ingressi;
            if (requested > left) return string.Format("OK;0;Ingressi insufficienti: ne restano {0}, richiesti {1}.", left, requested);
            int free = ev.Posti.Count(p => !p.Venduto && (order == "" || p.OrdinePosto == order));
            if (requested > free) return string.Format("OK;0;Posti liberi insufficienti{0}: {1}, richiesti {2}.", order != "" ? " in " + order : "", free, requested);
            return string.Format("OK;1;Abbonamento utilizzabile: restano {0} ingressi, richiesti {1}, posti liberi {2}.", left, requested, free);
        }

        public string OpenSeasonDescription(Dictionary<string, string> q)
        {
            OpenSeason s = Open(Int(Get(q, "ID_AbbOpen")));
            if (s == null) return "KO;Abbonamento open sconosciuto: " + Get(q, "ID_AbbOpen") + ".";
            var events = d.Spettacoli.Where(e => s.Spettacoli.Contains(e.Id)).OrderBy(e => e.DataOra).ToList();
            bool usable = s.Ingressi > 0 && events.Any(e => e.DataOra.Date <= s.Scadenza.Date);
            return string.Format("OK;{0};{1}: {2} ingressi entro il {3}, spettacoli: {4}, ordini di posto: {5}.", usable ? 1 : 0, s.Nome, s.Ingressi, Date(s.Scadenza),
                events.Count > 0 ? string.Join(", ", events.Select(e => e.Titolo + " (" + Date(e.DataOra) + ")")) : "nessuno",
                s.OrdiniPosto.Count > 0 ? string.Join(", ", s.OrdiniPosto) : "tutti");
        }

        public string ConventionCardCheck(Dictionary<string, string> q, Dictionary<string, string> form)
        {
            Card card = CardOf(Get(q, "ID_Tessera"));
            if (card == null) return "KO;Tessera sconosciuta: " + Get(q, "ID_Tessera") + ".";
            int loc = Int(Get(q, "ID_Teatro")), season = Int(Get(q, "ID_Abbonamento"));
            if (card.IdLocale != loc) return string.Format("OK;0;La tessera {0} non è valida in questo locale.", card.Id);
            if (season > 0 && season != card.IdAbbonamento) return string.Format("OK;0;La tessera {0} non appartiene alla convenzione {1}.", card.Id, season);
            Event ev = EventAt(Int(Get(q, "ID_Spettacolo")), loc);
            if (ev == null) return "KO;Spettacolo sconosciuto in questo locale: " + Get(q, "ID_Spettacolo") + ".";
            string[] seats = Get(form, "Elenco_ID_Posti").Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            if (seats.Length == 0) return "KO;Nessun posto indicato.";
            foreach (string id in seats)
            {
                Seat seat = ev.Posti.FirstOrDefault(p => string.Equals(p.Id, id, StringComparison.OrdinalIgnoreCase));
                if (seat == null) return string.Format("OK;0;Il posto {0} non esiste per lo spettacolo \"{1}\".", id, ev.Titolo);
                if (seat.Venduto) return string.Format("OK;0;Il posto {0} {1} ({2}) è già venduto.", seat.Settore, seat.Nome, seat.Id);
            }
            if (seats.Length > card.Residui) return string.Format("OK;0;La tessera {0} ha {1} utilizzi residui, richiesti {2}.", card.Id, card.Residui, seats.Length);
            return string.Format("OK;1;Tessera utilizzabile: {0} utilizzi residui, richiesti {1}.", card.Residui, seats.Length);
        }
    }
}
