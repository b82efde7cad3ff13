using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using Solvanex.Search.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Extensibility.Attributes;
using PostSharp.Patterns.Contracts;

using DOPDB = LandeZa.OpticsPro.Database.DOPDB;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem.Search.Database
{
    /// <summary>
    /// Defines a <see cref="ISearchProvider" /> seeking for database directories matching certain criteria.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class DatabaseDirectorySearchProvider : ISearchProvider, ISharedModule
    {
        #region Fields

        /// <summary>
        /// Lazy so that the database context is not touched until the first query is built; the
        /// part is shared, so one instance serves every search.
        /// </summary>
        private readonly Lazy<IQueryable<IDopFolder>> itemsSource;
        private readonly ISearchCriteria<IDopFolder>[] directoryCriteria;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseDirectorySearchProvider" /> class.
        /// </summary>
        [ExcludeFromCodeCoverage]
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public DatabaseDirectorySearchProvider()
            : this(new Lazy<IQueryable<IDopFolder>>(() => DOPDB.EDMContext.Folders))
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseDirectorySearchProvider" /> class.
        /// </summary>
        /// <param name="itemsSource">A lazy value representing the only source containing the <see cref="IDopFolder" /> to search through.</param>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        internal DatabaseDirectorySearchProvider([NotNull] Lazy<IQueryable<IDopFolder>> itemsSource)
        {
            this.itemsSource = itemsSource;

            // Each criteria wraps the IQueryable returned by the previous one, so both conditions
            // compose into a single database query. Nothing runs until the query is enumerated.
            // Adding a criteria here extends every search.
            directoryCriteria = new ISearchCriteria<IDopFolder>[]
            {
                new DatabaseDirectoryNotRootCriteria(),
                new DatabaseDirectoryNameCriteria()
            };
        }

        #endregion

        #region ISearchProvider Members

        /// <summary>
        /// Gets a value indicating whether the search provider can be used to search for items.
        /// </summary>
        public bool IsAvailable
        {
            // Always true, since this provider depends only on the catalogue database.
            get { return true; }
        }

        /// <summary>
        /// Extracts the <see cref="IDopFolder" /> matching the search criteria from the search sources based on a search string.
        /// </summary>
        /// <param name="searchString">A string to use to filter results.</param>
        public ISearchQuery BuildQuery(string searchString)
        {
            // The first call resolves the lazy source; later calls reuse the same IQueryable.
            IQueryable<IDopFolder> currentSource = itemsSource.Value;

            foreach (ISearchCriteria<IDopFolder> criteria in directoryCriteria)
            {
                currentSource = criteria.Filter(currentSource, searchString);
            }

            return new DatabaseDirectorySearchQuery(currentSource);
        }

        /// <summary>
        /// Gets the user hints sequence.
        /// </summary>
        public IEnumerable<ISearchUserHint> GetUserHints()
        {
            // This provider never supplies user hints.
            return Enumerable.Empty<ISearchUserHint>();
        }

        #endregion
    }
}
