using System.Threading.Tasks;
using Fennotra.Native.BusinessLayer.Models;

namespace Fennotra.Native.BusinessLayer.Interfaces
{
    /// <summary>
    /// Posts to the server's hub, which hands the news to the web app.
    /// </summary>
    public interface IHubService
    {
        Task<HubResponse> UpdatePrintDocumentsStatus(PrintDocumentsStatus printDocumentsStatus);
        Task<HubResponse> UpdateSelectedFolder(string folderPath);
    }
}
