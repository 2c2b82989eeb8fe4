/*
 * Returns chosen print settings as a string, then prints a file with them.
 */
namespace Fennotra.Native.BusinessLayer.Interfaces
{
    public interface IPrintApi
    {
        string OpenPrintSettings();
        string PrintFile(string filePath, string printSettings);
    }
}
