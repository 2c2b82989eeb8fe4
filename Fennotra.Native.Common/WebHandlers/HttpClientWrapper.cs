/*
 * Builds a POST message on each call with the request's URL and headers, and sends it through the
 * HttpClient given to the constructor.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Fennotra.Hybrid.WebHandlers.interfaces;
using Fennotra.Native.Common.Models;

namespace Fennotra.Hybrid.WebHandlers
{
    /// <summary>
    /// Sends requests through one shared HttpClient, with the request's own headers.
    /// </summary>
    public class HttpClientWrapper : IHttpClientWrapper
    {
        private readonly HttpClient _httpClient;

        public HttpClientWrapper(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public Task<HttpResponseMessage> PostAsync(RequestInfo request, HttpContent content)
        {
            // A new message on each call, since an HttpRequestMessage can be sent only once.
            var message = new HttpRequestMessage(HttpMethod.Post, request.Url) { Content = content };
            foreach (var header in request.Headers)
            {
                // The result is ignored, so a header that cannot go on a request is dropped.
                message.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }

            return _httpClient.SendAsync(message);
        }
    }
}
