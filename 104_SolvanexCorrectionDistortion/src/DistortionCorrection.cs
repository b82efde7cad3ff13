using System.ComponentModel.Composition;
using Solvanex.Correction.Common;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Settings;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Helpers;

namespace Solvanex.Correction.Distortion
{
    /// <summary>
    /// Distortion correction object plugin.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class DistortionCorrection : IDistortionCorrection, ICorrectionDescriptor<IDistortionCorrection>
    {
        #region Implementation of IDistortionCorrection
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="IDistortionCorrection"/> is active.
        /// </summary>
        /// <value>
        /// <c>true</c> if active; otherwise, <c>false</c>.
        /// </value>
        public bool Active { get; set; }
        /// <summary>
        /// Gets or sets the type of the distortion.
        /// </summary>
        /// <value>
        /// The type of the distortion.
        /// </value>
        public DistortionType DistortionType { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the distortion type is auto.
        /// </summary>
        /// <value>
        /// <c>true</c> if the distortion type is auto; otherwise, <c>false</c>.
        /// </value>
        public bool DistortionTypeAuto { get; set; }
        /// <summary>
        /// Gets or sets the intensity.
        /// </summary>
        /// <value>
        /// The intensity.
        /// </value>
        public float Intensity { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether to keep the ratio.
        /// </summary>
        /// <value>
        /// <c>true</c> if the distortion keeps the ratio; otherwise, <c>false</c>.
        /// </value>
        public bool KeepRatio { get; set; }
        #endregion
        
        #region Notifications

        /// <summary>
        /// Volume Anamorphosis active status changed notification.
        /// </summary>
        /// <param name="sender">Sender settings.</param>
        /// <param name="e">Value changed event args.</param>
        [AppKitNotification("Solvanex.Correction.VolumeAnamorphosis.IVolumeAnamorphosisCorrection", "Active")]
        public static void VolumeAnamorphosisActiveChanged(ICorrectionsParameters sender, ValueChangedEventArgs e)
        {
            // Only a change to true is forwarded, so turning on volume anamorphosis also turns on
            // distortion, while turning it off leaves distortion as it is.
            if (e.HasNewValue && (bool) e.NewValue)
            {
                // This runs as a static notification, so it acts on the settings passed in and
                // never on this instance's properties.
                ((dynamic)sender.GetCorrection<IDistortionCorrection>()).Active = true;
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DistortionCorrection"/> class.
        /// </summary>
        public DistortionCorrection()
        {

        }
        #endregion
    }

}
