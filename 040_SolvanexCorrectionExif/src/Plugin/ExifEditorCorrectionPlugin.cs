/*
 * Registers the Exif editor as a correction plugin. The base class pairs the ExifEditorPalette
 * view with an ExifEditorViewModel, which GenerateViewModel creates new on each call. The plugin
 * uses a fixed identifier and a localized display name.
 */
using System;
using System.ComponentModel.Composition;

using LandeZa.OpticsPro.Interfaces;

using Solvanex.Correction.Common.Plugin;
using Solvanex.Correction.Exif.View;
using Solvanex.Correction.Exif.ViewModel;
using Solvanex.Correction.Exif.Properties;


namespace Solvanex.Correction.Exif.Plugin
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    class ExifEditorCorrectionPlugin : CorrectionPluginBase<ExifEditorPalette, ExifEditorViewModel>
    {
        /// <summary>
        /// The hard-coded GUID keeps UIIdentifier the same in every run.
        /// </summary>
        private readonly Guid identifier = new Guid("{7EC298CF-7C55-48D3-9076-B8CC472BA395}");

        public override Guid UIIdentifier
        {
            get { return identifier; }
        }

        public override string DisplayName
        {
            get
            {
                return Resources.ExifEditorRollupLabel;
            }
        }

        protected override ExifEditorViewModel GenerateViewModel()
        {
            return new ExifEditorViewModel();
        }

        public override CorrectionType CorrectionType
        {
            // Returns the enum's default (zero) value rather than a named member.
            get { return default(CorrectionType); }
        }
    }
}
