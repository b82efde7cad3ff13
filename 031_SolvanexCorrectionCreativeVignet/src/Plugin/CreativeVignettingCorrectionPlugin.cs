using System;
using System.ComponentModel.Composition;
using Solvanex.Correction.Common.Interfaces;
using Solvanex.Correction.Common.Plugin;
using Solvanex.Correction.CreativeVignetting.Feature;
using Solvanex.Correction.CreativeVignetting.View;
using Solvanex.Correction.CreativeVignetting.ViewModel;
using LandeZa.OpticsPro.Interfaces;
using PelveNex;
using PelveNex.Helpers;
using PelveNex.Interfaces;
using PelveNex.UI.Interfaces;
using Resources = Solvanex.Correction.CreativeVignetting.Properties.Resources;

namespace Solvanex.Correction.CreativeVignetting.Plugin
{
	/// <summary>
	/// Creative vignetting plugin
	/// </summary>
	/// <seealso cref="Dop.Correction.Common.Plugin.CorrectionPluginBase" />
	[PartCreationPolicy(CreationPolicy.Shared)]
	internal class CreativeVignettingCorrectionPlugin : CorrectionPluginBase<CreativeVignettingPalette, CreativeVignettingViewModel>
	{
		#region Fields
		/// <summary>
		/// Identifier of the plugin.
		/// </summary>
		private readonly Guid identifier = new Guid("84EFA7B9-9AD6-49C5-BDAC-370EEC393123");

		/// <summary>
		/// The Activation service.
		/// </summary>
		private readonly IActivationService activationService;

		/// <summary>
		/// The dispatcher helper to work with UI thread.
		/// </summary>
		private readonly IDispatcherHelper dispatcherHelper;

		/// <summary>
		/// The Creative Vignetting feature.
		/// </summary>
		private readonly ICreativeVignettingFeature feature;

		/// <summary>
		/// The preview tool.
		/// </summary>
		private readonly IPreviewTool previewTool;

		/// <summary>
		/// The preview tool view model factory.
		/// </summary>
		private readonly IPreviewToolViewModelFactory previewToolViewModelFactory;
		#endregion // Fields

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="CreativeVignettingCorrectionPlugin"/> class.
		/// </summary>
		/// <param name="activationService">The activation service.</param>
		/// <param name="feature">The feature.</param>
		/// <param name="previewTool">The preview tool.</param>
		/// <param name="previewToolViewModelFactory">The preview tool view model factory.</param>
		[ImportingConstructor]
		internal CreativeVignettingCorrectionPlugin(IActivationService activationService, ICreativeVignettingFeature feature, [Import("CreativeVignettingPreviewTool", typeof(IPreviewTool))] IPreviewTool previewTool, IPreviewToolViewModelFactory previewToolViewModelFactory)
		{
			// All four injected services are checked before any field is assigned, so a missing
			// MEF export fails composition here instead of later when the view model is built.
			if (activationService == null)
			{
				throw new ArgumentNullException("activationService");
			}

			if (feature == null)
			{
				throw new ArgumentNullException("feature");
			}

			// The preview tool is imported by the contract name "CreativeVignettingPreviewTool",
			// so an export under any other name is not picked up here.
			if (previewTool == null)
			{
				throw new ArgumentNullException("previewTool");
			}

			if (previewToolViewModelFactory == null)
			{
				throw new ArgumentNullException("previewToolViewModelFactory");
			}

			this.activationService = activationService;
			// The dispatcher helper is not injected; it is taken from the shared singleton
			// instance, so every view model of this plugin gets the same helper.
			dispatcherHelper = SingletonProviderBase<DispatcherHelper, IDispatcherHelper>.Instance;
			this.feature = feature;
			this.previewTool = previewTool;
			this.previewToolViewModelFactory = previewToolViewModelFactory;
		}
		#endregion // Constructors

		#region Public properties
		/// <summary>
		/// Unique identifier of the correction. Used by MEF.
		/// </summary>
		/// <value>
		/// The UI identifier.
		/// </value>
		public override Guid UIIdentifier
		{
			get
			{
				// This value is fixed and returned unchanged, so changing the GUID makes the host
				// see this correction as a different plugin.
				return identifier;
			}
		}

		/// <summary>
		/// Correction type.
		/// </summary>
		/// <value>
		/// The type of the correction.
		/// </value>
		public override CorrectionType CorrectionType
		{
			get
			{
				return CorrectionType.FilmPack;
			}
		}

		/// <summary>
		/// Name of the correction to display in UI.
		/// </summary>
		/// <value>
		/// The display name.
		/// </value>
		public override string DisplayName
		{
			get
			{
				// The display name comes from the localized resources, so it follows the UI
				// culture rather than the type name.
				return Resources.ArtisticVignetting;
			}
		}
		#endregion // Public properties

		#region Protected methods
		/// <summary>
		/// Generates the view model.
		/// </summary>
		/// <returns>
		/// The view Model instance
		/// </returns>
		protected override CreativeVignettingViewModel GenerateViewModel()
		{
			// A new view model is built on each call, but it receives the same shared feature,
			// activation service and preview tool that this plugin instance holds.
			return new CreativeVignettingViewModel(activationService, dispatcherHelper, feature, previewToolViewModelFactory, previewTool);
		}

		/// <summary>
		/// Generates the help view model.
		/// </summary>
		/// <returns>
		/// The view model instance
		/// </returns>
		protected override Common.ViewModel.HelpViewModel GenerateHelpViewModel()
		{
			// The help panel shows only the localized help text resource; no other state is passed
			// to it.
			return new Common.ViewModel.HelpViewModel(Resources.CreativeVignettingHelp);
		}
		#endregion // Protected methods
	}
}
