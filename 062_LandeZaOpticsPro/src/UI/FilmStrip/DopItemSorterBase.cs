/*
 * Stores a sorter's display name and the field path it sorts on, and carries a settable Enabled
 * flag. The path comes either from a plain string or from a property-selector lambda. For
 * selectors on the export-status or rating view models, the path is the item property holding that
 * view model, a dot, and the nested property name.
 */
using System;
using System.Linq.Expressions;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using PelveNex.DataBinding.Extensions;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    public abstract class DopItemSorterBase : IDopItemSorter
    {
        private readonly string displayName;
        private readonly string fieldToSort;

        protected DopItemSorterBase(string name, Expression<Func<DopItemViewModel, object>> expression)
            : this(name, GetPropertyName(expression))
        {
        }

        /// <summary>
        /// Joins two names with a dot: the one taken from x =&gt; x.ExportStatusViewModel on the
        /// item, then the one taken from the given selector.
        /// </summary>
        protected DopItemSorterBase(string name, Expression<Func<ExportStatusViewModel, object>> expression)
            : this(
                name,
                string.Join(".",
                    new[]
                    {
                        GetPropertyName<DopItemViewModel>(x => x.ExportStatusViewModel),
                        GetPropertyName(expression)
                    }))
        {
        }

        protected DopItemSorterBase(string name, Expression<Func<RatingViewModel, object>> expression)
            : this(
                name,
                string.Join(".",
                    new[]
                    {
                        GetPropertyName<DopItemViewModel>(x => x.RatingViewModel),
                        GetPropertyName(expression)
                    }))
        {
        }

        /// <summary>
        /// Every other constructor ends here, and both fields are readonly, so name and path never
        /// change after construction.
        /// </summary>
        protected DopItemSorterBase(string name, string field)
        {
            displayName = name;
            fieldToSort = field;
        }

        public string DisplayName => displayName;

        public string FieldName => fieldToSort;

        public bool Enabled { get; set; }

        private static string GetPropertyName<T>(Expression<Func<T, object>> expression)
        {
            return expression.GetPropertyNameFromExpression();
        }
    }
}
