namespace Fennotra.Native.Common.Interfaces
{
    public interface IFileOperationUtility
    {
        bool FileExists(string filePath);

        /// <summary>
        /// Moves the file, replacing one of the same name at the destination.
        /// </summary>
        void MoveFile(string sourcePath, string destinationPath);
    }
}
