// BolStub: a stand-in for the BOL ticket-office server and for the QR-code service, for running and testing
// BolPrinter on a machine that can't reach them. It is not the BOL: it answers the requests that BolPrinter's
// Model and RemoteBolHelper send, in the forms they parse, and the QR requests of Card.CreateQrCodeImage.
// Its data live in memory, seeded from BolStubData.json (beside the exe, or the path given as second argument);
// every answer is computed from that data and the request. It serves HTTPS with the certificate that Mono's httpcfg
// installed for its port (README). Run: mono BolStub.exe [port=8085] [data file].
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using QRCoder;

namespace BolStub
{
    class Reply
    {
        public int Status = 200;
        public string ContentType = "text/plain; charset=utf-8";
        public byte[] Body;
        public string SetCookie;

        public static Reply Text(string text, int status = 200) =>
            new Reply { Status = status, Body = Encoding.UTF8.GetBytes(text) };
        public static Reply Json(object value) =>
            new Reply { ContentType = "application/json; charset=utf-8", Body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value)) };
        public static Reply Bytes(byte[] body, string contentType) => new Reply { ContentType = contentType, Body = body };
    }

    static class Program
    {
        // the page names of App.config's BolHelper:BolGatewayCommandPageName and BolHelper:BolGatewayKeepAlivePageName
        const string CommandPage = "comando.asp";
        const string KeepAlivePage = "mantienisessione.asp";
        const string SessionCookie = "ASPSESSIONID";

        static readonly Encoding Latin1 = Encoding.GetEncoding("ISO-8859-1");
        static readonly object Lock = new object();
        static readonly Dictionary<string, string> Sessions = new Dictionary<string, string>(); // id -> logged user, or null
        static Bol bol;

        static int Main(string[] args)
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

            int port = args.Length > 0 ? int.Parse(args[0]) : 8085;
            string dataPath = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BolStubData.json");
            bol = new Bol(JsonConvert.DeserializeObject<BolData>(File.ReadAllText(dataPath, Encoding.UTF8)));

            var listener = new HttpListener();
            listener.Prefixes.Add(string.Format("https://*:{0}/", port));
            listener.Start();
            Console.WriteLine("BolStub: in ascolto su https://localhost:{0}/ (dati: {1})", port, dataPath);

            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
            }
        }

        static void Handle(HttpListenerContext ctx)
        {
            Reply reply;
            try
            {
                byte[] body;
                using (var ms = new MemoryStream()) { ctx.Request.InputStream.CopyTo(ms); body = ms.ToArray(); }
                lock (Lock) reply = Route(ctx.Request, body);
            }
            catch (Exception e)
            {
                reply = Reply.Text("KO;Errore interno del server: " + e.Message, 500);
            }
            try
            {
                ctx.Response.StatusCode = reply.Status;
                ctx.Response.ContentType = reply.ContentType;
                if (reply.SetCookie != null) ctx.Response.AppendHeader("Set-Cookie", reply.SetCookie);
                ctx.Response.ContentLength64 = reply.Body.Length;
                ctx.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                ctx.Response.Close();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("BolStub: risposta non inviata: " + e.Message);
            }
        }

        static Reply Route(HttpListenerRequest req, byte[] body)
        {
            string path = req.Url.AbsolutePath.ToLowerInvariant();
            var query = ParseForm(req.Url.Query.TrimStart('?'), Encoding.UTF8);
            string rawBody = Encoding.UTF8.GetString(body);
            string sessionId = ReadSessionCookie(req.Headers["Cookie"]);
            string user = sessionId != null && Sessions.TryGetValue(sessionId, out string u) ? u : null;
            bool logged = user != null;
            const string notLogged = "KO;Sessione non valida o scaduta: effettuare l'accesso.";

            switch (path)
            {
                case "/autentica.asp": return Login(sessionId, ParseForm(rawBody, Encoding.UTF8));
                case "/logout.asp":
                    if (sessionId != null) Sessions.Remove(sessionId);
                    return Reply.Text("OK");
                case "/gateway/" + KeepAlivePage: return Reply.Text(logged ? "OK" : "KO");
                case "/gateway/" + CommandPage:
                    string command = rawBody.StartsWith("Comando=") ? rawBody.Substring("Comando=".Length) : rawBody;
                    if (!command.StartsWith("{")) command = HttpUtility.UrlDecode(command, Encoding.UTF8);
                    return Reply.Json(logged ? bol.Command(command)
                                             : Bol.Failure("Sessione non valida o scaduta: effettuare l'accesso."));
                case "/anag_crea.asp":
                    return Reply.Text(logged ? bol.SaveCustomer(query, ParseForm(rawBody, Encoding.UTF8)) : notLogged);
                case "/anag_crea_foto.asp":
                    return Reply.Text(logged ? bol.SavePhoto(Get(query, "ID"), FilePart(body, req.ContentType)) : notLogged);
                case "/qrcode/encode.ashx":
                    if (!string.Equals(Get(query, "ResponseType"), "url", StringComparison.OrdinalIgnoreCase))
                        return Reply.Text("ResponseType non supportato: usare ResponseType=url", 400);
                    return Reply.Text(string.Format("https://{0}/qrcode/image.png?Value={1}",
                        req.Headers["Host"] ?? req.Url.Authority, Uri.EscapeDataString(Get(query, "Value"))));
                case "/qrcode/image.png":
                    if (!query.ContainsKey("Value")) return Reply.Text("Parametro Value mancante", 400);
                    using (var generator = new QRCodeGenerator())
                    using (var data = generator.CreateQrCode(query["Value"], QRCodeGenerator.ECCLevel.M))
                        return Reply.Bytes(new PngByteQRCode(data).GetGraphic(10), "image/png");
                case "/smartaggiorna.asp":
                    if (!logged) return Reply.Text(notLogged);
                    var form = ParseForm(rawBody, Encoding.UTF8);
                    // RequestParticipantChange encodes the new participant in ISO-8859-1
                    if (Get(form, "Op") == "CambiaPartecipanteWeb") form = ParseForm(rawBody, Latin1);
                    return Reply.Text(bol.SmartUpdate(form));
                case "/smartrivendi.asp":
                    return Reply.Text(logged ? bol.Resale(ParseForm(rawBody, Encoding.UTF8)) : notLogged);
                case "/tessera_cerca.asp":
                    return Reply.Json(logged ? bol.FindCards(query)
                        : new Dictionary<string, string> { ["Successo"] = "false", ["Messaggio"] = notLogged.Substring(3) });
                case "/gateway/detseabbopenutilizzabile.asp":
                    return Reply.Text(logged ? bol.OpenSeasonCheck(query) : notLogged);
                case "/gateway/detinfovaliditaabbopen.asp":
                    return Reply.Text(logged ? bol.OpenSeasonDescription(query) : notLogged);
                case "/gateway/detsetessconvutilizzabile.asp":
                    return Reply.Text(logged ? bol.ConventionCardCheck(query, ParseForm(rawBody, Encoding.UTF8)) : notLogged);
            }

            var photo = Regex.Match(path, @"^/anag_foto/(\d+)\.jpg$");
            if (photo.Success)
            {
                byte[] jpeg = bol.Photo(int.Parse(photo.Groups[1].Value));
                return jpeg != null ? Reply.Bytes(jpeg, "image/jpeg") : Reply.Text("Foto non trovata", 404);
            }
            return Reply.Text("Pagina non trovata: " + req.Url.AbsolutePath, 404);
        }

        // The first post (with or without data) of a client with no session opens one; user/pass/Op=LoginAuto logs it in.
        static Reply Login(string sessionId, Dictionary<string, string> form)
        {
            string setCookie = null;
            if (sessionId == null || !Sessions.ContainsKey(sessionId))
            {
                sessionId = Guid.NewGuid().ToString("N").Substring(0, 24).ToUpperInvariant();
                Sessions[sessionId] = null;
                setCookie = string.Format("{0}={1}; path=/", SessionCookie, sessionId);
            }

            string result;
            if (!form.ContainsKey("user") && !form.ContainsKey("pass"))
                result = "KO;Inserire nome utente e password.";
            else if (Get(form, "Op") != "LoginAuto")
                result = "KO;Operazione di accesso non riconosciuta.";
            else if (!bol.CheckUser(Get(form, "user"), Get(form, "pass")))
            {
                Sessions[sessionId] = null;
                result = "KO;Nome utente o password non validi.";
            }
            else
            {
                Sessions[sessionId] = Get(form, "user");
                result = "OK";
            }

            Reply reply = Reply.Text(result);
            reply.SetCookie = setCookie;
            return reply;
        }

        static string ReadSessionCookie(string header)
        {
            foreach (string part in (header ?? "").Split(';', ','))
            {
                string[] kv = part.Trim().Split(new[] { '=' }, 2);
                if (kv.Length == 2 && kv[0] == SessionCookie) return kv[1];
            }
            return null;
        }

        public static Dictionary<string, string> ParseForm(string text, Encoding encoding)
        {
            var form = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string pair in (text ?? "").Split('&'))
            {
                if (pair.Length == 0) continue;
                string[] kv = pair.Split(new[] { '=' }, 2);
                form[HttpUtility.UrlDecode(kv[0], encoding)] = kv.Length > 1 ? HttpUtility.UrlDecode(kv[1], encoding) : "";
            }
            return form;
        }

        public static string Get(Dictionary<string, string> form, string key) =>
            form.TryGetValue(key, out string value) ? value : "";

        // the bytes of the first part with a file name in a multipart/form-data body
        static byte[] FilePart(byte[] body, string contentType)
        {
            Match m = Regex.Match(contentType ?? "", "boundary=\"?([^\";]+)\"?");
            if (!m.Success) return null;
            byte[] delimiter = Latin1.GetBytes("--" + m.Groups[1].Value);
            byte[] headerEnd = Latin1.GetBytes("\r\n\r\n");

            int start = IndexOf(body, delimiter, 0);
            while (start >= 0)
            {
                int contentStart = IndexOf(body, headerEnd, start);
                if (contentStart < 0) return null;
                int next = IndexOf(body, delimiter, contentStart + 4);
                if (next < 0) return null;
                string headers = Latin1.GetString(body, start, contentStart - start);
                if (headers.IndexOf("filename=", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    int end = next;
                    if (end >= 2 && body[end - 2] == '\r' && body[end - 1] == '\n') end -= 2;
                    var file = new byte[Math.Max(0, end - (contentStart + 4))];
                    Array.Copy(body, contentStart + 4, file, 0, file.Length);
                    return file;
                }
                start = next;
            }
            return null;
        }

        static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j]) j++;
                if (j == pattern.Length) return i;
            }
            return -1;
        }
    }
}
