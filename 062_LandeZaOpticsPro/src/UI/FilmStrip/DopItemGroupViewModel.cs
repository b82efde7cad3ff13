/*
 * View model for one film-strip group: an observable list of item view models, one of which is
 * flagged as master. It also holds a stack ID and an expanded flag, both of which raise change
 * notifications.
 */
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using PelveNex.ViewModel;
using LandeZa.OpticsPro.UI.FilmStrip.ViewModels;
using System.Collections.ObjectModel;

namespace LandeZa.OpticsPro.UI.FilmStrip
{
    /// <summary>
    /// The ViewModel of FilmStrip item groups
    /// </summary>
    public class DopItemGroupViewModel : ViewModelBase
    {
        private int stackID = 0;

        private readonly ObservableCollection<DopItemViewModel> children =
            new ObservableCollection<DopItemViewModel>();
        public ObservableCollection<DopItemViewModel> Children
        {
            get { return children; }
        }
        /// <summary>
        /// Returns the first child flagged IsMaster. If no child is flagged, the getter itself
        /// promotes the first child through UpdateMaster, so reading it can change state. An empty
        /// group returns null. No change notification is raised for this property.
        /// </summary>
        public DopItemViewModel ItemMaster
        {
            get
            {
                DopItemViewModel master = null;
                foreach(DopItemViewModel itemVM in children)
                {
                    if (itemVM.IsMaster)
                    {
                        master = itemVM;
                        break;
                    }
                }
                if (master == null && children.Count > 0)
                {
                    UpdateMaster(children[0]);
                    master = children[0];
                }
                return master;
            }
        }
        public int StackID
        {
            get { return stackID; }
            set
            {
                stackID = value;
                RaisePropertyChanged(() => StackID);
            }
        }

        /// <summary>
        /// Groups start expanded.
        /// </summary>
        private bool isExpanded = true;
        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                isExpanded = value;
                RaisePropertyChanged(() => IsExpanded);
            }
        }

        /// <summary>
        /// Clears the flag on every child, then sets it on newMaster. This keeps at most one master
        /// among the children. newMaster is flagged even if it is not in the collection, in which
        /// case no child stays master.
        /// </summary>
        public void UpdateMaster(DopItemViewModel newMaster)
        {
            foreach(DopItemViewModel itemVM in children)
                itemVM.IsMaster = false;
            newMaster.IsMaster = true;
        }
    }
}
