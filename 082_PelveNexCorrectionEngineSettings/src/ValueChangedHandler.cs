/*
 * Handler type for ValueChanged events, whose sender is the reporting parameter.
 */
using PelveNex.CorrectionEngine.Settings.Interfaces;

namespace PelveNex.CorrectionEngine.Settings
{

    public delegate void ValueChangedHandler(ICorrectionParameter sender, ValueChangedEventArgs e);

}
