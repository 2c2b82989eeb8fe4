/*
 * File existence checks, and moves done as copy-then-delete.
 */
using System.IO;
using Fennotra.Native.Common.Interfaces;

namespace Fennotra.Native.Common.Utilities
{
    public class FileOperationUtility : IFileOperationUtility
    {
        public bool FileExists(string filePath)
        {
            return File.Exists(filePath);
        }

        public void MoveFile(string sourcePath, string destinationPath)
        {
            // The source is deleted only after the copy succeeds, so a failed copy leaves it in
            // place.
            File.Copy(sourcePath, destinationPath, true);
            File.Delete(sourcePath);
        }
    }
}
