using System;
using System.Threading.Tasks;

namespace Fennotra.Native.BusinessLayer.Interfaces
{
    /// <summary>
    /// Downloads the server's files with progress; onError gets the server's error text.
    /// </summary>
    public interface IDocumentService
    {
        /// <summary>
        /// Downloads the zip to a temporary file and hands its path to onSuccess.
        /// </summary>
        Task GetCompressedDocument(string remoteFileName, Action<long> onTotalLength, Action<long> onProgress,
            Func<string, Task> onSuccess, Action<string> onError);

        /// <summary>
        /// Downloads the file into the folder, replacing one of that name, and hands its path to onSuccess.
        /// </summary>
        Task GetDocument(string remoteFileName, string folderPath, Action<long> onTotalLength, Action<long> onProgress,
            Func<string, Task> onSuccess, Action<string> onError);

        bool HaveWriteAccess(string folderPath);
    }
}
