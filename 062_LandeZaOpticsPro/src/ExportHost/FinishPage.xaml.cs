/*
 * Shows export progress. StartExport replaces the intro text with the progress grid and sets the
 * overall counter. The session's per-file events update a per-file bar and text, and FileExported
 * advances the overall bar. As a wizard page it keeps Next enabled only while the session has
 * files.
 */
namespace LandeZa.OpticsPro.ExportHost
{
  using System.Windows.Controls;
  using System.Windows;

  using LandeZa.OpticsPro.Export;
  using LandeZa.OpticsPro.Interfaces;

  using PelveNex.UI.Interfaces;
  using PelveNex.UI;
  using PelveNex.Help;
  using PelveNex.Extensibility;

  /// <summary>
  /// Interaction logic for FinishPage.xaml
  /// </summary>
  public partial class FinishPage : UserControl, IWizardPage
  {
    #region variables
    LandeZa.OpticsPro.Export.IExporter exporter;
    #endregion

    #region Constructors
    public FinishPage(IExporter exporter)
      : base()
    {
      InitializeComponent();
      this.exporter = exporter;
      this.Loaded += new RoutedEventHandler(FinishPage_Loaded);
    }
    #endregion

    #region Properties
    #endregion

    #region Methods
    /// <summary>
    /// Path shown in the per-file text; it is set before that file's progress reports arrive.
    /// </summary>
    string currentFilePath = "";
    internal void SetCurrentExportedFile(string fPath)
    {
      currentFilePath = fPath;
      // Each new file starts its bar at zero.
      xpSingleProgress.Value = 0;
    }

    void FinishPage_Loaded(object sender, RoutedEventArgs e)
    {
    }


    internal void StartExport(ExportProgressEventArgs e)
    {
      progressGrid.Visibility = System.Windows.Visibility.Visible;
      xText.Visibility = System.Windows.Visibility.Hidden;
      xtOverallProgress.Text = string.Format("{0}/{1}", e.ExportedFilesCount, e.TotalFiles);
      xpOverallProgress.Maximum = e.TotalFiles;
      xpOverallProgress.Minimum = 0;
      xpOverallProgress.Value = 0;
      // The per-file bar and text are shown only for exporters that report single-file progress.
      if (exporter.ReportsSingleFileExportProgress)
      {
        xpSingleProgress.Visibility = System.Windows.Visibility.Visible;
        xtSingleProgress.Visibility = System.Windows.Visibility.Visible;
      }
      else
      {
        xpSingleProgress.Visibility = System.Windows.Visibility.Hidden;
        xtSingleProgress.Visibility = System.Windows.Visibility.Hidden;

      }
    }

    internal void UpdateSingleProgress(ExportFileProgressChangedEventArgs e)
    {
      long KByteCompleted = e.BytesCompleted / 1024;
      long KByteTotal = e.TotalBytesToExport / 1024;
      // Sizes are whole kilobytes from integer division, and the completed value shown in the text
      // is capped at the total: 4096 of 3000 bytes reads 2/2 Kb.
      if (KByteCompleted > KByteTotal)
      {
        KByteCompleted = KByteTotal;
      }
      xtSingleProgress.Text = string.Format("{0}: {1}/{2} Kb", currentFilePath, KByteCompleted, KByteTotal);
      xpSingleProgress.Maximum = e.TotalBytesToExport;
      xpSingleProgress.Value = e.BytesCompleted;
    }

    internal void FileExported(ExportProgressEventArgs e)
    {
      xtOverallProgress.Text = string.Format("{0}/{1}", e.ExportedFilesCount, e.TotalFiles);
      xpOverallProgress.Maximum = e.TotalFiles;
      xpOverallProgress.Value = e.ExportedFilesCount;
    }

    #endregion

    #region IWizardPage Members

    /// <summary>
    /// Returns false for every back click.
    /// </summary>
    public bool BackButtonClicked()
    {
      return false;
    }

    #endregion

    #region IFormatSelector Members

    public void FormatSelectionChanged()
    {
      exporter.WizardController.NextButtonEnabled = exporter.Session.Files.Count > 0;
    }

    #endregion
  }
}
