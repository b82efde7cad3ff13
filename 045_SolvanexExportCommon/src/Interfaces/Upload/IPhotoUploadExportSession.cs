/*
 * Extends an export session with upload output choices: whether original images are exported, and
 * the file output settings to use.
 */
namespace Solvanex.Export.Common.Interfaces.Upload
{
    using LandeZa.OpticsPro.Interfaces.OutputSettings;

    using Solvanex.Export.Interfaces.Session;

    public interface IPhotoUploadExportSession : IExportSession
    {
        bool ExportOriginalImages { get; set; }

        IFileOutputSettings OutputSettings { get; set; }

        void InitializeOutputSettings();
    }
}
