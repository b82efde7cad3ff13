/*
 * Shared, exported implementation of `ITextureCorrection`. It holds the five settings as plain
 * auto-properties with no validation or change notification of its own.
 */
using System.ComponentModel.Composition;
using PelveNex.Extensibility.Attributes;
using PelveNex.CorrectionEngine.Settings.Interfaces;

namespace Solvanex.Correction.Texture
{
    [ExportModuleType]
    [PartCreationPolicy(CreationPolicy.Shared)]
    class TextureCorrection : ITextureCorrection, ICorrectionDescriptor<ITextureCorrection>
    {
        public bool Active { get; set; }
        public TextureType TextureType { get; set; }
        public float Opacity { get; set; }
        public int Seed { get; set; }
        public bool ApplyToning { get; set; }
    }
}
