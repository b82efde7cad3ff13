/*
 * Plugs the crop tool into the correction host as a shared part. The constructor takes a ratio
 * provider, a preview-tool view-model factory and the preview tool exported under the contract
 * name "CropPreviewTool", and rejects any null one with ArgumentNullException. The base class asks
 * for the palette's view model through GenerateViewModel, which hands the three dependencies to a
 * new CropViewModel. It also reports a fixed identifier, a localized display name, the Geometry
 * category and a help view model built from a resource text.
 */
using Solvanex.Correction.Common.Interfaces;
using Solvanex.Correction.Common.Plugin;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.Crop.Interfaces;
using Solvanex.Correction.Crop.Properties;
using Solvanex.Correction.Crop.View;
using Solvanex.Correction.Crop.ViewModel;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.UI.Interfaces;
using System;
using System.ComponentModel.Composition;

namespace Solvanex.Correction.Crop.Plugin
{
	[PartCreationPolicy(CreationPolicy.Shared)]
	internal class CropCorrectionPlugin : CorrectionPluginBase<CropPalette, CropViewModel>
	{
		private readonly ICropRatioProvider cropRatioProvider;
		private readonly IPreviewToolViewModelFactory previewToolViewModelFactory;
		private readonly IPreviewTool cropPreviewTool;
		private readonly Guid identifier = new Guid(("{85EC7DAB-6AE5-400D-8845-A9858D1D3295}"));

		/// <summary>
		/// The named Import picks the crop-specific preview tool out of the IPreviewTool exports.
		/// </summary>
		[ImportingConstructor]
		public CropCorrectionPlugin(
			ICropRatioProvider cropRatioProvider,
			IPreviewToolViewModelFactory previewToolViewModelFactory,
			[Import("CropPreviewTool")]
			IPreviewTool cropPreviewTool)
		{
			if (cropRatioProvider == null)
			{
				throw new ArgumentNullException("cropRatioProvider");
			}

			if (previewToolViewModelFactory == null)
			{
				throw new ArgumentNullException("previewToolViewModelFactory");
			}

			if (cropPreviewTool == null)
			{
				throw new ArgumentNullException("cropPreviewTool");
			}

			this.cropRatioProvider = cropRatioProvider;
			this.previewToolViewModelFactory = previewToolViewModelFactory;
			this.cropPreviewTool = cropPreviewTool;
		}

		/// <summary>
		/// Constant for the life of the plugin, because the field is readonly and set once at
		/// construction.
		/// </summary>
		public override Guid UIIdentifier
		{
			get
			{
				return this.identifier;
			}
		}

		public override string DisplayName
		{
			get
			{
				return Resources.ToolCrop;
			}
		}

		public override CorrectionType CorrectionType
		{
			get
			{
				return CorrectionType.Geometry;
			}
		}

		/// <summary>
		/// Each call builds a new view model, but all of them share this plugin's ratio provider
		/// and preview tool.
		/// </summary>
		protected override CropViewModel GenerateViewModel()
		{
			return new CropViewModel(this.cropRatioProvider, this.previewToolViewModelFactory, this.cropPreviewTool);
		}

		protected override HelpViewModel GenerateHelpViewModel()
		{
			return new HelpViewModel(Resources.CropHelp);
		}
	}
}
