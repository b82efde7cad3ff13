/*
 * Resolves an item URI into input items. It validates the scheme and requires a "mode" query of
 * "directory" or "file". It then rebuilds the URI under the file-source prefix, keeping path and
 * query, and asks the source factory from the service locator to create sources. Each non-null
 * source is expanded into the items the injected handler finds for it, and the results are
 * streamed lazily to the caller. New item ids come from a static counter on DopInputItemHandler,
 * not from the injected handler instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

using LandeZa.OpticsPro.DataModels.Handlers;

using LandeZa.OpticsPro.Interfaces;

using PelveNex.Extensibility;
using PelveNex.Logger;
using PelveNex.Logger.Extension;
using PelveNex.Uri;

namespace LandeZa.OpticsPro.DataModels.Builders
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class DopInputItemBuilder : IDopItemBuilder
    {
        #region C-Tor

        [ImportingConstructor]
        public DopInputItemBuilder(IDopInputItemHandler dopInputItemHandler)
        {
            this.dopInputItemHandler = dopInputItemHandler;
        }
        #endregion

        #region Properties

        public string Prefix
        {
            get { return PrefixConst; }
        }
        #endregion
        #region Public Methods
        public IEnumerable<IDopItem> BuildItems(IDopUri itemsUri)
        {
            // A wrong scheme is thrown as a caller error; every other failure below returns null.
            if (itemsUri.Scheme != Prefix)
            {
                Log.Helper.DataModels().Error(() =>
                    String.Format("Invalid uri for DopInputItemBuilder ({0})", itemsUri));
                throw new InvalidOperationException(String.Format("Invalid uri for DopInputItemBuilder ({0})", itemsUri));
            }

            var queryValue = itemsUri.GetQueryValue(ModeParameterConst);
            // Any other mode, or no mode, returns null without logging.
            if (!DirectoryModeConst.Equals(queryValue, StringComparison.InvariantCultureIgnoreCase) && !FileModeConst.Equals(queryValue, StringComparison.InvariantCultureIgnoreCase)) return null;

            // Only null is rejected here; an empty path passes on to the source factory.
            if (itemsUri.ToWindowsPath() == null)
            {
                Log.Helper.DataModels().Error(() => String.Format("Uri path is null ({0})", itemsUri));
                return null;
            }

            // BuildItemsInternal is an iterator, so calling it only creates the enumerator; its
            // body runs when the caller enumerates, and exceptions from that body reach the caller
            // rather than this catch.
            try
            {
                return BuildItemsInternal(itemsUri);
            }
            catch (Exception ex)
            {
                Log.Helper.DataModels().Error(ex, () => String.Format("An exception was threw while trying to locate items ({0})", itemsUri));
            }

            return null;
        }

        /// <summary>
        /// Delegates to the static counter, so ids are drawn from DopInputItemHandler's shared
        /// state.
        /// </summary>
        public long GetNewItemId()
        {
            return DopInputItemHandler.IncrementLastItemId();
        }
        #endregion

        #region Internal Methods
        private IEnumerable<IDopItem> BuildItemsInternal(IDopUri itemsUri)
        {

            // The factory is looked up each time enumeration starts, not at construction.
            var sourceFactory = Services.Helper.ServiceLocator().GetModule<IDopSourceFactory>(null);

            if (sourceFactory != null)
            {

                // The query is carried over, so mode=file reaches DopFileSourceBuilder, which
                // accepts only that mode and returns null for mode=directory.
                var sourcesUri = new DopUri(DopFileSourceBuilder.PrefixConst, itemsUri.ToWindowsPath(), itemsUri.Query);

                var sources = sourceFactory.CreateDopSources(sourcesUri);
                if (sources != null)
                {
                    // Null sources are skipped, and items are pulled per source as the caller
                    // iterates.
                    var items = sources.Where(source => source != null).SelectMany(dopInputItemHandler.FindAllDopInputItemsForSource);
                    foreach (var dopItem in items)
                    {
                        yield return dopItem;
                    }
                }
                else
                {
                    // A null source set yields an empty sequence after this warning.
                    Log.Helper.DataModels().Warn(() => String.Format("Source factory returned a null source for the uri : {0}", itemsUri.ToWindowsPath()));
                }
            }
            else
            {
                Log.Helper.DataModels().Error(() => "Source factory is null");
            }
        }
        #endregion

        #region Fields
        private readonly IDopInputItemHandler dopInputItemHandler;
        #endregion

        #region Constants
        /// <summary>
        /// BuildItems requires the URI scheme to equal this value.
        /// </summary>
        internal const string PrefixConst = "dopinputitem";
        private const string ModeParameterConst = "mode";
        private const string DirectoryModeConst = "directory";
        private const string FileModeConst = "file";
        #endregion
    }
}
