/*
 * Registers the channel mixer as a shared correction plugin for the FilmPack correction type. It
 * supplies a fixed UI identifier, a localized display name, and factory methods for the palette's
 * view model and help view model. The constructor captures the activation service, the feature and
 * the dispatcher helper singleton. GenerateViewModel hands these to each view model it creates.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using Solvanex.Correction.ChannelMixer.Feature;
using Solvanex.Correction.ChannelMixer.ViewModel;
using Solvanex.Correction.Common.Plugin;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.ChannelMixer.Properties;
using Solvanex.Correction.ChannelMixer.View;
using PelveNex.Extensibility;
using PelveNex.Helpers;
using PelveNex.Interfaces;

namespace Solvanex.Correction.ChannelMixer.Plugin
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    class ChannelMixerCorrectionPlugin : CorrectionPluginBase<ChannelMixerPalette, ChannelMixerViewModel>
    {
        private readonly IActivationService activationService;
        /// <summary>
        /// A constant GUID, so this palette has the same UI identifier every time the plugin is
        /// created.
        /// </summary>
        private readonly Guid identifier = new Guid("{9CA2E159-049C-4848-9D3B-728EF7F53E05}");
        private readonly IDispatcherHelper dispatcherHelper;
        private readonly IChannelMixerFeature feature;

        [ImportingConstructor]
        internal ChannelMixerCorrectionPlugin(IActivationService activationService, IChannelMixerFeature feature)
        {
            if (activationService == null)
                throw new ArgumentNullException("activationService");

            if(feature == null)
                throw new ArgumentNullException("feature");

            this.activationService = activationService;
            // Taken from the DispatcherHelper singleton rather than imported like the other
            // dependencies.
            dispatcherHelper = DispatcherHelper.Instance;

            this.feature = feature;
        }

        public override Guid UIIdentifier
        {
            get { return identifier; }
        }

        public override CorrectionType CorrectionType
        {
            get { return CorrectionType.FilmPack; }
        }

        public override string DisplayName
        {
            get { return Resources.ChannelMixer; }
        }

        /// <summary>
        /// Each call builds a fresh view model, but all of them share this plugin's activation
        /// service, dispatcher helper and feature instances.
        /// </summary>
        protected override ChannelMixerViewModel GenerateViewModel()
        {
            return new ChannelMixerViewModel(activationService, dispatcherHelper, feature);
        }

        protected override HelpViewModel GenerateHelpViewModel()
        {
            return new HelpViewModel(Resources.ChannelMixerHelp);
        }
    }
}
