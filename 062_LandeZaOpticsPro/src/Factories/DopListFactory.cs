/*
 * Creates a list for a URI by asking its builders in order until one returns a non-null list.
 * DopListExists asks the same builders in the same order until one answers true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Uri;
using PostSharp.Patterns.Contracts;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.Factories {

    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class DopListFactory : DopFactoryBase<IDopListBuilder>, IDopListFactory {

        #region IDopListFactory

        public IDopList CreateDopList(IDopUri listUri, IDopListDescription description) {
            IEnumerable<IDopListBuilder> listBuilders = GetBuilder(listUri);
            IDopList list = null;

            // A null or empty builder collection is logged as a warning and returns null.
            if (listBuilders != null && listBuilders.Count() != 0) {
                try {
                    int index = 0;
                    do {
                        // Count and ElementAt may enumerate the sequence again on each pass. The
                        // do-while is entered only after Count showed at least one builder.
                        list = listBuilders.ElementAt(index).BuildDopList(listUri, description);
                        index++;
                    } while (index < listBuilders.Count() && list == null);
                }
                catch (Exception e) {
                    // Any builder exception stops the search without trying the remaining
                    // builders, and returns null.
                    OpticsProLogExtension.DopFactory(PelveNex.Logger.Extension.Log.Helper).Error(e, () => string.Format("DopListFactory.BuildItems threw an exception : uri = {0}", listUri));
                    list = null;
                }
            }
            else {
                OpticsProLogExtension.DopFactory(PelveNex.Logger.Extension.Log.Helper).Warn(() => string.Format("DopListFactory.BuildItems builder not found : uri = {0}", listUri));
            }
            return list;
        }

        public bool DopListExists(IDopUri listUri) {
            IEnumerable<IDopListBuilder> listBuilders = GetBuilder(listUri);
            bool returnBool = false;

            // Returns false when there are no builders. Unlike CreateDopList, nothing is logged
            // here and builder exceptions reach the caller.
            if (listBuilders != null && listBuilders.Count() != 0) {
                int index = 0;
                do {
                    returnBool = listBuilders.ElementAt(index).DopListExists(listUri);
                    index++;
                } while (index < listBuilders.Count() && !returnBool);
            }
            return returnBool;
        }

        #endregion IDopListFactory
    }
}
