using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;

namespace PelveNex.UI
{
    /// <summary>
    /// Combo qui gere les sélections en cascades.
    /// il faut en partie lier les combo pour faire cela en faisant appel a un CascadedComboManager sur chaque LANDEZACascadingCombo que l'ont contrôle directement avec la méthode SetChain.
    /// </summary>
    public class LANDEZACascadingCombo : LANDEZAComboBox
    {
        /// <summary>
        /// Stays null until SetChain is called; while it is null the combo behaves like a plain
        /// LANDEZAComboBox.
        /// </summary>
        protected CascadedComboManager m_manager = null;


        /// <summary>
        /// Niveau 0 si on est le plus gros controlleur.
        /// </summary>
        public int Level
        {
            get
            {
                // The position in the manager's chain gives the level, so an unchained combo
                // reports 0, the same as the top controller.
                return m_manager != null ? m_manager.IndexOf(this) : 0;
            }
        }

        /// <summary>
        /// La chaine MANAGER
        /// </summary>
        public CascadedComboManager Manager
        {
            get
            {
                return m_manager;
            }
        }

        /// <summary>
        /// On peut re-assigner une chaine à la cascading combo.
        /// </summary>
        public void ResetChain()
        {
            m_manager = null;
        }

        /// <summary>
        /// Lors de la création on cree un manager et on l'assigne a chaque cascading combo.
        /// c'est la seule facon de faire.
        /// </summary>
        public bool SetChain(CascadedComboManager i_chain)
        {
            // The first chain wins: a second SetChain returns false and keeps the current manager
            // until ResetChain clears it.
            if (m_manager != null) { return false; }

            m_manager = i_chain;
            return true;
        }

        #region cascade selection event

        /// <summary>
        /// Index kept from the last accepted selection, so a refused change can return to it; -1
        /// until one is accepted.
        /// </summary>
        int m_iPrevSelection = -1;

        private void LANDEZACascadingCombo_SpecializedIndexChanged(int i_iOldValue, int i_iNewValue)
        {
            if (m_manager == null) { return; }

            List<object> objSource = ObjectSource;
            if (objSource == null)
                return;

            IDXOCascadingComboBoxItem item = null;
            object obj = null;
            // An index out of range, such as -1 when nothing is selected, reaches the manager as a
            // null item.
            if (i_iNewValue < objSource.Count && i_iNewValue >= 0)
                obj = objSource[i_iNewValue];

            item = obj as IDXOCascadingComboBoxItem; 
            IDXOCascadingComboBoxItem itemToSelect;
            // When the manager refuses the item, the selection is undone rather than kept.
            if (!m_manager.SelectionChanged(item, this, out itemToSelect))
            {
                LANDEZATrackObject track = m_manager.MasterValue;
                // If the refused item still belongs to the valid master value, only this combo
                // goes back to its previous index; otherwise the whole chain is reset from the
                // master value.
                if (track != null && itemToSelect != null && track.Status == TrackValueStatus.Valid && itemToSelect.IsIn(track.ObjectValue))
                {
                    SelectItem(m_iPrevSelection);
                }
                else
                    m_manager.ForceMasterValue(track);
                return;
            }

            // Only an accepted selection updates the index to return to.
            m_iPrevSelection = SelectedIndex;
        }
        protected override void DoSelectionChange(IList i_lstAdded, IList i_lstRemoved)
        {
            // Without a chain or a source there is nothing to cascade, so the base handling runs
            // unchanged.
            if (m_manager == null || ObjectSource == null)
            {
                base.DoSelectionChange(i_lstAdded, i_lstRemoved);
                return;
            }

            // The manager may change selections on the chain while it runs; this flag keeps those
            // changes from starting the cascade again.
            if (m_bGuard)
                return;

            IDXOCascadingComboBoxItem item = null;

            if (i_lstAdded != null && i_lstAdded.Count > 0)
            {
                object val = i_lstAdded [0];
                item = val as IDXOCascadingComboBoxItem;
                if (item == null)
                {
                    // Items can arrive wrapped in a ComboBoxItem, so its content is checked too.
                    ComboBoxItem cbItem = val as ComboBoxItem;
                    if (cbItem != null)
                        item = cbItem.Content as IDXOCascadingComboBoxItem;
                }
            }
            // The earlier flag value is restored, not cleared, so nested calls leave the outer
            // guard in place.
            bool bGuard = m_bGuard;
            m_bGuard = true;
            IDXOCascadingComboBoxItem itemInError;
            bool bOk = m_manager.SelectionChanged(item, this, out itemInError);
            m_bGuard = bGuard;
            if (!bOk)
            {
                LANDEZATrackObject track = m_manager.MasterValue;
                if (track != null && itemInError != null && track.Status == TrackValueStatus.Valid && itemInError.IsIn(track.ObjectValue))
                {
                    IDXOCascadingComboBoxItem newItem = null;
                    if (i_lstRemoved != null && i_lstRemoved.Count > 0)
                    {
                        object val = i_lstRemoved[0];
                        newItem = val as IDXOCascadingComboBoxItem;
                        if (newItem == null)
                        {
                            ComboBoxItem cbItem = val as ComboBoxItem;
                            if (cbItem != null)
                                newItem = cbItem.Content as IDXOCascadingComboBoxItem;
                        }
                    }
                    SelectedItem = newItem;
                }
                else
                    m_manager.ForceMasterValue(track);
                return;
            }
        }
        #endregion
    }
}
