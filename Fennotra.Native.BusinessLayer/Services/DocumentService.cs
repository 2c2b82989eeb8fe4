/*
 * Downloads a server file through WebClient into a GUID-named temporary file, reporting the total
 * size once and the bytes received on each progress event. GetCompressedDocument hands over that
 * temporary path, while GetDocument first moves the file into the chosen folder under the last
 * segment of the remote name. A download error is logged, the partial file removed and the message
 * passed to onError. Every path handed to the file system passes through GetFilePath.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Fennotra.Native.BusinessLayer.Interfaces;
using Fennotra.Native.Common.Constants;
using Fennotra.Native.Common.Interfaces;
using Fennotra.Native.Common.Models;

namespace Fennotra.Native.BusinessLayer.Services
{
    /// <summary>
    /// Downloads the server's files through WebClient with the user's headers, so a refused
    /// request reads "(401) Unauthorized".
    /// </summary>
    public class DocumentService : IDocumentService
    {
        private readonly IJDHttpClient _jdHttpClient;
        private readonly IHostingService _hostingService;
        private readonly ILoggerUtility _loggerUtility;
        private readonly IFileOperationUtility _fileOperationUtility;

        public DocumentService(IJDHttpClient jdHttpClient, IHostingService hostingService, ILoggerUtility loggerUtility,
            IFileOperationUtility fileOperationUtility)
        {
            _jdHttpClient = jdHttpClient;
            _hostingService = hostingService;
            _loggerUtility = loggerUtility;
            _fileOperationUtility = fileOperationUtility;
        }

        /// <summary>
        /// The path that the file system is given for a full path.
        /// </summary>
        protected virtual string GetFilePath(string fileName)
        {
            // Identity here; a subclass can override it to map paths before they reach the file
            // system, while GetDocument still hands onSuccess the unmapped path.
            return fileName;
        }

        public Task GetCompressedDocument(string remoteFileName, Action<long> onTotalLength, Action<long> onProgress,
            Func<string, Task> onSuccess, Action<string> onError)
        {
            return Download(remoteFileName, onTotalLength, onProgress, onSuccess, onError);
        }

        public Task GetDocument(string remoteFileName, string folderPath, Action<long> onTotalLength,
            Action<long> onProgress, Func<string, Task> onSuccess, Action<string> onError)
        {
            return Download(remoteFileName, onTotalLength, onProgress, tempFilePath =>
            {
                // The folder must exist before MoveFile copies into it; CreateDirectory does
                // nothing when it already exists.
                _hostingService.CreateDirectory(GetFilePath(folderPath));
                // Only the last segment of the remote name is kept, e.g. "docs/plan.pdf" becomes
                // "plan.pdf".
                string filePath = _hostingService.PathCombine(folderPath, _hostingService.GetFileName(remoteFileName));
                _fileOperationUtility.MoveFile(tempFilePath, GetFilePath(filePath));
                // Errors in the move above are not caught by Download, so they fault the returned
                // task instead of reaching onError.
                return onSuccess(filePath);
            }, onError);
        }

        public bool HaveWriteAccess(string folderPath)
        {
            string probePath = GetFilePath(_hostingService.PathCombine(folderPath, _hostingService.GUID()));
            try
            {
                // Disposing closes the handle so the delete can succeed; a failure to create or to
                // delete both return false.
                File.Create(probePath).Dispose();
                _hostingService.DeleteFile(probePath);
                return true;
            }
            catch (Exception ex)
            {
                _loggerUtility.LogDebug($"No write access to {folderPath}: {ex.Message}");
                return false;
            }
        }

        /// <summary>
        /// Downloads to a temporary file; on an error the file is removed and onError gets the message.
        /// </summary>
        private async Task Download(string remoteFileName, Action<long> onTotalLength, Action<long> onProgress,
            Func<string, Task> onSuccess, Action<string> onError)
        {
            string tempFilePath = GetFilePath(_hostingService.PathCombine(_hostingService.GetTempPath(), _hostingService.GUID()));
            // The remote name is escaped as one segment, so "a b/c.zip" is sent as
            // "a%20b%2Fc.zip".
            RequestInfo request = _jdHttpClient.GetRequestInfo(AppSettings.DownloadFileURL + "/" + Uri.EscapeDataString(remoteFileName));
            string error = null;

            using (var client = new WebClient())
            {
                foreach (var header in request.Headers)
                {
                    client.Headers[header.Key] = header.Value;
                }

                // Lets onTotalLength run only on the first progress event, while onProgress runs
                // on every one with the running byte count.
                bool lengthKnown = false;
                client.DownloadProgressChanged += (sender, e) =>
                {
                    if (!lengthKnown)
                    {
                        lengthKnown = true;
                        onTotalLength(e.TotalBytesToReceive);
                    }

                    onProgress(e.BytesReceived);
                };

                try
                {
                    _loggerUtility.LogDebug($"Downloading {remoteFileName}");
                    // An invalid URL, a refused request or a write failure all land in the catch
                    // below.
                    await client.DownloadFileTaskAsync(new Uri(request.Url), tempFilePath);
                }
                catch (Exception ex)
                {
                    _loggerUtility.Error(ex);
                    error = ex.Message;
                }
            }

            // onSuccess runs outside the try, after the WebClient is disposed and the download has
            // finished.
            if (error == null)
            {
                await onSuccess(tempFilePath);
            }
            else
            {
                // A failed download may have left a partial file, which is removed before onError
                // runs.
                if (_fileOperationUtility.FileExists(tempFilePath))
                {
                    _hostingService.DeleteFile(tempFilePath);
                }

                onError(error);
            }
        }
    }
}
