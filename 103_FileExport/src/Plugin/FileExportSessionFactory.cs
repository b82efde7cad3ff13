/*
 * Creates FileExportSession objects, one per set of export items, and every session shares the
 * output settings manager given at construction.
 */
using LandeZa.OpticsPro.Interfaces;

using Solvanex.Export.Interfaces.ExportItem;
using Solvanex.Export.Interfaces.Session;
using System.Collections.Generic;
using System.ComponentModel.Composition;


namespace FileExport.Plugin
{
    class FileExportSessionFactory : IExportSessionFactory
    {
        private readonly IDopOutputSettingsManager outputSettingsManager;

        public FileExportSessionFactory(IDopOutputSettingsManager outputSettingsManager)
        {
            this.outputSettingsManager = outputSettingsManager;
        }
        
        #region Methods

        #region IExportSessionFactory Members

        public IExportSession Create(IEnumerable<IExportItem> items)
        {
            return new FileExportSession(this.outputSettingsManager, items);
        }

        /// <summary>
        /// The existing session argument is ignored, so the result is the same as a fresh session
        /// built from the items alone.
        /// </summary>
        public IExportSession Create(IExportSession exportSession, IEnumerable<IExportItem> items)
        {
            return Create(items);
        }

        #endregion

        #endregion


    }
}
