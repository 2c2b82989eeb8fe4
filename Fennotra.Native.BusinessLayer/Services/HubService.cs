/*
 * Serializes a payload to JSON, posts it to a hub path through the HTTP client and reads the
 * answer as a HubResponse; any failure becomes an error response instead of an exception.
 */
using System;
using System.Threading.Tasks;
using Fennotra.Native.BusinessLayer.Interfaces;
using Fennotra.Native.BusinessLayer.Models;
using Fennotra.Native.Common.Constants;
using Fennotra.Native.Common.Interfaces;

namespace Fennotra.Native.BusinessLayer.Services
{
    /// <summary>
    /// A failed post comes back as an error HubResponse with the failure's message.
    /// </summary>
    public class HubService : IHubService
    {
        private readonly IJDHttpClient _jdHttpClient;
        private readonly ISerializationUtilities _serializationUtilities;

        public HubService(IJDHttpClient jdHttpClient, ISerializationUtilities serializationUtilities)
        {
            _jdHttpClient = jdHttpClient;
            _serializationUtilities = serializationUtilities;
        }

        public Task<HubResponse> UpdatePrintDocumentsStatus(PrintDocumentsStatus printDocumentsStatus)
        {
            return Post(AppSettings.UpdatePrintDocumentsStatusURL, printDocumentsStatus);
        }

        public Task<HubResponse> UpdateSelectedFolder(string folderPath)
        {
            // A bare string serializes as a JSON string, e.g. C:\Docs is posted as "C:\\Docs".
            return Post(AppSettings.SelectedFolderURL, folderPath);
        }

        private async Task<HubResponse> Post(string relativeUrl, object data)
        {
            try
            {
                string answer = await _jdHttpClient.JDPost(relativeUrl, _serializationUtilities.Serialize(data));
                // Fields in the answer beyond Error and Message are ignored rather than failing.
                return _serializationUtilities.Deserialize<HubResponse>(answer, true);
            }
            catch (Exception ex)
            {
                // Covers status errors thrown by JDPost, network failures and unreadable JSON
                // alike.
                return new HubResponse { Error = true, Message = ex.Message };
            }
        }
    }
}
