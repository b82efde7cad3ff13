/*
 * Wraps one processing item together with the settings an export needs. The constructor validates
 * its inputs and keeps the item, the correction settings service and the statistics. It also takes
 * the result of Duplicate on the item's output settings and clears that result's file output
 * entries and their status. The Description is built from the input extension, the cleared file
 * name settings and the statistics. The remaining properties either derive names and folders from
 * the item's path or read sub-sections of the correction settings, returning null where the
 * intermediate section is missing.
 */
using System;
using System.IO;
using System.Windows;
using Dop.Core.IO.Abstractions;
using Solvanex.Export.Common.ProcessingChecker.Utils;
using Solvanex.Export.Interfaces.ExportStatus;
using Solvanex.Export.Interfaces.ExportItem;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.OutputSettings;
using LandeZa.OpticsPro.Interfaces.Processing;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.CorrectionEngine.Settings.Interfaces.ColorManagement;
using PelveNex.CorrectionEngine.Settings.Interfaces.Lens.Correction;
using PelveNex.CorrectionEngine.Settings.Interfaces.Lens.Correction.Distortion;
using PelveNex.CorrectionEngine.Settings.Interfaces.Lens.Correction.Vignetting;
using PelveNex.CorrectionEngine.Settings.Interfaces.Lens.OpticalCorrection;
using PelveNex.CorrectionEngine.Settings.Interfaces.PrimaryCorrection;
using PelveNex.CorrectionEngine.Settings.Interfaces.RawOutput;
using PostSharp.Patterns.Contracts;

#pragma warning disable 618
namespace Solvanex.Export.Common
{
    /// <summary>
    /// Default implementation of IExportItem
    /// </summary>
    public class ExportItem : IExportItem
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportItem"/> class.
        /// </summary>
        public ExportItem(
            [NotNull] IDopItem physicalItem, 
            [NotNull] IExportStatusController exportStatusController, 
            [NotNull] ICorrectionSettingsService correctionSettingsService,
            [NotNull] IProcessingServiceStatistics statistics)
        {
            #region Contract
            if(physicalItem == null)
            {
                throw new ArgumentNullException("physicalItem");
            }
           
            if(correctionSettingsService == null)
            {
                throw new ArgumentNullException("correctionSettingsService");
            }
            if(statistics == null)
            {
                throw new ArgumentNullException("statistics");
            }
            #endregion Contract

            this.PhysicalItem = physicalItem;
            this.CorrectionSettingsService = correctionSettingsService;
            this.Statistics = statistics;
            
            // Clearing is applied to the object returned by Duplicate, not to
            // PhysicalItem.Settings.OutputSettings itself; the two chained calls clear the file
            // output entries first and then their status.
            this.OutputSettings = this.PhysicalItem.Settings.OutputSettings.Duplicate();

            this.OutputSettings
                .ClearFileOutputSettings()
                .ClearFileOutputSettingsStatus();

            // Unlike the other three constructor arguments, the status controller is stored
            // without a null check.
            this.ExportStatusController = exportStatusController;
            // This must stay after OutputSettings is assigned, because it reads FileNameSettings
            // from it; moving it earlier would dereference a null OutputSettings.
            this.Description = new BasicDescription(physicalItem.InputFileExtension, this.OutputSettings.FileNameSettings, statistics);
        }

        #endregion Constructors

        #region Propeties

        public IDescription Description { get; private set; }

        public string InputName
        {
            // Path.GetFileName drops the directory but keeps the extension, e.g.
            // "C:\in\IMG_01.NEF" gives "IMG_01.NEF"; the processing checker strips the extension
            // again when it matches base names.
            get { return Path.GetFileName(this.PhysicalItem.Name); }    
        }

        public IOutputSettings OutputSettings { get; private set; }


        public IDopItem PhysicalItem { get; private set; }
        
        public string OutputFolderPath
        {
            // GetDirectoryName returns null for a root path such as "C:\" or for a null name, and
            // that null becomes an empty string; "C:\in\IMG_01.NEF" yields "C:\in".
            get { return Path.GetDirectoryName(this.PhysicalItem.Name) ?? string.Empty; }
        }

        public ICorrectionSettingsService CorrectionSettingsService { get; private set; }

        public IProcessingServiceStatistics Statistics { get; private set; }

        #region Color Management Settings
        /// <summary>
        /// Null is returned only when the service reference itself is null; otherwise the service's
        /// ColorManagement value is passed through as is.
        /// </summary>
        public ColorManagementSettings ColorManagement
        {
            get
            {
                if (null == this.CorrectionSettingsService)
                {
                    return null;
                }

                return this.CorrectionSettingsService.ColorManagement;
            }
        }
        #endregion

        #region Primary Correction
        public LensCorrectionSettings LensCorrection
        {
            get
            {
                // Each of the four lens properties returns null when the service has no
                // PrimaryCorrection section, so callers must handle null for all of them.
                if (null == this.CorrectionSettingsService.PrimaryCorrection)
                {
                    return null;
                }

                return this.CorrectionSettingsService.PrimaryCorrection.LensCorrection;
            }
        }

        public LensDistortionSettings LensDistortion
        {
            get
            {
                if (null == this.CorrectionSettingsService.PrimaryCorrection)
                {
                    return null;
                }

                return this.CorrectionSettingsService.PrimaryCorrection.LensDistortion;
            }
        }

        public LensOpticalCorrectionSettings LensOpticalCorrection
        {
            get
            {
                if (null == this.CorrectionSettingsService.PrimaryCorrection)
                {
                    return null;
                }

                return this.CorrectionSettingsService.PrimaryCorrection.LensOpticalCorrection;
            }
        }

        public LensVignettingSettings LensVignetting
        {
            get
            {
                if (null == this.CorrectionSettingsService.PrimaryCorrection)
                {
                    return null;
                }

                return this.CorrectionSettingsService.PrimaryCorrection.LensVignetting;
            }
        }
        #endregion

        #region Raw Output
        public AdvancedSettings Advanced
        {
            get
            {
                // The raw output properties follow the same rule: a missing RawOutput section
                // yields null for Advanced, General and ProcessingRaw alike.
                if (null == this.CorrectionSettingsService.RawOutput)
                {
                    return null;
                }

                return this.CorrectionSettingsService.RawOutput.Advanced;
            }
        }

        public GeneralSettings General
        {
            get
            {
                if (null == this.CorrectionSettingsService.RawOutput)
                {
                    return null;
                }

                return this.CorrectionSettingsService.RawOutput.General;
            }
        }

        public ProcessingRawSettings ProcessingRaw
        {
            get
            {
                if (null == this.CorrectionSettingsService.RawOutput)
                {
                    return null;
                }

                return this.CorrectionSettingsService.RawOutput.ProcessingRaw;
            }
        }
        #endregion

        /// <summary>
        /// Publicly settable, so the controller given to the constructor can be replaced later by
        /// callers.
        /// </summary>
        public IExportStatusController ExportStatusController { get; set; }

        /// <summary>
        /// Starts as false and is changed only from outside this class.
        /// </summary>
        public bool HasRun { get; set; }

        public bool IsValid
        {
            // Always reports valid; no check is made on the item or its settings.
            get { return true; }
        }
        #endregion Propeties
    }
}
#pragma warning restore 618
