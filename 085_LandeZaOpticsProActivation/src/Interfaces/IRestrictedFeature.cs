using System;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;

namespace LandeZa.OpticsPro.Activation.Interfaces
{
    /// <summary>
    /// This interface is implemented by a LandeZa Activation. It can be used to know if LandeZa Optics Pro has been
    /// activated or not, and if the LandeZa Optics Pro trial mode has been expired or not.
    /// This interface must be shared so there will be one instance per 
    /// global catalog.
    /// </summary>
    [ExportModuleType]
    public interface IRestrictedFeature : ISharedModule
    {
        /// <summary>
        /// Is raised when the activation status changes (e.g. switches from activated to demo and vice-versa).
        /// </summary>
        event Action IsActivatedChanged;

        ///<summary>
        ///Checks if the feature managed by this LandeZaActivation is activated. The LandeZa Optics Pro trial can be
        ///activated or not too. This property is mainly used in the Welcome window.
        ///</summary> 
        ///<returns>true if the feature or the full trial version is activated</returns>
        bool IsActivated { get; }
    }
}
