namespace PelveNex.CorrectionEngine.Settings.Interfaces
{

    /// <summary>
    /// Marker for a correction settings interface; each correction declares its own properties
    /// (Active included) with their AppKit keys.
    /// </summary>
    public interface IBaseCorrection
    {
    }

}
