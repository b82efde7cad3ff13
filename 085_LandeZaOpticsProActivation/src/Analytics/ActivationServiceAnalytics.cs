/*
 * Records an analytics event each time any imported feature reports a license update. As a shared
 * part it receives the analytics service and all IFeature exports under the "FeatureBase"
 * contract, and it rejects a null or empty feature list. InitService subscribes one handler to
 * every feature's LicenseUpdated event and CloseService removes it, so the two calls should be
 * paired. Closing is never refused.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Activation.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PelveNex.Extensions;
 
namespace LandeZa.OpticsPro.Activation.Analytics
{
  [ServiceInitOrder(7)]
  [PartCreationPolicy(CreationPolicy.Shared)]
  internal class ActivationServiceAnalytics : IActivationServiceAnalytics
  {
    private readonly Solvanex.Analytics.Interfaces.IAnalyticsService analyticsService;
    private readonly IEnumerable<IFeature> features;
 
    [ImportingConstructor]
    public ActivationServiceAnalytics(Solvanex.Analytics.Interfaces.IAnalyticsService analyticsService, [ImportMany("FeatureBase", typeof(IFeature))] IEnumerable<IFeature> features)
    {
      if (analyticsService == null)
        throw new ArgumentNullException("analyticsService");
 
      if (features == null)
        throw new ArgumentNullException("features");
      // At least one feature is required; an empty import is treated as a setup error.
      if (features.IsEmpty())
        throw new ArgumentException("empty features");
 
      this.analyticsService = analyticsService;
      this.features = features;
    }
 
    #region IActivationServiceAnalytics Members
 
    public void InitService()
    {
      RegisterEvents();
    }
 
    public bool CanCloseService()
    {
      return true;
    }
 
    public void CloseService()
    {
      UnregisterEvents();
    }
 
    #endregion
 
    #region event handlers
 
    /// <summary>
    /// Wraps the feature in AnalyticsFeature, whose properties supply the product name, version and
    /// edition sent with the event.
    /// </summary>
    private void OnFeatureLicenseUpdated(IFeature feature)
    {
      analyticsService.TrackValue("License activated", new AnalyticsFeature(feature));
    }
 
    #endregion
 
    #region private methods
 
    /// <summary>
    /// Uses the same method group as UnregisterEvents so that -= removes these handlers. Calling
    /// InitService twice would subscribe each feature twice.
    /// </summary>
    private void RegisterEvents()
    {
      features.ForEach(x => x.LicenseUpdated += OnFeatureLicenseUpdated);
    }
 
    private void UnregisterEvents()
    {
      features.ForEach(x => x.LicenseUpdated -= OnFeatureLicenseUpdated);
    }
 
    #endregion
  }
}
