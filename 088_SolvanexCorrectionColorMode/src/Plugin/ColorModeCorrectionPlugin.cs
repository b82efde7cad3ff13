/*
 * Registers the color-mode correction as a shared plugin. It supplies a fixed UI identifier, the
 * localized display name from the resources, the Color correction category, and a factory for its
 * view model. The generic arguments name ColorModePalette and ColorModeViewModel as the view and
 * view model types.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using Solvanex.Correction.ColorMode.View;
using Solvanex.Correction.ColorMode.ViewModel;
using Solvanex.Correction.Common.Plugin;
using LandeZa.OpticsPro.Interfaces;

namespace Solvanex.Correction.ColorMode.Plugin
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class ColorModeCorrectionPlugin: CorrectionPluginBase<ColorModePalette, ColorModeViewModel>
    {
        #region Overrides of ModuleBase

        private readonly Guid identifier = new Guid("{4EEBDED9-8A17-46A1-9863-01C2A29F5AD5}");
        public override Guid UIIdentifier
        {
            get { return identifier; }
        }

        #endregion

        #region Overrides of UICorrectionPluginBase

        public override string DisplayName
        {
            get { return Properties.Resources.ModuleDescription; }
        }

        #endregion

        #region Overrides of CorrectionPluginBase<ColorModePalette>

        public override CorrectionType CorrectionType
        {
            get { return CorrectionType.Color; }
        }

        /// <summary>
        /// Builds a new view model on every call; none is cached here.
        /// </summary>
        protected override ColorModeViewModel GenerateViewModel()
        {
            return new ColorModeViewModel();
        }

        #endregion
    }
}
