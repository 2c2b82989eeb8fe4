/*
 * Windows desktop variant of the document service: it hands its four dependencies to the base
 * service, keeps its own references to them, and changes only how a file name becomes a path, by
 * adding the Windows extended-length prefix.
 */
using Fennotra.Native.BusinessLayer.Services;
using Fennotra.Native.Common.Interfaces;
using Fennotra.Native.Common.Models;

namespace Fennotra.Native.BusinessLayer.Desktop.Services
{
    public class DocumentServiceEx : DocumentService
    {
        private IJDHttpClient _jdHttpClient;
        private IHostingService _hostingService;
        private ILoggerUtility _loggerUtility;
        private IFileOperationUtility _fileOperationUtility;

        public DocumentServiceEx(IJDHttpClient jdHttpClient, IHostingService hostingService, ILoggerUtility loggerUtility, IFileOperationUtility fileOperationUtility) : base(jdHttpClient, hostingService, loggerUtility, fileOperationUtility)
        {
            _jdHttpClient = jdHttpClient;
            _hostingService = hostingService;
            _loggerUtility = loggerUtility;
            _fileOperationUtility = fileOperationUtility;
        }

        /// <summary>
        /// The prefix lifts the usual Windows path-length limit and holds only for absolute paths,
        /// so "C:\docs\a.pdf" becomes "\\?\C:\docs\a.pdf".
        /// </summary>
        protected override string GetFilePath(string fileName)
        {
            return "\\\\?\\" + fileName;//this is a windows only logic, bulkier to provide class level interface.
        }
    }
}
