/*
 * Validates correction settings when an item is processed for preview. If the ICC correction
 * parameters have no output ICC profile, it asks the ICC helper service to apply the display
 * profile to those parameters. It is exported to the shared module with a shared creation policy,
 * and the service is required at construction.
 */
using System;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;

namespace Solvanex.Correction.ICC.Validator {
	[ExportInModule(typeof(ICorrectionSettingsValidator), typeof(ISharedModule))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class DisplayICCValidator : ICorrectionSettingsValidator {
		private readonly IIccHelperService iccService;

		[ImportingConstructor]
		public DisplayICCValidator(IIccHelperService iccService) {
			if (iccService == null) { throw new ArgumentNullException("iccService"); }

			this.iccService = iccService;
		}

		public ValidatorCompatibility Compatibility {
			get { return ValidatorCompatibility.WhenPreviewProcessingItem; }
		}

		public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data) {
			var iccCorrection = correctionsParameters.GetCorrectionParameter<IICCCorrection>(c => c.OutputICCProfile);
			if (!iccCorrection.HasValue) {
				iccService.ApplyDisplayIcc(correctionsParameters);
			}
		}
	}
}
