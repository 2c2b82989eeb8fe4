/*
 * Launches the desktop helper from a protocol URL. Main reads the command-line arguments and
 * parses the single URL argument into a Command. InitializeApplication then builds the shared
 * services, a status update is posted to the server, and the window matching the command's action
 * opens with those services passed in. The static service properties are null until
 * InitializeApplication runs, so anything that uses them, including UpdateStatusOnServer, must
 * come after it. With no URL, a test URL or an exception that escapes the branches, the process
 * shows an "Application is Installed" message and exits; unknown actions or extra arguments exit
 * silently.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using TELVOVIO.Native.DesktopApp.Views.ExportDocument;
using TELVOVIO.Native.DesktopApp.Views.PrintDocument;
using Fennotra.Hybrid.WebHandlers;
using Fennotra.Hybrid.WebHandlers.interfaces;

using Fennotra.Native.BusinessLayer.Desktop.Services;
using Fennotra.Native.BusinessLayer.Interfaces;
using Fennotra.Native.BusinessLayer.Models;
using Fennotra.Native.BusinessLayer.Models.Enums;
using Fennotra.Native.BusinessLayer.Services;
using Fennotra.Native.Common.Constants;
using Fennotra.Native.Common.Desktop.Interfaces;
using Fennotra.Native.Common.Desktop.Services;
using Fennotra.Native.Common.Interfaces;
using Fennotra.Native.Common.Services;
using Fennotra.Native.Common.Utilities;
using TELVOVIO.Native.DesktopApp.Views.OpenDocument;
using TELVOVIO.Native.DesktopApp.Views.SendMail;
using TELVOVIO.Native.DesktopApp.Views.SelectFolder;

using Fennotra.Native.Services;

using Newtonsoft.Json;


namespace TELVOVIO.Native.DesktopApp
{
    public static class Program
    {
        #region  Class Level Fields

        #region FENNOTRA

        /// <summary>
        /// Created in InitializeApplication from the command's URL, token, user name and API
        /// version; server calls made here and by the document and hub services built on it go
        /// through this client.
        /// </summary>
        private static IJDHttpClient _jdHttpClient { get; set; }

        private static IDocumentService _documentService { get; set; }

        private static IHostingServiceEx _hostingService { get; set; }

        private static ICompressionUtility _compressionUtility { get; set; }

        private static ISerializationUtilities _serializationUtilities { get; set; }

        private static IMailApi _mailApi { get; set; }

        /// <summary>
        /// Null until InitializeApplication runs, which is why both error handlers check it before
        /// logging.
        /// </summary>
        private static ILoggerUtility _loggerUtility { get; set; }

        private static IFileOperationUtility _fileOperationUtility { get; set; }

        private static ICommandParser _commandParser { get; set; }

        private static IPrintApi _printApi { get; set; }

        // This value is used for the Debug Mode . When we need to update state on server and also this program should do the planned action.
        // on the Eg ICommandParser.GetCommand("QUERY STRING")
        private static readonly bool _updateStatusAndPerformAction = true;

        #endregion

        /// <summary>
        /// Built when the class is initialized rather than in InitializeApplication, so the error
        /// handlers and the mail API can use it even if startup fails early.
        /// </summary>
        static IDialogServiceEx _dialogService { get; set; } = new DialogServiceEx();

        private static IHubService _hubService { get; set; }

        #endregion

        #region Main method of program as a Private entry point

        /// <summary>
        /// Windows Forms requires a single-threaded apartment for the UI thread, so Main must keep
        /// this attribute.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {

            // Handlers are attached first so later failures reach a message box; exceptions raised
            // on the UI thread while a form runs go to Application_ThreadException, not to the
            // catch below.
            Application.ThreadException += Application_ThreadException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;


            // Reversing before pushing leaves args[0] on top, so Peek sees the first argument; for
            // example args {"debug", url} pops "debug" and leaves one URL.
            Stack<string> argsStack = new Stack<string>(args.Reverse()); // the first argument on top
            bool debug = false;

            if (argsStack.Count > 0)
            {
                // The match is exact and case-sensitive; only a leading "debug" switches the
                // logger into debug mode, and any other first argument is left as the URL.
                debug = argsStack.Peek().Equals("debug");

                if (debug)
                {
                    argsStack.Pop();
                }
            }


            try
            {
                // Exactly one remaining argument is treated as the protocol URL; zero shows the
                // installed message and two or more exit without doing anything.
                if (argsStack.Count == 1) // protocol: jda://xxx
                {

                    string queryString = argsStack.Pop();
                    _commandParser = new CommandParser();
                    Command command = _commandParser.GetCommand(queryString);

                    // Blocks the STA thread on the async setup because Main is synchronous; when
                    // the command asks for parameters from the server, that extra request also
                    // finishes here before any form opens.
                    InitializeApplication(command, debug).GetAwaiter().GetResult(); //init fennotra and logger objects
                    _loggerUtility.LogInfo("Application initialization done.");
                    // The token is replaced with "***" before the URL is written to the debug log.
                    _loggerUtility.LogDebug(string.IsNullOrEmpty(command?.Token) ? queryString : queryString.Replace(command.Token, "***"));

                    if (command != null)
                    {
                        Task statusUpdate = Task.CompletedTask;
                        if (_updateStatusAndPerformAction)
                        {
                            // The post is started but not awaited here; for the form actions it
                            // runs in the background while Application.Run holds the thread, and
                            // only the install check waits for it.
                            statusUpdate = UpdateStatusOnServer(command.Token); //send update request to server
                        }

                        if (command.Action == CommandAction.SelectFolder)
                        {
                            // Both calls must precede creating the first window, since
                            // SetCompatibleTextRenderingDefault throws once a window exists, so
                            // each branch makes them just before its form.
                            Application.EnableVisualStyles();
                            Application.SetCompatibleTextRenderingDefault(false);
                            _loggerUtility.LogInfo("SelectFolder feature is launching.");
                            Application.Run(new SelectFolderForm(_documentService, _hubService, _hostingService,
                                            _compressionUtility, _loggerUtility, _fileOperationUtility));

                        }
                        else if (command.Action == CommandAction.ExportZippedDocument)//export
                        {
                            Application.EnableVisualStyles();
                            Application.SetCompatibleTextRenderingDefault(false);

                            _loggerUtility.LogInfo("ExportDocument feature is launching.");

                            // Both keys must be present in Data; a missing key throws and ends in
                            // the catch, which shows the installed message instead of the export
                            // window.
                            var exportFiles = new ExportFilesInfo
                            {
                                RemoteZippedFileName = command.Data["fileName"],
                                SelectedDirectoryPath = command.Data["directory"],
                            };

                            Application.Run(new ExportDocumentForm(_documentService, _hubService, _hostingService,
                                exportFiles, _compressionUtility, _loggerUtility, _fileOperationUtility));

                        }
                        else if (command.Action == CommandAction.InstallAppAction)
                        {
                            // This second post uses the "key" value from Data instead of the
                            // token, so the install check reports two statuses.
                            var keyUpdate = UpdateStatusOnServer(command.Data["key"]);
                            _loggerUtility.LogInfo("CheckApplicationInstalled feature is launching.");
                            // WaitAny on the single combined task waits until both posts have
                            // finished, and unlike Wait it does not throw if either failed, so the
                            // process exits with code 0 either way.
                            Task.WaitAny(Task.WhenAll(statusUpdate, keyUpdate)); // both posts must be made before the exit
                            Environment.Exit(0);
                        }
                        else if (command.Action == CommandAction.SendEmailAction)
                        {
                            Application.EnableVisualStyles();
                            Application.SetCompatibleTextRenderingDefault(false);

                            _loggerUtility.LogInfo("SendEmailOpenDefaultProgram feature is launching.");

                            // DataJsonStr either came in the URL or was replaced in
                            // InitializeApplication by the server response when
                            // ParameterFromServer was set.
                            var dataJsonStr = command.Data["DataJsonStr"];
                            var sendMailInfo = _serializationUtilities.Deserialize<SendMailInfo>(dataJsonStr, true);

                            Application.Run(new SendMailForm(_documentService, _hostingService,
                                                             sendMailInfo, _compressionUtility, _mailApi));

                        }
                        else if (command.Action == CommandAction.CheckoutDocument)// checkout in
                        {
                            Application.EnableVisualStyles();
                            Application.SetCompatibleTextRenderingDefault(false);

                            _loggerUtility.LogInfo("CheckoutDocument feature is launching.");

                            var dataJsonStr = command.Data["DataJsonStr"];
                            var checkoutDocInfo = _serializationUtilities.Deserialize<CheckoutDocInfo>(dataJsonStr, true);

                            Application.Run(new CheckoutForm(_documentService, _hostingService, checkoutDocInfo,
                                            _dialogService, _fileOperationUtility, _loggerUtility));

                        }
                        else if (command.Action == CommandAction.RetrievalOptimumUniversalizedFileFormatDocument)
                        {
                            Application.EnableVisualStyles();
                            Application.SetCompatibleTextRenderingDefault(false);

                            _loggerUtility.LogInfo("OpenDocument feature is launching.");

                            var dataJsonStr = command.Data["DataJsonStr"];
                            var openDocumentInfo = _serializationUtilities.Deserialize<OpenDocumentInfo>(dataJsonStr, true);

                            Application.Run(new OpenDocumentForm(_documentService, _hostingService, openDocumentInfo,
                                            _dialogService, _fileOperationUtility, _loggerUtility));

                        }
                        else if (command.Action == CommandAction.PrintDocument)
                        {

                            Application.EnableVisualStyles();
                            Application.SetCompatibleTextRenderingDefault(false);

                            _loggerUtility.LogInfo("PrintDocument feature is launching.");

                            var printFilesInfo = new PrintFilesInfo
                            {
                                RemoteZippedFileName = command.Data["fileName"],
                            };

                            Application.Run(new PrintDocumentForm(_documentService, _hostingService, _hubService,
                              printFilesInfo, _compressionUtility, _loggerUtility, _printApi));
                        }
                        else
                        {
                            // An action with no branch here ends the process silently with code 0.
                            Environment.Exit(0);
                        }
                    }
                    else if (queryString.ToLower().Equals("jda://test"))
                    {
                        ShowApplicationInstalled();
                    }
                }
                else if (argsStack.Count == 0)
                {
                    ShowApplicationInstalled();
                }
                else
                {
                    Environment.Exit(0);
                }
            }
            catch
            {
                // Any exception that escapes the branches above, such as a parse failure or a
                // missing Data key, ends here with the installed message and exit code 0.
                ShowApplicationInstalled();
            }
        }

        #endregion Main method of program as a Private entry point



        #region Initializing/building all dependent objects for passing on to selected view as arguments

        /// <summary>
        /// Construction order matters: the file utility and hosting service come first because the
        /// logger, compression utility and document service take them, and the HTTP client must
        /// exist before the document and hub services that wrap it.
        /// </summary>
        private static async Task InitializeApplication(Command command, bool debug)
        {
            _fileOperationUtility = new FileOperationUtility();

            if (command.Url.EndsWith(@"/"))
            {
                command.Url = command.Url.Remove(command.Url.Length - 1, 1);
            }

            // Besides the command's credentials, the client gets the fixed platform string
            // "WINDOWS" and its own HttpClient inside a wrapper.
            _jdHttpClient = new JDHttpClient(command.Url,
                                             command.Token,
                                             command.UserName,
                                             command.ApiVersion,
                                             "WINDOWS",
                                             new HttpClientWrapper(new HttpClient()));

            _serializationUtilities = new SerializationUtilities();


            _hostingService = new HostingServiceEx();

            // The debug flag from Main decides the logger's mode; the log location comes from the
            // hosting service's installation folder.
            _loggerUtility = new LoggerUtility(_hostingService.GetInstallationFolder(),  _hostingService.GetAppName(), _hostingService, debug);
            _compressionUtility = new CompressionUtility(_hostingService, _fileOperationUtility);
            _documentService = new DocumentServiceEx(_jdHttpClient, _hostingService, _loggerUtility, _fileOperationUtility);
            _hubService = new HubService(_jdHttpClient, _serializationUtilities);
            _mailApi = new MailAPIWindow(_dialogService, _hostingService);
            _printApi = new PrintAPIWindow(_hostingService, _loggerUtility);

            if (command.ParameterFromServer)
            {
                // When ParameterFromServer is set, the launch data is fetched by "paramKey" and
                // stored under DataJsonStr, overwriting any value from the URL, so the action
                // branches read it the same way in both cases.
                command.Data["DataJsonStr"] = await _jdHttpClient.JDPost(AppSettings.GetAppLaunchParameterURL + @"/" + command.Data["paramKey"], null);
            }
        }

        #endregion



        #region Helper Methods


        /// <summary>
        /// This method parses querystring such as "Url=TEST&Token=RECORD&Action=If&Data=Exist"
        /// </summary>
        /// <param name="queryStr">query string to pass.</param>
        /// <returns>Command Object with Key-value pair of data</returns>
        private static Command GetCommand(string queryStr)
        {

            // Values are read by position, not by name: the first five pairs must be URL, API
            // version, token, numeric action and a boolean, in that order.
            var keyValues = HttpUtility.ParseQueryString(queryStr);


            // Fewer than five pairs, a non-numeric action or a non-boolean fifth value make this
            // throw.
            Command command = new Command
            {
                Url = keyValues.Get(0),
                ApiVersion = keyValues.Get(1),
                Token = keyValues.Get(2),
                Action = (CommandAction)int.Parse(keyValues.Get(3)),
                ParameterFromServer = bool.Parse(keyValues.Get(4)),
                Data = new Dictionary<string, string>()
            };


            // Every pair after the fifth goes into Data under its own key, so
            // "&fileName=a.zip&directory=d" gives Data["fileName"] = "a.zip" and Data["directory"]
            // = "d"; a key repeated in the query arrives once with its values joined by commas.
            for (int i = 5; i < keyValues.AllKeys.Length; i++)
            {
                command.Data[keyValues.GetKey(i)] = keyValues.Get(i); //eg. fileName=80845.zip, companyId=80
            }

            return command;
        }


        /// <summary>
        /// Requires _jdHttpClient, so it can only run after InitializeApplication; the key is
        /// appended to the status URL after a "/".
        /// </summary>
        private static Task UpdateStatusOnServer(string key)
        {
            //Update NATIVE varification key
            return _jdHttpClient.JDPost(AppSettings.SetNativeAppStatusURL + @"/" + key, null);//the caller decides whether to wait for the result
        }

        #endregion


        #region Error Handlers

        /// <summary>
        /// Shows the message and the stack trace as two separate boxes; the logger check covers
        /// failures before InitializeApplication has created it.
        /// </summary>
        private static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            _dialogService.ShowMessageBox(e.Exception.Message);
            _dialogService.ShowMessageBox(e.Exception.StackTrace);

            if (_loggerUtility != null)
                _loggerUtility.Error(e.Exception);
        }

        /// <summary>
        /// Same reporting for exceptions on non-UI threads; ExceptionObject is cast to Exception
        /// for the message, trace and log.
        /// </summary>
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            _dialogService.ShowMessageBox((e.ExceptionObject as Exception).Message);
            _dialogService.ShowMessageBox((e.ExceptionObject as Exception).StackTrace);

            if (_loggerUtility != null)
                _loggerUtility.Error(e.ExceptionObject as Exception);
        }

        #endregion

        /// <summary>
        /// Waits for the message box to return before Environment.Exit ends the process with code
        /// 0.
        /// </summary>
        private static void ShowApplicationInstalled()
        {
            new DialogServiceEx().ShowMessageBox("Application is Installed").GetAwaiter().GetResult();
            Environment.Exit(0);
        }
    }
}
