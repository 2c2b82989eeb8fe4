/*
 * Host services in one place: path building, the temporary folder, GUIDs, delays, folder and file
 * operations, process start, application close, and the install, download, checkout and print
 * folders and the app name.
 */
using System.Threading.Tasks;

namespace Fennotra.Native.Common.Interfaces
{
    /// <summary>
    /// The host's folders, files and processes.
    /// </summary>
    public interface IHostingService
    {
        string PathCombine(params string[] paths);
        string GetTempPath();
        string GUID();
        string GetFileName(string filePath);
        /// <summary>
        /// Returns a task that completes after the given number of milliseconds.
        /// </summary>
        Task PutTaskDelay(int milliseconds);
        bool DirectoryExists(string dirPath);
        void DeleteDirectory(string dirPath);
        void CreateDirectory(string dirPath);
        void DeleteFile(string filePath);
        string[] ReadDirectory(string dirPath);
        void StartProcess(string filePathWithExt);
        void CloseApplication();
        string GetInstallationFolder();
        string GetJDDownloadsFolder();
        string GetJDCheckoutFolder();
        string GetJDPrintFolder();
        string GetAppName();
    }
}
