/*
 * Wraps one IDopItemFilter for the UI. It adds a checked flag that starts as true and raises a
 * change notification on every set, and it takes its visibility from the wrapped filter.
 * Subclasses may override Filter and IsVisible.
 */
using System;
using LandeZa.OpticsPro.Interfaces.Filtering;
using PelveNex.ViewModel;

namespace LandeZa.OpticsPro.UI.FilmStrip {
    public class DopItemFilterViewModel : ViewModelBase
    {
        private readonly IDopItemFilter filter;
        private bool isChecked=true;

        public DopItemFilterViewModel(IDopItemFilter item) {
            // A null filter is rejected here, so IsVisible can read the filter without checking
            // it.
            if (item == null) {
                throw new ArgumentNullException("item");
            }
            filter = item;
        }

        public virtual IDopItemFilter Filter {
            get {
                return filter;
            }
        }

        public bool IsChecked {
            get {
                return isChecked;
            }
            set {
                isChecked = value;
                RaisePropertyChanged(() => IsChecked);
            }
        }

        public virtual bool IsVisible {
            get {
                return filter.IsVisible;
            }
        }
    }
}
