using Fennotra.Native.BusinessLayer.Interfaces;

namespace Fennotra.Native.BusinessLayer.Services
{
    /// <summary>
    /// Base of each platform's print utility hand-over.
    /// </summary>
    public abstract class PrintApi : IPrintApi
    {
        public abstract string OpenPrintSettings();
        public abstract string PrintFile(string filePath, string printSettings);
    }
}
