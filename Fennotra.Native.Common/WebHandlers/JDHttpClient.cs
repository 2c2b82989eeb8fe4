/*
 * Builds full URLs under the base URL with one header set of token, user name, API version and
 * platform, and posts JSON, turning a non-success status into an exception.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Fennotra.Hybrid.WebHandlers.interfaces;
using Fennotra.Native.Common.Interfaces;
using Fennotra.Native.Common.Models;

namespace Fennotra.Native.Services
{
    /// <summary>
    /// The server's client: every request carries the token, user name, API version and platform.
    /// </summary>
    public class JDHttpClient : IJDHttpClient
    {
        private readonly string _url;
        private readonly Dictionary<string, string> _headers;
        private readonly IHttpClientWrapper _httpClientWrapper;

        public JDHttpClient(string url, string token, string userName, string apiVersion, string platform,
            IHttpClientWrapper httpClientWrapper)
        {
            _url = url;
            _httpClientWrapper = httpClientWrapper;
            // A missing token, user name or API version becomes an empty value; platform is kept
            // as given.
            _headers = new Dictionary<string, string>
            {
                { "Token", token ?? string.Empty },
                { "UserName", userName ?? string.Empty },
                { "ApiVersion", apiVersion ?? string.Empty },
                { "Platform", platform }
            };
        }

        public RequestInfo GetRequestInfo(string relativeUrl)
        {
            // Joins with one slash, so a base ending in "/" yields "//"; every result shares the
            // same header dictionary.
            return new RequestInfo { Url = _url + "/" + relativeUrl, Headers = _headers };
        }

        public async Task<string> JDPost(string relativeUrl, string jsonData)
        {
            // A null body is sent as empty content.
            var content = new StringContent(jsonData ?? string.Empty, Encoding.UTF8, "application/json");
            using (HttpResponseMessage response = await _httpClientWrapper.PostAsync(GetRequestInfo(relativeUrl), content))
            {
                if (!response.IsSuccessStatusCode)
                {
                    // E.g. status 401 with reason Unauthorized throws "(401) Unauthorized".
                    throw new HttpRequestException($"({(int)response.StatusCode}) {response.ReasonPhrase}");
                }

                // The response is disposed only after its body is read.
                return await response.Content.ReadAsStringAsync();
            }
        }
    }
}
