using System;

using LandeZa.OpticsPro.Interfaces.OutputSettings;
using LandeZa.OpticsPro.Interfaces.Progression;
using Solvanex.Export.Interfaces.ProcessingChecker;
using Solvanex.Export.Interfaces.ExportItem;

namespace Solvanex.Export.Common.ProcessingChecker
{
    /// <summary>
    /// Progression class for managing files to create during export.
    /// </summary>
    internal class ProcessingCheckerOutput : IProcessingCheckerOutput
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessingCheckerOutput"/> class.
        /// </summary>
        /// <param name="item">The export item.</param>
        /// <param name="settings">The output settings.</param>
        /// <param name="hasSameNameAsInput">if set to <c>true</c> [output name equal input name].</param>
        /// <param name="hasConflict">if set to <c>true</c> [file already exists].</param>
        public ProcessingCheckerOutput(IExportItem item, IFileOutputSettings settings, bool hasSameNameAsInput, bool hasConflict)
        {
            // Item and settings are required; the two flags are stored as given and not checked
            // against the file system here.
            if (item == null) throw new ArgumentNullException("item");
            if (settings == null) throw new ArgumentNullException("settings");
            Item = item;
            OutputSettings = settings;
            HasSameNameAsInput = hasSameNameAsInput;
            // HasConflict only reflects what the caller determined at creation and is never
            // updated afterwards.
            HasConflict = hasConflict;
        }
        
        /// <summary>
        /// Gets the instance of ExportImageItem.
        /// </summary>
        public IExportItem Item { get; private set; }

        /// <summary>
        /// Gets a value indicating whether [output name equal input name].
        /// </summary>
        public bool HasSameNameAsInput { get; private set; }

        /// <summary>
        /// Gets a value indicating whether [file already exists].
        /// </summary>
        public bool HasConflict { get; private set; }

        /// <summary>
        /// Gets the output settings used for export.
        /// </summary>
        public IFileOutputSettings OutputSettings { get; private set; }
    }
}
