/*
 * Checks a batch of selected images and their enabled output settings before processing. It asks
 * the user about output files that already exist, DNG output for non-raw inputs, missing modules,
 * missing drives and duplicate output names. It then builds the per-item work list for processing.
 * State is shared through the mutable FileOutputSettings objects, which have their suffix flags
 * and Enabled state changed as items are examined. It is also shared through the processing
 * service's EmptyBatchProcessNotificationEnabled flag, which is switched off while each dialog is
 * open and back on afterwards. ValidateOutputPath and PrepareItemsList are the entry points; the
 * private helpers each handle one kind of check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Interfaces.Processing;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.UI;
using LandeZa.OpticsPro.UI.FilmStrip;
using PelveNex.CorrectionEngine.Collection;
using PelveNex.DopCor.OutputSettings;
using PelveNex.Extensibility;
using PelveNex.Helpers;
using PelveNex.Logger.Aspects;
using LandeZa.OpticsPro.OutputSettings;
using PelveNex.UI;
using Solvanex.UI.DialogBox;

namespace LandeZa.OpticsPro.Processing
{
    /// <summary>
    /// Exported with a shared creation policy, so composition hands out one instance and the
    /// processingService field below is resolved once for it.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class ProcessingChecker : IProcessingChecker, ISharedModule
    {
        /// <summary>
        /// Resolved from the service locator when the instance is built. It is cast to
        /// ProcessingService wherever the notification flag is toggled, so the service found here
        /// must be that concrete type.
        /// </summary>
        readonly IProcessingService processingService = PelveNex.Extensibility.Services.Helper.ServiceLocator().GetService<IProcessingService>();

        #region IProcessingChecker Members

        /// <summary>
        /// Sets the snapshot and raw/RGB suffix options on every enabled setting, then computes
        /// that setting's output path for the item. It throws ConstraintException if that path is
        /// the source of a queued item or of an item in itemsToAdd. Otherwise it returns true at
        /// the first setting whose output file already exists, and false if none exists. The result
        /// argument carries the user's answer between calls, so YesToAll and NoToAll suppress
        /// further dialogs.
        /// </summary>
        [LogTiming]
        public bool DetermineOverwrite(IDopItem item, IEnumerable<IDopItem> itemsToAdd, IEnumerable<FileOutputSettings> settings, bool useRawSuffix, ref OverwriteResult result)
        {
            // Only input items that have siblings get a suffix carrying their virtual copy index.
            // Every other item gets the suffix cleared, so a value left over from a previous item
            // does not leak into this one.
            bool willBeProcessed = item is IDopInputItem && (item as IDopInputItem).HasSiblings;

            foreach (FileOutputSettings s in settings.Where(s => s.Enabled))
            {
                if (willBeProcessed)
                {
                    s.UseVirtualCopySuffix = true;
                    s.SuffixForSnaphot = (item as IDopInputItem).VirtualCopyIndex.ToString();
                }
                else
                {
                    s.UseVirtualCopySuffix = false;
                    s.SuffixForSnaphot = string.Empty;
                }

                s.UseRawOrRgbSuffix = useRawSuffix;

                // The item's source is cast to IDopFileSource without a check, so a source of
                // another type throws here.
                string itemFullPath = ((IDopFileSource)item.Source).FullPath;

                // ImageSaver is built only to compute the output file path from the source path
                // and the current setting; nothing is written at this step.
                PelveNex.DopCor.OutputSettings.ImageSaver saver = new ImageSaver(itemFullPath, new Dictionary(), s);

                string outputPath = saver.GetOutputFilePath();
                string outputFilename = Path.GetFileName(outputPath);

                // Only queue entries still waiting or being processed count as clashes; finished
                // or failed entries are ignored.
                List<IProcessingItem> filtered = new List<IProcessingItem>(processingService.Items.Where(
                                                                               i => i.Status == ProcessingItemStatus.Waiting
                                                                                    || i.Status == ProcessingItemStatus.Processing));

                // An output path equal to the input of a queued item or of an item about to be
                // added throws instead of returning. PrepareItemsList catches the exception and
                // drops the current item.
                if (filtered.Any(i => IsFoundInSource((IDopFileSource)i.DopItem.Source, outputPath, outputFilename))
                    || itemsToAdd.Any(i => IsFoundInSource((IDopFileSource)i.Source, outputPath, outputFilename)))
                {
                    throw new ConstraintException(
                        "Cannot process an image if the output path is the same as the input path of another image to process");
                }

                if (File.Exists(outputPath))
                {
                    // After YesToAll or NoToAll the stored answer is reused without asking; any
                    // other value, including AskAgain, shows the dialog.
                    if (result != OverwriteResult.YesToAll && result != OverwriteResult.NoToAll)
                    {
                        string message = string.Format(Resources.TheOutputFileAlreadyExists, Path.GetFileName(itemFullPath)) + " \n " + Resources.WouldYouLikeToReplaceThem;

                        ((ProcessingService)processingService).EmptyBatchProcessNotificationEnabled = false;

                        // The dialog defaults to No. A result not listed in the switch leaves the
                        // result argument unchanged.
                        LandeZaMessageBoxResult r = LandeZaMessageBox.Show(null, message, Resources.Warning + " " + PelveNex.Extensibility.Services.Helper.MainWindow().Title,
                            LandeZaMessageBoxButton.YesNoCancel, LandeZaMessageBoxImage.Warning, LandeZaMessageBoxResult.No);

                        switch (r)
                        {
                            case LandeZaMessageBoxResult.Yes:
                                result = OverwriteResult.Yes;
                                break;

                            case LandeZaMessageBoxResult.YesToAll:
                                result = OverwriteResult.YesToAll;
                                break;

                            case LandeZaMessageBoxResult.No:
                                result = OverwriteResult.No;
                                break;

                            case LandeZaMessageBoxResult.NoToAll:
                                result = OverwriteResult.NoToAll;
                                break;

                            case LandeZaMessageBoxResult.Cancel:
                                result = OverwriteResult.CancelProcessing;
                                break;
                        }
                    }

                    ((ProcessingService)processingService).EmptyBatchProcessNotificationEnabled = true;

                    // Returns at the first enabled setting whose output exists, so later settings
                    // are neither checked for clashes nor have their suffix options updated for
                    // this item.
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True only when both the file name and the full path match, compared with ordinary
        /// case-sensitive string equality. A null source never matches.
        /// </summary>
        private bool IsFoundInSource(IDopFileSource source, string outputPath, string outputFilename)
        {
            if (source != null && source.Name == outputFilename && source.FullPath == outputPath)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns null when the module dialog is declined or the user cancels an overwrite prompt.
        /// Otherwise it returns one tuple per item to process: the item, the settings enabled for
        /// it, whether the raw/RGB suffix is used, and whether an existing output may be
        /// overwritten. HandleDNG may empty the selection, in which case an empty list comes back.
        /// </summary>
        [LogTiming]
        public IEnumerable<Tuple<IDopItem, FileOutputSettingsCollection, bool, bool>> PrepareItemsList(IList<IDopItem> selection, IEnumerable<FileOutputSettings> settings, IList<Guid> settingsToRestore)
        {
            {
                // AskAgain makes DetermineOverwrite show the dialog for the first existing output.
                OverwriteResult overwriteResult = OverwriteResult.AskAgain;

                // Must run before the IDs are recorded below. If the user accepts disabling DNG
                // for an all-non-raw selection, those settings are already off, so no IDs are
                // recorded and no per-item toggling happens.
                bool handleDNGresult = HandleDNG(selection, settings);

                // The IDs of the DNG settings enabled now are recorded here. The per-item toggling
                // further down finds those settings through this list.
                foreach (var s in settings.Where(s => s.Enabled && s.FormatType == PelveNex.Output.OutputFormatType.Dng))
                {
                    // The list belongs to the caller, so these IDs are still available to it after
                    // return, even though the per-item toggling changes the settings' Enabled
                    // state.
                    settingsToRestore.Add(s.ID);
                }

                // The module check runs only when the user preference to be asked again is set.
                if (Settings.Default.PrefsAskAgainForModuleDialogBox)
                {
                    if (HandleModuleAmbiguities(selection) == false)
                    {
                        return null;
                    }
                }

                List<Tuple<IDopItem, FileOutputSettingsCollection, bool, bool>> listToReturn = new List<Tuple<IDopItem, FileOutputSettingsCollection, bool, bool>>();

                foreach (IDopItem item in selection)
                {
                    // A single Yes or No applies only to one item, so it is reset before the next
                    // item; YesToAll and NoToAll are kept for the rest of the batch.
                    if (overwriteResult == OverwriteResult.Yes || overwriteResult == OverwriteResult.No)
                    {
                        overwriteResult = OverwriteResult.AskAgain;
                    }

                    IDopSource itemSource = item.Source;
                    if (itemSource != null)
                    {
                        // True when another selected item has the same name without extension. For
                        // example, with IMG_1.CR2 and IMG_1.JPG both selected, each gets the
                        // suffix so their outputs do not share a name. The lambda reads each other
                        // item's Source.Name without a null check.
                        bool useRawSuffics = selection.Any(i => i.Source != itemSource && Path.GetFileNameWithoutExtension(i.Source.Name) == Path.GetFileNameWithoutExtension(itemSource.Name));
                        try
                        {
                            // Items that are not input items, or are marked not to be processed,
                            // are skipped before any overwrite prompt.
                            if (!(item is IDopInputItem) || (item as IDopInputItem).ShouldProcess == ShouldProcess.Not)
                            {
                                continue;
                            }

                            // The whole selection is passed as the items to add, so an item whose
                            // output would land on any selected source throws and is skipped by
                            // the catch below.
                            bool outputExists = DetermineOverwrite(item, selection, settings, useRawSuffics, ref overwriteResult);

                            if (overwriteResult == OverwriteResult.CancelProcessing)
                            {
                                return null;
                            }

                            // Only in HandleDNG's mixed case are the recorded DNG settings
                            // switched per item: off for a non-raw item that has metadata, on
                            // otherwise. The change stays on the shared settings until the next
                            // item switches it again.
                            if (handleDNGresult)
                            {
                                if (item.HasMetadata && !(itemSource as IDopMetadataHolder).Metadata.IsRaw)
                                {
                                    // JPEG => Do not output DNG
                                    foreach (var s in settings.Where(s => settingsToRestore.Contains(s.ID)))
                                    {
                                        s.Enabled = false;
                                    }
                                }
                                else
                                {
                                    // RAW => Output DNG
                                    foreach (var s in settings.Where(s => settingsToRestore.Contains(s.ID)))
                                    {
                                        s.Enabled = true;
                                    }
                                }
                            }

                            // An item whose processing status is Start is not added again.
                            if (item.ProcessingStatus != BatchStatus.Start && (item as IDopInputItem).ShouldProcess != ShouldProcess.Not)
                            {
                                // Added when nothing exists at the output path or the user allowed
                                // overwriting. With No or NoToAll and an existing file, the item
                                // is left out.
                                if (!outputExists || overwriteResult == OverwriteResult.Yes || overwriteResult == OverwriteResult.YesToAll)
                                {
                                    // Built from the settings enabled at this point, so it
                                    // reflects the DNG toggle just applied for this item.
                                    FileOutputSettingsCollection enabledSettings =
                                        new FileOutputSettingsCollection(settings.Where(s => s.Enabled).ToList());
                                    listToReturn.Add(
                                        new Tuple<IDopItem, FileOutputSettingsCollection, bool, bool>(item, enabledSettings, useRawSuffics,
                                            overwriteResult == OverwriteResult.Yes || overwriteResult == OverwriteResult.YesToAll));
                                }
                            }
                        }
                        catch (ConstraintException)
                        {
                        }
                    }
                }

                // Items skipped through ConstraintException simply do not appear in this list.
                return listToReturn;
            }
        }

        /// <summary>
        /// Runs three checks in order and stops at the first failure: missing drives, then
        /// identical output settings, then items sharing an output name. A later dialog is shown
        /// only when the earlier checks pass. Returns true only when all three pass.
        /// </summary>
        [LogTiming]
        public bool ValidateOutputPath(IEnumerable<FileOutputSettings> settings, IEnumerable<IDopItem> items)
        {
            bool isDriveExisting = VerifyDriveExists(settings);

            if (isDriveExisting)
            {
                bool outputPathsAccepted = VerifyOutputPathsConflicts(settings);

                if (outputPathsAccepted)
                {
                    if (IsFileNameConflicts(items))
                    {
                        return false;
                    }
                    else
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true when the batch should stop: the user answered No to the duplicate-name
        /// warning. Returns false when there are no duplicates or the user chose to continue.
        /// </summary>
        private bool IsFileNameConflicts(IEnumerable<IDopItem> items)
        {
            bool returnResult = false;

            // Items collide when they share a name without extension, raw flag and virtual copy
            // index. Every item's source is cast to IDopMetadataHolder here.
            var items_ByName = items.GroupBy(i => new { Name = i.NameWithoutExtension, IsRaw = ((IDopMetadataHolder)i.Source).Metadata.IsRaw, VirtualIndex = (i as IDopInputItem).VirtualCopyIndex });

            if (items_ByName.Any(s => s.Count() > 1))
            {
                var itemsToCount = items_ByName.Where(s => s.Count() > 1).Select(s => new { Count = s.Count() });
                // warn user
                string msg = Resources.CheckWarningSameOutputFileNames + " " + Resources.Only1OutputCreated + " " + Resources.WouldYouLikeToContinue; ;
                // The count is the total number of items in colliding groups. For example, three
                // items in one group and two in another gives 5.
                string formatMessage = string.Format(msg, itemsToCount.Sum(s => s.Count));

                ((ProcessingService)processingService).EmptyBatchProcessNotificationEnabled = false;

                LandeZaMessageBoxResult r = LandeZaMessageBox.Show(formatMessage, Resources.Warning + " " + PelveNex.Extensibility.Services.Helper.MainWindow().Title,
                    LandeZaMessageBoxButton.YesNo, LandeZaMessageBoxImage.Warning, LandeZaMessageBoxResult.No);
                if (r == LandeZaMessageBoxResult.No)
                {
                    returnResult = true;
                }

                ((ProcessingService)processingService).EmptyBatchProcessNotificationEnabled = true;
            }

            return returnResult;
        }

        private static bool HandleModuleAmbiguities(IEnumerable<IDopItem> itemsToProcess)
        {
            int moduleAmbiguityItems = 0;
            int moduleToDownloadItems = 0;
            foreach (IDopItem dopItem in itemsToProcess)
            {
                DopItemViewModel dopItemVm = new DopItemViewModel(dopItem);
                if (dopItemVm.ModuleStatus == ModuleStatus.Ambiguity)
                    moduleAmbiguityItems++;
                else if (dopItemVm.ModuleStatus == ModuleStatus.ToDownload)
                    moduleToDownloadItems++;
            }

            if (moduleAmbiguityItems > 0 || moduleToDownloadItems > 0)
            {
                bool? answer = false;

                // The dialog is created and shown synchronously through the dispatcher, so the
                // answer is set before the check below. It is owned by the main window's top-most
                // window.
                DispatcherHelper.DispatchSync(() =>
                {
                    LandeZaModuleDialogBox landeZaModuleDialogBox = new LandeZaModuleDialogBox(moduleToDownloadItems, moduleAmbiguityItems) { Owner = PelveNex.Extensibility.Services.Helper.MainWindow().TopMostWindow };
                    answer = landeZaModuleDialogBox.ShowDialog();
                }
                );

                // Closing the dialog without a result (null) counts as a refusal.
                if (answer == null || answer == false)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Acts only when at least one enabled setting is DNG and at least one selected item has
        /// metadata marked non-raw. It may clear the selection, remove items from it or disable DNG
        /// settings. It returns true only in the mixed case, where PrepareItemsList must switch DNG
        /// per item.
        /// </summary>
        [LogTiming]
        private bool HandleDNG(IList<IDopItem> selectionCopy, IEnumerable<FileOutputSettings> settings)
        {
            bool result = false;

            // Despite its name, countInputDNG below counts items whose metadata is not raw; allDNG
            // and allJPEG compare the counts against all enabled settings and all selected items.
            int countEnabledDNGSettings = settings.Where(s => s.Enabled && s.FormatType == PelveNex.Output.OutputFormatType.Dng).Count();
            int countEnabledSettings = settings.Where(s => s.Enabled).Count();

            bool haveSomeDNG = countEnabledDNGSettings > 0;
            bool allDNG = countEnabledDNGSettings == countEnabledSettings;

            int countInputDNG = selectionCopy.Where(i => i.HasMetadata && !((IDopMetadataHolder)i.Source).Metadata.IsRaw).Count();
            bool haveSomeJPEG = countInputDNG > 0;
            bool allJPEG = countInputDNG == selectionCopy.Count();

            if (haveSomeDNG && haveSomeJPEG)
            {
                // When every output is DNG and every input is non-raw, nothing can be produced.
                // The selection is cleared and the user is only informed.
                if (allDNG && allJPEG)
                {
                    // refuse the whole batchmanager
                    selectionCopy.Clear();

                    ((ProcessingService)processingService).EmptyBatchProcessNotificationEnabled = false;

                    LandeZaMessageBox.Show(Resources.BatchMsg_OnlyJPEGForDNG, PelveNex.Extensibility.Services.Helper.MainWindow().Title, LandeZaMessageBoxButton.Ok, LandeZaMessageBoxImage.Information, LandeZaMessageBoxResult.Ok);

                    ((ProcessingService)processingService).EmptyBatchProcessNotificationEnabled = true;
                }
                else
                {
                    LandeZaMessageBoxResult answer = LandeZaMessageBoxResult.None;

                    // All outputs are DNG but some inputs are raw. Accepting keeps only the inputs
                    // that are not marked non-raw; refusing clears everything.
                    if (allDNG)
                    {
                        ((ProcessingService)processingService).EmptyBatchProcessNotificationEnabled = false;

                        answer = LandeZaMessageBox.Show(Resources.JPEGInDNGOutput, PelveNex.Extensibility.Services.Helper.MainWindow().Title, LandeZaMessageBoxButton.RejectRefuse, LandeZaMessageBoxImage.Warning, LandeZaMessageBoxResult.Ok);

                        if (answer != LandeZaMessageBoxResult.Ok)
                        {
                            // needed when RefuseAllWindow of user display: no process launched
                            selectionCopy.Clear();
                        }
                        else
                        {
                            // RemoveAll is used when the list is a List; otherwise matching items
                            // are collected first with ToList so the list is not changed while it
                            // is being enumerated.
                            if (selectionCopy is List<IDopItem>)
                            {
                                (selectionCopy as List<IDopItem>).RemoveAll(i => i.HasMetadata && !((IDopMetadataHolder)i.Source).Metadata.IsRaw);    // modify value returned by Return
                            }
                            else
                            {
                                foreach (IDopItem i in selectionCopy.Where(i => i.HasMetadata && !((IDopMetadataHolder)i.Source).Metadata.IsRaw).ToList())
                                {
                                    selectionCopy.Remove(i);
                                }
                            }
                        }

                        ((ProcessingService)processingService).EmptyBatchProcessNotificationEnabled = true;
                    }
                    else if (allJPEG)
                    {
                        ((ProcessingService)processingService).EmptyBatchProcessNotificationEnabled = false;

                        // All inputs are non-raw but some outputs are not DNG. Accepting disables
                        // every DNG setting, so the other formats still run.
                        answer = LandeZaMessageBox.Show(Resources.JPEGInDNGOutput, PelveNex.Extensibility.Services.Helper.MainWindow().Title, LandeZaMessageBoxButton.RejectRefuse, LandeZaMessageBoxImage.Warning, LandeZaMessageBoxResult.Ok);

                        if (answer != LandeZaMessageBoxResult.Ok)
                        {
                            // we reject the output modification and prevent any process
                            selectionCopy.Clear();
                        }
                        else
                        {
                            foreach (var s in settings.Where(s => s.Enabled && s.FormatType == PelveNex.Output.OutputFormatType.Dng))
                            {
                                s.Enabled = false;
                            }
                        }

                        ((ProcessingService)processingService).EmptyBatchProcessNotificationEnabled = true;
                    }
                    else
                    {
                        ((ProcessingService)processingService).EmptyBatchProcessNotificationEnabled = false;

                        // Mixed inputs and mixed outputs: accepting leaves the settings unchanged
                        // and returns true so the DNG choice is made item by item.
                        answer = LandeZaMessageBox.Show(Resources.JPEGInDNGOutput, PelveNex.Extensibility.Services.Helper.MainWindow().Title, LandeZaMessageBoxButton.RejectRefuse, LandeZaMessageBoxImage.Warning, LandeZaMessageBoxResult.Ok);

                        bool answerBool = answer == LandeZaMessageBoxResult.Ok;
                        ((ProcessingService)processingService).EmptyBatchProcessNotificationEnabled = true;

                        if (answerBool)
                        {
                            result = true;
                        }
                        else
                        {
                            // needed when RefuseAllWindow of user display: no process launched
                            selectionCopy.Clear();
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true when no two enabled settings produce the same key, or when the user answers
        /// Yes to the warning.
        /// </summary>
        private bool VerifyOutputPathsConflicts(IEnumerable<FileOutputSettings> settings)
        {
            // The key joins the destination folder (empty when writing next to the original), the
            // suffix and the format's string form. For example, two settings both using the
            // original folder with suffix _a and the same format produce equal keys.
            List<string> listPath = settings.Where(setting => setting.Enabled)
                .Select(setting => (setting.DestinationIsOriginalFolder ? string.Empty : setting.DestinationFolder) + setting.Suffix + setting.FormatType).ToList();
            
            var paths = listPath.GroupBy(o => o).Select(g => new { Key = g, Count = g.Count() });

            bool somePathAreIdentical = paths.Any(s => s.Count > 1);

            if (somePathAreIdentical == false)
            {
                return true;
            }

            bool answerBool = false;

            // warn user
            string message = Resources.CheckWarningSameOutputFileNames + " " + Resources.Only1OutputCreated + " " + Resources.WouldYouLikeToContinue;
            // The count sums the members of every duplicated key; two identical pairs give 4.
            string formatMessage = string.Format(message, paths.Where(o => o.Count > 1).Sum(o => o.Count));

            ((ProcessingService)processingService).EmptyBatchProcessNotificationEnabled = false;

            LandeZaMessageBoxResult r = LandeZaMessageBox.Show(formatMessage, Resources.Warning + " " + PelveNex.Extensibility.Services.Helper.MainWindow().Title,
                LandeZaMessageBoxButton.YesNo, LandeZaMessageBoxImage.Warning, LandeZaMessageBoxResult.No);
            if (r == LandeZaMessageBoxResult.Yes)
            {
                answerBool = true;
            }

            ((ProcessingService)processingService).EmptyBatchProcessNotificationEnabled = true;

            return answerBool;
        }

        /// <summary>
        /// Only enabled settings with a rooted destination of their own are checked, and a relative
        /// folder is never reported. The query is lazy, and the loop returns after the first
        /// missing root, so only one error dialog is shown.
        /// </summary>
        private bool VerifyDriveExists(IEnumerable<FileOutputSettings> settings)
        {
            var result = from setting in settings.Where(setting => setting.Enabled && !setting.DestinationIsOriginalFolder)
                         where Path.IsPathRooted(setting.DestinationFolder)
                         let root = new { s = setting, drive = Path.GetPathRoot(setting.DestinationFolder) }
                         where !Directory.Exists(root.drive)
                         select string.Format(Resources.ProcessingDriveNotFound, root.drive, root.s.OutputName);

            foreach (var outputName in result)
            {
                ((ProcessingService)processingService).EmptyBatchProcessNotificationEnabled = false;

                LandeZaMessageBox.Show(outputName, Resources.Error + " " + PelveNex.Extensibility.Services.Helper.MainWindow().Title,
                    LandeZaMessageBoxButton.Ok, LandeZaMessageBoxImage.Error, LandeZaMessageBoxResult.None);

                ((ProcessingService)processingService).EmptyBatchProcessNotificationEnabled = true;
                return false;
            }
            // Reached when no enabled, rooted destination has a missing root directory, including
            // when there are no such settings.
            return true;
        }

        #endregion
    }
}
