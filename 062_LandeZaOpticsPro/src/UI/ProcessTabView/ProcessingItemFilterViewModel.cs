/*
 * A view model that pairs one processing item filter with a checked flag that starts as true.
 */
using LandeZa.OpticsPro.Interfaces.Filtering;
using PelveNex.ViewModel;

namespace LandeZa.OpticsPro.UI.ProcessTabView
{
    public class ProcessingItemFilterViewModel : ViewModelBase
    {
        private IProcessingItemFilter filter;
        private bool isChecked = true;

        public ProcessingItemFilterViewModel(IProcessingItemFilter item)
        {
            filter = item;
        }

        public IProcessingItemFilter Filter
        {
            get { return filter; }
            // Only the constructor and subclasses can replace the filter, and replacing it raises
            // no change notification.
            protected set { filter = value; }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                // Notifies on every assignment, even when the value has not changed.
                RaisePropertyChanged(() => IsChecked);
            }
        }
    }
}
