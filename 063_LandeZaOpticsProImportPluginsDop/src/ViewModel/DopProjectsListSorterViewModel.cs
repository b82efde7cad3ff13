/*
 * Describes one sort option for the projects list. It holds a fixed field name to sort on and a
 * display label, plus a direction and a checked state that can be changed; both of these notify
 * bindings on every set, even when the value is unchanged.
 */
#region Using Directives

using System.Linq.Expressions;
using System.ComponentModel;
using PelveNex.ViewModel;

#endregion

namespace LandeZa.OpticsPro.ImportPlugins.DopProjects.ViewModel {
    public class DopProjectsListSorterViewModel : ViewModelBase {

        private ListSortDirection direction;

        private bool isChecked;

        public DopProjectsListSorterViewModel(string fieldName, string displayName, bool isChecked) {
            FieldName = fieldName;
            DisplayName = displayName;
            IsChecked = isChecked;
        }

        /// <summary>
        /// SetSorterFromFieldNameAndDirection uses this to find the sorter for a saved field name.
        /// </summary>
        public string FieldName {
            get; private set;
        }
        public string DisplayName {
            get; private set;
        }

        public ListSortDirection Direction {
            get {
                return direction;
            }
            set {
                direction = value;
                RaisePropertyChanged(() => Direction);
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
    }
}
