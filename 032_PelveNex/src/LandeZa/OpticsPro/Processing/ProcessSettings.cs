using LandeZa.OpticsPro.Interfaces.OutputSettings;
using PelveNex.DopCor.Interfaces;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System;

namespace LandeZa.OpticsPro.Processing
{
    /// <summary>
    /// DopCor Processing Settings
    /// </summary>
    [DataContract]
    public class ProcessSettings
        : IProcessSettings
    {
        public ProcessSettings(
            string sourceImagePath,
            IDictionary<string, Object> processingParameters,
            IEnumerable<IFileOutputSettings> outputSettings,
            bool preserveXMPMetadata)
        {
            SourceImagePath = sourceImagePath;
            // The dictionary is stored, not copied; processing writes "OutputRotation" into it.
            ProcessingParameters = processingParameters;
            OutputSettings = outputSettings;
            PreserveXMPMetadata = preserveXMPMetadata;
        }

        /// <summary>
        /// Gets the raw image source file path
        /// </summary>
        /// <value>
        /// A file path
        /// </value>
        [DataMember]
        public string SourceImagePath { get; private set; }

        /// <summary>
        /// Use to set process settings value as protype properties
        /// </summary>
        /// <remarks>
        /// The key correspond to the prototype property name
        /// The value is the prototype property value
        /// </remarks>
        [DataMember]
        public IDictionary<string, object> ProcessingParameters { get; private set; }

        /// <summary>
        /// List of output settings
        /// </summary>
        [DataMember]
        public IEnumerable<IFileOutputSettings> OutputSettings { get; private set; }

        /// <summary>
        /// Preserve XMP Metadata in XMP sidecar
        /// </summary>
        [DataMember]
        public bool PreserveXMPMetadata { get; private set; }
    }
}
