/*
 * Implements the platform-neutral host members on System.IO and Task, and leaves processes,
 * application close, the app's folders and its name abstract for each platform.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Fennotra.Native.Common.Interfaces;

namespace Fennotra.Native.Common.Services
{
    /// <summary>
    /// Platform-neutral file and folder members; each platform supplies its folders and processes.
    /// </summary>
    public abstract class HostingService : IHostingService
    {
        public string PathCombine(params string[] paths)
        {
            // A later rooted part discards the earlier ones, e.g. ("a", "/b") gives "/b".
            return Path.Combine(paths);
        }

        public string GetTempPath()
        {
            return Path.GetTempPath();
        }

        public string GUID()
        {
            // A new 36-character hyphenated GUID on each call, which serves as a unique file name.
            return Guid.NewGuid().ToString();
        }

        public string GetFileName(string filePath)
        {
            return Path.GetFileName(filePath);
        }

        public Task PutTaskDelay(int milliseconds)
        {
            return Task.Delay(milliseconds);
        }

        public bool DirectoryExists(string dirPath)
        {
            return Directory.Exists(dirPath);
        }

        public void DeleteDirectory(string dirPath)
        {
            // Recursive: removes the folder with all its contents.
            Directory.Delete(dirPath, true);
        }

        public void CreateDirectory(string dirPath)
        {
            // Does nothing if the folder already exists, and creates any missing parents.
            Directory.CreateDirectory(dirPath);
        }

        public void DeleteFile(string filePath)
        {
            // No error when the file is missing.
            File.Delete(filePath);
        }

        public string[] ReadDirectory(string dirPath)
        {
            // Full paths of the folder's files only, not of its subfolders.
            return Directory.GetFiles(dirPath);
        }

        public abstract void StartProcess(string filePathWithExt);
        public abstract void CloseApplication();
        public abstract string GetInstallationFolder();
        public abstract string GetJDDownloadsFolder();
        public abstract string GetJDCheckoutFolder();
        public abstract string GetJDPrintFolder();
        public abstract string GetAppName();
    }
}
