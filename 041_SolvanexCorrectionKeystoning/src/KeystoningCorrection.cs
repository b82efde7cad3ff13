/*
 * Holds the keystoning correction's settings as plain properties, exported as one shared instance.
 * A static handler is bound to the crop correction's "CropAuto" value: when that value becomes
 * true, the same value is written to this correction's Active parameter, so turning on automatic
 * crop also turns on keystoning.
 */
using System.ComponentModel.Composition;
using PelveNex.CorrectionEngine.Settings;
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;

namespace Solvanex.Correction.Keystoning
{
    
    /// <summary>
    /// With the shared creation policy, the composition container hands every importer the same
    /// instance.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class KeystoningCorrection : IKeystoningCorrection, IBaseCorrection, ICorrectionDescriptor<IKeystoningCorrection>, ICorrectionDescriptor, ISharedModule, IModuleBase, IExtension
    {
        public bool Active { get; set; }

        public int UpDown { get; set; }

        public int LeftRight { get; set; }

        public float Horizon { get; set; }

        public int Scale { get; set; }

        public int HVRatio { get; set; }

        public KeystoningMode Mode { get; set; }

        public QuadPoints Points { get; set; }

        public bool KeepCenter { get; set; }

        [AppKitNotification("Solvanex.Correction.Crop.ICropCorrection", "CropAuto")]
        public static void CropAutoChanged(ICorrectionsParameters sender, ValueChangedEventArgs e)
        {
            // Only a change to true is passed on; turning automatic crop off leaves Active as it
            // is.
            if (e.HasNewValue && (bool)e.NewValue)
            {
                sender.GetCorrectionParameter<IKeystoningCorrection>(kc => kc.Active).SetValue(e.NewValue, true);
            }
        }

    }
}
