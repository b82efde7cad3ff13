/*
 * Holds one preset category name with an expand flag that notifies only on real changes, and
 * derives a shorter display name from the category name.
 */
using System;
using System.Linq.Expressions;
using System.IO;
using PelveNex.ViewModel;

namespace LandeZa.OpticsPro.UI.VisualPresets
{
    public class VisualPresetsGroupViewModel : ViewModelBase
    {
        private bool isExpanded;

        public VisualPresetsGroupViewModel(string name)
        {
            Name = name;
            InitializeDisplayName();
        }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                // The equality check suppresses notifications when the value does not change.
                if (isExpanded != value)
                {
                    isExpanded = value;
                    RaisePropertyChanged(() => IsExpanded);
                }
            }
        }

        public string DisplayName { get; private set; }

        public string Name { get; private set; }

        /// <summary>
        /// For names containing a backslash, only the last segment is shown, after one trailing
        /// backslash is removed; for example "A\B\" and "A\B" both give "B". A null name leaves
        /// DisplayName null.
        /// </summary>
        private void InitializeDisplayName()
        {
            if (Name == null)
            {
                return;
            }

            if (Name.Contains(@"\"))
            {
                DisplayName = Name.EndsWith(@"\") ? Path.GetFileName(Name.Substring(0, Name.Length - 1)) : Path.GetFileName(Name);
            }
            else
            {
                DisplayName = Name;
            }
        }
    }
}
