namespace Fennotra.Native.BusinessLayer.Models.Enums
{
    /// <summary>
    /// The Action number of a link.
    /// </summary>
    public enum CommandAction
    {
        SelectFolder = 1,
        ExportZippedDocument = 2,
        InstallAppAction = 3,
        SendEmailAction = 4,
        CheckoutDocument = 5,
        RetrievalOptimumUniversalizedFileFormatDocument = 6,
        PrintDocument = 7,
    }
}
