/*
 * Appends timestamped lines to a per-day log file in the Logs subfolder of the given folder,
 * creating that subfolder when the logger is constructed.
 */
using System;
using System.IO;

namespace Update
{
    public class LoggerUtility
    {
        private string _logFile;

        public LoggerUtility(string installationFolder, string fileName)
        {
            // The date is fixed at construction, as in Logs\yyyyMMdd.update.log, so one instance
            // keeps writing to the same file even after midnight.
            this._logFile = Path.Combine(installationFolder, "Logs", $"{DateTime.Now.Date.ToString("yyyyMMdd")}.{fileName}.log");
            Directory.CreateDirectory(Path.GetDirectoryName(this._logFile));
        }

        public void Log(string txt)
        {
            if (!string.IsNullOrWhiteSpace(this._logFile))
            {
                string timeStamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                File.AppendAllText(this._logFile, $"{timeStamp} {txt}{Environment.NewLine}");
            }
        }
    }
}
