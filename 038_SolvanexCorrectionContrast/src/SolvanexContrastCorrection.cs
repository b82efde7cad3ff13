/*
 * Shared, MEF-exported settings descriptor for the basic contrast correction. It holds an on/off
 * flag, a contrast level, a manual micro-contrast value, a micro-contrast auto switch and a
 * MicroContrastFeedback value. SolvanexContrastViewModel shows that feedback value while auto is
 * on and edits the manual value otherwise.
 */
using System.ComponentModel.Composition;
using PostSharp.Patterns.Model;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;

namespace Solvanex.Correction.Contrast
{
    [NotifyPropertyChanged]
    [Export(typeof(ISolvanexContrastCorrection))]
    [Export(typeof(IBaseCorrection))]
    [Export(typeof(ICorrectionDescriptor<ISolvanexContrastCorrection>))]
    [Export(typeof(ISharedModule))]
    [Export(typeof(IModuleBase))]
    [Export(typeof(IExtension))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class SolvanexContrastCorrection : ISolvanexContrastCorrection, ICorrectionDescriptor<ISolvanexContrastCorrection>
    {
        public bool Active { get; set; }

        public float Contrast { get; set; }

        public float MicroContrast { get; set; }

        public float MicroContrastFeedback { get; set; }

        public bool MicroContrastAuto { get; set; }
    }
}
