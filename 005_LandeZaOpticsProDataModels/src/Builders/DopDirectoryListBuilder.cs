/*
 * Builds a directory-backed list for a URI whose scheme matches the builder prefix and whose path
 * resolves to an existing directory, and reports whether such a directory exists for a given URI.
 * Both paths convert the URI to a Windows path and check it through the directory helper held in
 * the single readonly field. A scheme mismatch throws. A null or empty path, a missing directory,
 * or a failing list constructor each produce a logged error and a null result.
 */
using System;
using System.ComponentModel.Composition;
using PostSharp.Patterns.Contracts;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Helpers;
using PelveNex.Interfaces;

using PelveNex.Extensibility;
using PelveNex.Logger;
using PelveNex.Logger.Extension;
using PelveNex.Uri;

namespace LandeZa.OpticsPro.DataModels.Builders
{
    /// <summary>
    /// Shared creation policy gives one instance per composition container, so every importer uses
    /// this builder and its directory helper.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class DopDirectoryListBuilder : IDopListBuilder
    {
        #region instance management

        /// <summary>
        /// The parameterless constructor wires in the process-wide DirectoryHelper instance.
        /// </summary>
        internal DopDirectoryListBuilder()
            : this(DirectoryHelper.Instance)
        { }

        /// <summary>
        /// The PostSharp NotNull contract on the parameter rejects a null helper before the body
        /// runs.
        /// </summary>
        private DopDirectoryListBuilder([NotNull] IDirectoryHelper directoryHelper)
        {
            this.directoryHelper = directoryHelper;
        }
        #endregion

        #region Properties

        public string Prefix
        {
            get { return PrefixConst; }
        }
        #endregion
        #region Public Methods

        public IDopList BuildDopList(IDopUri listUri, IDopListDescription description)
        {
            // A wrong scheme is treated as a caller error and thrown, unlike bad paths below,
            // which only return null.
            if (listUri.Scheme != Prefix)
            {
                Log.Helper.DataModels().Error(() =>
                    String.Format("Invalid uri for DopDirectoryListBuilder ({0})", listUri));
                throw new InvalidOperationException(String.Format("Invalid uri for DopDirectoryListBuilder ({0})", listUri));
            }

            String directoryPath = listUri.ToWindowsPath();
            // An empty path is rejected as well as null, because neither can name a directory to
            // check.
            if (String.IsNullOrEmpty(directoryPath))
            {
                Log.Helper.DataModels().Error(() => String.Format("Uri path is null ({0})", listUri));
                return null;
            }

            if (!directoryHelper.TryExists(directoryPath))
            {
                Log.Helper.DataModels().Error(() => String.Format("Uri path doesn't exist ({0})", listUri));
                return null;
            }

            // Any exception from constructing the list is logged and turned into the null result
            // at the end.
            try
            {
                return new DopDirectoryList(listUri, description);
            }
            catch (Exception ex)
            {
                Log.Helper.DataModels().Error(ex, () => String.Format("Enumerating uri files threw an exception ({0})", listUri));
            }

            return null;
        }

        /// <summary>
        /// Unlike BuildDopList, this accepts a null URI (returning false) and does not check the
        /// scheme.
        /// </summary>
        public bool DopListExists(IDopUri listUri)
        {
            if (listUri != null)
            {
                String directoryPath = listUri.ToWindowsPath();
                return !String.IsNullOrEmpty(directoryPath) &&
                    directoryHelper.TryExists(directoryPath);
            }
            return false;
        }
        #endregion

        #region Fields

        private readonly IDirectoryHelper directoryHelper;

        #endregion

        #region Constants
        /// <summary>
        /// BuildDopList compares this value with the URI scheme.
        /// </summary>
        internal const string PrefixConst = "dopdirectorylist";
        #endregion
    }
}
