/*
 * Gives each test its own run: a fresh temp folder, a free loopback port and a stub server started
 * with that port, the token, the files folder and server.log. The helper is launched through bash
 * and start.sh, with RUN, PORT and TOKEN in its environment. Tests build links with Link and Json,
 * drive windows with Finish, Xdotool and QuitForm, and poll the run's logs through ServerLog,
 * ExplorerLog and HelperLog. Dispose stops the server and deletes the folder, so each run belongs
 * in a using block.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Fennotra.Stubs;
using Newtonsoft.Json;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Fennotra.Tests
{
    /// <summary>
    /// A run folder with the stub server, where the helper is started through start.sh as the
    /// browser starts it, on the display the tests run under.
    /// </summary>
    public sealed class HelperRun : IDisposable
    {
        /// <summary>
        /// Put into every link by default and handed to start.sh; one test asserts that this value
        /// never appears in the helper log.
        /// </summary>
        public const string Token = "secret-token";
        /// <summary>
        /// Looked up once per test process, by walking up from the folder holding the test
        /// binaries.
        /// </summary>
        private static readonly string StartScript = FindStartScript();
        private readonly HttpListener _server;

        public HelperRun()
        {
            Root = Path.Combine(Path.GetTempPath(), "fennotra-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Files);
            // Port 0 lets the OS choose a free port. The probe is stopped at once so the stub
            // server can bind the same number.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _server = StubServer.Start(Port, Token, Files, Path.Combine(Root, "server.log"));
        }

        public string Root { get; }
        public int Port { get; }
        public string Files => Path.Combine(Root, "files");
        public string App => Path.Combine(Root, "app");
        /// <summary>
        /// The folder under the run's home where the tests expect the helper's downloads. The
        /// folder dialog test expects it as the accepted default, and the print tests expect files
        /// under its Print subfolder.
        /// </summary>
        public string Downloads => Path.Combine(Root, "home", "Downloads", "Fennotra Document");

        public string[] ServerLog => ReadLines(Path.Combine(Root, "server.log"));
        public string[] ExplorerLog => ReadLines(Path.Combine(Root, "bin", "explorer.log"));

        /// <summary>
        /// Joins the text of every file in app/Logs with newlines. It returns an empty string until
        /// the helper creates the folder, so Contains checks can start polling at once.
        /// </summary>
        public string HelperLog => Directory.Exists(Path.Combine(App, "Logs"))
            ? string.Join("\n", Directory.GetFiles(Path.Combine(App, "Logs")).Select(File.ReadAllText))
            : string.Empty;

        public string Link(int action, string data = "", bool fromServer = false, string token = Token)
        {
            return $"jda://?Url=http://127.0.0.1:{Port}/&ApiVersion=1&Token={token}&Action={action}&ParameterFromServer={fromServer}{data}";
        }

        public static string Json(object data)
        {
            // Escapes the whole serialized object as one query value, so quotes and newlines in
            // fields such as a mail body survive the link.
            return "&DataJsonStr=" + Uri.EscapeDataString(JsonConvert.SerializeObject(data));
        }

        public void Zip(string name, params string[] entryNames)
        {
            // Each entry holds "content of " followed by its name, which the tests compare against
            // the extracted or copied files.
            using (var archive = ZipFile.Open(Path.Combine(Files, name), ZipArchiveMode.Create))
            {
                foreach (string entryName in entryNames)
                {
                    using (var writer = new StreamWriter(archive.CreateEntry(entryName).Open()))
                    {
                        writer.Write("content of " + entryName);
                    }
                }
            }
        }

        public Process Start(params string[] args)
        {
            // Each argument, start.sh included, is wrapped in single quotes so that spaces inside
            // links stay within one bash argument.
            var info = new ProcessStartInfo("bash", string.Join(" ", new[] { StartScript }.Concat(args).Select(a => "'" + a + "'")))
            {
                UseShellExecute = false
            };
            info.EnvironmentVariables["RUN"] = Root;
            info.EnvironmentVariables["PORT"] = Port.ToString();
            info.EnvironmentVariables["TOKEN"] = Token;
            return Process.Start(info);
        }

        /// <summary>
        /// Waits for the helper to exit, giving xdotool the command every second and a half while it runs.
        /// </summary>
        public static int Finish(Process helper, string xdotoolCommand = null, int seconds = 60)
        {
            for (var watch = Stopwatch.StartNew(); watch.Elapsed.TotalSeconds < seconds;)
            {
                // Each pass waits up to 1.5 s for exit before sending the command, so the first
                // key press comes about 1.5 s after the call. Once the time limit is reached, the
                // helper is killed by its executable name before the exception, so a stuck window
                // does not outlive the test.
                if (helper.WaitForExit(1500))
                {
                    return helper.ExitCode;
                }

                if (xdotoolCommand != null)
                {
                    Xdotool(xdotoolCommand);
                }
            }

            Process.Start("pkill", "-f \"Fennotra Construction Tools.exe\"").WaitForExit();
            throw new TimeoutException("The helper did not exit.");
        }

        public static void Xdotool(string command)
        {
            Process.Start("xdotool", command).WaitForExit();
        }

        /// <summary>
        /// Escape in the form's window, which presses its Quit button.
        /// </summary>
        public static string QuitForm(string title)
        {
            // xdotool finds the window by title, focuses it and waits (--sync) until the focus is
            // in place before sending Escape.
            return $"search --name \"{title}\" windowfocus --sync key Escape";
        }

        public static void WaitFor(Func<bool> condition, int seconds = 30)
        {
            // Checks the condition every 200 ms. When the time runs out it fails as an assertion,
            // not as a timeout exception.
            for (var watch = Stopwatch.StartNew(); !condition(); Thread.Sleep(200))
            {
                Assert.True(watch.Elapsed.TotalSeconds < seconds, "Timed out waiting for the helper.");
            }
        }

        public void Dispose()
        {
            _server.Stop();
            // rm does not follow the \\?\ link to /.
            Process.Start("rm", $"-rf \"{Root}\"").WaitForExit();
        }

        private static string[] ReadLines(string path)
        {
            // A log file that doesn't exist yet reads as no lines, so assertions made before the
            // program writes anything see an empty array.
            return File.Exists(path) ? File.ReadAllLines(path) : new string[0];
        }

        private static string FindStartScript()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // If no ancestor folder holds start.sh, dir becomes null past the root and the loop
            // ends in an exception.
            while (!File.Exists(Path.Combine(dir.FullName, "start.sh")))
            {
                dir = dir.Parent;
            }

            return Path.Combine(dir.FullName, "start.sh");
        }
    }
}
