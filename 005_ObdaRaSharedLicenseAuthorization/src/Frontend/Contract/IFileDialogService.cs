namespace ObdaRa.Shared.License.Authorization.Frontend.Contract
{
    /// <summary>
    /// OpenFiles returns no file and SaveFile null when the user cancels.
    /// </summary>
    internal interface IFileDialogService
    {
        string[] OpenFiles(string filter, string fileName = null);
        string SaveFile(string filter, string fileName = null);
    }
}
