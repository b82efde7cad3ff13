using System;
using System.ComponentModel.Composition;

using PelveNex.Extensibility;
using PelveNex.Logger;
using PelveNex.Logger.Extension;
using PelveNex.Uri;

using LandeZa.OpticsPro.Interfaces;
using PostSharp.Extensibility;

namespace LandeZa.OpticsPro.DataModels.Builders
{
    [HasInheritedAttribute]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class DopMemoryListBuilder : IDopListBuilder
    {
        /// <summary>
        /// The uri scheme must equal this prefix exactly, or the build throws.
        /// </summary>
        public string Prefix { get { return "dopmemorylist"; } }

        public IDopList BuildDopList(IDopUri listUri, IDopListDescription description)
        {
            if (listUri.Scheme != Prefix)
            {
                Log.Helper.DataModels().Error(() => string.Format("Invalid uri for DopMemoryListBuilder ({0})", listUri));
                throw new InvalidOperationException(string.Format("Invalid uri for DopMemoryListBuilder ({0})", listUri));
            }
            IDopList list = new DopMemoryList(listUri, description);
            // A list whose name comes out empty is treated as not built.
            return string.IsNullOrEmpty(list.Name) ? null : list;
        }

        public bool DopListExists(IDopUri listUri)
        {
            // Memory lists are always reported as existing, whatever the uri.
            return true;
        }
    }
}
