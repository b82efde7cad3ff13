/*
 * Immutable data contract carrying one image processing request to IDopCor.Process: source path,
 * named parameters, output targets and the XMP flag. The constructor stores the given references
 * as they are. The private setters let the data contract serializer fill the properties when the
 * object is rebuilt on the receiving side.
 */
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using PelveNex.DopCor.Interfaces;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LandeZa.OpticsPro.Processing
{
    [DataContract]
    public class ProcessSettings : IProcessSettings
    {
        public ProcessSettings(string sourceImagePath,
            IDictionary<string, object> processingParameters,
            IEnumerable<IFileOutputSettings> outputSettings,
            bool preserveXMPMetadata)
        {
            SourceImagePath = sourceImagePath;
            ProcessingParameters = processingParameters;
            OutputSettings = outputSettings;
            PreserveXMPMetadata = preserveXMPMetadata;
        }

        [DataMember]
        public string SourceImagePath { get; private set; }

        [DataMember]
        public IDictionary<string, object> ProcessingParameters { get; private set; }

        [DataMember]
        public IEnumerable<IFileOutputSettings> OutputSettings { get; private set; }

        [DataMember]
        public bool PreserveXMPMetadata { get; private set; }
    }
}
