/*
 * Palette view model that shows or hides itself based on a subclass check over all registered
 * modules of a feature type. The check is queued on the WPF dispatcher after construction and
 * again on each activation reload. Cleanup detaches the view model from the activation service.
 */
using System;
using System.Collections.Generic;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.Extensibility;

namespace Solvanex.Correction.Common.ViewModel
{
  public abstract class CorrectionPaletteRestrictedViewModelBase<TCorrection, TFeature> :
    CorrectionPaletteViewModelBase<TCorrection> where TCorrection:IBaseCorrection where TFeature:class, IFeature
  {
    #region Fields
    /// <summary>
    /// Static, so all instances share one service. Its Reloaded event keeps each instance reachable
    /// until Cleanup unsubscribes.
    /// </summary>
    private static readonly IActivationService ActivationService = Services.Helper.ServiceLocator().GetModule<IActivationService>(null);
    private readonly IEnumerable<TFeature> features;
    #endregion
    
    #region Constructors
    protected CorrectionPaletteRestrictedViewModelBase()
    {
      ActivationService.Reloaded += ActivationReloaded;
      features = Services.Helper.ServiceLocator().GetModules<TFeature>(null);
      ActivationReloaded();
    }
    #endregion
    
    protected IEnumerable<TFeature> Features
    {
      get { return features; }
    }
    
    protected abstract bool ValidateRestriction(IEnumerable<TFeature> features);

    #region IViewModel  implementation
    public override void Cleanup()
    {
      base.Cleanup();
      ActivationService.Reloaded -= ActivationReloaded;
    }
    #endregion
      
    #region Events
    private void ActivationReloaded()
    {
      // Ignore licence test if there is no graphical cycle (For example in batch)
      if (System.Windows.Application.Current != null)
      {
        // BeginInvoke returns at once, so even the constructor's call sets IsVisible later, on the
        // UI thread.
        System.Windows.Application.Current.Dispatcher.BeginInvoke(
          (Action) UpdateRestriction);
      }
    }
    #endregion
    
    private void UpdateRestriction()
    {
      try
      {
        // Any exception from the subclass check hides the palette instead of propagating.
        IsVisible = ValidateRestriction(features);
      }
      catch (Exception)
      {
        IsVisible = false;
      }
    }
  }
}
