/*
 * Posts content to a RequestInfo's URL with its headers and returns the raw response.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Fennotra.Native.Common.Models;

namespace Fennotra.Hybrid.WebHandlers.interfaces
{
    public interface IHttpClientWrapper
    {
        Task<HttpResponseMessage> PostAsync(RequestInfo request, HttpContent content);
    }
}
