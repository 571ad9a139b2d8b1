/*
 * Every public method builds a request body and content type and passes it to MakeHttpRequest.
 * That method sends the caller's cookies, reads the whole response into responseData and adds the
 * cookies the server sets to the same collection, so a session carries over from call to call.
 * Failures come back as the exception's message rather than being thrown, and that includes an
 * HTTP error status, which GetResponse raises as a WebException.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace Ixrodex.BolUtils.Shared
{
    /// <summary>
    /// Richieste HTTP verso la BOL, con i cookie della sessione: restituiscono "OK" se il server ha risposto
    /// con successo, altrimenti il motivo dell'errore.
    /// </summary>
    public static class HttpHelper
    {
        public static string MakeHttpPostRequest(string url, string postData, bool keepAlive, ref CookieCollection cookies, out string responseData)
        {
            // A null postData still sends a POST, with an empty body.
            return MakeHttpRequest(url, "application/x-www-form-urlencoded", Encoding.UTF8.GetBytes(postData ?? ""), keepAlive, ref cookies, out responseData);
        }

        public static string MakeHttpGetRequest(string url, ref CookieCollection cookies, out string responseData)
        {
            // Passing no content leaves the request at its default GET method.
            return MakeHttpRequest(url, null, null, true, ref cookies, out responseData);
        }

        public static string UploadFilesToRemoteUrl(string url, string[] files, out string responseData, ref CookieCollection cookies, bool keepAlive)
        {
            // The boundary is built from the clock's ticks in hex, so it differs from call to
            // call.
            string boundary = "----------" + DateTime.Now.Ticks.ToString("x");

            using (MemoryStream body = new MemoryStream())
            {
                foreach (string file in files)
                {
                    string header = string.Format("--{0}\r\nContent-Disposition: form-data; name=\"file\"; filename=\"{1}\"\r\nContent-Type: application/octet-stream\r\n\r\n", boundary, Path.GetFileName(file));
                    byte[] headerBytes = Encoding.UTF8.GetBytes(header);
                    // Each file is read whole into memory; a missing file throws here, outside
                    // MakeHttpRequest's try, so the caller gets the exception.
                    byte[] fileBytes = File.ReadAllBytes(file);
                    body.Write(headerBytes, 0, headerBytes.Length);
                    body.Write(fileBytes, 0, fileBytes.Length);
                    body.Write(Encoding.ASCII.GetBytes("\r\n"), 0, 2);
                }
                // With an empty files array the body is just this closing delimiter.
                byte[] trailer = Encoding.ASCII.GetBytes(string.Format("--{0}--\r\n", boundary));
                body.Write(trailer, 0, trailer.Length);

                return MakeHttpRequest(url, "multipart/form-data; boundary=" + boundary, body.ToArray(), keepAlive, ref cookies, out responseData);
            }
        }

        private static string MakeHttpRequest(string url, string contentType, byte[] content, bool keepAlive, ref CookieCollection cookies, out string responseData)
        {
            responseData = "";
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.KeepAlive = keepAlive;
                // A fresh container is filled from cookies on every call; a null collection makes
                // Add throw, and that comes back as the error message.
                request.CookieContainer = new CookieContainer();
                request.CookieContainer.Add(request.RequestUri, cookies);

                if (content != null)
                {
                    request.Method = "POST";
                    request.ContentType = contentType;
                    request.ContentLength = content.Length;
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(content, 0, content.Length);
                    }
                }

                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    responseData = reader.ReadToEnd();
                    cookies.Add(response.Cookies);
                    return "OK";
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
