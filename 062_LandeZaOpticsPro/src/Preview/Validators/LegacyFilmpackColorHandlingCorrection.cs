/*
 * Sets FilmPackRenderingType on corrections parameters from a user setting, for both preview and
 * batch processing. FPv2 is chosen when UseLegacyFilmpackColorHandling is on, otherwise FPv3. The
 * correction class is the holder whose property the validator selects by expression.
 */
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility.Attributes;
using Solvanex.Processing.Properties;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Preview;

namespace LandeZa.OpticsPro.Preview.Validators
{
    [ExportModuleType]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LegacyFilmpackColorHandlingValidator : ICorrectionSettingsValidator
    {
        public ValidatorCompatibility Compatibility => ValidatorCompatibility.WhenPreviewProcessingItem | ValidatorCompatibility.WhenBatchProcessingItem;

        public void ValidateSettings(ICorrectionsParameters correctionsParameters, object data)
        {
            // The parameter is found through the property expression and overwritten on every
            // validation, whatever value it held before.
            var filmpackRenderingParam = correctionsParameters.GetCorrectionParameter<ILegacyFilmpackColorHandlingCorrection>(c => c.FilmPackRenderingType);

            if (Settings.Default.UseLegacyFilmpackColorHandling)
            {
                filmpackRenderingParam.SetValue(FilmPackRenderingType.FPv2, true);
            }
            else
            {
                filmpackRenderingParam.SetValue(FilmPackRenderingType.FPv3, true);
            }
        }
    }

    /// <summary>
    /// Plain holder for the rendering type; its descriptor is typed to the interface the validator
    /// looks the parameter up by.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    class LegacyFilmpackColorHandlingCorrection : ILegacyFilmpackColorHandlingCorrection, ICorrectionDescriptor<ILegacyFilmpackColorHandlingCorrection>
    {
        public FilmPackRenderingType FilmPackRenderingType { get; set; }
    }
}
