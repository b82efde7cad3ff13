/*
 * Wraps an IFeature as an analytics object whose marked properties give the feature's display
 * name, version and an edition value. The edition is built with bitwise OR from the interfaces the
 * feature implements.
 */
using System;
using Solvanex.Analytics.Attributes;
using Solvanex.Analytics.Interfaces;
using LandeZa.OpticsPro.Activation.Feature;
using LandeZa.OpticsPro.Activation.Interfaces;
 
namespace LandeZa.OpticsPro.Activation.Analytics
{
  [AnalyticsObject]
  public class AnalyticsFeature
  {
    private readonly IFeature feature;
 
    /// <summary>
    /// A null feature is rejected here, so the property getters never have to check for it.
    /// </summary>
    public AnalyticsFeature(IFeature feature)
    {
      if (feature == null)
        throw new ArgumentNullException("feature");
 
      this.feature = feature;
    }
 
    [AnalyticsDynamicPayloadValue]
    public string ProductName
    {
      get { return feature.DisplayName; }
    }
 
    [AnalyticsDynamicPayloadValue]
    public Version Version
    {
      get { return feature.Version; }
    }
 
    [AnalyticsDynamicPayloadValue]
    public AnalyticsFeatureEdition Edition
    {
      get
      {
        // The bundle feature reports ElitePlus alone, before any of the checks below.
        if (feature is OpticsProVPBundleFeature)
          return AnalyticsFeatureEdition.ElitePlus;
 
        AnalyticsFeatureEdition result = AnalyticsFeatureEdition.None;
        ISegmentedFeature segmentedFeature = feature as ISegmentedFeature;
        ITestableFeature testableFeature = feature as ITestableFeature;
        IActivableFeature activableFeature = feature as IActivableFeature;
 
        // A demo takes priority over activation. A demo whose clock is not valid reports
        // DemoTampered instead of Demo. A feature that is neither a demo nor activated returns
        // None without edition bits.
        if (testableFeature != null && testableFeature.IsDemo)
          result |= (testableFeature.IsClockValid ? AnalyticsFeatureEdition.Demo : AnalyticsFeatureEdition.DemoTampered);
        else if (activableFeature != null && activableFeature.IsActivated)
          result |= AnalyticsFeatureEdition.Activated;
        else
          return result;
 
        // Adds the tier to the state. For example, an activated segmented Elite feature gives
        // Activated | Elite. Editions other than Essential and Elite add nothing.
        if (segmentedFeature != null)
        {
          switch (segmentedFeature.Edition)
          {
            case Interfaces.Edition.Essential:
              result |= AnalyticsFeatureEdition.Essential;
              break;
            case Interfaces.Edition.Elite:
              result |= AnalyticsFeatureEdition.Elite;
              break;
          }
        }
 
        return result;
      }
    }
  }
}
