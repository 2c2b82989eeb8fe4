// Stand-in for the suite's web server: serves a folder's files and launch parameters, checks the
// token it was started with, and appends each status and hub post to a log, a line each.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Fennotra.Native.Common.Constants;

namespace Fennotra.Stubs
{
    public static class StubServer
    {
        // StubServer.exe <port> <token> <folder> <log file>
        public static void Main(string[] args)
        {
            Start(int.Parse(args[0]), args[1], args[2], args[3]);
            Console.WriteLine($"Listening on http://127.0.0.1:{args[0]}/");
            Thread.Sleep(Timeout.Infinite);
        }

        public static HttpListener Start(int port, string token, string folder, string logFile)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }
                    try { Answer(context, token, folder, logFile); }
                    catch (Exception ex) { Console.Error.WriteLine(ex); }
                    finally { context.Response.Close(); }
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        private static void Answer(HttpListenerContext context, string token, string folder, string logFile)
        {
            var response = context.Response;
            if (context.Request.Headers["Token"] != token)
            {
                response.StatusCode = 401;
                return;
            }

            string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath.TrimStart('/'));
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }

            byte[] answer;
            if (path.StartsWith(AppSettings.DownloadFileURL + "/") || path.StartsWith(AppSettings.GetAppLaunchParameterURL + "/"))
            {
                string name = path.Substring(path.IndexOf('/', path.IndexOf('/') + 1) + 1);
                string file = Path.Combine(folder, path.StartsWith(AppSettings.DownloadFileURL) ? name : name + ".json");
                if (name.Contains("..") || !File.Exists(file))
                {
                    response.StatusCode = 404;
                    return;
                }

                answer = File.ReadAllBytes(file);
            }
            else if (path.StartsWith(AppSettings.SetNativeAppStatusURL + "/") || path == AppSettings.UpdatePrintDocumentsStatusURL
                     || path == AppSettings.SelectedFolderURL)
            {
                File.AppendAllText(logFile, $"{path} {body}".Trim() + Environment.NewLine);

                answer = Encoding.UTF8.GetBytes("{\"Error\":false,\"Message\":\"Received\"}");
            }
            else
            {
                response.StatusCode = 404;
                return;
            }

            response.ContentLength64 = answer.Length;
            response.OutputStream.Write(answer, 0, answer.Length);
        }
    }
}
