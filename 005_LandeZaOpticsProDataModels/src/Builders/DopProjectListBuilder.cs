/*
 * Looks up an existing project list by URI through DopProjectListHandler, attaches the given
 * description to it and returns it, or returns null. It also reports whether any project exists
 * for a URI.
 */
using System.ComponentModel.Composition;

using LandeZa.OpticsPro.DataModels.Handlers;
using LandeZa.OpticsPro.Database.EF;
using LandeZa.OpticsPro.Interfaces;

using PelveNex.Extensibility;
using PelveNex.Uri;

namespace LandeZa.OpticsPro.DataModels.Builders
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class DopProjectListBuilder : IDopListBuilder
    {
        #region Properties
        public string Prefix { get { return PrefixConst; } }
        #endregion

        #region Public Methods
        public IDopList BuildDopList(IDopUri listUri, IDopListDescription description)
        {
            // A result that is not an EFDOPProjectList gives null here, although DopListExists
            // counts any non-null lookup as existing.
            EFDOPProjectList list = DopProjectListHandler.GetProjectByUri(listUri) as EFDOPProjectList;
            if (list != null)
            {
                // The description is set on the returned object itself, not on a copy.
                list.Description = description;
                return list;
            }

            return null;
        }

        public bool DopListExists(IDopUri listUri)
        {
            bool exists = false;
            if (listUri != null)
            {
                exists = DopProjectListHandler.GetProjectByUri(listUri) != null;
            }
            return exists;
        }
        #endregion

        #region Constants
        internal const string PrefixConst = "dopprojectlist";
        #endregion
    }
}
