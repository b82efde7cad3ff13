using PelveNex.CorrectionEngine.Settings;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using System.ComponentModel.Composition;
using System.Windows;

namespace Solvanex.Correction.CreativeBlur
{
  /// <summary>
  /// CreativeBlur correction.
  /// </summary>
  [PartCreationPolicy(CreationPolicy.Shared)]
  internal class CreativeBlurCorrection : ICreativeBlurCorrection, ICorrectionDescriptor<ICreativeBlurCorrection>
  {
    #region Properties

    /// <summary>
    /// Gets or sets a value indicating whether the correction is active or not.
    /// </summary>
    /// <value>
    /// <c>true</c> if the correction is active, <c>false</c> otherwise.
    /// </value>
    public bool Active { get; set; }

    /// <summary>
    /// Gets or sets the center point of the CreativeBlur correction.
    /// </summary>
    /// <value>The center point of the CreativeBlur correction.</value>
    public Point CenterPoint { get; set; }

    /// <summary>
    /// Gets or sets the diffusion of the CreativeBlur correction.
    /// </summary>
    /// <value>The diffusion of the CreativeBlur correction.</value>
    public float Diffusion { get; set; }

    /// <summary>
    /// Gets or sets the intensity of the CreativeBlur correction.
    /// </summary>
    /// <value>The intensity of the CreativeBlur correction.</value>
    public float Intensity { get; set; }

    /// <summary>
    /// Gets or sets the smearing radius of the CreativeBlur correction.
    /// </summary>
    /// <value>The smearing radiusof the CreativeBlur correction.</value>
    public float Radius { get; set; }

    /// <summary>
    /// Gets or sets the roundness of the CreativeBlur correction.
    /// </summary>
    /// <value>The roundness of the CreativeBlur correction.</value>
    public float Roundness { get; set; }

    /// <summary>
    /// Gets or sets the transition of the CreativeBlur correction.
    /// </summary>
    /// <value>The transition of the CreativeBlur correction.</value>
    public float Transition { get; set; }

    /// <summary>
    /// Gets or sets the mode of the CreativeBlur correction.
    /// </summary>
    /// <value>The mode of the CreativeBlur correction.</value>
    public CreativeBlurMode Mode { get; set; }

    #endregion
  }
}
