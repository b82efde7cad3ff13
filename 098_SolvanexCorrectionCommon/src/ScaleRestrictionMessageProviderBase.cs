/*
 * Base for scale restriction message providers that follow the current correction settings
 * controller of the customize context service. The constructor and each context change attach the
 * abstract ValueChanged handler to the current controller, detaching it from the previous
 * controller first. A context change also raises RefreshNeeded, and subclasses can raise it
 * through OnRefreshNeeded.
 */
using System;
using LandeZa.OpticsPro.CorrectionEngine.Settings;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;

namespace Solvanex.Correction.Common
{
  public abstract class ScaleRestrictionMessageProviderBase : IScaleRestrictionMessageProvider, ISharedModule
  {
    #region Fields
    private CorrectionSettingsController currentController;
    /// <summary>
    /// Starts as an empty delegate, so raising the event with no subscribers does nothing.
    /// </summary>
    private EventHandler refreshNeeded = delegate { };
    /// <summary>
    /// Resolved in the field initializer, which runs before the constructor body. When it is null,
    /// the provider never subscribes to context changes and never tracks a controller.
    /// </summary>
    private readonly ICustomizeContextService service = Services.Helper.ServiceLocator().GetModule<ICustomizeContextService>(null);
    #endregion

    #region Constructors
    protected ScaleRestrictionMessageProviderBase()
    {
      if (service != null)
      {
        service.CustomizeContextChanged += CustomizeContextChanged;
        if (service.Context != null)
        {
          // The cast yields null when the context's controller is not a
          // CorrectionSettingsController, and the register helper then skips subscribing.
          currentController = service.Context.Controller as CorrectionSettingsController;
          RegisterParametersChanged();
        }
      }
    }
    #endregion

    #region IScaleRestrictionMessageProvider Members
    public abstract string RestrictionMessage { get; }
    public abstract bool HasRestrictionMessage(uint scale);
    public event EventHandler RefreshNeeded
    {
      add
      {
        refreshNeeded = (EventHandler) Delegate.Combine(refreshNeeded, value);
      }
      remove
      {
        refreshNeeded = (EventHandler) Delegate.Remove(refreshNeeded, value);
      }
    }
    #endregion

    protected CorrectionSettingsController CurrentController
    {
      get { return currentController; }
    }

    protected abstract void ValueChanged(Type correctionType, string propertyName, bool isUndoRedoTransaction);

    protected void OnRefreshNeeded()
    {
      EventHandler handler = refreshNeeded;
      if (handler != null)
      {
        handler(this, EventArgs.Empty);
      }
    }

    #region Events
    private void CustomizeContextChanged(ICustomizeContext oldContext, ICustomizeContext newContext)
    {
      // Must run while currentController still holds the old controller, otherwise the handler
      // would stay attached to it.
      UnRegisterParametersChanged();
      if (newContext == null)
      {
        currentController = null;
      }
      else
      {
        currentController = newContext.Controller as CorrectionSettingsController;
      }

      RegisterParametersChanged();
      OnRefreshNeeded();
    }
    #endregion

    #region Events Business
    private void RegisterParametersChanged()
    {
      if (currentController != null)
      {
        currentController.ValueChanged += ValueChanged;
      }
    }

    private void UnRegisterParametersChanged()
    {
      if (currentController != null)
      {
        currentController.ValueChanged -= ValueChanged;
      }
    }
    #endregion
  }
}
