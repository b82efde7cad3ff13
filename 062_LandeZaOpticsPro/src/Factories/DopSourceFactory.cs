/*
 * Creates sources for a URI by asking the builders found for it, in order, and returning the first
 * non-null result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Uri;
using PostSharp.Patterns.Contracts;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.Factories {
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class DopSourceFactory : DopFactoryBase<IDopSourceBuilder>, IDopSourceFactory {

        #region IDopSourceFactory

        public IEnumerable<IDopSource> CreateDopSources(IDopUri sourceUri) {
            IEnumerable<IDopSource> sources = null;
            IEnumerable<IDopSourceBuilder> builders = GetBuilder(sourceUri);
            // Null builders are logged as a warning and return null. An empty collection returns
            // null silently.
            if (builders == null) {
                OpticsProLogExtension.DopFactory(PelveNex.Logger.Extension.Log.Helper).Warn(() => string.Format("DopSourceFactory.CreateDopSources builder not found : uri = {0}", sourceUri));
                return null;
            }
            try {
                foreach (var builder in builders) {
                    sources = builder.BuildDopSources(sourceUri);
                    // The first non-null result is kept, even if empty, and later builders are
                    // skipped.
                    if (sources != null) {
                        break;
                    }
                }
            }
            catch (Exception e) {
                // A throwing builder ends the search and is logged. The result is null, because
                // any earlier non-null result would have ended the loop.
                OpticsProLogExtension.DopFactory(PelveNex.Logger.Extension.Log.Helper).Error(e, () => string.Format("DopSourceFactory.BuildDopSources threw an exception : uri = {0}", sourceUri));

            }
            return sources;
        }

        #endregion IDopSourceFactory
    }
}
