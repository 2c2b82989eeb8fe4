namespace Fennotra.Native.Common.Constants
{
    /// <summary>
    /// The application's name and the server's paths, below the URL that the link hands in.
    /// </summary>
    public static class AppSettings
    {
        public const string AppName = "Fennotra Construction Tools";

        public const string SetNativeAppStatusURL = "NativeApp/SetNativeAppStatus";
        public const string GetAppLaunchParameterURL = "NativeApp/GetAppLaunchParameter";
        public const string DownloadFileURL = "NativeApp/DownloadFile";
        public const string UpdatePrintDocumentsStatusURL = "Hub/UpdatePrintDocumentsStatus";
        public const string SelectedFolderURL = "Hub/SelectedFolder";
    }
}
