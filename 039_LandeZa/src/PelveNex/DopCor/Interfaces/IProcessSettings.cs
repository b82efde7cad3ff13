/*
 * Describes one processing request: the source image, named adjustment parameters, output targets
 * and whether to keep XMP metadata.
 */
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using System.Collections.Generic;

namespace PelveNex.DopCor.Interfaces
{
    public interface IProcessSettings
    {
        string SourceImagePath { get; }

        IDictionary<string, object> ProcessingParameters { get; }

        IEnumerable<IFileOutputSettings> OutputSettings { get; }

        bool PreserveXMPMetadata { get; }
    }
}
