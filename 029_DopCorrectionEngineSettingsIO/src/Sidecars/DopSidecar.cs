/*
 * Exposes a live IDopFileSource as the ISidecar object graph and writes it with LuaSerializer to a
 * sidecar file next to the source. DopSidecar owns one DopSidecarSource. That source's Items, and
 * each item's OutputItems, are rebuilt as new wrapper arrays on every read, so the written values
 * are whatever the file source holds while serialization runs. The interface-typed members marked
 * LuaIgnore return the same objects as the concrete-typed members beside them. SaveFromSource is
 * the write path: it checks the source, settles overwriting through a dialog whose answer can
 * carry across calls through a ref flag, then serializes under the root name "Sidecar".
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Lua;
using System.Lua.Serialization;
using System.Runtime.Remoting.Messaging;
using Solvanex.Mvvm.DialogBox;
using PelveNex.UI;
using Solvanex.UI.DialogBox;
using DopCorrectionEngine.Settings.IO.Log;
using DopCorrectionEngine.Settings.IO.Presets.Readers;
using DopCorrectionEngine.Settings.IO.Properties;
using DopCorrectionEngine.Settings.IO.Sidecars.Readers;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using LandeZa.OpticsPro.Interfaces.Metadata;
using LandeZa.OpticsPro.Interfaces.Sidecars;
using PelveNex.CorrectionEngine;
using PelveNex.Logger.Extension;
using Guid = System.Guid;
using Path = System.IO.Path;

namespace DopCorrectionEngine.Settings.IO.Sidecars
{
    /// <summary>
    /// The file source is kept for the availability check and the sidecar path, and is wrapped once
    /// in DopSidecarSource to supply the serialized content.
    /// </summary>
    internal class DopSidecar : ISidecar
    {
        private readonly IDopFileSource fileSource;

        /// <summary>
        /// A null source is rejected before any field is set, so Source and every later call can
        /// rely on one being present.
        /// </summary>
        internal DopSidecar(IDopFileSource fileSource)
        {
            if (fileSource == null)
            {
                throw new NullReferenceException("fileSource");
            }
            this.fileSource = fileSource;
            Source = new DopSidecarSource(fileSource);
        }

        public string Software
        {
            get { return "LandeZa OpticsPro"; }
        }

        public DateTime Date
        {
            // The clock is read on every access, so a saved sidecar records the UTC time at which
            // serialization reached this property, not the time the object was built.
            get { return DateTime.UtcNow; }
        }

        [LuaIgnore]
        public ISource FileSource
        {
            get { return Source; }
        }

        /// <summary>
        /// Virtual so a subclass can write a different version string. The reader parses this text
        /// with System.Version and accepts it only inside its own min–max range, so it must remain
        /// a parsable dotted number.
        /// </summary>
        public virtual string Version
        {
            get { return "11.0"; }
        }

        /// <summary>
        /// Assigned once in the constructor. FileSource returns this same instance through the
        /// ISource interface.
        /// </summary>
        public DopSidecarSource Source { get; private set; }

        /// <summary>
        /// Returns a value indicating whether the Sidecar is bound to an available source (i.e. a source with an existing file).
        /// </summary>
        /// <returns><c>true</c> if the source is available; <c>false</c> otherwise.</returns>
        internal virtual bool IsSourceAvailable()
        {
            // IsAvailable is read only after CheckAvailability has run on the same source. The
            // method is virtual so a subclass can replace the whole test.
            fileSource.CheckAvailability();
            return fileSource.IsAvailable;
        }

        /// <summary>
        /// Persists this instance.
        /// </summary>
        /// <param name="promptForOverwrite">
        /// if set to <c>true</c> then a dialog is displayed in order to confirm if the file we overwrite.
        /// This value is set to false by the method when the user's answer applies to all the following files.
        /// </param>
        /// <returns></returns>
        internal SidecarSaveStatus SaveFromSource(ref bool promptForOverwrite)
        {
            // An unavailable source ends the save before any dialog is shown or the disk is
            // touched.
            if (!IsSourceAvailable())
            {
                return SidecarSaveStatus.Failed;
            }

            var canOverwrite = true;
            // The sidecar name is the full source path with ".dop" appended. For example,
            // C:\img\a.nef gives C:\img\a.nef.dop, the same rule the reader uses to find it.
            string sidecarPath = fileSource.FullPath + ".dop";

            // Prompt for overwrite if file exits
            if (File.Exists(sidecarPath))
            {
                // When the flag is already false, no dialog appears and canOverwrite stays true,
                // so an existing file is replaced without asking.
                if (promptForOverwrite)
                {
                    switch (LandeZaMessageBox.Show(
                        string.Format(Resources.TheSidecarFileAlreadyExists, Path.GetFileName(sidecarPath)) + " \n" + Resources.WouldYouLikeToReplaceIt,
                        Resources.Warning + " " + PelveNex.Extensibility.Services.Helper.MainWindow().Title,
                        LandeZaMessageBoxButton.YesNoCancel,
                        LandeZaMessageBoxImage.Warning,
                        LandeZaMessageBoxResult.No,
                        LandeZaMessageBoxResult.Cancel,
                        false))
                    {
                        case LandeZaMessageBoxResult.Yes:
                            break;
                        // Accepts this file and clears the caller's flag, so later calls that
                        // share the same flag skip the dialog.
                        case LandeZaMessageBoxResult.YesToAll:
                            promptForOverwrite = false;
                            break;
                        // Refuses only this file. The flag stays true, so the next existing file
                        // prompts again.
                        case LandeZaMessageBoxResult.No:
                            canOverwrite = false;
                            break;
                        case LandeZaMessageBoxResult.Cancel:
                            // Refuses this file and also clears the flag.
                            canOverwrite = false;
                            promptForOverwrite = false;
                            break;
                        // Any other result is treated as a refusal.
                        default:
                            canOverwrite = false;
                            break;
                    }
                }

                // The old file is removed before the new one is written. If the delete throws, the
                // exception is logged and the method returns Failed without writing anything.
                if (canOverwrite)
                {
                    try
                    {
                        File.Delete(sidecarPath);
                    }
                    catch(Exception ex)
                    {
                        PelveNex.Logger.Extension.Log.Helper.Sidecar().Warn(ex, "Unable to delete sidecar : {0}", sidecarPath);
                        return SidecarSaveStatus.Failed;
                    }
                }
            }

            if (canOverwrite)
            {
                // could happen source is an archive not yet unzip
                if (!Directory.Exists(Path.GetDirectoryName(fileSource.FullPath)))
                {
                    return SidecarSaveStatus.Failed;
                }

                try
                {
                    // StreamWriter creates the file. Serializing this instance pulls values
                    // through Source, Items and OutputItems at this moment.
                    using (StreamWriter writer = new StreamWriter(sidecarPath))
                    {
                        using (LuaWriter luaWriter = LuaWriter.Create(writer))
                        {
                            LuaSerializer.Serialize(luaWriter, "Sidecar", this);
                            writer.Close();
                        }
                    }
                }
                catch (UnauthorizedAccessException ex)
                {
                    PelveNex.Logger.Extension.Log.Helper.Sidecar().Warn(ex, "Unable to save Sidecar file");
                    return SidecarSaveStatus.Failed;
                }
            }

            // canOverwrite is false here only when an existing file was refused. That case is
            // reported as Cancelled rather than Failed. For example, answering No gives Cancelled,
            // and Yes gives Success.
            if (!canOverwrite)
            {
                return SidecarSaveStatus.Cancelled;
            }

            return SidecarSaveStatus.Success;
        }
    }

    /// <summary>
    /// A read-only adapter that serializes one IDopInputItem. Each property forwards to the wrapped
    /// item at the time it is read.
    /// </summary>
    internal class DopSidecarInputItem : IInputItem
    {
        private readonly IDopInputItem intputItem;

        internal DopSidecarInputItem(IDopInputItem intputItem)
        {
            if (intputItem == null)
            {
                throw new NullReferenceException("intputItem");
            }
            this.intputItem = intputItem;
        }

        public string Albums
        {
            // Always empty, whatever the wrapped item holds.
            get { return string.Empty; }
        }

        public DateTime CreationDate
        {
            get { return intputItem.CreationDate; }
        }

        public DateTime ModificationDate
        {
            get { return intputItem.ModificationDate; }
        }

        public string Name
        {
            get { return intputItem.Name; }
        }

        public DopSidecarOutputItem[] OutputItems
        {
            get
            {
                // Builds a fresh array of new wrappers on every read, so two reads return distinct
                // arrays.
                List<DopSidecarOutputItem> list = new List<DopSidecarOutputItem>();
                foreach (var item in intputItem.OutputItems)
                {
                    list.Add(new DopSidecarOutputItem(item));
                }
                return list.ToArray();
            }
        }

        public int ProcessingStatus
        {
            // ProcessingStatus, Rank, Rotation and ShouldProcess are cast to int for
            // serialization. Rank is taken from the wrapped item's Rating.
            get { return (int)intputItem.ProcessingStatus; }
        }

        public int Rank
        {
            get { return (int)intputItem.Rating; }
        }

        public int Rotation
        {
            get { return (int)intputItem.Rotation; }
        }

        public LandeZa.OpticsPro.Interfaces.ICorrectionSettings Settings
        {
            get { return intputItem.Settings; }
        }

        [LuaIgnore]
        public ImageType ImageType
        {
            get
            {
                // With metadata, the item's Source is cast to IDopMetadataHolder and its IsRaw
                // flag picks Raw or Rgb. Without metadata, the result is Undefined.
                if (intputItem.HasMetadata)
                {
                   IDopMetadataHolder metadataHolder = intputItem.Source as IDopMetadataHolder;
                    return metadataHolder.Metadata.IsRaw ? ImageType.Raw : ImageType.Rgb;
                }
                else
                {
                    return ImageType.Undefined;
                }
            }
        }

        public int ShouldProcess
        {
            get { return (int)intputItem.ShouldProcess; }
        }

        public Guid Uuid
        {
            get { return intputItem.Guid; }
        }

        /// <summary>
        /// CorrectionSettings and Outputs are marked LuaIgnore and return the same data as Settings
        /// and OutputItems.
        /// </summary>
        [LuaIgnore]
        public LandeZa.OpticsPro.Interfaces.ICorrectionSettings CorrectionSettings
        {
            get { return Settings; }
        }

        [LuaIgnore]
        public IOutputItemRef[] Outputs
        {
            get { return OutputItems; }
        }
    }

    /// <summary>
    /// A read-only adapter for one IDopOutputItem, read through at access time.
    /// </summary>
    internal class DopSidecarOutputItem : IOutputItemRef
    {
        private readonly IDopOutputItem outputItem;

        internal DopSidecarOutputItem(IDopOutputItem outputItem)
        {
            if (outputItem == null)
            {
                throw new NullReferenceException("outputItem");
            }
            this.outputItem = outputItem;
        }

        public DateTime CreationDate
        {
            get { return outputItem.CreationDate; }
        }

        public string Name
        {
            get { return outputItem.Name; }
        }

        public string[] OutputFormat
        {
            // Always a new empty array. No output formats are taken from the wrapped item.
            get { return new string[0]; }
        }

        public Guid Uuid
        {
            get { return outputItem.Guid; }
        }
    }

    /// <summary>
    /// Adapts the file source's identity and items for serialization. Items are rebuilt on every
    /// read.
    /// </summary>
    internal class DopSidecarSource : ISource
    {
        private readonly IDopFileSource fileSource;

        internal DopSidecarSource(IDopFileSource fileSource)
        {
            if (fileSource == null)
            {
                throw new NullReferenceException("fileSource");
            }
            this.fileSource = fileSource;
        }

        public string CafId
        {
            get { return fileSource.CafId; }
        }

        public DopSidecarInputItem[] Items
        {
            get
            {
                var list = new List<DopSidecarInputItem>();
                foreach (var dopItem in fileSource.Items)
                {
                    // Only entries that are IDopInputItem are kept. For example, three entries of
                    // which one is not an input item give an array of two.
                    var inputItem = dopItem as IDopInputItem;
                    if (inputItem != null)
                    {
                        list.Add(new DopSidecarInputItem(inputItem));
                    }
                }
                return list.ToArray();
            }
        }

        [LuaIgnore]
        public IInputItem[] InputItems
        {
            // Returns the same array as Items, seen through the IInputItem interface and marked
            // LuaIgnore.
            get { return Items; }
        }

        public Guid Uuid
        {
            get { return fileSource.Guid; }
        }
    }
}
