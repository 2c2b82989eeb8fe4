// Stand-in for Fennotra.Printing.Utility.exe, the print dialog and printer: the settings are the
// first line of printsettings.txt beside it (none: the dialog was cancelled), and printing copies
// the file with those settings into the spool folder beside it.
using System;
using System.IO;

namespace Fennotra.Stubs
{
    public static class PrintingUtility
    {
        public static void Main(string[] args)
        {
            string home = AppDomain.CurrentDomain.BaseDirectory;
            if (args.Length == 1 && args[0] == "printsettings")
            {
                string settingsFile = Path.Combine(home, "printsettings.txt");
                Console.WriteLine(File.Exists(settingsFile) ? File.ReadAllLines(settingsFile)[0] : "Cancelled");
            }
            else if (args.Length == 3 && args[0] == "print")
            {
                string spool = Path.Combine(home, "spool");
                string name = Path.GetFileName(args[1]);
                Directory.CreateDirectory(spool);
                File.Copy(args[1], Path.Combine(spool, name), true);
                File.WriteAllText(Path.Combine(spool, name + ".settings"), args[2]);
                Console.WriteLine($"Printed {name}");
            }
            else
            {
                Console.WriteLine("Unknown command");
            }
        }
    }
}
