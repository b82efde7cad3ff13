using System.Collections.Generic;
using System.IO;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.DopCore;
using LandeZa.OpticsPro.Interfaces.Processing;
using LandeZa.OpticsPro.Interfaces.Sidecars;
using PelveNex.CorrectionEngine.Settings.Interfaces;
using PelveNex.IO;
using Solvanex.Export.Interfaces.ExportItem;
using Solvanex.Export.Interfaces.ExportStatus;
using PostSharp.Patterns.Contracts;

namespace FileExport.Plugin
{
    /// <summary>
    /// Defines data that are specific to the file being processed. Basically contains the result of decoding and processing operations.
    /// </summary>
    internal class FileExportItem : IExportItem
    {
        /// <summary>
        /// Wraps one IDopItem for export. The sidecar path, the source path and the processed bytes
        /// are all looked up by Item.Pathname.
        /// </summary>
        private readonly ISidecarService sidecarService;
        private readonly IDopFileSourceHandler fileSourceHandler;        

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="FileExportItem" /> class.
        /// </summary>
        /// <param name="sidecarService">The sidecar service.</param>
        /// <param name="fileSourceHandler">The file source handler.</param>
        /// <param name="statistics">The processing statistics.</param>
        /// <param name="correctionSettingsService">The correction settings service.</param>
        /// <param name="item">The Dop Item that will be processed.</param>
        /// <param name="statusController">Instance of the class in charge controlling the status of the whole process.</param>
        public FileExportItem([NotNull] ISidecarService sidecarService,
                              [NotNull] IDopFileSourceHandler fileSourceHandler,
                              [NotNull] IProcessingServiceStatistics statistics,
                              ICorrectionSettingsService correctionSettingsService,
                              IDopItem item,
                              IExportStatusController statusController)
        {
            // item is not null-checked here; a null item fails with NullReferenceException when
            // ShouldProcess is copied below.
            Item = item;
            StatusController = statusController;
            this.sidecarService = sidecarService;
            this.fileSourceHandler = fileSourceHandler;
            CorrectionSettingsService = correctionSettingsService;
            Statistics = statistics;
            // The value is copied once. Later changes to item.ShouldProcess are not seen here, and
            // setting this property does not write back to Item.
            ShouldProcess = item.ShouldProcess;
        }

        #region IExportItem Members

        /// <summary>
        /// Gets the Dop Item that will be processed.
        /// </summary>
        /// <value>Dop Item that will be processed.</value>
        public IDopItem Item { get; private set; }

        /// <summary>
        /// Gets the instance of the class in charge controlling the status of the whole process.
        /// </summary>
        /// <value>Instance of the class in charge controlling the status of the whole process.</value>
        public IExportStatusController StatusController { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this item should be processed.
        /// </summary>
        /// <value><c>true</c> if  this item should be processed; otherwise, <c>false</c>.</value>
        public ShouldProcess ShouldProcess { get; set; }

        /// <summary>
        /// Gets the Sidecar file associated with the file being exported.
        /// </summary>
        /// <returns>Sidecar file associated with the file being exported.</returns>
        public string GetSidecarFile()
        {
            // The sidecar service resolves the path from the DOP pathname.
            return this.sidecarService.GetSidecarFile(this.Item.Pathname);
        }

        /// <summary>
        /// Gets the pathname of the source image file.
        /// </summary>
        /// <returns>The pathname of the source image file.</returns>
        public string GetSourceImageFile()
        {
            return this.fileSourceHandler.GetSourcePathname(this.Item.Pathname);
        }

        /// <summary>
        /// Gets the image in memory after correction and processing have
        /// been applied. Provides an <see cref="IImageInfo"/> instance that
        /// defines the dimensions, depth and number of channels of the
        /// resulting image
        /// </summary>
        /// <returns>An array containing the bits of the image resulting of the processing operations applied to the image.</returns>
        /// <seealso cref="IImageInfo"/>
        public byte[] GetProcessedImage()
        {
            // The out parameters overwrite these initial values. Only the byte array is returned,
            // so width, height, bit depth, channel count, byte order and metadata are all
            // discarded.
            int width = 0;
            int height = 0;
            int bitsPerChannel = 0;
            int channels = 0;
            bool isBigEndian = false;
            IDictionary<string, string> metadata = null;
            IDictionary<string, string> sidecarMetadata = null;
            
            return this.Statistics.GetProcessedImage(this.Item.Pathname, out width, out height, out bitsPerChannel, out channels, out isBigEndian, out metadata, out sidecarMetadata);
        }

        /// <summary>
        /// Gets a value indicating whether rendering a preview is possible for this item. Usually, this should not be overridden as previews are available for virtualized image types.
        /// </summary>
        /// <returns>A value indicating whether rendering a preview is possible for this item.</returns>
        public bool CanRenderPreview()
        {
            return this.Statistics.CanProvidePreview(this.Item.Pathname);
        }

        /// <summary>
        /// Gets the correction settings, all the information
        /// used to apply the correction such as : camera, lens, focal, etc...
        /// See the <see cref="CorrectionSettings"/> class for more
        /// information about the information that it owns.
        /// </summary>
        /// <value>The correction settings.</value>
        /// <seealso cref="CorrectionSettings"/>
        public IDopItem CorrectionSettings
        {
            // Reading this property has side effects. While the settings are not valid, every read
            // copies the file to disk, loads the copy and returns a new IDopItem, so callers
            // should read it once and keep the result. When the settings are valid, Item itself is
            // returned.
            get 
            {
                //Ensure we have on OnDisk Sidecar file containing  the setting
                if (!this.CorrectionSettingsService.CorrectionSettingsIsValid(this.Item))
                {
                    string tmpSideCarFile = SpecialDirectories.TemporaryFileName("QuickFileExport_Dop", "TemporaryDopFile");
                    IFileSystemAccessFactory fileSystemAccessFactory = this.sidecarService.GetSidecarFileSystemAccessFactory();
                    IFileSystemAccess fileSystemAccess = fileSystemAccessFactory.CreateFileSystemAccess(this.Item);
                    File.Copy(this.Item.Pathname, tmpSideCarFile);
                    // Only the first loaded item is used; an empty result makes [0] throw.
                    IDopItem temporaryDop = this.CorrectionSettingsService.LoadDopItems(tmpSideCarFile, fileSystemAccessFactory, 0, true).Item1[0];
                    // The copy is removed before returning, so only the loaded in-memory item
                    // outlives the call.
                    File.Delete(tmpSideCarFile);
                    return temporaryDop;                
                }
                return this.Item;
            }
        }

        /// <summary>
        /// Gets the processing statistics of the processing service used to generate the <see cref="IExportItem"/> instance in the first place.
        /// </summary>
        /// <value>The processing statistics.</value>
        public IProcessingServiceStatistics Statistics { get; private set; }

        /// <summary>
        /// Gets the instance of the class in charge controlling the settings of the corrections.
        /// </summary>
        /// <value>Settings of the corrections.</value>
        public ICorrectionSettingsService CorrectionSettingsService { get; private set; }

        #endregion IExportItem Members
    }
}
