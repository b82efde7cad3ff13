#region 

using System.ComponentModel.Composition;
using PelveNex.CorrectionEngine.Settings;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using PelveNex.CorrectionEngine.Settings.Validators;

#endregion

namespace Solvanex.Correction.Vibrancy
{
    #region Description of the correction for OpticsProXML
    /// <summary>
    /// Interface used <br />
    /// Be careful, they have to be the same with Settings Service <br />
    /// The AppKitDefaultValue set the DefaultValue of the label <br />
    /// </summary>
    public interface IVibrancyCorrection : IBaseCorrection
    {
        /// <summary>
        /// Active property
        /// </summary>
        [AppKitCorrectionActivation]
        [AppKitKey("VibrancyActive")]
        [AppKitDefaultValue(false)]
        [AppKitNoCorrectionValue(false)]
        bool Active { get; set; }
        /// <summary>
        /// Intensity property
        /// </summary>
        [AppKitKey("VibrancyIntensity")]
        [AppKitDefaultValue(0)]
        [AppKitValueValidator(typeof(FloatValueRangeValidator), -100f, 100f)]
        float Intensity { get; set; }     
    }

    #endregion

    #region module (the instance is managed with MustExport)
    /// <summary>
    /// The module used to simplify code
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class VibrancyCorrection : IVibrancyCorrection, ICorrectionDescriptor<IVibrancyCorrection>
    {
        #region Interface implementation
        /// <summary>
        /// Vibrancy Active
        /// </summary>
        public bool Active { get; set; }
        /// <summary>
        /// Vibrancy Intensity
        /// </summary>
        public float Intensity { get; set; }
        #endregion
    }
    #endregion

}
