/*
 * Abstract base for the preset drop-downs. It binds itself to the shared preset manager and
 * supplies the drop-down's context menu. The menu is built from the root's direct subfolders, plus
 * optional caller items placed after a separator. A left click on a rendered file entry updates
 * the label through the subclass hook and then passes the element to the single selection
 * delegate. Callers register their callbacks through the two setters before the menu is used.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Documents;
using Microsoft.WindowsAPICodePack.Shell;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.Controls;

namespace LandeZa.OpticsPro.PresetManager
{
    /// <summary>
    /// The preset selector UI.
    /// </summary>
    public abstract partial class UserControlPresetSelector : UserControl
    {
        #region Types

        public delegate void PresetSelectedHandler(FolderElement i_tviSelected);
        /// <summary>
        /// The handler receives a null list by reference and must assign one for extra items to
        /// appear.
        /// </summary>
        public delegate void ExtraItemsCreationHandler(ref List<MenuItem> io_lstExtraItems);

        #endregion

        #region Protected member variables

        /// <summary>
        /// Holds one callback at a time; null means selections are only reflected in the label.
        /// </summary>
        protected PresetSelectedHandler m_functPresetSelected;
        protected ExtraItemsCreationHandler m_functCreateExtraItems;

        #endregion

        #region Class member variables

        private int m_mainFolderLength = LandeZa.OpticsPro.Properties.Resources.Preset_MainFolderName.Length;

        #endregion

        #region Construction / Initialization

        /// <summary>
        /// Constructeur de class
        /// </summary>
        public UserControlPresetSelector()
        {
            InitializeComponent();

            // XAML bindings in this control resolve against the shared manager that exists at
            // construction time.
            this.DataContext = PresetManager.SharedPresetManager;

            this.dropDown.OnBuildContextMenu += _OnDropDownBuildContextMenu;
        }

        /// <summary>
        /// Replaces any earlier delegate rather than adding to it.
        /// </summary>
        public void SetSelectionDelegate(PresetSelectedHandler i_funct)
        {
            m_functPresetSelected = i_funct;
        }

        public void SetExtraItemsCreationDelegate(ExtraItemsCreationHandler i_funct)
        {
            m_functCreateExtraItems = i_funct;
        }

        private ContextMenu _OnDropDownBuildContextMenu()
        {
            ContextMenu cm = new ContextMenu();

            // Only the root's direct subfolders are added here; the item template decides how they
            // are rendered.
            List<FolderElement> lstSubFolders = PresetManager.SharedPresetManager.PresetsContainer.Root.SubFolders;

            foreach (FolderElement folder in lstSubFolders)
            {
                cm.Items.Add(folder);
            }

            lstSubFolders = null;

            if (m_functCreateExtraItems != null)
            {
                List<MenuItem> extraItems = null;
                m_functCreateExtraItems(ref extraItems);
                // The separator appears only when at least one extra item exists, so an empty list
                // adds nothing.
                if (extraItems != null && extraItems.Count > 0)
                {
                    cm.Items.Add(new Separator());

                    foreach (MenuItem item in extraItems)
                    {
                        cm.Items.Add(item);
                    }
                }
                if (extraItems != null)
                {
                    // The handler's list is emptied after its items are copied into the menu, so a
                    // reference kept by the handler sees it empty.
                    extraItems.Clear();
                }
                extraItems = null;
            }

            // FindResource throws if the template key cannot be resolved from this control.
            cm.ItemTemplate = (DataTemplate)this.FindResource("presetSelectorFolderTemplate");
            cm.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            cm.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;

            return cm;
        }

        /// <summary>
        /// Expects a Grid whose first child is a TextBlock carrying a folder element; any mismatch
        /// returns without doing anything.
        /// </summary>
        private void _OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // sender should be a menuItem
            Grid menuItem = sender as Grid;
            if (menuItem == null || menuItem.Children.Count == 0)
            {
                return;
            }
            // menuItem children should contain a TextBlock
            TextBlock tb = menuItem.Children[0] as TextBlock;
            if (tb == null)
            {
                return;
            }
            // tb content should have a FolderElement data context
            FolderElement tvi = tb.DataContext as FolderElement;
            if (tvi == null)
            {
                return;
            }
            // Folders are ignored; only file entries count as a selection.
            if (tvi.IsFile)
            {
                UpdateLabelOnSelection(tvi);
                if (m_functPresetSelected != null)
                {
                    m_functPresetSelected(tvi);
                }
            }
        }

        #endregion


        #region <<Virtual methods>>

        /// <summary>
        /// Each subclass decides how the button label reflects a selection.
        /// </summary>
        protected abstract void UpdateLabelOnSelection(FolderElement i_tvi);
        #endregion
    }
}
