/*
 * Extracts a zip into a folder on a worker thread, creating each entry's subfolders, overwriting
 * same-named files and counting only file entries.
 */
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using Fennotra.Native.Common.Interfaces;

namespace Fennotra.Native.Common.Utilities
{
    public class CompressionUtility : ICompressionUtility
    {
        private readonly IHostingService _hostingService;
        private readonly IFileOperationUtility _fileOperationUtility;

        public CompressionUtility(IHostingService hostingService, IFileOperationUtility fileOperationUtility)
        {
            _hostingService = hostingService;
            _fileOperationUtility = fileOperationUtility;
        }

        /// <summary>
        /// Files of the archive replace those of the same name in the folder.
        /// </summary>
        public Task<int> ExtractArchive(string folderPath, string archivePath)
        {
            return Task.Run(() =>
            {
                int fileCount = 0;
                using (ZipArchive archive = ZipFile.OpenRead(archivePath))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        // FullName keeps the entry's inner folders, so "docs/a.pdf" lands in a
                        // docs subfolder of folderPath.
                        string entryPath = _hostingService.PathCombine(folderPath, entry.FullName);
                        // ExtractToFile needs the parent folder to exist; for a folder entry such
                        // as "docs/" this creates the docs folder itself.
                        _hostingService.CreateDirectory(Path.GetDirectoryName(entryPath));
                        if (string.IsNullOrEmpty(entry.Name))
                        {
                            continue; // a folder entry
                        }

                        entry.ExtractToFile(entryPath, true);
                        // Only files count, so an archive holding "docs/" and "docs/a.pdf" returns
                        // 1.
                        fileCount++;
                    }
                }

                return fileCount;
            });
        }
    }
}
