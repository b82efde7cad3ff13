/*
 * Exports the first selected file-backed item as an 8-bit compressed TIFF for ICC profiling, in
 * either a linear or a realistic rendering. It builds output settings and asks the user for the
 * destination through a save dialog. It then loads the matching preset from the executable's
 * folder and copies the item's raw white-balance values into that preset's parameters. Finally it
 * opens a proof window and starts processing there with the passed services. It returns silently
 * when no file-backed item is selected or the dialog is cancelled, and throws when the preset
 * cannot be read.
 */
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using LandeZa.OpticsPro.Interfaces.Presets;
using LandeZa.OpticsPro.Interfaces.Processing;
using LandeZa.OpticsPro.Interfaces.Sidecars;
using LandeZa.OpticsPro.OutputSettings;
using LandeZa.OpticsPro.UI.Process;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.DopCor.OutputSettings;
using PelveNex.Extensibility;
using Solvanex.Correction.WhiteBalance;
using System;
using System.Linq;

namespace LandeZa.OpticsPro.UI
{
    using Services = PelveNex.Extensibility.Services;
    public class RawExport
    {
        /// <summary>
        /// Every module and service lookup goes through the shared service locator; the three
        /// passed services are used only by the proof window's Process call at the end.
        /// </summary>
        public static void RawExportForICC(
          bool isExportLinear,
          IProcessingService processingService,
          ISidecarService sidecarService,
          IProcessingServiceStatistics processingServiceStatistics)
        {
            var module = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IDopSelectionManager>(null);
            // Only the first selected item is exported; ElementAtOrDefault yields null on an empty
            // selection, which the check below turns into a silent return.
            var dopItem = module.SelectedItems.ElementAtOrDefault(0);
            if (dopItem == null || !(dopItem.Source is IDopFileSource))
                return;


            // The cast cannot fail here, because the check above has already returned for sources
            // that are not file sources.
            string originalPath = ((IDopFileSource)dopItem.Source).FullPath;
            var fileOutputSettings = new FileOutputSettings();
            fileOutputSettings.RawSuffix = Properties.Settings.Default.OutputSettingForRaw;
            fileOutputSettings.RgbSuffix = Properties.Settings.Default.OutputSettingForRGB;
            fileOutputSettings.SuffixForSnaphot = Properties.Settings.Default.OutputSettingForDS;
            fileOutputSettings.OutputName = "Export ICC";
            fileOutputSettings.Enabled = true;
            fileOutputSettings.DestinationFolder = string.Empty;
            fileOutputSettings.DestinationIsOriginalFolder = true;
            // The suffix separates the two export kinds in the proposed file name that is computed
            // from these settings below.
            fileOutputSettings.Suffix = isExportLinear ? "_linear" : "_realistic";
            fileOutputSettings.FormatType = OutputFormatType.Tiff;
            fileOutputSettings.AllowResampling = false;
            fileOutputSettings.IccProfile = ImageIccProfile.Original;
            fileOutputSettings.TiffQuality = TiffQualityMode.Tiff8bitCompressed;

            //Get the full path of the output
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog.Filter = "TIFF file|*.tif;*.tiff";
            saveFileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(originalPath);
            saveFileDialog.RestoreDirectory = true;
            // The dialog proposes only the file-name part of the computed output path; the folder
            // comes from InitialDirectory, which is the source file's folder.
            saveFileDialog.FileName = System.IO.Path.GetFileName(ImageSaver.GetOutputFilePath(originalPath, fileOutputSettings));
            saveFileDialog.AddExtension = true;
            System.Windows.Forms.DialogResult dialogResult = saveFileDialog.ShowDialog();
            // Cancelling leaves before any preset is read or any window is created.
            if (dialogResult != System.Windows.Forms.DialogResult.OK)
                return;
            // The path the user picked replaces the computed destination.
            fileOutputSettings.FullOutputPath = saveFileDialog.FileName;

            // Both preset files must sit in the executable's folder: linear export reads
            // ExportLinear.preset, and any other export reads ExportFidelity.preset.
            var presetName = isExportLinear ? "ExportLinear.preset" : "ExportFidelity.preset";
            var presetFullPath = System.IO.Path.Combine(ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IApplicationPaths>(null).ExecutablePath, presetName);

            var presetService = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetService<IPresetService>();
            var preset = presetService.ReadFromFile(presetFullPath);
            // A missing preset and a preset without correction settings are both fatal, because
            // those settings feed the parameter lookup and the proof window below.
            if (preset == null || preset.CorrectionSettings == null)
            {
                throw new System.Exception(String.Format("Cannot deserialize {0}", presetFullPath));
            }
            
            var source = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<ICustomizeContextService>(null).GetDopItemSource(dopItem);

            var correctionSettingsService = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<PelveNex.CorrectionEngine.Settings.Interfaces.ICorrectionSettingsService>(null);
            var srcParams = correctionSettingsService.GetParameters(source.SourceSettings);
            var exportParams = correctionSettingsService.GetParameters(preset.CorrectionSettings);

            // Each raw white-balance parameter that has a value in the item's current settings is
            // written, matched by property name, into the preset's parameters; parameters without
            // a value keep the preset's value.
            foreach (ICorrectionParameter p in srcParams.GetCorrectionParameters<IWhiteBalanceCorrectionRaw>())
            {
                var exportParam = exportParams.GetCorrectionParameter<IWhiteBalanceCorrectionRaw>(p.PropertyName);
                if (p.HasValue)
                {
                    exportParam.SetValue(p.GetValue(), true);
                }
            }

            //Open window to export
            var rawExportWin = new WindowProofThis(dopItem, preset.CorrectionSettings, fileOutputSettings, processingServiceStatistics, correctionSettingsService)
            {
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                Owner = System.Windows.Application.Current.MainWindow
            };

            // Clears the captured window variable once the window closes.
            rawExportWin.Closed += delegate { rawExportWin = null; };

            if(isExportLinear)
            {
                rawExportWin.Title = Properties.Resources.MenuFile_ExportImageForICCProfile_LinearRAW;
            }
            else
            {
                rawExportWin.Title = Properties.Resources.MenuFile_ExportImageForICCProfile_LANDEZARealistic;
            }
            // Show does not block, so Process runs while the window is open.
            rawExportWin.Show();
            var fileHandler = ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IDopFileSourceHandler>(null);
            rawExportWin.Process(processingService, sidecarService, fileHandler);
        }
    }
}
