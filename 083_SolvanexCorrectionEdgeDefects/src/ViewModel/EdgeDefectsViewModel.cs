/*
 * Exposes the edge-defect settings to the palette, reading and writing each value through the base
 * class Controller for IEdgeDefectsCorrection. Intensity is stored as a float and shown as an
 * integer scaled by 100. Its default and range are read from the controller when one is
 * initialized. The defect type appears as an EdgeDefectViewModel taken from the shared texture
 * collection, and a controller change to that type raises a notice for EdgeDefect. The palette is
 * visible only while the feature is activated, and a command writes a new random seed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Correction.EdgeDefects.Feature;
using Solvanex.Correction.EdgeDefects.Properties;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.DataBinding.Extensions;
using PelveNex.Interfaces;
using GalaSoft.MvvmLight.Command;

namespace Solvanex.Correction.EdgeDefects.ViewModel
{
  public class EdgeDefectsViewModel : CorrectionPaletteRestrictedViewModelBase<IEdgeDefectsCorrection>
  {
    private const float IntensityScaleFactor = 100f;
    private readonly IEdgeDefectsFeature feature;
    private readonly IEdgeDefectsCollectionViewModel edgeDefectCollection;
    private readonly Random random;

    public EdgeDefectsViewModel(IActivationService activationService, IDispatcherHelper dispatcherHelper, IEdgeDefectsFeature feature, IEdgeDefectsCollectionViewModel edgeDefectTypeCollection)
      : base(activationService, dispatcherHelper)
    {
      if (feature == null)
        throw new ArgumentNullException("feature");
      if (edgeDefectTypeCollection == null)
        throw new ArgumentNullException("edgeDefectTypeCollection");
      this.feature = feature;
      this.edgeDefectCollection = edgeDefectTypeCollection;
      // Seeded from a fresh GUID hash, so view models created at the same moment still draw
      // different seeds.
      this.random = new Random(Guid.NewGuid().GetHashCode());
      this.GenerateSeedCommand = new RelayCommand(new Action(this.GenerateSeed));
    }

    public override bool Active
    {
      get
      {
        return this.Controller.GetValueOrDefault<IEdgeDefectsCorrection, bool>((c => c.Active));
      }
      set
      {
        this.Controller.SetValue<IEdgeDefectsCorrection>((c => c.Active), value, true, true);
      }
    }

    public EdgeDefectsPosition Position
    {
      get
      {
        return this.Controller.GetValueOrDefault<IEdgeDefectsCorrection, EdgeDefectsPosition>((c => c.Position));
      }
      set
      {
        this.Controller.SetValue<IEdgeDefectsCorrection>((c => c.Position), value, true, true);
        // After writing, Position raises its own change notice, which the other setters here do
        // not do.
        this.RaisePropertyChanged<EdgeDefectsPosition>(() => this.Position);
      }
    }

    public EdgeDefectViewModel EdgeDefect
    {
      get
      {
        // A stored type that has no texture in the pack yields null rather than an entry.
        EdgeDefectType storedType = this.Controller.GetValueOrDefault<IEdgeDefectsCorrection, EdgeDefectType>((c => c.EdgeDefectType));
        if (this.edgeDefectCollection.IsValidType(storedType))
          return this.edgeDefectCollection.GetEdgeDefectByType(storedType);
        return null;
      }
      set
      {
        // Null or unknown types are ignored, leaving the stored type unchanged.
        if (value == null || !this.edgeDefectCollection.IsValidType(value.EdgeDefectType))
          return;
        this.Controller.SetValue<IEdgeDefectsCorrection>((c => c.EdgeDefectType), value.EdgeDefectType, true, true);
      }
    }

    public IEnumerable<EdgeDefectViewModel> EdgeDefects
    {
      get
      {
        return this.edgeDefectCollection;
      }
    }

    public int Seed
    {
      get
      {
        return this.Controller.GetValueOrDefault<IEdgeDefectsCorrection, int>((c => c.Seed));
      }
      set
      {
        this.Controller.SetValue<IEdgeDefectsCorrection>((c => c.Seed), value, true, true);
      }
    }

    public bool ApplyToning
    {
      get
      {
        return this.Controller.GetValueOrDefault<IEdgeDefectsCorrection, bool>((c => c.ApplyToning));
      }
      set
      {
        this.Controller.SetValue<IEdgeDefectsCorrection>((c => c.ApplyToning), value, true, true);
      }
    }

    public int Intensity
    {
      get
      {
        return this.ConvertIntensity(this.Controller.GetValueOrDefault<IEdgeDefectsCorrection, float>((c => c.Intensity)));
      }
      set
      {
        this.Controller.SetValue<IEdgeDefectsCorrection>((c => c.Intensity), this.ConvertIntensityBack(value), true, true);
      }
    }

    /// <summary>
    /// These remain 0 until InitMinMaxDefaultIntensity finds a default value or a range validator.
    /// </summary>
    public int DefaultIntensity { get; private set; }

    public int MinIntensity { get; private set; }

    public int MaxIntensity { get; private set; }

    public ICommand GenerateSeedCommand { get; private set; }

    /// <summary>
    /// Range and default are re-read each time a controller is initialized, after the base
    /// handling.
    /// </summary>
    public override void ControllerInitialized(ICorrectionSettingsController newController)
    {
      base.ControllerInitialized(newController);
      this.InitMinMaxDefault();
    }

    protected override void ControllerValueChanged(Type correctionType, string propertyName)
    {
      base.ControllerValueChanged(correctionType, propertyName);
      // EdgeDefect is derived from the stored type, so its notice is raised here only when that
      // type changes.
      if (!(PropertyChangedExtension.GetPropertyNameFromExpression<IEdgeDefectsCorrection>((c => c.EdgeDefectType)) == propertyName))
        return;
      this.RaisePropertyChanged<EdgeDefectViewModel>(() => this.EdgeDefect);
    }

    protected override void UpdateRestriction()
    {
      // The palette is hidden whenever the feature is not activated.
      this.IsVisible = this.feature.IsActivated;
    }

    private int ConvertIntensity(float value)
    {
      // A stored 0.456 gives Math.Round(45.6) = 46. Midpoints round to even, so 0.125 gives 12.
      // ConvertIntensityBack turns 46 into 0.46, so precision beyond two decimals is lost on a
      // round trip.
      return (int) Math.Round((double) (value * IntensityScaleFactor));
    }

    private float ConvertIntensityBack(int value)
    {
      return value / IntensityScaleFactor;
    }

    private void InitMinMaxDefault()
    {
      this.InitMinMaxDefaultIntensity();
    }

    private void InitMinMaxDefaultIntensity()
    {
      if (this.Controller.HasDefaultValue<IEdgeDefectsCorrection>((c => c.Intensity)))
        this.DefaultIntensity = this.ConvertIntensity((float) this.Controller.GetDefaultValue<IEdgeDefectsCorrection>((c => c.Intensity)));
      // Min and max are set only when the validator is a range validator; otherwise they keep
      // their previous values, yet all three notices are still raised.
      IAppKitValueRangeValidator valueValidator = this.Controller.GetValueValidator<IEdgeDefectsCorrection>((c => c.Intensity)) as IAppKitValueRangeValidator;
      if (valueValidator != null)
      {
        this.MinIntensity = this.ConvertIntensity((float) valueValidator.MinValue);
        this.MaxIntensity = this.ConvertIntensity((float) valueValidator.MaxValue);
      }
      this.RaisePropertyChanged<int>(() => this.DefaultIntensity);
      this.RaisePropertyChanged<int>(() => this.MinIntensity);
      this.RaisePropertyChanged<int>(() => this.MaxIntensity);
    }

    private void GenerateSeed()
    {
      // Assigning through Seed writes to the controller; Next returns a non-negative int below
      // int.MaxValue.
      this.Seed = this.random.Next();
    }
  }
}
