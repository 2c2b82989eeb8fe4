using System.Threading.Tasks;
using Fennotra.Native.Common.Models;

namespace Fennotra.Native.Common.Interfaces
{
    /// <summary>
    /// Talks to the web server on behalf of the signed-in user.
    /// </summary>
    public interface IJDHttpClient
    {
        /// <summary>
        /// Posts the JSON text (or nothing) to the path below the server's URL and returns the
        /// answer's text; a refused request throws with the status, e.g. "(401) Unauthorized".
        /// </summary>
        Task<string> JDPost(string relativeUrl, string jsonData);

        /// <summary>
        /// The full URL of a path and the headers that identify the user, for other transports.
        /// </summary>
        RequestInfo GetRequestInfo(string relativeUrl);
    }
}
