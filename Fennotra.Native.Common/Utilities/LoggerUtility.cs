/*
 * Appends timestamped, levelled lines to a log file named at construction in the install folder's
 * Logs, skipping debug lines unless debug is on.
 */
using System;
using System.IO;
using Fennotra.Native.Common.Interfaces;

namespace Fennotra.Native.Common.Utilities
{
    /// <summary>
    /// Writes one log file a day into the install folder's Logs; debug lines only in debug mode.
    /// </summary>
    public class LoggerUtility : ILoggerUtility
    {
        /// <summary>
        /// Static, so all loggers share one lock and their appends never interleave.
        /// </summary>
        private static readonly object _lock = new object();
        private readonly string _logFile;
        private readonly bool _debug;

        public LoggerUtility(string installationFolder, string appName, IHostingService hostingService, bool debug)
        {
            string logsFolder = hostingService.PathCombine(installationFolder, "Logs");
            hostingService.CreateDirectory(logsFolder);
            // The name, yyyyMMdd.appName.log, is fixed when the logger is built, so a logger
            // running past midnight keeps writing to the earlier day's file.
            _logFile = hostingService.PathCombine(logsFolder, $"{DateTime.Now.Date.ToString("yyyyMMdd")}.{appName}.log");
            _debug = debug;
        }

        public void LogInfo(string text)
        {
            Log("INFO", text);
        }

        public void LogDebug(string text)
        {
            if (_debug)
            {
                Log("DEBUG", text);
            }
        }

        public void LogError(string text)
        {
            Log("ERROR", text);
        }

        public void Error(Exception exception)
        {
            // Message and stack trace, separated by a line break.
            Log("ERROR", exception.Message + Environment.NewLine + exception.StackTrace);
        }

        private void Log(string level, string text)
        {
            // Taken before the lock, so a thread that waited may write an earlier time after a
            // later one.
            string timeStamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            lock (_lock)
            {
                File.AppendAllText(_logFile, $"{timeStamp} {level} {text}{Environment.NewLine}");
            }
        }
    }
}
