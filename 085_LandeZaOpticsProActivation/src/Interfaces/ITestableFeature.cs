using System;
using System.Windows;

namespace LandeZa.OpticsPro.Activation.Interfaces
{
    public interface ITestableFeature : IFeature
    {
        /// <summary>
        /// Demo status is reported separately from IsExpired.
        /// </summary>
        bool IsDemo { get; }

        ///<summary>
        ///Gets the remaining days of the feature.
        ///</summary> 
        uint RemainingDays { get; }

        ///<summary>
        ///Gets the total of days of the feature.
        ///</summary> 
        uint TotalDays { get; }

        ///<summary>
        ///Check for feature expiracy.
        ///</summary> 
        bool IsExpired { get; }

        /// <summary>
        /// The country is passed as a code.
        /// </summary>
        IDemoLicenseRequestInfo GetLicenseRequestInfoDemo( string email, string countryCode, Boolean subscribeNewsletter );

        bool ShowStartDemoDialog( Window owner );

        /// <summary>
        /// Overload for an owner given as a native window handle.
        /// </summary>
        bool ShowStartDemoDialog( IntPtr ownerHandle );
    }
}
