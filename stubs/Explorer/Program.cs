// Stand-in for explorer.exe, the shell's folder window: appends the folder it is asked to open to
// explorer.log beside it.
using System;
using System.IO;

namespace Fennotra.Stubs
{
    public static class Explorer
    {
        public static void Main(string[] args)
        {
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "explorer.log"),
                string.Join(" ", args) + Environment.NewLine);
        }
    }
}
