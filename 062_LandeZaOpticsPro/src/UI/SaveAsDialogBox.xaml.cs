using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace LandeZa.OpticsPro.UI
{
    /// <summary>
    /// Save As DialogBox
    /// </summary>
    public partial class SaveAsDialogBox : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised when a bound property value changes
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private bool isInvalid;
        /// <summary>
        /// DialogBox construciton
        /// </summary>
        /// <param name="title">Dialog Box Title</param>
        /// <param name="oklabel">OK button label</param>
        /// <param name="name">SaveAs name</param>
        /// <param name="unallowedNames">List of unallowed name</param>
        public SaveAsDialogBox(string title, string oklabel, string name, IEnumerable<string> unallowedNames = null)
        {
            Title = title;
            OkButtonLabel = oklabel;
            unAllowedNames = unallowedNames;
            // DataContext and SaveAsName are set before InitializeComponent so that the bindings
            // pick up their values when they are first evaluated.
            DataContext = this;
            SaveAsName = name;

            InitializeComponent();
        }

        /// <summary>
        /// OK button Label
        /// </summary>
        public string OkButtonLabel
        {
            get;
            set;
        }

        /// <summary>
        /// Save As Name
        /// </summary>
        public string SaveAsName
        {
            get;
            set;
        }

        /// <summary>
        /// Save As name is invalid
        /// </summary>
        public bool IsInvalid
        {
            get { return isInvalid; }
            private set
            {
                if (isInvalid == value)
                    return;
                isInvalid = value;
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                    handler(this, new PropertyChangedEventArgs("IsInvalid"));
            }
        }

        private bool IsTextInvalid(string name)
        {
            char[] invalids = Path.GetInvalidFileNameChars();
            char[] saveAs = name.ToCharArray();
            // The name is invalid if it contains any character that is not allowed in a file name.
            var intersect = invalids.Intersect(saveAs);
            bool inValid = intersect != null && intersect.Count() > 0;
            if (!inValid && unAllowedNames != null && unAllowedNames.Count() > 0)
                inValid = unAllowedNames.Contains(SaveAsName);
            return inValid;
        }

        /// <remarks>TextChanged envelloppe event to intercept save as input in DialogBox</remarks>
        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            IsInvalid = IsTextInvalid(SaveAsName);
        }

        private void OnSave(object sender, RoutedEventArgs e)
        {
            // The application settings are saved whether the dialog is confirmed or cancelled.
            LandeZa.OpticsPro.Properties.Settings.Default.Save();
            DialogResult = true;
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            LandeZa.OpticsPro.Properties.Settings.Default.Save();
            DialogResult = false;
        }

        /// <summary>
        /// Unallowed names list
        /// </summary>
        private IEnumerable<string> unAllowedNames;
    }
}
