namespace Solvanex.Export.Common.Interfaces.Upload
{
    using Solvanex.Export.Interfaces.ExportItem;

    /// <summary>
    /// Marks an export item created for an upload export (PhotoUploadExportItemFactory); upload
    /// task factories and sessions select their items by this interface.
    /// </summary>
    public interface IPhotoUploadExportItem : IExportItem
    {
    }
}
