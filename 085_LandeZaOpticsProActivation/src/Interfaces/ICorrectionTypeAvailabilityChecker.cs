using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using CorrectionType = LandeZa.OpticsPro.Interfaces.CorrectionType;

namespace LandeZa.OpticsPro.Activation.Interfaces
{
    /// <summary>
    /// This interface is implemented by a LandeZa Activation. It can be used to know if LandeZa Optics Pro has been
    /// activated or not, and if the LandeZa Optics Pro trial mode has been expired or not.
    /// This interface must be shared.
    /// </summary>
    [ExportModuleType]
    public interface ICorrectionTypeAvailabilityChecker : ISharedModule
    {
        ///<summary>
        ///Check if a particulary LANDEZA feature is available. If the software is in demo mode, and the 
        ///demo period has been expired, this method will always return false. 
        ///</summary>
        ///<param name="correctionType">The id of the feature to check</param>
        ///<returns>true if the feature is available, false otherwise</returns>
        bool IsAvailable( CorrectionType correctionType );
    }
}
