using Solvanex.Mvvm.DialogBox;
using PelveNex.UI;
using Solvanex.UI.Controls;
using Solvanex.UI.DialogBox;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace LandeZa.OpticsPro.UI.FineTune.Palettes
{
    /// <summary>
    /// Logique d'interaction pour PaletteWindowDialog.xaml
    /// </summary>
    public partial class PaletteWindowDialog : DopWindow
    {
        #region Private fields

        private readonly IEnumerable<Palette> listOfPalettes;

        #endregion

        #region Constructor/Destructor

        /// <summary>
        /// Constructor of the PaletteWindowDialog class
        /// </summary>
        /// <param name="title">Window title</param>
        /// <param name="oldName">old name</param>
        /// <param name="paletteList">List of palettes</param>
        public PaletteWindowDialog(string title, string oldName, IEnumerable<Palette> paletteList)
        {
            // The dialog binds to itself, so the XAML TextBox edits PaletteName directly.
            this.DataContext = this;
            this.listOfPalettes = paletteList;
            this.PaletteName = oldName;
            this.Title = title;
            InitializeComponent();
        }

        #endregion

        #region Inner properties

        public string PaletteName     { get; set; }

        /// <summary>
        /// Check palette name to see if it exists
        /// </summary>
        /// <param name="nameToCheck">Name to check</param>
        /// <returns>True if a palette with this name already exists</returns>
        protected bool ExistsPaletteName(string nameToCheck)
        {
            // Names are compared without regard to case, so "Portrait" matches "portrait". The
            // typed name is already trimmed, but TrueTitle is compared as it stands.
            return listOfPalettes.Any(p => string.Compare(p.TrueTitle, nameToCheck, true) == 0);
        }

        /// <summary>
        /// Returns true when the name may be used. A blank or whitespace-only name shows a warning
        /// and returns false. A name that already exists asks for confirmation, and answering No
        /// returns false with no further message.
        /// </summary>
        public bool CheckTypedName()
        {
            string errorMessage = null;

            string temp = PaletteName;
            // Throws if PaletteName is null. The constructor takes it from oldName, so callers
            // pass a non-null name.
            temp = temp.Trim();
            if (string.IsNullOrEmpty(temp))
            {
                errorMessage = Properties.Resources.Palette_Rename_EmptyNameError;
            }
            // we ask if palette name already exists, has to be confirmed, not an error
            else if (ExistsPaletteName(temp))
            {
                if (LandeZaMessageBox.Show(Properties.Resources.Palette_Rename_ExisitingWarning, this.Title, LandeZaMessageBoxButton.YesNo, LandeZaMessageBoxImage.Question, LandeZaMessageBoxResult.Yes, LandeZaMessageBoxResult.No) != LandeZaMessageBoxResult.Yes)
                    return false;
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                LandeZaMessageBox.Show(errorMessage, Properties.Resources.Workspace_SaveTitle, LandeZaMessageBoxButton.Ok, LandeZaMessageBoxImage.Warning);
                return false;
            }

            return true;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// OnOk event handler
        /// </summary>
        /// <param name="sender">The ok button</param>
        /// <param name="e"></param>
        private void OnOk(object sender, RoutedEventArgs e)
        {
            // On rejection the dialog stays open and focus goes back to the name box so the user
            // can correct it.
            if (CheckTypedName())
                this.DialogResult = true;
            else
                EditNameBox.Focus();
        }

        /// <summary>
        /// OnCancel event handler
        /// </summary>
        /// <param name="sender">The cancel button</param>
        /// <param name="e"></param>
        private void OnCancel(object sender, RoutedEventArgs e)
        {
            this.Name = null;
            this.DialogResult = false;
        }

        #endregion
    }
}
