/*
 * Edits one file output setting, taken from the control's DataContext as a FileOutputSettings,
 * through combo boxes, text fields and file dialogs. The constructor fills the unit, resolution,
 * ICC and interpolation combos and selects their defaults. _RefreshDataContext then syncs them to
 * the setting whenever the DataContext changes or a save completes. Each selection handler writes
 * the chosen value straight into the setting and sets HasBeenModified. _SaveOutputSetting runs
 * ValidateOutputSetting's ordered checks and, only if none fails, copies the folder across and
 * asks the shared IDopOutputSettingsManager to persist all settings. Delete, rename and activate
 * actions go through the same manager and are reported to the owner through the OnDelete and
 * OnActivate events.
 */
namespace LandeZa.OpticsPro.UI.Process
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Diagnostics;
  using System.IO;
  using System.Linq;
  using System.Runtime.Serialization.Json;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Data;
  using System.Windows.Media;

  using LandeZa.OpticsPro;
  using LandeZa.OpticsPro.Generic;
  using LandeZa.OpticsPro.Interfaces;
  using LandeZa.OpticsPro.Interfaces.OutputSettings;
  using LandeZa.OpticsPro.Converters;
  using LandeZa.OpticsPro.UI.ProcessTabView;

  using PelveNex.Extensibility;
  using PelveNex.Logger;
  using LandeZa.OpticsPro.OutputSettings;
  using PelveNex.UI;

  using LandeZa.OpticsPro.Interfaces.MainWindow;

  using Microsoft.Win32;

  /// <summary>
  /// Interaction logic for OutputSettingContainer.xaml
  /// </summary>
  [Serializable]
  public partial class OutputSettingContainer : UserControl
  {
    /// <summary>
    /// Defaults to true; when a refresh finds it false, _RefreshDataContext sets Collapsed to
    /// false, which writes false into the IsExpanded state of the Container element.
    /// </summary>
    public static readonly DependencyProperty AutoCollapseProperty = DependencyProperty.Register("AutoCollapse", typeof(bool), typeof(OutputSettingContainer), new PropertyMetadata(true));

    /// <summary>
    /// A bubbling routed event, so any ancestor element can handle it without holding a reference
    /// to this container.
    /// </summary>
    public static readonly RoutedEvent BeginOutputSettingsEditEvent = EventManager.RegisterRoutedEvent("BeginOutputSettingsEdit", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(OutputSettingContainer));

    public static readonly RoutedEvent EndOutputSettingsEditEvent = EventManager.RegisterRoutedEvent("EndOutputSettingsEdit", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(OutputSettingContainer));

    #region OutputSetting Generic Management

    /// <summary>
    /// Resolved once, when the class is first used, and shared by every container instance;
    /// validation, saving, deleting and renaming all go through this one manager.
    /// </summary>
    private static IDopOutputSettingsManager outputSettingsManager = ServiceLocatorHelperExtension.ServiceLocator(PelveNex.Extensibility.Services.Helper).GetModule<IDopOutputSettingsManager>();

    //==================================================================
    public event EventHandler OnDelete;

    //==================================================================
    public event EventHandler OnActivate;

    //==================================================================
    public event RoutedEventHandler BeginOutputSettingsEdit
    {
      add { AddHandler(OutputSettingContainer.BeginOutputSettingsEditEvent, value); }
      remove { RemoveHandler(OutputSettingContainer.BeginOutputSettingsEditEvent, value); }
    }

    //==================================================================
    public event RoutedEventHandler EndOutputSettingsEdit
    {
      add { AddHandler(OutputSettingContainer.EndOutputSettingsEditEvent, value); }
      remove { RemoveHandler(OutputSettingContainer.EndOutputSettingsEditEvent, value); }
    }

    /// <summary>
    /// Event handler when output settings have been modified
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void _OnICCProfileSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // _outputSetting is null whenever the DataContext is not a FileOutputSettings, so every
      // handler that writes to it returns early here.
      if (_outputSetting == null)
        return;

      // The ICC combo is filled from EnumClass<ImageICCProfile>.Items in the constructor, so the
      // selected item is cast back to that wrapper to read its enum value.
      EnumClass<ImageICCProfile> selectedProfile = (EnumClass<ImageICCProfile>)VOpt3.SelectedItem;
      _outputSetting.ICCProfile = selectedProfile.Value;

      // The custom profile options panel is shown only for the Custom profile; for every other
      // profile it is collapsed.
      xICCOptions.Visibility = (selectedProfile.Value == ImageICCProfile.Custom) ? Visibility.Visible : Visibility.Collapsed;

      HasBeenModified = true;
    }

    /// <summary>
    /// Stores the new resolution unit, clamps the existing CustomResolution into that unit's range
    /// and shows only the matching entry grid (DPI or PPC). The number is not converted between
    /// units: switching to PPC with 10000 gives Math.Min(3937, Math.Max(28, 10000)) = 3937, while
    /// 300 stays 300.
    /// </summary>
    private void _SetResolutionUnit(ImageResolutionUnit unit)
    {
      if (_outputSetting == null)
        return;

      _outputSetting.ResolutionUnit = unit;

      switch (unit)
      {
        case ImageResolutionUnit.DPI:
          // DPI range is MinDPI..MaxDPI, which is 72..10000.
          _outputSetting.CustomResolution = Math.Min(MaxDPI, Math.Max(OutputSettingContainer.MinDPI, _outputSetting.CustomResolution));
          gridDpi.Visibility = Visibility.Visible;
          gridPpc.Visibility = Visibility.Collapsed;
          break;
        default:
          // Any unit other than DPI uses the PPC range, 28..3937, and shows the PPC grid.
          _outputSetting.CustomResolution = Math.Min(MaxPPC, Math.Max(MinPPC, _outputSetting.CustomResolution));
          gridDpi.Visibility = Visibility.Collapsed;
          gridPpc.Visibility = Visibility.Visible;
          break;
      }
    }

    /// <summary>
    /// Event handler when output settings have been modified
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void _OnImageResolutionUnitSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // Look for the selected combo box item
      ComboBox cb = sender as ComboBox;
      // Each item's Tag holds the boxed enum value assigned in the constructor, and it is cast
      // back here. No null check is made on the setting in this handler because _SetResolutionUnit
      // makes its own.
      ComboBoxItem selectedComboBoxItem = cb.SelectedItem as ComboBoxItem;
      _SetResolutionUnit((ImageResolutionUnit)selectedComboBoxItem.Tag);
      HasBeenModified = true;
    }

    /// <summary>
    /// Auto fill the edit boxes with default values by widths
    /// </summary> 
    private void _AutoFillEditBoxesWithDefaultValues(ImageSizeUnit unit)
    {
      // Only the width is given a default, and a unit with no case here leaves it as it was. For
      // example, switching to Pixels sets the width to 1024, while the height keeps its old value.
      switch (unit)
      {
        case ImageSizeUnit.Centimeters:
          _outputSetting.OutputWidth = 15;
          break;
        case ImageSizeUnit.Inches:
          _outputSetting.OutputWidth = 6;
          break;
        case ImageSizeUnit.Pixels:
          _outputSetting.OutputWidth = 1024;
          break;
      }
    }

    /// <summary>
    /// Reads the enum stored in the Tag of the selected item; this assumes an item is selected,
    /// because a null selection throws.
    /// </summary>
    private ImageSizeUnit _GetCurrentImageSizeUnit(ComboBox cb)
    {
      ComboBoxItem selectedComboBoxItem = cb.SelectedItem as ComboBoxItem;
      return (ImageSizeUnit)selectedComboBoxItem.Tag;
    }

    private void _OnImageUnitSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (_outputSetting == null)
        return;

      // Look for the selected combo box item
      ImageSizeUnit unit = _GetCurrentImageSizeUnit(sender as ComboBox);
      // A real unit change resets the width to that unit's default, since the old number is not
      // meaningful in the new unit. Reselecting the same unit refills the width only when the
      // width or height is 0.
      if (unit != _outputSetting.OutputSizeUnit)
      {
        _outputSetting.OutputSizeUnit = unit;
        _AutoFillEditBoxesWithDefaultValues(_outputSetting.OutputSizeUnit);
      }
      else if (_outputSetting.OutputWidth == 0 || _outputSetting.OutputHeight == 0)
      {
        _AutoFillEditBoxesWithDefaultValues(_outputSetting.OutputSizeUnit);
      }

      HasBeenModified = true;
    }

    /// <summary>
    /// Event handler when output settings have been modified
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void _OnInterpolationSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (_outputSetting == null)
        return;

      // Look for the selected combo box item
      ComboBox cb = sender as ComboBox;
      ComboBoxItem selectedComboBoxItem = cb.SelectedItem as ComboBoxItem;
      // Any failure while reading the Tag, such as a null selected item, is swallowed and the
      // setting stays unchanged.
      try
      {
        ImageInterpolation interp = (ImageInterpolation)selectedComboBoxItem.Tag;
        // Only a real change marks the setting as modified, so programmatic reselection of the
        // current value leaves HasBeenModified alone.
        if (_outputSetting.InterpolationType != interp)
        {
          _outputSetting.InterpolationType = interp;
          HasBeenModified = true;
        }
      }
      catch { }
    }

    /// <summary>
    /// Event handler when output settings have been modified
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void _OnOutputFormatSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (_outputSetting == null)
        return;

      EnumClass<OutputFormatType> selectedFormat = (EnumClass<OutputFormatType>)OutputFormat.SelectedItem;
      // Returns early on a null selection, which can happen when the ItemsSource is set or the
      // selection is cleared.
      if (selectedFormat == null)
        return;

      _outputSetting.FormatType = selectedFormat.Value;

      JPEGSettings.Visibility = (_outputSetting.FormatType == OutputFormatType.Jpeg) ? Visibility.Visible : Visibility.Collapsed;
      TIFFSettings.Visibility = (_outputSetting.FormatType == OutputFormatType.Tiff) ? Visibility.Visible : Visibility.Collapsed;

      // DNG output disables the ICC profile choice, shows a tooltip explaining why and forces the
      // profile to None. Every other format re-enables the choice and removes the tooltip.
      if (_outputSetting.FormatType != OutputFormatType.Dng)
      {
        VOpt3.IsEnabled = true;
        VOpt3.ToolTip = null;
      }
      else
      {
        VOpt3.IsEnabled = false;
        VOpt3.ToolTip = LandeZa.OpticsPro.Properties.Resources.Process_Export_ICCProfile_DNGTooltip;
        VOpt3.SelectedItem = EnumClass<ImageICCProfile>.Reference(ImageICCProfile.None);
      }

      HasBeenModified = true;
    }

    #endregion OutputSetting Generic Management

    /// <summary>
    /// DPI bounds; the PPC bounds are derived from them by dividing by 2.54 centimetres per inch.
    /// </summary>
    private static int m_MinDPI = 72;

    private static int m_MaxDPI = 10000;

    public static int MinDPI
    {
      get { return OutputSettingContainer.m_MinDPI; }
    }

    public static int MaxDPI
    {
      get { return OutputSettingContainer.m_MaxDPI; }
    }

    public static int MinPPC
    {
      // 72 / 2.54 = 28.35, which rounds to 28. The same formula gives MaxPPC as 10000 / 2.54 =
      // 3937.01, which rounds to 3937.
      get { return (int)Math.Round(OutputSettingContainer.m_MinDPI / 2.54f); }
    }

    public static int MaxPPC
    {
      get { return (int)Math.Round(OutputSettingContainer.m_MaxDPI / 2.54f); }
    }

    public static int MinSizePixels
    {
      get { return 100; }
    }
    public static int MaxSizePixels
    {
      get { return 10000; }
    }

    public static int MinSizeCm
    {
      get { return 1; }
    }

    public static int MaxSizeCm
    {
      get { return 100; }
    }

    public static int MinSizeInch
    {
      // Derived from the centimetre bounds: 1 / 2.54 = 0.39 rounds to 0, and MaxSizeInch gives 100
      // / 2.54 = 39.37, which rounds to 39. The inch range is therefore 0..39.
      get { return (int)Math.Round(OutputSettingContainer.MinSizeCm / 2.54f); }
    }

    public static int MaxSizeInch
    {
      get { return (int)Math.Round(OutputSettingContainer.MaxSizeCm / 2.54f); }
    }

    // Will set the HasBeenModifed Property
    //==================================================================
    public static readonly DependencyProperty HasBeenModifiedProperty = DependencyProperty.Register("HasBeenModified", typeof(bool), typeof(OutputSettingContainer), new PropertyMetadata(false));

    //==================================================================
    public bool HasBeenModified
    {
      get { return (bool)this.GetValue(HasBeenModifiedProperty); }
      set
      {
        // Writes made before the control is loaded are dropped, so the selections made in the
        // constructor and during first-time setup do not mark the setting as modified.
        if (!this.IsLoaded)
          return;
        this.SetValue(HasBeenModifiedProperty, value);
      }
    }

    /// <summary>
    /// The combo boxes are filled from the enum values, and any value without a case in a switch is
    /// skipped by continue. The defaults selected are centimetres, dpi and Automatic interpolation.
    /// Application.Current.MainWindow must be a MainWindow when this constructor runs, because the
    /// cast that subscribes to its ProcessTab events would otherwise throw.
    /// </summary>
    public OutputSettingContainer()
    {
      InitializeComponent();

      var outputFormatTypes = EnumClass<OutputFormatType>.Items;

      // Each item stores the boxed enum in its Tag. _GetCurrentImageSizeUnit and
      // _SelectComboBoxItemFromTag later rely on that Tag to map between items and setting values.
      foreach (var unit in Enum.GetValues(typeof(PelveNex.Output.ImageSizeUnit)))
      {
        bool isSelected = false;
        ComboBoxItem newComboBoxItem = new ComboBoxItem();
        newComboBoxItem.Tag = unit;
        switch ((PelveNex.Output.ImageSizeUnit)unit)
        {
          case PelveNex.Output.ImageSizeUnit.Centimeters:
            newComboBoxItem.Content = LandeZa.OpticsPro.Properties.Resources.UnitCm;
            isSelected = true;
            break;

          case PelveNex.Output.ImageSizeUnit.Inches:
            newComboBoxItem.Content = LandeZa.OpticsPro.Properties.Resources.UnitInches;
            break;

          case PelveNex.Output.ImageSizeUnit.Pixels:
            newComboBoxItem.Content = LandeZa.OpticsPro.Properties.Resources.UnitPixels;
            break;

          default:
            continue;
        }

        VOpt1.Items.Add(newComboBoxItem);
        if (isSelected)
          VOpt1.SelectedItem = newComboBoxItem;

        if (_outputSetting != null)
        {
          FileOutputSettings settings = new FileOutputSettings(_outputSetting);
        }
      }

      // The tooltips show the allowed ranges from the static bounds, for example 72 to 10000 for
      // dpi and 28 to 3937 for ppc.
      this.cbDpi.ToolTip = string.Format(LandeZa.OpticsPro.Properties.Resources.Process_Export_DPIRangeTooltip, OutputSettingContainer.MinDPI, OutputSettingContainer.MaxDPI);
      this.cbPpc.ToolTip = string.Format(LandeZa.OpticsPro.Properties.Resources.Process_Export_PPCRangeTooltip, OutputSettingContainer.MinPPC, OutputSettingContainer.MaxPPC);

      foreach (var unit in Enum.GetValues(typeof(PelveNex.Output.ImageResolutionUnit)))
      {
        bool isSelected = false;
        ComboBoxItem newComboBoxItem = new ComboBoxItem();
        newComboBoxItem.Tag = unit;
        switch ((PelveNex.Output.ImageResolutionUnit)unit)
        {
          case PelveNex.Output.ImageResolutionUnit.DPI:
            newComboBoxItem.Content = "dpi";
            isSelected = true;
            break;

          case PelveNex.Output.ImageResolutionUnit.PPC:
            newComboBoxItem.Content = "ppc";
            break;

          default:
            continue;
        }

        VOpt5.Items.Add(newComboBoxItem);
        if (isSelected)
          VOpt5.SelectedItem = newComboBoxItem;
      }

      // The ICC profile and output format combos are bound to EnumClass item lists, not to
      // ComboBoxItem objects with Tags, so their handlers cast SelectedItem to EnumClass instead.
      VOpt3.ItemsSource = EnumClass<ImageICCProfile>.Items;

      foreach (var interp in Enum.GetValues(typeof(PelveNex.Output.ImageInterpolation)))
      {
        bool isSelected = false;
        ComboBoxItem newComboBoxItem = new ComboBoxItem();
        newComboBoxItem.Tag = interp;

        switch ((PelveNex.Output.ImageInterpolation)interp)
        {
          case PelveNex.Output.ImageInterpolation.Automatic:
            newComboBoxItem.Content = LandeZa.OpticsPro.Properties.Resources.InterpolationAuto;
            isSelected = true;
            break;
          case PelveNex.Output.ImageInterpolation.Average:
            newComboBoxItem.Content = LandeZa.OpticsPro.Properties.Resources.InterpolationAverage;
            break;
          case PelveNex.Output.ImageInterpolation.Bicubic:
            newComboBoxItem.Content = LandeZa.OpticsPro.Properties.Resources.InterpolationBicubic;
            break;
          case PelveNex.Output.ImageInterpolation.Bilinear:
            newComboBoxItem.Content = LandeZa.OpticsPro.Properties.Resources.InterpolationBilinear;
            break;
          default:
            continue;
        }

        VOpt4.Items.Add(newComboBoxItem);
        if (isSelected)
          VOpt4.SelectedItem = newComboBoxItem;
      }
      // The format handler is attached in code after the ItemsSource is set.
      this.OutputFormat.ItemsSource = outputFormatTypes;
      this.OutputFormat.SelectionChanged += _OnOutputFormatSelectionChanged;

      // The visibility of the validation text is bound to the length of its own text through
      // ZeroToVisibilityConverter with the parameter "Collapsed". Writing the message string in
      // _SaveOutputSetting is therefore enough to show or hide it.
      Binding bind = new Binding();
      bind.Source = this.infoValidation;
      bind.Path = new PropertyPath("Text.Length");
      bind.Converter = new ZeroToVisibilityConverter();
      bind.ConverterParameter = "Collapsed";
      this.infoValidation.SetBinding(TextBlock.VisibilityProperty, bind);

      // A new DataContext triggers a full widget refresh. Before that first refresh the
      // destination grid and delete button are explicitly made visible.
      DataContextChanged += _OnDataContextChanged;
      _CollapseOutputInfos(false);
      _CollapseDestroyControls(false);
      ((MainWindow)Application.Current.MainWindow).ProcessTab.OnCollectionContentChanged += _OnCollectionContentChanged;
      ((MainWindow)Application.Current.MainWindow).ProcessTab.OnBatchStatusChanged += _OnBatchStatusChanged;
    }

    void _OnBatchStatusChanged()
    {
      _CheckEnableStates();
    }

    void _OnCollectionContentChanged()
    {
      _CheckEnableStates();
    }

    void _CheckEnableStates()
    {
    }

    /// <summary>
    /// Shows or hides the delete button; true collapses it.
    /// </summary>
    void _CollapseDestroyControls(bool collapse)
    {
      this.ButtonDelete.Visibility = collapse ? Visibility.Collapsed : Visibility.Visible;
    }

    void _CollapseOutputInfos(bool collapse)
    {
      xDestGrid.Visibility = collapse ? Visibility.Collapsed : Visibility.Visible;
    }

    private void _OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      this._RefreshDataContext(true);
    }

    /// <summary>
    /// Selects the first item whose Tag equals the given value using Equals on the boxed values. If
    /// no item matches, the current selection is left unchanged.
    /// </summary>
    private void _SelectComboBoxItemFromTag(ComboBox cb, Object tag)
    {
      foreach (ComboBoxItem cbi in cb.Items)
      {
        if (cbi.Tag.Equals(tag))
        {
          cb.SelectedItem = cbi;
          return;
        }
      }
    }

    /// <summary>
    /// TITRE: Met à jour tout les widgets d'une container d'output setting
    /// ARGUMENT: i_bEditIfNew en mode edition si settings newly created?
    /// RETOUR: NONE
    /// </summary>
    private void _RefreshDataContext(bool i_bEditIfNew)
    {
      // Every widget is synced from the setting that the DataContext currently holds; with no
      // setting, nothing is touched.
      FileOutputSettings _DataContext = this._outputSetting;

      if (_DataContext == null)
        return;

      Boolean bDisplay = false;
      if (bDisplay)
      {
        this.AutoCollapse = false;
      }
      else
      {
        if (!this.AutoCollapse)
        {
          this.Collapsed = false;
        }
      }

      JPEGSettings.Visibility = (!bDisplay && _DataContext.FormatType == OutputFormatType.Jpeg) ? Visibility.Visible : Visibility.Collapsed;
      TIFFSettings.Visibility = (!bDisplay && _DataContext.FormatType == OutputFormatType.Tiff) ? Visibility.Visible : Visibility.Collapsed;

      // Setting SelectedItem here can raise _OnOutputFormatSelectionChanged, which writes the same
      // value back and sets HasBeenModified. That write only takes effect once the control is
      // loaded.
      this.OutputFormat.SelectedItem = EnumClass<OutputFormatType>.Reference(_DataContext.FormatType);

      // The size unit, resolution unit and interpolation combos are matched to the setting through
      // the Tags set in the constructor.
      _SelectComboBoxItemFromTag(VOpt1, _DataContext.OutputSizeUnit);
      _SelectComboBoxItemFromTag(VOpt5, _DataContext.ResolutionUnit);
      _SelectComboBoxItemFromTag(VOpt4, _DataContext.InterpolationType);

      // Same DNG rule as the format handler: the ICC combo is disabled and shows None for DNG, and
      // otherwise reflects the setting's stored profile.
      if (_outputSetting.FormatType != OutputFormatType.Dng)
      {
        VOpt3.IsEnabled = true;
        VOpt3.ToolTip = null;
        VOpt3.SelectedItem = EnumClass<ImageICCProfile>.Reference(_DataContext.ICCProfile);
      }
      else
      {
        VOpt3.IsEnabled = false;
        VOpt3.ToolTip = LandeZa.OpticsPro.Properties.Resources.Process_Export_ICCProfile_DNGTooltip;
        VOpt3.SelectedItem = EnumClass<ImageICCProfile>.Reference(ImageICCProfile.None);
      }

      ButtonDelete.Visibility = bDisplay ? Visibility.Collapsed : Visibility.Visible;
      this.VOpt5.IsEnabled = !bDisplay;
      this.VOpt1.IsEnabled = !bDisplay;
      xDestGrid.Visibility = bDisplay ? Visibility.Collapsed : Visibility.Visible;
      xFormats.Visibility = bDisplay ? Visibility.Collapsed : Visibility.Visible;
    }

    public bool AutoCollapse
    {
      get { return (bool)this.GetValue(AutoCollapseProperty); }
      set { this.SetValue(AutoCollapseProperty, value); }
    }

    /// <summary>
    /// TITRE: Invoqué lorsque la checkbox CheckOn est modifee (output setting active / inactive)
    /// ARGUMENT: sender
    /// ARGUMENT: e
    /// RETOUR: NONE
    /// </summary>
    private void _OnIsCheckedChanged(object sender, RoutedEventArgs e)
    {
      // Activation is reported with the setting itself as the sender, so a listener can tell which
      // output setting was toggled.
      if (_outputSetting == null)
        return;

      if (OnActivate != null)
        OnActivate(_outputSetting, new RoutedEventArgs());
    }

    #region Fields, properties
    /// <summary>
    /// Not cached: it is re-read from the DataContext on every access, so it follows DataContext
    /// changes at once and is null when the DataContext holds anything else.
    /// </summary>
    private FileOutputSettings _outputSetting
    {
      get
      {
        return DataContext as FileOutputSettings;
      }
    }

    private FileOutputSettings _outputSettingCopy { get; set; }

    /// <summary>
    /// Reads and writes the IsExpanded state of the Container element directly.
    /// </summary>
    public bool Collapsed
    {
      get { return this.Container.IsExpanded; }
      set { this.Container.IsExpanded = value; }
    }
    #endregion

    /// <summary>
    /// Internal code to check the validity of one control
    /// </summary>
    private bool _IsFolderBoxValid()
    {
      // Text that is empty or shorter than 3 characters is rejected before any file system call is
      // made.
      if (this.FolderBox.Text == string.Empty || this.FolderBox.Text.Length < 3)
        return false;
      // Characters that Path.GetInvalidPathChars reports are trimmed from both ends and the
      // trimmed text is written back into the box.
      this.FolderBox.Text = this.FolderBox.Text.Trim(Path.GetInvalidPathChars());
      // An exception from Directory.Exists is swallowed, and the method then reaches the final
      // return true.
      try
      {
        if (!Directory.Exists(this.FolderBox.Text))
          return false;
      }
      catch { }
      return true;
    }

    /// <summary>
    /// Internal code to check the validity of the output setting
    /// </summary>
    /// <returns>validation error message, empty if valid</returns>
    private string ValidateOutputSetting()
    {
      // name check
      if (!this.IsOutputSettingNameUnique())
      {
        // Checks run in a fixed order and the first failure's message is returned, so only one
        // error is shown at a time. Each passed check resets its field border to gray, which
        // clears a highlight left by an earlier failed save.
        return LandeZa.OpticsPro.Properties.Resources.DuplicateOutputSettingName;
      }

      // suffix check
      if (!this.IsOutputSettingSuffixNonEmpty())
      {
        this.Suffix.BorderBrush = Brushes.OrangeRed;
        return LandeZa.OpticsPro.Properties.Resources.InvalidSuffix;
      }
      this.Suffix.BorderBrush = Brushes.Gray;

      if (!this.IsOutputSettingSuffixLengthValid())
      {
        this.Suffix.BorderBrush = Brushes.Red;
        return LandeZa.OpticsPro.Properties.Resources.OutputSettingsErrorInvalidLength;
      }
      this.Suffix.BorderBrush = Brushes.Gray;

      if (!this.IsOutputSettingSuffixValid())
      {
        this.Suffix.BorderBrush = Brushes.Red;
        return LandeZa.OpticsPro.Properties.Resources.OutputSettingsErrorInvalidCharInSuffix;
      }
      this.Suffix.BorderBrush = Brushes.Gray;

      // path check
      if (!this.IsOutputSettingPathValid())
      {
        this.FolderBox.BorderBrush = Brushes.OrangeRed;
        return LandeZa.OpticsPro.Properties.Resources.NoOutputDirSpecified;
      }
      this.FolderBox.BorderBrush = Brushes.Gray;

      if (!this.IsOutputSettingsImageSizeValid())
      {
        this.WidthEditbox.BorderBrush = Brushes.OrangeRed;
        return LandeZa.OpticsPro.Properties.Resources.OutputSettingsErrorWrongImageSize;
      }
      this.WidthEditbox.BorderBrush = Brushes.Gray;

      // Only one of the two resolution checks actually examines a value: each returns true unless
      // its own unit is the one selected.
      if (!this.IsOutputSettingsImageResolutionInDPIValid())
      {
        return LandeZa.OpticsPro.Properties.Resources.OutputSettingsErrorWrongDpi;
      }

      if (!this.IsOutputSettingsImageResolutionInPPCValid())
      {
        return LandeZa.OpticsPro.Properties.Resources.OutputSettingsErrorWrongPpc;
      }

      if (!this.IsOutputSettingsICCProfileValid())
      {
        this.ICCEditBox.BorderBrush = Brushes.OrangeRed;
        return LandeZa.OpticsPro.Properties.Resources.OutputSettingsErrorFileNotFound;
      }
      this.ICCEditBox.BorderBrush = Brushes.Gray;

      return string.Empty;
    }

    /// <summary>
    /// OK if no resampling, if another resolution unit is selected, or if the value is between max and min allowed values
    /// Fail otherwise
    /// </summary>
    private bool IsOutputSettingsImageResolutionInDPIValid()
    {
      ComboBoxItem selectedUnit;

      // When resampling is explicitly off, the size and resolution are not used, so they pass
      // unchecked. An indeterminate (null) IsChecked does not count as off.
      if (this.checkAllowResampling.IsChecked == false)
        return true;

      selectedUnit = this.VOpt5.SelectedItem as ComboBoxItem;
      if ((ImageResolutionUnit)selectedUnit.Tag == ImageResolutionUnit.DPI)
      {
        int value = 0;
        // Text that does not parse as an integer passes this check; only a parsed value outside
        // 72..10000 fails. For example, "50" fails and "abc" passes.
        if (Int32.TryParse(cbDpi.Text, out value))
        {
          if (value < OutputSettingContainer.MinDPI || value > OutputSettingContainer.MaxDPI)
            return false;
        }
      }

      return true;
    }

    private bool IsOutputSettingsImageResolutionInPPCValid()
    {
      ComboBoxItem selectedUnit;

      if (this.checkAllowResampling.IsChecked == false)
        return true;

      selectedUnit = this.VOpt5.SelectedItem as ComboBoxItem;
      if ((ImageResolutionUnit)selectedUnit.Tag == ImageResolutionUnit.PPC)
      {
        int value = 0;
        if (Int32.TryParse(cbPpc.Text, out value))
        {
          if (value < OutputSettingContainer.MinPPC || value > OutputSettingContainer.MaxPPC)
            return false;
        }
      }

      return true;
    }

    private bool IsOutputSettingsICCProfileValid()
    {
      EnumClass<ImageICCProfile> selectedProfile = (EnumClass<ImageICCProfile>)VOpt3.SelectedItem;

      // Only the Custom profile needs a file path: the check fails when the box is empty or the
      // file no longer exists on disk.
      if (selectedProfile.Value == ImageICCProfile.Custom)
      {
        // Not valid if value is empty or file doesn't exist any more
        if (this.ICCEditBox.Text == string.Empty || this.ICCEditBox.Text == "" || !File.Exists(this.ICCEditBox.Text))
          return false;
      }

      return true;
    }

    private bool IsOutputSettingsImageSizeValid()
    {
      int minSize, maxSize;

      if (this.checkAllowResampling.IsChecked == false)
        return true;

      SetOutputSettingsImageSizeMinMaxInCurrentUnit(out minSize, out maxSize);

      bool valid = false;
      Int32 value = 0;
      // Unlike the resolution checks, text that does not parse fails here. For example, in
      // centimetres "150" fails because the maximum is 100, and "abc" also fails.
      if (Int32.TryParse(this.WidthEditbox.Text, out value))
      {
        if (value >= minSize && value <= maxSize)
          valid = true;
      }
      return valid;
    }
    private void SetOutputSettingsImageSizeMinMaxInCurrentUnit(out int minSize, out int maxSize)
    {
      // A unit with no case here keeps the defaults of 0..Int32.MaxValue, so every non-negative
      // width passes.
      minSize = 0;
      maxSize = Int32.MaxValue;
      switch (_GetCurrentImageSizeUnit(VOpt1))
      {
        case PelveNex.Output.ImageSizeUnit.Pixels:
          minSize = OutputSettingContainer.MinSizePixels;
          maxSize = OutputSettingContainer.MaxSizePixels;

          break;
        case PelveNex.Output.ImageSizeUnit.Centimeters:
          minSize = OutputSettingContainer.MinSizeCm;
          maxSize = OutputSettingContainer.MaxSizeCm;
          break;

        case PelveNex.Output.ImageSizeUnit.Inches:
          minSize = OutputSettingContainer.MinSizeInch;
          maxSize = OutputSettingContainer.MaxSizeInch;
          break;
      }
    }

    private bool IsOutputSettingSuffixLengthValid()
    {
      string name = this.Suffix.Text;

      // The text is passed by ref, so the manager may rewrite it, but the rewritten value is not
      // written back into the Suffix box.
      return OutputSettingContainer.outputSettingsManager.IsValidForSuffixLength(ref name);
    }

    private bool IsOutputSettingSuffixValid()
    {
      string name = this.Suffix.Text;

      return OutputSettingContainer.outputSettingsManager.IsValidForSuffix(ref name);
    }

    private bool IsOutputSettingPathValid()
    {
      string path;

      // When the "same as original folder" option is checked, no destination is needed and the
      // path always passes.
      if (this.xSameAsOrginalFolder.IsChecked == false)
      {
        path = this.FolderBox.Text;
        if (string.IsNullOrEmpty(path))
          return false;

        // The manager may normalise the path through ref, and the result is written back into the
        // box so that the save stores the normalised form.
        bool ret = OutputSettingContainer.outputSettingsManager.IsValidForPathAbsOrRel(ref path);
        this.FolderBox.Text = path;
        return ret;
      }
      return true;
    }

    private bool IsOutputSettingSuffixNonEmpty()
    {
      if (this.xSameAsOrginalFolder.IsChecked == true)
      {
        // Trailing spaces are removed from the suffix box before it is combined with the
        // OutputSettingForRGB user setting.
        this.Suffix.Text = this.Suffix.Text.TrimEnd(' ');
        string suffix = this.Suffix.Text + LandeZa.OpticsPro.Properties.Settings.Default.OutputSettingForRGB;
        if (string.IsNullOrEmpty(suffix))
          return false;
      }
      return true;
    }

    private bool IsOutputSettingNameUnique()
    {
      foreach (var os in outputSettingsManager.ActiveOutputSettings)
      {
        // The setting is excluded from the comparison by its own ID. The name comparison is
        // case-sensitive, so "Web" and "web" count as different names.
        if (os.ID != _outputSetting.ID && string.Compare(os.OutputName, this.Title.Text, false) == 0)
          return false;
      }
      return true;
    }

    //==================================================================
    private void _SaveOutputSetting()
    {
      // A non-empty validation message both shows the error, through the binding set in the
      // constructor, and stops the save.
      this.infoValidation.Text = this.ValidateOutputSetting();
      if (!string.IsNullOrEmpty(this.infoValidation.Text))
        return;

      // The destination folder is copied from the text box only at save time. Other values were
      // already written into the setting by the selection handlers and dialogs.
      _outputSetting.DestinationFolder = this.FolderBox.Text;

      // The modified flag is cleared before the manager persists the settings and the widgets are
      // refreshed from the saved values.
      this.HasBeenModified = false;

      OutputSettingContainer.outputSettingsManager.SaveCurrentSettings();

      this._RefreshDataContext(false);
    }

    //==================================================================
    private void _OnDeleteThis(object sender, RoutedEventArgs e)
    {
      // Deletion is refused when fewer than 2 output settings are active, so at least one setting
      // always remains.
      if (outputSettingsManager.ActiveOutputSettings.Count() < 2)
        return;

      // The setting is removed only if the user answers Yes to the warning; any other answer
      // leaves it in place.
      var ret = LandeZaMessageBox.Show(LandeZa.OpticsPro.Properties.Resources.Warning_Remove_OutputSetting, PelveNex.Extensibility.Services.Helper.MainWindow().Title, LandeZaMessageBoxButton.YesNo, LandeZaMessageBoxImage.Warning, LandeZaMessageBoxResult.Ok, LandeZaMessageBoxResult.Cancel, false);

      if (ret != LandeZaMessageBoxResult.Yes)
        return;

      // The setting is removed through the manager first, and then the owner is told through
      // OnDelete, with the removed setting as the sender.
      OutputSettingContainer.outputSettingsManager.RemoveSetting(this._outputSetting);

      if (OnDelete != null)
        OnDelete(this._outputSetting, EventArgs.Empty);
    }

    private void _OnRenameThis(object sender, RoutedEventArgs e)
    {
      // The names of all other active settings are passed to the rename dialog; this setting's own
      // name is excluded by reference comparison.
      List<string> names = outputSettingsManager.ActiveOutputSettings.Where(os => (os != this._outputSetting)).Select(os => os.OutputName).ToList();
      string newName = Misc.OpenRenameDialogBox(LandeZa.OpticsPro.Properties.Resources.RenameTitle, this.Title.Text, names);
      // A null result ends the rename silently, while an empty string shows an error message.
      // Keeping the same name changes nothing.
      if (newName == null)
        return;

      if (string.IsNullOrEmpty(newName))
      {
        Misc.DiplayErrorMessage(LandeZa.OpticsPro.Properties.Resources.EmptyOutputSettingName);
        return;
      }

      if(newName == this.Title.Text)
        return;

      _outputSetting.OutputName = newName;
      this.Title.Text = newName;

      // The rename is saved at once only when there are no other pending edits. Otherwise it stays
      // pending and is saved together with those edits.
      if (!this.HasBeenModified)
        this._SaveOutputSetting();
    }

    private void Revert()
    {
      // Re-syncs the widgets from the values currently held by the setting object.
      _RefreshDataContext(false);
    }

    private void _BrowseForFolder(object sender, RoutedEventArgs e)
    {
      // With an empty box, the dialog starts at the last destination folder used. A path that no
      // longer exists is replaced by an empty string so that the dialog opens at its root.
      string path = this.FolderBox.Text;

      // Fetch path from user settings?
      if (string.IsNullOrEmpty(path))
        path = LandeZa.OpticsPro.Properties.Settings.Default.LastDir_DestFolderOutputSetting;

      // Ensure path exists
      if (!Directory.Exists(path))
        path = "";

      System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
      dialog.SelectedPath = path;
      dialog.RootFolder = Environment.SpecialFolder.Desktop;
      dialog.ShowNewFolderButton = true;
      dialog.Description = LandeZa.OpticsPro.Properties.Resources.RetrieveFolder;

      System.Windows.Forms.DialogResult res = dialog.ShowDialog();
      // Only a confirmed, non-empty choice updates the box, is remembered as the last folder in
      // user settings and marks the setting as modified.
      if (res == System.Windows.Forms.DialogResult.OK && !string.IsNullOrEmpty(dialog.SelectedPath))
      {
        this.FolderBox.Text = dialog.SelectedPath;
        LandeZa.OpticsPro.Properties.Settings.Default.LastDir_DestFolderOutputSetting = dialog.SelectedPath;
        LandeZa.OpticsPro.Properties.Settings.Default.Save();
        this.HasBeenModified = true;
      }
    }

    private void _BrowseForICCProfile(object sender, RoutedEventArgs e)
    {
      System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();

      dlg.Multiselect = false;
      dlg.InitialDirectory = LandeZa.OpticsPro.Properties.Settings.Default.LastDir_ICCProfileOutputSetting;
      dlg.RestoreDirectory = true;
      // Only .icc and .icm files are offered in the dialog.
      dlg.Filter = "ICC Profiles(*.icc;*.icm)|*.icc;*.icm";

      System.Windows.Forms.DialogResult ret = dlg.ShowDialog();
      if (ret == System.Windows.Forms.DialogResult.OK)
      {
        // The chosen file goes straight into the setting. Its directory is saved as the start
        // folder for the next time the dialog opens.
        _outputSetting.CustomICCProfile = dlg.FileName;

        LandeZa.OpticsPro.Properties.Settings.Default.LastDir_ICCProfileOutputSetting = Path.GetDirectoryName(_outputSetting.CustomICCProfile);
        LandeZa.OpticsPro.Properties.Settings.Default.Save();

        this.HasBeenModified = true;
      }
    }

    /// <summary>
    /// Returns an invalid result when the string is null, is not an integer, or falls outside
    /// MinValue..MaxValue, both bounds included. For example, "50" with 72..10000 is invalid and
    /// "300" is valid.
    /// </summary>
    public static ValidationResult GetValidationForInt32(string str, int MinValue, int MaxValue)
    {
      Boolean bResult = false;

      // Verify the null reference condition
      if (str == null)
      {
        bResult = true;
      }
      else //If not null, verify for the integer conversion
      {
        int i = 0;
        // bResult is true when parsing fails, and the range test is done only after a successful
        // parse.
        bResult = !int.TryParse(str, out i);
        // If the conversion was done, verify for the max and min
        if (!bResult)
        {
          if (i < MinValue || i > MaxValue)
          {
            bResult = true;
          }
        }
      }

      // If the result is false, the result is returned with an error message, else, there's no error.
      if (bResult)
      {
        return new ValidationResult(false, LandeZa.OpticsPro.Properties.Resources.EmptyOutputSettingName);
      }

      return new ValidationResult(true, null);
    }

    /// <summary>
    /// Shared handler for any edit that should only mark the setting as modified; the flag is
    /// ignored until the control is loaded.
    /// </summary>
    private void _OnModified(object sender, RoutedEventArgs e)
    {
      this.HasBeenModified = true;
    }

  }
}
