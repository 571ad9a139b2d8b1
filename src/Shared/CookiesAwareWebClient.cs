/*
 * A WebClient that keeps one CookieContainer for its lifetime and attaches it to every HTTP
 * request it creates. Cookies set by one response are therefore sent on later requests from the
 * same instance.
 */
using System.Net;

namespace Ixrodex.BolUtils.Shared
{
    public class CookiesAwareWebClient : WebClient
    {
        private CookieContainer _CookieContainer;

        public CookieContainer CookieContainer
        {
            get { return _CookieContainer; }
        }

        public CookiesAwareWebClient()
        {
            _CookieContainer = new CookieContainer();
        }

        protected override WebRequest GetWebRequest(System.Uri address)
        {
            var req = base.GetWebRequest(address);

            // Non-HTTP requests are returned untouched, and KeepAlive false closes each connection
            // after its response.
            if (req is HttpWebRequest)
            {
                ((HttpWebRequest)req).CookieContainer = _CookieContainer;
                ((HttpWebRequest)req).KeepAlive = false;
            }

            return req;
        }
    }
}
