/*
 * Holds one menu entry, either a category heading or a selectable item whose command parameter
 * pairs an input item with a crop flag.
 */
using System;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.ViewModel;

namespace LandeZa.OpticsPro.UI.MainToolBar
{
    public class ReferenceItemViewModel : ViewModelBase
    {
        #region Constructors

        /// <summary>
        /// Category headings chain to the full constructor as unchecked, enabled, with no item and
        /// no crop, then set IsCategory, the only way it becomes true.
        /// </summary>
        public ReferenceItemViewModel(string header)
            : this(header, false, null, false, true)
        {
            this.IsCategory = true;
        }

        public ReferenceItemViewModel(string header, bool isChecked, IDopItem inputItem = null, bool withCrop = false, bool isEnabled = true)
        {
            this.Header = header;
            this.IsChecked = isChecked;
            // Packs the item and crop flag into one tuple so a single command parameter carries
            // both; the item is null for categories.
            this.CommandParameter = new Tuple<IDopItem, bool>(inputItem, withCrop);
            this.IsEnabled = isEnabled;
        }

        #endregion Constructors

        #region Properties

        public bool IsCategory { get; private set; }

        public object CommandParameter { get; private set; }

        public string Header { get; private set; }

        public bool IsChecked { get; set; }

        public bool IsEnabled { get; private set; }

        #endregion Properties
    }
}
