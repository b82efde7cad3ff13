/*
 * Hosts an export wizard. Assigning Exporter puts the exporter's pages into a ListCollectionView
 * that shows one page at a time in pluginGrid, filters the formats offered in xFormats, and binds
 * Next and Previous to the exporter's WizardController. Choosing a format rebuilds the session's
 * file list from the parent window's items, and Next on the last page starts the export. Session
 * events then drive the FinishPage progress display, and the finished event closes the parent
 * window. ParentWindow has to be set before Exporter, because the setter's call to Refresh reads
 * ParentWindow.ItemsToExport.
 */
namespace LandeZa.OpticsPro.ExportHost
{
  using System;
  using System.Collections.Generic;
  using System.Windows.Controls;
  using System.Windows.Data;
  using System.ComponentModel;
  using System.IO;
  using System.Windows;

  using LandeZa.OpticsPro.Interfaces;
  using LandeZa.OpticsPro.UI;

  using PelveNex.UI.Interfaces;
  using PelveNex.Extensibility;
  using PelveNex.UI;

  using LandeZa.OpticsPro.Export;
  using LandeZa.OpticsPro.OutputSettings;
  using LandeZa.OpticsPro.Properties;
  using Services = PelveNex.Extensibility.Services;


  /// <summary>
  /// Interaction logic for ExportUserInterface.xaml
  /// </summary>
  public partial class ExportUserInterface : UserControl
  {
    #region Variables Members
    FinishPage finishPage;
    IExporter currentExporter = null;
    /// <summary>
    /// Set by UpdateNextPreviousButtons; while true, OnNext starts the export instead of moving to
    /// the next page.
    /// </summary>
    bool isLastPage;

    #region Collection
    /// <summary>
    /// View over the active output settings, filtered by the current exporter; it is the
    /// ItemsSource of xFormats when it holds any settings.
    /// </summary>
    private ListCollectionView lstFilteredOutputs;
    private ListCollectionView wizard;
    #endregion
    #endregion

    #region Constructors
    public ExportUserInterface()
      : base()
    {
      InitializeComponent();
      xFormats.DisplayMemberPath = "OutputName";
      xFormats.SelectionChanged += new SelectionChangedEventHandler(xFormats_SelectionChanged);

      // bind btnPrevious visibility to btnPrevious enabled property
      Binding binding = new Binding();
      // Previous is visible only while it is enabled, so when WizardController disables it, it is
      // also hidden.
      binding.Source = btnPrevious;
      binding.Path = new PropertyPath("IsEnabled");
      binding.Converter = new System.Windows.Controls.BooleanToVisibilityConverter();
      btnPrevious.SetBinding(UIElement.VisibilityProperty, binding);
    }
    #endregion

    #region Properties
    public IExporter Exporter
    {
      get { return currentExporter; }
      set
      {
        // Assigning the same exporter again does nothing, so its handlers are not subscribed
        // twice.
        if (currentExporter == value) return;
        // Releases the previous exporter's session events, button bindings, shown page, page view
        // and format filter before the new exporter is wired up.
        if (currentExporter != null)
        {
          currentExporter.Session.OnSingleFileExportProgressChanged -= Session_OnSingleFileExportProgressChanged;
          currentExporter.Session.OnSingleFileExportStarting -= Session_OnSingleFileExportStarting;
          currentExporter.Session.OnExportStarted -= Session_OnExportStarted;
          currentExporter.Session.OnFileExported -= Session_OnFileExported;
          currentExporter.Session.OnExportFinished -= Session_OnExportFinished;

          // clear its bindings
          BindingOperations.ClearBinding(btnNext, UIElement.IsEnabledProperty);
          BindingOperations.ClearBinding(btnPrevious, UIElement.IsEnabledProperty);

          // clear the icon
          xIcon.Source = null;

          // clear the panel
          if (this.pluginGrid != null && this.pluginGrid.Children != null && this.pluginGrid.Children.Count > 0)
            this.pluginGrid.Children.Clear();

          //clear the wizard collection
          if (wizard != null)
          {
            wizard.CurrentChanging -= wizard_CurrentChanging;
            wizard.CurrentChanged -= wizard_CurrentChanged;
            wizard = null;
          }

          // clear the format panel
          xFormats.ItemsSource = null;

          // clear the presets
          if (lstFilteredOutputs != null)
          {
            lstFilteredOutputs.Filter = null;
            lstFilteredOutputs = null;
          }
        }

        currentExporter = value;
        if (currentExporter == null) return;

        // Get officinal output presets list
        if (lstFilteredOutputs == null)
        {
          // Teardown sets lstFilteredOutputs to null, so the settings view and the xFormats source
          // are rebuilt for every new exporter.
          Init();
        }

        lstFilteredOutputs.Filter = currentExporter.GetFilterOutputs();
        lstFilteredOutputs.Refresh();

        // Check if the exporter wants custom finish page
        bool bFoundFinishPage = false;
        // Only the first FinishPage among the exporter's pages is used.
        foreach (UserControl ctrl in currentExporter.ExportGUI)
        {
          if (ctrl is FinishPage)
          {
            bFoundFinishPage = true;
            finishPage = ctrl as FinishPage;
            break;
          }
        }
        if (!bFoundFinishPage)
        {
          finishPage = new FinishPage(currentExporter);
          // Without ShowFinishPage the created page stays out of the wizard and is only swapped
          // into pluginGrid by DisplyProgressPage when the export starts.
          if (currentExporter.ShowFinishPage)
          {
            currentExporter.ExportGUI.Add(finishPage);
          }
        }

        // Initialize wizard
        wizard = new ListCollectionView(currentExporter.ExportGUI);
        wizard.CurrentChanged += new EventHandler(wizard_CurrentChanged);
        wizard.CurrentChanging += new CurrentChangingEventHandler(wizard_CurrentChanging);

        // reset the view to first element
        wizard.MoveCurrentToFirst();

        // If the view already starts on the first page, MoveCurrentToFirst raises no change and
        // wizard_CurrentChanged does not run, so the first page is added here.
        if (this.pluginGrid.Children.Count == 0)
        {
          UserControl ctrl = (UserControl)wizard.CurrentItem;
          this.pluginGrid.Children.Add(ctrl);
        }

        // With one page, the first page is already the last; with two pages, for example, Next
        // starts enabled.
        currentExporter.WizardController.NextButtonEnabled = (currentExporter.ExportGUI.Count > 1);
        currentExporter.WizardController.PreviousButtonEnabled = false;
        xIcon.Source = currentExporter.Icon;

        // Init output device list
        if (xFormats.ItemsSource != null)
        {
          xFormats.IsEnabled = true;
          // Selecting the first format raises xFormats_SelectionChanged, which relies on wizard
          // already existing, as it does at this point.
          xFormats.SelectedIndex = 0;
        }
        else
        {
          xFormats.IsEnabled = false;
          xFormats.SelectedIndex = -1;
        }

        // plugin interface bindings
        Binding binding = new Binding();
        binding.Source = currentExporter.WizardController;
        binding.Path = new PropertyPath("PreviousButtonEnabled");
        btnPrevious.SetBinding(UIElement.IsEnabledProperty, binding);
        binding = new Binding();
        binding.Source = currentExporter.WizardController;
        binding.Path = new PropertyPath("NextButtonEnabled");
        btnNext.SetBinding(UIElement.IsEnabledProperty, binding);

        Refresh();

        UpdateNextPreviousButtons();
        UpdateLayout();

        // Session handlers are added last and removed in the teardown above, so only the current
        // exporter's session reaches finishPage.
        currentExporter.Session.OnExportFinished += new EventHandler(Session_OnExportFinished);
        currentExporter.Session.OnFileExported += new ExportProgressEventHandler(Session_OnFileExported);
        currentExporter.Session.OnExportStarted += new ExportProgressEventHandler(Session_OnExportStarted);
        currentExporter.Session.OnSingleFileExportStarting += new ExportFileStartedEventHandler(Session_OnSingleFileExportStarting);
        currentExporter.Session.OnSingleFileExportProgressChanged += new ExportFileProgressChangedEventHandler(Session_OnSingleFileExportProgressChanged);
      }
    }

    public WindowExport ParentWindow
    {
      get;
      set;
    }
    #endregion

    #region Methods
    private void Init()
    {
      var _outputSettingsManager = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).TryGetModule<IDopOutputSettingsManager>();
      lstFilteredOutputs = new ListCollectionView(_outputSettingsManager.ActiveOutputSettings);

      // The count is taken before any exporter filter is applied, so xFormats gets this view
      // whenever any settings are active.
      if (lstFilteredOutputs.Count > 0)
      {
        xFormats.ItemsSource = lstFilteredOutputs;
      }
      else
      {
        xFormats.ItemsSource = null;
      }
    }

    private void Close()
    {
      // Closes the parent window only while it is not Blocking; otherwise the call has no effect.
      if (ParentWindow != null && ParentWindow.Blocking == false)
        ParentWindow.Close();
    }
    #endregion

    #region events

    #region Control Buttons

    private void OnCancel(object sender, RoutedEventArgs e)
    {
      currentExporter.Session.CancelExport();
      this.Close();
    }

    private void OnNext(object sender, RoutedEventArgs e)
    {
      if (isLastPage == true)
      {
        // Assigning IsEnabled directly replaces the WizardController bindings on both buttons.
        // They stay disabled during the export, and Previous is hidden.
        this.btnNext.IsEnabled = false;
        this.btnPrevious.IsEnabled = false;
        // If ExportFiles returns false the window closes at once; otherwise closing waits for
        // Session_OnExportFinished.
        if (currentExporter.Session.ExportFiles() == false)
          this.Close();
      }
      else
      {
        wizard.MoveCurrentToNext();
      }
    }

    private void OnPrevious(object sender, RoutedEventArgs e)
    {
      if (wizard.CurrentPosition != 0)
        wizard.MoveCurrentToPrevious();
    }
    #endregion

    #region Service Events
    private void Refresh()
    {
      // Rebuilds the session's file list for the selected format and shows the resulting count in
      // xImagesCount.
      Exporter.Session.Files.Clear();
      if (ParentWindow.ItemsToExport != null)
      {
        FileOutputSettings fos = xFormats.SelectedItem as FileOutputSettings;
        if (fos != null)
        {
          foreach (IDopInputItem item in ParentWindow.ItemsToExport)
          {
            // For each input item, the first output item whose format name matches the selected
            // one and whose source is a file becomes one ExportedFile. A match with a non-file
            // source is skipped and the search goes on, so each input item adds at most one file.
            // For example, three items of which two have a matching file source give a count of 2.
            foreach (IDopOutputItem oi in item.OutputItems)
              if (oi.Format.OutputName == fos.OutputName)
              {
                IDopFileSource fileSource = oi.Source as IDopFileSource;
                if (fileSource == null) continue;
                Exporter.Session.Files.Add(new ExportedFile(fileSource.FullPath, Exporter));
                break;
              }
          }
        }
      }
     
      xImagesCount.Text = Exporter.Session.Files.Count.ToString();
    }

    private void Session_OnExportFinished(object sender, EventArgs e)
    {
      Close();
    }

    private void Session_OnExportStarted(object sender, ExportProgressEventArgs e)
    {
      // When the wizard has no finish page, the progress page replaces the shown page before
      // progress is reported.
      if (!currentExporter.ShowFinishPage) DisplyProgressPage();
      finishPage.StartExport(e);
    }

    private void Session_OnFileExported(object sender, ExportProgressEventArgs e)
    {
      finishPage.FileExported(e);
    }

    void Session_OnSingleFileExportProgressChanged(object sender, ExportFileProgressChangedEventArgs e)
    {
      finishPage.UpdateSingleProgress(e);
    }

    void Session_OnSingleFileExportStarting(string filePath)
    {
      finishPage.SetCurrentExportedFile(filePath);
    }

    void wizard_CurrentChanged(object sender, EventArgs e)
    {
      UserControl ctrl = wizard.CurrentItem as UserControl;
      if (ctrl != null)
      {
        // wizard_CurrentChanging has already removed the previous page, so pluginGrid keeps a
        // single page.
        this.pluginGrid.Children.Add(ctrl);
      }
      UpdateNextPreviousButtons();
    }

    void UpdateNextPreviousButtons()
    {
      // For example, with three pages position 2 is the last page and position 1 is not.
      isLastPage = wizard.CurrentPosition >= (wizard.Count - 1);
      if (isLastPage)
      {
        if (Exporter.LastPageExportCaption != null)
          btnNext.Content = Exporter.LastPageExportCaption;
        else
          btnNext.Content = LandeZa.OpticsPro.Properties.Resources.Finish;

        // On the last page Next starts the export, so it is enabled only when the session has
        // files.
        currentExporter.WizardController.NextButtonEnabled = currentExporter.Session.Files.Count > 0;
        currentExporter.WizardController.PreviousButtonEnabled = wizard.CurrentPosition > 0;
      }
      else
      {
        btnNext.Content = LandeZa.OpticsPro.Properties.Resources.Next;
        currentExporter.WizardController.PreviousButtonEnabled = wizard.CurrentPosition > 0;
      }
    }

    private void wizard_CurrentChanging(object sender, CurrentChangingEventArgs e)
    {
      // Remove the current item
      UIElement ctrl = wizard.CurrentItem as UIElement;
      if (ctrl != null)
      {
        this.pluginGrid.Children.Remove(ctrl);
      }
    }
    #endregion

    #region GUI Events
    private void xFormats_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      Refresh();
      // wizard is null during teardown, when clearing xFormats raises this event; in that case
      // only the file list is refreshed.
      if (wizard != null)
      {
        IWizardPage ctrl = wizard.CurrentItem as IWizardPage;
        if (ctrl != null)
        {
          ctrl.FormatSelectionChanged();
        }
        UpdateNextPreviousButtons();
      }
    }

    private void DisplyProgressPage()
    {
      // Expects pluginGrid to hold the shown page at index 0, and swaps it for finishPage unless
      // finishPage is already shown.
      UserControl ctrl = pluginGrid.Children[0] as UserControl;
      if (ctrl != finishPage)
      {
        pluginGrid.Children.Remove(ctrl);
        pluginGrid.Children.Add(finishPage);
      }
    }
    #endregion
    #endregion
  }
}
