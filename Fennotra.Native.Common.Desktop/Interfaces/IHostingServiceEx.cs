/*
 * Adds desktop hosting operations: opening a directory and opening a file for editing.
 */
using Fennotra.Native.Common.Interfaces;

namespace Fennotra.Native.Common.Desktop.Interfaces
{
    public interface IHostingServiceEx : IHostingService
    {
        void OpenDirectory(string dirPath);
        void StartProcessForEdit(string filePathWithExt);
    }
}
