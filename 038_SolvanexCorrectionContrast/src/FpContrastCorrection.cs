/*
 * Shared, MEF-exported settings descriptor for the fine-contrast correction. It holds an on/off
 * flag and four float adjustments: fine contrast, highlights, midtones and shadows. The
 * fine-contrast view model and the validator reach these values through the settings controller by
 * the IFpContrastCorrection interface.
 */
using System.ComponentModel.Composition;
using PostSharp.Patterns.Model;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;

namespace Solvanex.Correction.Contrast
{
    [NotifyPropertyChanged]
    [Export(typeof(IFpContrastCorrection))]
    [Export(typeof(IBaseCorrection))]
    [Export(typeof(ICorrectionDescriptor<IFpContrastCorrection>))]
    [Export(typeof(ISharedModule))]
    [Export(typeof(IModuleBase))]
    [Export(typeof(IExtension))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class FpContrastCorrection : IFpContrastCorrection, ICorrectionDescriptor<IFpContrastCorrection>
    {
        public bool Active { get; set; }

        public float FineContrast { get; set; }

        public float Highlights { get; set; }

        public float Midtones { get; set; }

        public float Shadows { get; set; }
    }
}
