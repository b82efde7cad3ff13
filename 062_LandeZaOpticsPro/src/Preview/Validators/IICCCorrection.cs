/*
 * Adds an output ICC profile path string to IBaseCorrection, which the AppKitKey attribute binds
 * to the OutputICCProfile key.
 */
using PelveNex.CorrectionEngine.Settings.Attributes;
using PelveNex.CorrectionEngine.Settings.Interfaces;

namespace LandeZa.OpticsPro.Preview.Validators
{
    public interface IICCCorrection : IBaseCorrection
    {
        [AppKitKey("OutputICCProfile")]
        string OutputICCProfile { get; set; }        
    }
}
