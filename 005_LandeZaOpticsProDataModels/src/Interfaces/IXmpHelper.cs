/*
 * Contract for a shared module that loads XMP data for a file source into metadata and EXIF
 * objects.
 */
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using PelveNex.CorrectionEngine.Interfaces.Metadata;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using System;

namespace LandeZa.OpticsPro.DataModels.Interfaces
{
    [ExportModuleType]
    public interface IXmpHelper : ISharedModule
    {
        bool LoadFromXmp(IDopFileSource fileSource, IDOPMetadataSetter metadata, IExif exif);

        /// <summary>
        /// The date is nullable, so callers must handle the case where no date is returned.
        /// </summary>
        DateTime? GetXmpModificationDate(IDopFileSource fileSource);
    }
}
