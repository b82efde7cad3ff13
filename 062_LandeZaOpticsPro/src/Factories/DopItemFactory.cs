/*
 * Creates items for a URI by asking the builders found for it, in order, and returning the first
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
    internal class DopItemFactory : DopFactoryBase<IDopItemBuilder>, IDopItemFactory {

        #region IDopItemFactory

        public IEnumerable<IDopItem> CreateDopItems(IDopUri sourceUri) {
            IEnumerable<IDopItem> items = null;
            IEnumerable<IDopItemBuilder> builders = GetBuilder(sourceUri);
            // No builders is logged as a warning and returns null. An empty collection returns
            // null without a warning.
            if (builders == null) {
                OpticsProLogExtension.DopFactory(PelveNex.Logger.Extension.Log.Helper).Warn(() => string.Format("DopItemFactory.BuildItems builder not found : uri = {0}", sourceUri));
                return null;
            }
            try {
                foreach (var builder in builders) {
                    items = builder.BuildItems(sourceUri);
                    if (items != null) {
                        // The first non-null result wins, even if it is empty, and later builders
                        // are not asked.
                        break;
                    }
                }
            }
            catch (Exception e) {
                // A throwing builder ends the search and is logged, and later builders are not
                // tried. Every earlier result was null or the loop would have stopped, so null is
                // returned.
                OpticsProLogExtension.DopFactory(PelveNex.Logger.Extension.Log.Helper).Error(e, () => string.Format("DopItemFactory.BuildItems threw an exception : uri = {0}", sourceUri));
            }
            return items;
        }

        #endregion IDopItemFactory
    }
}
