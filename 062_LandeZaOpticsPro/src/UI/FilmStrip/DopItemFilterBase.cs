/*
 * Base for film strip item filters: it holds display and filter names, an enabled flag and an
 * optional property path, and turns Filter(object) into a call to the subclass's DoFilter only for
 * enabled, visible filters and DopItemViewModel items. The property path tells the owning
 * collection view which item property changes should re-run this filter. Nested paths are joined
 * with a dot, the same form DopListCollectionView builds from its property change events.
 * Subclasses may override visibility, grouping and up to five icons, which can be loaded through
 * ConvertToBitmapImage.
 */
using System;
using System.Linq.Expressions;
using System.Windows.Media.Imaging;
using LandeZa.OpticsPro.Interfaces.Filtering;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using PelveNex.DataBinding.Extensions;

namespace LandeZa.OpticsPro.UI.FilmStrip {
    public abstract class DopItemFilterBase : IDopItemFilter {
        private string displayName = string.Empty;
        private string filterName = string.Empty;
        private bool enabled = true;
        /// <summary>
        /// Null when no property was given; then NeedsRefreshOnPropertyChanged returns false for
        /// every name.
        /// </summary>
        private readonly string propertyName;

        protected abstract bool DoFilter(DopItemViewModel itemViewModel);

        protected DopItemFilterBase(string name, string field) : this(name, field, (string) null) {
        }

        protected DopItemFilterBase(string name, string field, Expression<Func<DopItemViewModel, object>> propertyName) : this(name, field, GetPropertyName(propertyName)) {
        }

        /// <summary>
        /// Builds a dotted path: the name read from x =&gt; x.ExportStatusViewModel, a dot, then
        /// the nested property's name. It has to equal the path DopListCollectionView reports for
        /// that nested change.
        /// </summary>
        protected DopItemFilterBase(string name, string field, Expression<Func<ExportStatusViewModel, object>> propertyName) : this(name, field,
            string.Join(".",
                GetPropertyName((DopItemViewModel x) => x.ExportStatusViewModel),
                GetPropertyName(propertyName)))
        {
        }

        /// <summary>
        /// Same dotted form, for properties of the nested RatingViewModel.
        /// </summary>
        protected DopItemFilterBase(string name, string field, Expression<Func<RatingViewModel, object>> propertyName) : this(name, field,
            string.Join(".",
                GetPropertyName((DopItemViewModel x) => x.RatingViewModel),
                GetPropertyName(propertyName)))
        {
        }

        protected DopItemFilterBase(string name, string field, string propertyName) {
            displayName = name;
            filterName = field;
            this.propertyName = propertyName;
        }

        public string DisplayName {
            get {
                return displayName;
            }
            protected set {
                displayName = value;
            }
        }
        
        public string FilterName {
            get {
                return filterName;
            }
            protected set {
                filterName = value;
            }
        }
        
        public bool Enabled {
            get {
                return enabled;
            }
            set {
                enabled = value;
            }
        }

        public virtual bool IsVisible => true;

        public virtual bool BeginGroup => false;

        public virtual BitmapImage Icon1 => null;

        public virtual BitmapImage Icon2 => null;

        public virtual BitmapImage Icon3 => null;

        public virtual BitmapImage Icon4 => null;

        public virtual BitmapImage Icon5 => null;

        public bool NeedsRefreshOnPropertyChanged(string name) {
            return propertyName != null && propertyName == name;
        }

        /// <summary>
        /// Checks run in order: a disabled filter, an item that is not a DopItemViewModel (null
        /// included) and an invisible filter each reject the item before DoFilter is called, so a
        /// hidden filter never matches.
        /// </summary>
        public bool Filter(object item) {
            if (!Enabled) {
                return false;
            }

            if (!(item is DopItemViewModel)) {
                return false;
            }

            if (!IsVisible) {
                return false;
            }

            return DoFilter(item as DopItemViewModel);
        }

        /// <summary>
        /// Returns null for a null or empty path. Any exception while loading is swallowed, and the
        /// instance created up to that point is returned.
        /// </summary>
        protected static BitmapImage ConvertToBitmapImage(string path) {
            BitmapImage bImg = null;
            if (!string.IsNullOrEmpty(path)) {
                try {
                    bImg = new BitmapImage();
                    bImg.BeginInit();
                    bImg.UriSource = new Uri(path);
                    bImg.EndInit();
                } catch {
                }
            }

            return bImg;
        }

        private static string GetPropertyName<T>(Expression<Func<T, object>> expression) {
            return expression.GetPropertyNameFromExpression();
        }
    }
}
