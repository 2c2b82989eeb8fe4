using System.Threading.Tasks;

namespace Fennotra.Native.Common.Interfaces
{
    public interface ICompressionUtility
    {
        /// <summary>
        /// Extracts the zip archive into the folder and returns how many files it held.
        /// </summary>
        Task<int> ExtractArchive(string folderPath, string archivePath);
    }
}
