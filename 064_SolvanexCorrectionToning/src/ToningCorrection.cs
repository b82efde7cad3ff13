/*
 * Declares the toning correction's settings as properties that carry attributes. Each
 * CorrectionDefinition names the "Toning correction" group and a key, and each constraint
 * attribute gives the allowed values. The class is exported into the shared module as
 * IToningCorrection, and it is also its own ICorrectionDescriptor. With CreationPolicy.Shared the
 * container hands out a single instance. The view model reads and writes these values by property
 * name through the controller, and the validator rewrites ToningMode.
 */
using System;
using System.ComponentModel.Composition;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Constraints;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using PostSharp.Extensibility;

namespace Solvanex.Correction.Toning
{
    [ExportInModule(typeof(IToningCorrection), typeof(ISharedModule))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [MultiplyInherit(MultiplyInheritTypes.ExportOnly)]
    internal class ToningCorrection : IToningCorrection, ICorrectionDescriptor<IToningCorrection>
    {
        #region Properties

        [CorrectionDefinition("Toning correction", "<N:Active>")]
        [BooleanConstraint(false)]
        public Boolean Active
        { get; set; }

        /// <summary>
        /// UniqueConstraint takes the enum value as an Int64. Here the argument is Single, and the
        /// three style properties below name BlackAndWhite, Gold and Sepia.
        /// </summary>
        [CorrectionDefinition("Toning correction", "<N:ToningMode>")]
        [UniqueConstraint((Int64)ToningMode.Single)]
        public ToningMode ToningMode
        { get; set; }

        /// <summary>
        /// Separation has a range twice as wide as the intensities: -2 to 2 instead of -1 to 1.
        /// Each of these ranges has 0 as its third argument.
        /// </summary>
        [CorrectionDefinition("Toning correction", "<N:HighlighsLowlightsSeparation>")]
        [RangeConstraint(-2f, 2f, 0f)]
        public Single HighlighsLowlightsSeparation
        { get; set; }


        [CorrectionDefinition("Toning correction", "<N:Toning>")]
        [UniqueConstraint((Int64)ColorToning.BlackAndWhite)]
        public ColorToning Toning
        { get; set; }

        [CorrectionDefinition("Toning correction", "<N:Intensity>")]
        [RangeConstraint(-1f, 1f, 0f)]
        public Single ToningIntensity
        { get; set; }


        [CorrectionDefinition("Toning correction", "<N:LowlightToning>")]
        [UniqueConstraint((Int64)ColorToning.Gold)]
        public ColorToning LowlightToning
        { get; set; }

        [CorrectionDefinition("Toning correction", "<N:LowlightToningIntensity>")]
        [RangeConstraint(-1f, 1f, 0f)]
        public Single LowlightToningIntensity
        { get; set; }

        /// <summary>
        /// The two DisableDesaturation flags are declared here like the other settings, and the
        /// view model's preset rewrite does not touch them.
        /// </summary>
        [CorrectionDefinition("Toning correction", "<N:LowlightToningDisableDesaturation>")]
        [BooleanConstraint(false)]
        public Boolean LowlightToningDisableDesaturation
        { get; set; }


        [CorrectionDefinition("Toning correction", "<N:HighlightToning>")]
        [UniqueConstraint((Int64)ColorToning.Sepia)]
        public ColorToning HighlightToning
        { get; set; }

        [CorrectionDefinition("Toning correction", "<N:HighlightToningIntensity>")]
        [RangeConstraint(-1f, 1f, 0f)]
        public Single HighlightToningIntensity
        { get; set; }

        [CorrectionDefinition("Toning correction", "<N:HighlightToningDisableDesaturation>")]
        [BooleanConstraint(false)]
        public Boolean HighlightToningDisableDesaturation
        { get; set; }

        #endregion
    }
}
