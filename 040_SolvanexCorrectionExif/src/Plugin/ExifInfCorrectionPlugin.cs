using System;
using System.ComponentModel.Composition;
using Solvanex.Correction.Common.Plugin;
using Solvanex.Correction.Exif.View;
using Solvanex.Correction.Exif.ViewModel;
using Solvanex.Correction.Exif.Properties;
using LandeZa.OpticsPro.Interfaces;

namespace Solvanex.Correction.Exif.Plugin
{
    /// <summary>
    /// Think of a correction view model as the controller of a MVC pattern
    /// I do not expose a ICorrectionController, to insist on the fact that IT IS a view model$
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class ExifInfCorrectionPlugin : CorrectionPluginBase<ExifInfoPalette, ExifInfoViewModel>
    {
        /// <summary>
        /// A fixed value so the host recognises this panel across sessions. Changing it makes it
        /// appear to be a different panel.
        /// </summary>
        private readonly Guid identifier = new Guid("{24BF2C68-A9E0-4B41-BA03-A07EDAA15DF4}");

        public override System.Guid UIIdentifier
        {
            get { return identifier; }
        }

        public override string DisplayName
        {
            get { return Resources.ExifInfoRollupLabel; }
        }

        /// <summary>
        /// Called by the base class to build the view model for the palette.
        /// </summary>
        protected override ExifInfoViewModel GenerateViewModel()
        {
            return new ExifInfoViewModel();
        }

        /// <summary>
        /// Tells the host framework which kind of correction this panel belongs to.
        /// </summary>
        public override CorrectionType CorrectionType
        {
            get { return CorrectionType.ExifInfo; }
        }
    }
}
