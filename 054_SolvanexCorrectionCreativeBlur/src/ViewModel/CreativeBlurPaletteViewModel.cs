/*
 * Shows the creative blur settings in a palette and converts between stored and displayed values:
 * intensity is doubled, radius halved and diffusion mirrored around 100. When soft focus is not
 * activated but the stored mode is SoftFocus, the getters report the vignetting defaults and the
 * setters first switch the mode back to Vignetting. When the mode changes outside settings
 * application, ConfigureMode swaps intensity and diffusion between per-mode slots. Those slots sit
 * in a static, reference-counted dictionary keyed by controller. ControllerInitialized must run
 * before the properties are used, and Cleanup releases the slot entry.
 */
using System;
using System.Collections.Generic;
using LandeZa.OpticsPro.Activation.Interfaces;
using LandeZa.OpticsPro.DopCommon;
using Solvanex.Correction.Common.Interfaces;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.CreativeBlur.Feature;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.DataBinding.Extensions;
using PelveNex.Interfaces;
using PelveNex.UI.Interfaces;


namespace Solvanex.Correction.CreativeBlur.ViewModel
{
  internal class CreativeBlurPaletteViewModel : CorrectionToolPaletteRestrictedViewModelBase<ICreativeBlurCorrection>
  {
    #region Constants

    /// <summary>
    /// Displayed intensity is the stored value times 2: a stored 40 shows as 80, and a displayed 80
    /// is stored as 40.
    /// </summary>
    private const int IntensityScaleFactor = 2;
    /// <summary>
    /// Displayed radius is the stored value divided by 2: a stored 60 shows as 30, and a displayed
    /// 30 is stored as 60.
    /// </summary>
    private const int RadiusScaleFactor = 2;
    /// <summary>
    /// Diffusion is mirrored as |value − 100| in both directions: a stored 30 shows as 70, and a
    /// displayed 70 is stored back as 30.
    /// </summary>
    private const int DiffusionDiff = 100;
    /// <summary>
    /// Default diffusion in display units for SoftFocus mode, used in place of the controller's own
    /// default.
    /// </summary>
    private const int SoftFocusDefaultDiffusion = 50;

    #endregion


    #region Fields

    #region Private

    private readonly ICreativeBlurFeature creativeBlurFeature;
    private readonly ISoftFocusFeature softFocusFeature;

    #endregion

    #endregion


    #region Constructors

    internal CreativeBlurPaletteViewModel(IActivationService activationService, IDispatcherHelper dispatcherHelper, ICreativeBlurFeature creativeBlurFeature, ISoftFocusFeature softFocusFeature, IPreviewToolViewModelFactory previewToolViewModelFactory, IPreviewTool previewTool)
      : base(activationService, dispatcherHelper, previewToolViewModelFactory, previewTool)
    {
      if (creativeBlurFeature == null)
      {
        throw new ArgumentNullException("creativeBlurFeature");
      }

      if (softFocusFeature == null)
      {
        throw new ArgumentNullException("softFocusFeature");
      }

      this.creativeBlurFeature = creativeBlurFeature;
      this.softFocusFeature = softFocusFeature;
    }

    #endregion


    #region Properties

    #region Public

    /// <summary>
    /// Active passes through without scaling or emulation, so it stays readable even while
    /// vignetting is emulated.
    /// </summary>
    public override bool Active
    {
        get
        {
            return Controller.GetValueOrDefault<ICreativeBlurCorrection, bool>(c => c.Active);
        }
        set
        {
            Controller.SetValue<ICreativeBlurCorrection>(c => c.Active, value, notify: true);
        }
    }

    public float Diffusion
    {
      get
      {
        // While vignetting is emulated, the stored diffusion is hidden and the vignetting default
        // is shown instead.
        if (EmulateDefaultVignetting)
          return DefaultDiffusion;
        else
        return Math.Abs(Controller.GetValueOrDefault<ICreativeBlurCorrection, float>(c => c.Diffusion) - DiffusionDiff);
      }
      set
      {
        // The mode is reset before the write so that the new value lands on a Vignetting
        // correction and not on the emulated SoftFocus one.
        ResetToVignettingIfNeeded();
        Controller.SetValue<ICreativeBlurCorrection>(c => c.Diffusion, Math.Abs(value - DiffusionDiff), notify: true);
      }
    }

    public float Intensity
    {
      get
      {
        if (EmulateDefaultVignetting)
          return DefaultIntensity;
        else
        return Controller.GetValueOrDefault<ICreativeBlurCorrection, float>(c => c.Intensity) * IntensityScaleFactor;
      }
      set
      {
        ResetToVignettingIfNeeded();
        // Dividing a float by the int constant gives float division: a displayed 75 is stored as
        // 37.5.
        Controller.SetValue<ICreativeBlurCorrection>(c => c.Intensity, value/IntensityScaleFactor, notify: true);
      }
    }

    public float Radius
    {
      get
      {
        if (EmulateDefaultVignetting)
          return DefaultRadius;
        else
        return Controller.GetValueOrDefault<ICreativeBlurCorrection, float>(c => c.Radius) / RadiusScaleFactor;
      }
      set
      {
        ResetToVignettingIfNeeded();
        // The inverse of the getter: a displayed 30 is stored as 60.
        Controller.SetValue<ICreativeBlurCorrection>(c => c.Radius, value * RadiusScaleFactor, notify: true);
      }
    }

    public float Roundness
    {
      get
      {
        if (EmulateDefaultVignetting)
          return DefaultRoundness;
        else
        return Controller.GetValueOrDefault<ICreativeBlurCorrection, float>(c => c.Roundness);
      }
      set
      {
        ResetToVignettingIfNeeded();
        Controller.SetValue<ICreativeBlurCorrection>(c => c.Roundness, value, notify: true);
      }
    }

    public float Transition
    {
      get
      {
        if (EmulateDefaultVignetting)
          return DefaultTransition;
        else
        return Controller.GetValueOrDefault<ICreativeBlurCorrection, float>(c => c.Transition);
      }
      set
      {
        ResetToVignettingIfNeeded();
        Controller.SetValue<ICreativeBlurCorrection>(c => c.Transition, value, notify: true);
      }
    }


    /// <summary>
    /// Read live from the feature, so it changes with activation; UpdateRestriction raises its
    /// change notification.
    /// </summary>
    public bool IsSoftFocusAvailable
    {
      get
      {
        return softFocusFeature.IsActivated;
      }
    }

    public CreativeBlurMode Mode
    {
      get
      {
        // Reports Vignetting during emulation, so the mode switch and InitDiffusionDefaultValue
        // treat the correction as vignetting.
        if (EmulateDefaultVignetting)
          return CreativeBlurMode.Vignetting;
        else
        return Controller.GetValueOrDefault<ICreativeBlurCorrection, CreativeBlurMode>(c => c.Mode);
      }
      set
      {
        // The setter writes straight through with no reset, so assigning SoftFocus without the
        // feature stores it and brings on emulation.
        Controller.SetValue<ICreativeBlurCorrection>(c => c.Mode, value, notify: true);
      }
    }

    /// <summary>
    /// These ranges are filled in stored units by InitMinMaxDefault, after which intensity and
    /// radius are rescaled and DefaultDiffusion is replaced according to the mode.
    /// </summary>
    public float MinDiffusion { get; private set; }
    public float MaxDiffusion { get; private set; }
    public float DefaultDiffusion { get; private set; }

    public float MinIntensity { get; private set; }
    public float MaxIntensity { get; private set; }
    public float DefaultIntensity { get; private set; }

    public float MinRadius { get; private set; }
    public float MaxRadius { get; private set; }
    public float DefaultRadius { get; private set; }

    public float MinTransition { get; private set; }
    public float MaxTransition { get; private set; }
    public float DefaultTransition { get; private set; }

    public float MinRoundness { get; private set; }
    public float MaxRoundness { get; private set; }
    public float DefaultRoundness { get; private set; }

    #endregion


    #region Private

    private bool EmulateDefaultVignetting
    {
        // This reads the stored mode directly, not the Mode property, because Mode consults this
        // property and would recurse.
        get { return !IsSoftFocusAvailable && Controller.GetValueOrDefault<ICreativeBlurCorrection, CreativeBlurMode>(c => c.Mode) == CreativeBlurMode.SoftFocus; }
    }

    #endregion

    #endregion


    #region Methods

    #region Public

    public override void ControllerInitialized(ICorrectionSettingsController newController)
    {
      // The base call comes first so that Controller is set before the steps below use it.
      base.ControllerInitialized(newController);

      // The slot entry has to exist before any handler or ConfigureMode indexes
      // storedValues[Controller].
      IncrementStoredValues(newController);
      Controller.SettingsApplied += ControllerSettingsApplied;

      InitMinMaxDefault();
      ScaleMinMaxDefaultValues();
      // This runs last because it overwrites the DefaultDiffusion that InitMinMaxDefault has just
      // written in stored units.
      InitDiffusionDefaultValue();
    }

    public override void Cleanup()
    {
      base.Cleanup();

      Controller.SettingsApplied -= ControllerSettingsApplied;
      // This releases this instance's share of the slots; the entry is removed once the last
      // sharer lets go.
      DecrementStoredValues(Controller);
    }

    protected override void ControllerValueChanged(Type correctionType, string propertyName)
    {
      base.ControllerValueChanged(correctionType, propertyName);

      if (correctionType == typeof(ICreativeBlurCorrection))
      {
        // Only a Mode change of this correction matters here, and the default diffusion is
        // recomputed before the values are swapped so that ConfigureMode falls back to the new
        // mode's default.
        if (propertyName == PropertyChangedExtension.GetPropertyNameFromExpression<ICreativeBlurCorrection>(c => c.Mode))
        {
          InitDiffusionDefaultValue();

          // During settings application the swap is skipped, because ControllerSettingsApplied
          // clears the slots afterwards anyway.
          if (!Controller.IsApplyingSettings)
          {
            ConfigureMode();
          }
        }
      }
    }

    #endregion


    #region Protected

    protected override void UpdateRestriction()
    {
      // A change in activation can start or end emulation, which changes what Mode reports, so the
      // default diffusion and the soft focus flag are refreshed too.
      IsVisible = creativeBlurFeature.IsActivated;
      InitDiffusionDefaultValue();
      RaisePropertyChanged(() => IsSoftFocusAvailable);
    }

    #endregion


    #region Private

    private void InitMinMaxDefault()
    {
      // Each call fills one Min/Max/Default triple in stored units; ScaleMinMaxDefaultValues turns
      // intensity and radius into display units afterwards.
      this.InitMinMaxDefaultValue<float>(c => c.Diffusion, () => MinDiffusion, () => MaxDiffusion, () => DefaultDiffusion);
      this.InitMinMaxDefaultValue<float>(c => c.Intensity, () => MinIntensity, () => MaxIntensity, () => DefaultIntensity);
      this.InitMinMaxDefaultValue<float>(c => c.Radius, () => MinRadius, () => MaxRadius, () => DefaultRadius);
      this.InitMinMaxDefaultValue<float>(c => c.Roundness, () => MinRoundness, () => MaxRoundness, () => DefaultRoundness);
      this.InitMinMaxDefaultValue<float>(c => c.Transition, () => MinTransition, () => MaxTransition, () => DefaultTransition);
    }

    /// <summary>
    /// Applies the display scaling once to the stored-unit ranges: a stored maximum intensity of
    /// 100 becomes 200, and a stored maximum radius of 100 becomes 50.
    /// </summary>
    private void ScaleMinMaxDefaultValues()
    {
      ScaleMinMaxDefaultIntensityValues();
      ScaleMinMaxDefaultRadiusValues();
    }

    private void ScaleMinMaxDefaultIntensityValues()
    {
      MinIntensity *= IntensityScaleFactor;
      MaxIntensity *= IntensityScaleFactor;
      DefaultIntensity *= IntensityScaleFactor;
      RaisePropertyChanged(() => MinIntensity);
      RaisePropertyChanged(() => MaxIntensity);
      RaisePropertyChanged(() => DefaultIntensity);
    }

    private void ScaleMinMaxDefaultRadiusValues()
    {
      MinRadius /= RadiusScaleFactor;
      MaxRadius /= RadiusScaleFactor;
      DefaultRadius /= RadiusScaleFactor;
      RaisePropertyChanged(() => MinRadius);
      RaisePropertyChanged(() => MaxRadius);
      RaisePropertyChanged(() => DefaultRadius);
    }

    private void ConfigureMode()
    {
      // The slots are shared by every palette on this controller, so a swap made here is seen by
      // all of them.
      var values = storedValues[Controller].Reference;

      // CurrentMode starts as null, and Reset sets it back to null, so the first change after that
      // always swaps.
      if (values.CurrentMode == Mode)
      {
        return;
      }

      values.CurrentMode = Mode;

      switch (Mode)
      {
        case CreativeBlurMode.Vignetting:

          // The slots hold display units because they are read and written through the scaled
          // properties; for example, a displayed intensity of 80 is saved and the vignetting slot,
          // or DefaultIntensity if that slot is empty, is restored.
          values.SoftFocusIntensity = Intensity;
          Intensity = values.VignettingIntensity ?? DefaultIntensity;
          values.SoftFocusDiffusion = Diffusion;
          Diffusion = values.VignettingDiffusion ?? DefaultDiffusion;
          break;

        case CreativeBlurMode.SoftFocus:

          values.VignettingIntensity = Intensity;
          Intensity = values.SoftFocusIntensity ?? DefaultIntensity;
          values.VignettingDiffusion = Diffusion;
          Diffusion = values.SoftFocusDiffusion ?? DefaultDiffusion;
          // The preview tool is switched off whenever SoftFocus mode is entered.
          PreviewToolViewModel.IsActive = false;
 
          break;
        default:

          // Any mode other than Vignetting or SoftFocus throws.
          throw new NotSupportedException();
      }
    }

    private void InitDiffusionDefaultValue()
    {
      switch (Mode)
      {
        case CreativeBlurMode.Vignetting:
          
          // The controller's default is stored-unit diffusion, so it is mirrored into display
          // units: a stored default of 30 gives 70.
          DefaultDiffusion = Math.Abs((float)Controller.GetDefaultValue<ICreativeBlurCorrection>(c => c.Diffusion) - DiffusionDiff);
          break;

        case CreativeBlurMode.SoftFocus:
          
          DefaultDiffusion = SoftFocusDefaultDiffusion;
          break;

        default:
          throw new NotSupportedException();
      }

      RaisePropertyChanged(() => DefaultDiffusion);
    }

    private void ResetToVignettingIfNeeded()
    {
      // The Mode setter is used so that the usual change handling runs for the switch back.
      if(EmulateDefaultVignetting)
      {
        Mode = CreativeBlurMode.Vignetting;
      }
    }

    private void ControllerSettingsApplied()
    {
      // Applied settings make the remembered per-mode values stale, so they are cleared and the
      // next mode switch falls back to defaults.
      storedValues[Controller].Reference.Reset();

      // Each displayed value is derived from the controller, so every one of them is re-raised
      // after the new settings land.
      RaisePropertyChanged(() => Intensity);
      RaisePropertyChanged(() => Diffusion);
      RaisePropertyChanged(() => Radius);
      RaisePropertyChanged(() => Roundness);
      RaisePropertyChanged(() => Transition);
    }

    private void IncrementStoredValues(ICorrectionSettingsController controller)
    {
      // The first palette on a controller creates the entry, and later palettes on the same
      // controller add to its count.
      if (!storedValues.ContainsKey(controller))
      {
        storedValues.Add(controller, new RefCounter<StoredValues>(new StoredValues()));
      }
      else
      {
        storedValues[controller].Increment();
      }
    }

    private void DecrementStoredValues(ICorrectionSettingsController controller)
    {
      // When Decrement reports true the entry is removed, so the next palette on this controller
      // starts with empty slots.
      if (storedValues[Controller].Decrement())
      {
        storedValues.Remove(Controller);
      }
    }

    #endregion

    #endregion


    #region Fields

    /// <summary>
    /// Static, so palettes on the same controller remember the same per-mode values whichever
    /// instance made the swap.
    /// </summary>
    static Dictionary<ICorrectionSettingsController, RefCounter<StoredValues>> storedValues = new Dictionary<ICorrectionSettingsController, RefCounter<StoredValues>>();

    #endregion


    #region Nested Class

    /// <summary>
    /// Remembered intensity and diffusion for each mode, in display units; null means nothing is
    /// remembered and the default is used.
    /// </summary>
    class StoredValues : IDisposable
    {
      #region Properties

      public CreativeBlurMode? CurrentMode { get; set; }

      public float? VignettingIntensity { get; set; }

      public float? VignettingDiffusion { get; set; }

      public float? SoftFocusIntensity { get; set; }

      public float? SoftFocusDiffusion { get; set; }

      #endregion


      #region Methods

      #region Public

      public void Dispose()
      {

      }

      /// <summary>
      /// Clears every slot, CurrentMode included, so the next ConfigureMode always swaps.
      /// </summary>
      public void Reset()
      {
        CurrentMode = null;
        VignettingIntensity = null;
        VignettingDiffusion = null;
        SoftFocusIntensity = null;
        SoftFocusDiffusion = null;
      }

      #endregion

      #endregion
    }

    #endregion
  }
}
