using System.Windows;
using LandeZa.OpticsPro.Interfaces;

namespace LandeZa.OpticsPro.Activation.Interfaces
{
    /// <summary>
    /// None is 0, so an unset Edition reads as None.
    /// </summary>
    public enum Edition
    {
        None,
        Essential,
        Elite,
    }

    /// <summary>
    /// Interface that must be implemented by a feature in the Preferences
    /// to be activable. Put on a base interface to ease implementation.
    /// This interface must be shared so there will be one instance per 
    /// global catalog.
    /// </summary>
    public interface IActivableFeature : IFeature
    {
        bool IsActivated { get; }
        string ActivationCode { get; }
        /// <summary>
        /// Checks only the prefix of a code, not the full code.
        /// </summary>
        bool IsActivationCodePrefixValid( string activationCode );
        bool ShowActivationDialog( Window owner );
        /// <summary>
        /// Builds request data for manual activation, as opposed to the online request below.
        /// </summary>
        IActivationLicenseRequestInfo GetLicenseRequestInfoManual( string activationCode );
        IActivationLicenseRequestInfo GetLicenseRequestInfo( string activationCode );
    }
}
