/*
 * Registers under the name GrainProvider as an ICorrectionProvider and adds a grain file path
 * setting to the base servicer. The path is stored and returned exactly as given, with no check
 * for null or existence.
 */
using System;
using PelveNex.Extensibility.Attributes;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Services;

namespace PelveNex.CorrectionEngine.Corrections.Providers
{
    [ExportModuleType("GrainProvider", typeof(ICorrectionProvider))]
    public sealed class GrainProvider : CorrectionProviderServicer
    {
        private string m_filePath;

        public String GrainFilePath
        {
            get
            {
                return m_filePath;
            }
            set
            {
                m_filePath = value;
            }
        }
    }
}
