/*
 * Registers the EXIF information panel as a shared MEF correction plugin that pairs the
 * ExifInfoPalette view with an ExifInfoViewModel. MEF injects every exported IMetadataFactory
 * through the importing constructor, and the plugin keeps that sequence and hands it to each view
 * model it generates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Solvanex.Interfaces.Image.Metadata;
using LandeZa.OpticsPro.Interfaces;
using Solvanex.Correction.Common.Plugin;
using Solvanex.Correction.Exif.View;
using Solvanex.Correction.Exif.ViewModel;
using Solvanex.Correction.Exif.Properties;

namespace Solvanex.Correction.Exif.Plugin
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class ExifInfoCorrectionPlugin : CorrectionPluginBase<ExifInfoPalette, ExifInfoViewModel>
    {
        private readonly IEnumerable<IMetadataFactory> metadataFactories;

        private readonly Guid identifier = new Guid("{24BF2C68-A9E0-4B41-BA03-A07EDAA15DF4}");

        [ImportingConstructor]
        public ExifInfoCorrectionPlugin(
            [ImportMany]
            IEnumerable<IMetadataFactory> metadataFactories)
        {
            this.metadataFactories = metadataFactories;
        }

        public override Guid UIIdentifier => this.identifier;

        public override string DisplayName => Resources.ExifInfoRollupLabel;

        /// <summary>
        /// default(CorrectionType) is the enum's zero value.
        /// </summary>
        public override CorrectionType CorrectionType => default(CorrectionType);

        protected override ExifInfoViewModel GenerateViewModel()
        {
            return new ExifInfoViewModel(this.metadataFactories);
        }
    }
}
