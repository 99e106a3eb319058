using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using DraroRen.Commons;
using DraroRen.SQLLite;

namespace DraroRen.ConnectionManager
{
    /// <summary>
    /// Sends the app's HTTP requests with the login cookie and tells its listener the outcome: on success a dictionary with
    /// the body under the request id (and the cookies that the response set), on failure one with the message under
    /// Defines.KeyConnectionResponseMessage. The setting DRARO_SERVER, when set, takes the place of the scheme and host of
    /// every URL sent.
    /// </summary>
    public class NetworkCommunication
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseCookies = false });
        readonly INetworkCommunicationListener listener;

        public NetworkCommunication(INetworkCommunicationListener listener)
        {
            this.listener = listener;
        }

        static string ServerUrl(string url)
        {
            string server = Environment.GetEnvironmentVariable("DRARO_SERVER");
            if (string.IsNullOrEmpty(server))
            {
                return url;
            }
            return server.TrimEnd('/') + new Uri(url).PathAndQuery;
        }

        /// <summary>
        /// A GET when body is null, else a POST of body with the content type given.
        /// </summary>
        public async void SendRequest(string url, string contentType, string body, string requestID)
        {
            try
            {
                var request = new HttpRequestMessage(body == null ? HttpMethod.Get : HttpMethod.Post, ServerUrl(url));
                if (body != null)
                {
                    request.Content = new StringContent(body, Encoding.UTF8, contentType);
                }
                string cookies = SQLiteManager.SharedInstance().GetUserPreferences().Cookies;
                if (!string.IsNullOrEmpty(cookies))
                {
                    request.Headers.Add("Cookie", cookies);
                }
                using (var response = await client.SendAsync(request))
                {
                    string text = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        listener.notifyHTTPError(new Dictionary<string, object> { { Defines.KeyConnectionResponseMessage, (int)response.StatusCode + " " + response.ReasonPhrase } }, requestID);
                        return;
                    }
                    var result = new Dictionary<string, object> { { requestID, text } };
                    if (response.Headers.TryGetValues("Set-Cookie", out var setCookies))
                    {
                        result[Defines.KeyConnectionResponseCookies] = string.Join("; ", setCookies.Select(cookie => cookie.Split(';')[0]));
                    }
                    listener.notifyHTTPResponse(result, requestID);
                }
            }
            catch (Exception e)
            {
                listener.notifyHTTPError(new Dictionary<string, object> { { Defines.KeyConnectionResponseMessage, e.Message } }, requestID);
            }
        }
    }
}
