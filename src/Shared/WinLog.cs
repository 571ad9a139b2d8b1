/*
 * Writes entries to the Windows event log under the LiveTicket source, with one shortcut per entry
 * type. Stopwatch helpers log elapsed milliseconds, and a request dump logs the current web page
 * name, query string and form fields. All output goes through WriteMessage.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Web;
using System.Text;

namespace Ixrodex.BolUtils.Shared
{
    public static class WinLog
    {
        public static void WriteMessage(EventLogEntryType eventLogEntryType, string message, params object[] args)
        {
            string msg;
            // Format runs only when arguments are given, so a message without args may hold
            // literal braces; with args, unbalanced braces throw FormatException.
            if(args != null && args.Length > 0)
                msg = String.Format(message, args);
            else
                msg = message;
            EventLog.WriteEntry("LiveTicket", msg, eventLogEntryType);
        }

        public static void WriteInfo(string message, params object[] args)
        {
            WriteMessage(EventLogEntryType.Information, message, args);
        }

        public static void WriteWarning(string message, params object[] args)
        {
            WriteMessage(EventLogEntryType.Warning, message, args);
        }

        public static void WriteError(string message, params object[] args)
        {
            WriteMessage(EventLogEntryType.Error, message, args);
        }

        public static void StartTimer(Stopwatch sw)
        {
            StartTimer(sw, "");
        }

        public static void StartTimer(Stopwatch sw, string message)
        {
            // Reset before Start makes each timing begin at zero even when the same Stopwatch is
            // reused.
            sw.Reset();
            sw.Start();
            if (!String.IsNullOrEmpty(message))
                WriteInfo(message);
        }

        public static void StopTimer(Stopwatch sw, string message)
        {
            sw.Stop();
            if (!String.IsNullOrEmpty(message))
                WinLog.WriteInfo("{0}: {1}ms", message, sw.ElapsedMilliseconds);
        }

        public static void WriteRequestInfo()
        {
            // Outside an ASP.NET request nothing is logged.
            if (HttpContext.Current == null)
                return;
            var context = HttpContext.Current;
            if (context.Request == null)
                return;
            string nomePagina = Path.GetFileName(context.Request.PhysicalPath);
            string parametriURL = FormatNameValueCollection(context.Request.QueryString);
            string parametriFORM = FormatNameValueCollection(context.Request.Form);
            
            // The page name and parameters are passed as format arguments, so braces in request
            // values do not break String.Format.
            WriteInfo("{0}\r\n\r\nParemetri url:\r\n{1}\r\n\r\nParametri form:\r\n{2}\r\n", nomePagina, parametriURL, parametriFORM);
        }

        public static string FormatNameValueCollection(System.Collections.Specialized.NameValueCollection collection)
        {
            var sb = new StringBuilder();
            foreach (var key in collection.AllKeys)
            {
                if (sb.Length > 0)
                    sb.Append("\r\n");
                // The indexer joins a multi-valued key's values with commas; an empty collection
                // yields an empty string.
                sb.AppendFormat("{0}={1}", key, collection[key]);
            }
            return sb.ToString();
        }
    }
}
