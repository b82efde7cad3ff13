namespace LandeZa.OpticsPro.IO
{
    /// <summary>
    /// The kind of file operation the EditingService starts; IONotificationService picks the
    /// window or message shown for it.
    /// </summary>
    public enum OperationType
    {
        CopyFile,
        CopyFiles,
        DeleteFile,
        DeleteFiles,
        MoveFile,
        MoveFiles,
        RenameFile,
        CreateFolder,
        RenameFolder
    }
}
