using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Solvanex.Correction.Common.ViewModel;
using Solvanex.Interfaces.Image.Metadata;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.Metadata;
using PelveNex.LocalizationHelpers;
using PostSharp.Patterns.Contracts;

namespace Solvanex.Correction.Exif.ViewModel
{
  internal class ExifInfoViewModel : CorrectionPaletteViewModelBase<IExifCorrection>
  {
    /// <summary>
    /// GetMetadata needs these factories to yield exactly one metadata object of each type it asks
    /// for.
    /// </summary>
    private readonly IEnumerable<IMetadataFactory> metadataFactories;
    /// <summary>
    /// Stays null until UpdateMetadata runs for a source that has metadata.
    /// </summary>
    private IEnumerable<IMetadata> metadata;
    /// <summary>
    /// Kept so UnregisterEvents detaches from the same instance it subscribed to.
    /// </summary>
    private IDopSingleSource source;

    public ExifInfoViewModel([NotNull] IEnumerable<IMetadataFactory> metadataFactories)
    {
      this.metadataFactories = metadataFactories;
    }

    #region Properties

    /// <summary>
    /// The palette is always active, and any assigned value is discarded.
    /// </summary>
    public override bool Active { get { return true; } set { } }

    public override bool IsPresetIncluded
    {
      get
      {
        return Controller.HasValue((IExifCorrection p) => p.ExifAuthor) || Controller.HasValue((IExifCorrection p) => p.ExifCopyright);
      }
      set
      {
        // Not settable
      }
    }

    public ExifInfo BodyInfo { get; private set; }
    public ExifInfo LensInfo { get; private set; }
    public ExifInfo ShotDate { get; private set; }
    public ExifInfo ImageInfo { get; private set; }

    public ExifInfo ExposureProgram { get; private set; }
    public ExifInfo MeteringMode { get; private set; }
    public ExifInfo FlashMode { get; private set; }
    public ExifInfo GpsInfo { get; private set; }
    public ImageFormatType? Format { get; private set; }
    public ExifInfo IsoSpeed { get; private set; }
    public string IsoSpeedToolTip { get; private set; }
    public ExifInfo ExposureTime { get; private set; }
    public ExifInfo ExposureBias { get; private set; }
    public ExifInfo FocalLength { get; private set; }
    public ExifInfo Aperture { get; private set; }

    public string ExifAuthor
    {
      get
      {
        // Order of precedence: a non-empty correction value, then a non-empty author from the
        // source metadata, then null. A correction value of "" therefore still shows the author
        // from the file.
        if (Controller.HasValue((IExifCorrection p) => p.ExifAuthor))
        {
          string value = Controller.GetValue((IExifCorrection p) => p.ExifAuthor) as string;

          if (!string.IsNullOrEmpty(value))
          {
            return value;
          }
        }

        if (Controller.SourceItemState.HasFlag(SourceItemState.HasSourceItem))
        {
          IDOPMetadata metadata = ((IDopMetadataHolder)Controller.Source.AssociatedItem.Source).Metadata;
          if (!string.IsNullOrEmpty(metadata.Author))
          {
            return metadata.Author;
          }
        }

        return null;
      }
      set
      {
        // Writing an empty string here still leaves the getter falling back to the file's author.
        Controller.SetValue((IExifCorrection p) => p.ExifAuthor, value);
      }
    }

    public string ExifCopyright
    {
      get
      {
        if (Controller.HasValue((IExifCorrection p) => p.ExifCopyright))
        {
          string value = Controller.GetValue((IExifCorrection p) => p.ExifCopyright) as string;

          if (!string.IsNullOrEmpty(value))
          {
            return value;
          }
        }

        if (Controller.SourceItemState.HasFlag(SourceItemState.HasSourceItem))
        {
          IDOPMetadata metadata = ((IDopMetadataHolder)Controller.Source.AssociatedItem.Source).Metadata;
          if (!string.IsNullOrEmpty(metadata.Copyright))
          {
            return metadata.Copyright;
          }
        }

        return null;
      }
      set
      {
        Controller.SetValue((IExifCorrection p) => p.ExifCopyright, value);
      }
    }
    #endregion

    #region Methods

    public override void ControllerInitialized(ICorrectionSettingsController newController)
    {
      // The active toggle is hidden because Active is fixed at true.
      IsActiveVisible = false;

      RaisePropertyChanged(() => ExifAuthor);
      RaisePropertyChanged(() => ExifCopyright);
      
      Format = null;
      // New holders are created so values from the previous item don't remain when the new item
      // has no metadata.
      BodyInfo = new ExifInfo();
      LensInfo = new ExifInfo();
      ShotDate = new ExifInfo();
      ImageInfo = new ExifInfo();
      FlashMode = new ExifInfo();
      ExposureTime = new ExifInfo();
      IsoSpeed = new ExifInfo();
      ExposureProgram = new ExifInfo();
      MeteringMode = new ExifInfo();
      GpsInfo = new ExifInfo();
      FocalLength = new ExifInfo();
      Aperture = new ExifInfo();
      ExposureBias = new ExifInfo();

      // This must run before source is overwritten, otherwise the handler stays attached to the
      // old source.
      UnregisterEvents();

      // Bitwise form of the HasFlag check used in the property getters.
      if ((Controller.SourceItemState & SourceItemState.HasSourceItem) == SourceItemState.HasSourceItem)
      {
        source = newController.Source.AssociatedItem?.Source as IDopSingleSource;

        if (source?.Metadata != null)
        {
          var item = newController.Source.AssociatedItem;

          UpdateMetadata(item);

          // Each call throws if the factories produce no object, or more than one, of the
          // requested metadata type.
          Format = GetMetadata<IImageInfo, ImageFormatType>(x => x.Format);
          BodyInfo.Value = GetMetadata<IBody, string>(x => x.Model);
          LensInfo.Value = GetMetadata<ILens, string>(x => x.Model);
          ShotDate.Value = GetMetadata<IDate, DateTime?>(x => x.ShotDate);
          ImageInfo.Value = GetMetadata<IImageInfo, Size>(x => x.Size);
          IsoSpeed.Value = GetMetadata<IShootingParameters, int?>(x => x.ISO);
          ExposureTime.Value = GetMetadata<IShootingParameters, double?>(x => x.ExposureTime);
          Aperture.Value = GetMetadata<IShootingParameters, double?>(x => x.Aperture);
          ExposureBias.Value = GetMetadata<IShootingParameters, double?>(x => x.ExposureBias);
          FocalLength.Value = GetMetadata<ILens, double?>(x => x.FocalLength);

          // This replaces the holder instead of setting its Value, because the holder also carries
          // the localized description.
          ExposureProgram = GenerateExifInfoIfValidEnum<IShootingParameters, ExifExposureProgram>(x => x.ExposureProgram);

          // The unboxed raw value is compared, so a NotDefined program shows as the empty info.
          if ((ExifExposureProgram)ExposureProgram.Value == ExifExposureProgram.NotDefined)
          {
            ExposureProgram = ExifInfo.Empty;
          }

          MeteringMode = GenerateExifInfoIfValidEnum<IShootingParameters, ExifMeteringMode>(x => x.MeteringMode);
          FlashMode = GenerateExifInfoIfValidEnum<IShootingParameters, ExifFlashMode>(x => x.FlashMode);
          // The whole location object is stored, not a single field.
          GpsInfo.Value = GetMetadata<IShootingLocation, IShootingLocation>(x => x);

          // The event is subscribed only after the metadata has been read successfully.
          RegisterEvents();
        }
      }

      // The fields hold new ExifInfo objects, so every binding is refreshed.
      RaisePropertyChanged(string.Empty);
    }

    public override void Cleanup()
    {
      // The handler is detached before base cleanup, so a later status change cannot reach a
      // torn-down view model.
      UnregisterEvents();
      base.Cleanup();
    }

    private void UpdateMetadata(IDopItem item)
    {
      // ToArray runs Create once per factory for each update, not again every time GetMetadata
      // enumerates the list.
      metadata = metadataFactories.Select(x => x.Create(item)).ToArray();
    }

    private TValue GetMetadata<TMetadata, TValue>(Func<TMetadata, TValue> property) where TMetadata : IMetadata
    {
      // Single throws when zero or several metadata objects match TMetadata.
      return property(metadata.OfType<TMetadata>().Single());
    }

    private ExifInfo GenerateExifInfoIfValidEnum<TMetadata, TEnum>(Func<TMetadata, TEnum> property) where TMetadata : IMetadata
      where TEnum : struct
    {
      TEnum value = GetMetadata(property);
      // The ExifInfo keeps both the localized text and the raw enum value, which
      // ControllerInitialized checks against NotDefined.
      return new ExifInfo(LocalizedEnumConverter.GetEnumDescription(value as Enum, ", "), value);
    }

    private void RegisterEvents()
    {
      if (source != null)
        source.CafStatusChanged += OnSourceCafStatusChanged;
    }

    private void UnregisterEvents()
    {
      if (source != null)
        source.CafStatusChanged -= OnSourceCafStatusChanged;
    }

    /// <summary>
    /// The argument is ignored, and the data is re-read from the controller's current associated
    /// item.
    /// </summary>
    private void OnSourceCafStatusChanged(IDopSingleSource source)
    {
      ReadMakerInfo();
    }

    /// <summary>
    /// Rebuilds all metadata objects but refreshes only the body and lens models; the other fields
    /// keep their earlier values.
    /// </summary>
    private void ReadMakerInfo()
    {
      UpdateMetadata(Controller.Source.AssociatedItem);
      
      BodyInfo.Value = GetMetadata<IBody, string>(x => x.Model);
      LensInfo.Value = GetMetadata<ILens, string>(x => x.Model);

      RaisePropertyChanged(() => BodyInfo);
      RaisePropertyChanged(() => LensInfo);
    }
    #endregion
  }
}
