/*
 * Drives a separate printing utility, found next to the application, to show print settings and to
 * print a file. Each public call builds an argument string and hands it to one shared runner. The
 * runner starts the utility hidden, collects its standard output as lines and stops it after one
 * minute. The call then returns the first output line, or an empty string when that line is empty
 * or there is no output. Exceptions are logged and give an empty string, while a timeout gives the
 * text "Process timed out".
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Fennotra.Native.BusinessLayer.Services;
using Fennotra.Native.Common.Desktop.Interfaces;
using Fennotra.Native.Common.Interfaces;
using Newtonsoft.Json;

namespace Fennotra.Native.BusinessLayer.Desktop.Services
{
    public class PrintAPIWindow : PrintApi
    {
        private readonly IHostingServiceEx _hostingService;
        private readonly ILoggerUtility _loggerUtility;

        /// <summary>
        /// Resolved once in the constructor from the application's startup folder.
        /// </summary>
        private readonly string _fennotraPrintUtilityPath;

        private readonly int TIMEOUT_MS = 60000;//1m

        public PrintAPIWindow(IHostingServiceEx hostingService, ILoggerUtility loggerUtility)
        {
            _hostingService = hostingService;
            _loggerUtility = loggerUtility;

            _fennotraPrintUtilityPath = _hostingService.PathCombine(Application.StartupPath, "Fennotra.Printing.Utility.exe");
        }


        /// <summary>
        /// Returns the settings text the utility prints, which a caller can pass back to PrintFile.
        /// </summary>
        public override string OpenPrintSettings()
        {
            var resultString = string.Empty;
            try
            {
                var result = RunProcessWithOutputAndTimeout("printsettings");

                if (result.Any() && !string.IsNullOrEmpty(result.First()))
            {
                    resultString = result.First();
                }
            }
            catch (Exception ex)
            {
                _loggerUtility.Error(ex);
            }

            return resultString;
        }

        public override string PrintFile(string filePath, string printSettings)
        {
            var resultString = string.Empty;
            try
            {
                // The name is taken before the path is serialized below, so the log shows the
                // plain file name.
                var fileName = _hostingService.GetFileName(filePath);

                // JSON serialization wraps each value in quotes and escapes backslashes and
                // quotes, so C:\a b.pdf is sent as "C:\\a b.pdf" and stays one argument.
                filePath = JsonConvert.SerializeObject(filePath);
                printSettings = JsonConvert.SerializeObject(printSettings);

                var args = "print " + filePath + " " + printSettings;

                // Only logged; the "|more" is part of the message text and is not run.
                _loggerUtility.LogDebug($"Fennotra.Printing.Utility.exe {args}|more");
                

                var result = RunProcessWithOutputAndTimeout(args);

                if (result.Any() && !string.IsNullOrEmpty(result.First()))
            {
                    resultString = result.First();

                    _loggerUtility.LogDebug($"{fileName} => {resultString}");
                }
            }
            catch (Exception ex)
            {
                _loggerUtility.Error(ex);
            }

            return resultString;
        }

        /// <summary>
        /// Both redirected pipes are read while the utility runs, so a full pipe cannot block it;
        /// a utility still running after one minute is stopped.
        /// </summary>
        private List<string> RunProcessWithOutputAndTimeout(string args)
        {
            var resultList = new List<string>();

            var process = new Process();

            process.StartInfo = new ProcessStartInfo
            {
                CreateNoWindow = true,
                UseShellExecute = false,
                WindowStyle = ProcessWindowStyle.Hidden,
                FileName = _fennotraPrintUtilityPath,
                Arguments = args,
                RedirectStandardError = true,
                RedirectStandardOutput = true
            };

            process.Start();
            var output = process.StandardOutput.ReadToEndAsync();
            // Standard error is drained but its text is dropped.
            process.StandardError.ReadToEndAsync();

            if (!process.WaitForExit(TIMEOUT_MS))
            {
                // On timeout the process is stopped and this text becomes the caller's result
                // string.
                process.Kill();
                process.Dispose();
                resultList.Add("Process timed out");
                return resultList;
            }

            // Reads every line; callers use just the first.
            var reader = new StringReader(output.Result);
            // Empty output yields an empty list, which both callers turn into an empty string.
            while (reader.Peek() >= 0)
            {
                resultList.Add(reader.ReadLine());
            }

            process.Dispose();
            return resultList;
        }
    }
}
