/*
 * Wraps an IDopItemSorter for binding. Enabled reads and writes through to the wrapped sorter,
 * while Direction and IsChecked are held only in this view model, and each setter raises a change
 * notification.
 */
using System.ComponentModel;
using LandeZa.OpticsPro.Interfaces.Filtering;
using PelveNex.ViewModel;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    public class DopItemSorterViewModel : ViewModelBase
    {
        private IDopItemSorter sorter;

        public DopItemSorterViewModel(IDopItemSorter item)
        {
            // Enabled dereferences this field, so a null item here makes every later Enabled read
            // or write throw.
            Sorter = item;
        }

        public IDopItemSorter Sorter
        {
            get
            {
                return sorter;
            }
            protected set
            {
                sorter = value;
            }
        }

        public bool Enabled
        {
            get
            {
                return sorter.Enabled;
            }
            set
            {
                sorter.Enabled = value;
                // This is raised on every set, even when the value is unchanged, because no
                // equality check comes first.
                RaisePropertyChanged(() => Enabled);
            }
        }

        private ListSortDirection direction;

        public ListSortDirection Direction
        {
            get
            {
                return direction;
            }
            set
            {
                // Kept here only: unlike Enabled, the sorter is not told of this value.
                direction = value;
                RaisePropertyChanged(() => Direction);
            }
        }

        private bool isChecked;

        public bool IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            {
                isChecked = value;
                RaisePropertyChanged(() => IsChecked);
            }
        }
    }
}
