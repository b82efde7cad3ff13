using System;

namespace PelveNex.CorrectionEngine.Settings.Attributes
{
    /// <summary>
    /// Using this attribute on a ICorrectionsParameters property will handle to AppKit the 
    /// state (activation/desactivation - maybe by using an on/off button in UI) of the given correction.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class AppKitCorrectionActivationAttribute : Attribute
    {
        /// <summary>
        /// Marker attribute only; it holds no data and is found by its presence.
        /// </summary>
        public AppKitCorrectionActivationAttribute() : base()
        {
        }
    }
}
