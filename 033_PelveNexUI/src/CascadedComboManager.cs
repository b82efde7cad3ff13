using System;
using System.Collections.Generic;
using System.Windows;

namespace PelveNex.UI
{
    /// <summary>
    /// Manage CascadingComboBox for the value selection, one value per combo, and each combo follow his
    /// predecessor
    /// </summary>
    public class CascadedComboManager : DependencyObject
    {
        #region static member

        /// <summary>
        /// Define MasterValue dependency property
        /// </summary>
        public static readonly DependencyProperty MasterValueProperty =
            DependencyProperty.Register("MasterValue", typeof(LANDEZATrackObject), typeof(CascadedComboManager), new FrameworkPropertyMetadata(null, OnChangedMaster));

        /// <summary>
        /// Get or set MasterValue that represent the selected object
        /// </summary>
        public LANDEZATrackObject MasterValue
        {
            get { return (LANDEZATrackObject)GetValue(MasterValueProperty); }
            set { SetValue(MasterValueProperty, value); }
        }

        /// <summary>
        /// Define VisibleRoot dependency property
        /// </summary>
        public static readonly DependencyProperty VisibleRootProperty =
            DependencyProperty.Register("VisibleRoot", typeof(IDXOCascadingComboBoxItem),
            typeof(CascadedComboManager), new FrameworkPropertyMetadata(null, OnChangedVisibleRoot));

        /// <summary>
        /// Get or set the visible root node
        /// </summary>
        public IDXOCascadingComboBoxItem VisibleRoot
        {
            get { return (IDXOCascadingComboBoxItem)GetValue(VisibleRootProperty); }
            set { SetValue(VisibleRootProperty, value); }
        }

        /// <summary>
        /// Search a value in all hierarchy
        /// </summary>
        /// <param name="i_item">the item</param>
        /// <param name="i_objValue">the search value</param>
        /// <returns>the found item or null</returns>
        public static IDXOCascadingComboBoxItem RecurseFind(IDXOCascadingComboBoxItem i_item, Object i_objValue)
        {
            if (i_item == null)
            {
                return null;
            }

            // A node matching the value itself is returned before its children are searched.
            if (i_item.IsIn(i_objValue) == true)
            {
                return i_item;
            }

            IDXOCascadingComboBoxItem tmp = i_item.FindChild(i_objValue);
            if (tmp != null)
            {
                return tmp;
            }

            // Depth-first search: FindChild checks the direct children first, then each subtree is
            // searched in order.
            if ((tmp == null) && (i_item.HasChildren == true))
            {
                foreach (IDXOCascadingComboBoxItem CItem in i_item.Children)
                {
                    tmp = RecurseFind(CItem, i_objValue);
                    if (tmp != null)
                    {
                        return tmp;
                    }
                }
            }

            return null;
        }
        #endregion

        #region public methods

        /// <summary>
        /// Add a new LANDEZACascadinCombo to the chain of combo
        /// </summary>
        /// <param name="io_cbx">the cascaded combo</param>
        /// <param name="i_bTail">true if add in the tail</param>
        public bool AddToChain(LANDEZACascadingCombo io_cbx, bool i_bTail)
        {
            // A combo can appear only once in the chain; adding it again returns false and leaves
            // the order unchanged.
            if (m_lstCbxChain.Contains(io_cbx))
            {
                return false;
            }

            if (i_bTail == true)
            {
                m_lstCbxChain.Add(io_cbx);
            }
            else
            {
                m_lstCbxChain.Insert(0, io_cbx);
            }

            // The combo is given a reference to this manager so it can report its selection
            // changes.
            io_cbx.SetChain(this);

            return true;
        }

        /// <summary>
        /// Clear the combo chain
        /// </summary>
        public void ClearChain()
        {
            foreach (LANDEZACascadingCombo cbx in m_lstCbxChain)
            {
                // Each combo lets go of the manager before the list is emptied.
                cbx.ResetChain();
            }

            m_lstCbxChain.Clear();
        }

        /// <summary>
        /// Force the selection master value
        /// </summary>
        /// <param name="i_value">the value</param>
        public void ForceMasterValue(LANDEZATrackObject i_value)
        {
            LANDEZATrackObject masterValue = i_value;

            // Null is treated as an empty status, which resets and disables every combo.
            if (masterValue == null)
            {
                masterValue = new LANDEZATrackObject(null, false, TrackValueStatus.Empty);
            }

            switch (masterValue.Status)
            {
                case TrackValueStatus.Undetermined:
                    UndeterminedAll();
                    break;

                case TrackValueStatus.Empty:
                    UndeterminedAll();
                    DisableAll();
                    break;
                default:
                    {
                        Stack<IDXOCascadingComboBoxItem> hierarchy;
                        // Builds the path from the child of the root down to the value, then fills
                        // the chain from its first combo.
                        ObjectHierarchy(m_root, masterValue.ObjectValue, out hierarchy);
                        IDXOCascadingComboBoxItem itemDenied;
                        // Requires at least one combo in the chain, because index 0 is read.
                        if (m_lstCbxChain.Count > 0)
                        {
                            RecurseChainDown(m_lstCbxChain[0], m_root, hierarchy, out itemDenied);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Get the index where the combo is stored
        /// </summary>
        /// <param name="i_cbx">the combo</param>
        /// <returns>the index</returns>
        public int IndexOf(LANDEZACascadingCombo i_cbx)
        {
            return m_lstCbxChain.IndexOf(i_cbx);
        }

        /// <summary>
        /// Get the next combo to the passing
        /// </summary>
        /// <param name="i_cbx">the combo</param>
        /// <returns>the next combo or null</returns>
        public LANDEZACascadingCombo Next(LANDEZACascadingCombo i_cbx)
        {
            int i;
            i = m_lstCbxChain.IndexOf(i_cbx);
            if (i < 0)
            {
                return null;
            }

            i++;
            if (i < m_lstCbxChain.Count)
            {
                return m_lstCbxChain[i];
            }

            return null;
        }

        /// <summary>
        /// Get the hierarchy to access to the item
        /// </summary>
        /// <param name="i_Start">the item to start the search from</param>
        /// <param name="i_value">the value</param>
        /// <param name="o_hierarchy">the stack</param>
        /// <returns>true if found, else false</returns>
        public bool ObjectHierarchy(IDXOCascadingComboBoxItem i_Start, Object i_value, out Stack<IDXOCascadingComboBoxItem> o_hierarchy)
        {
            o_hierarchy = new Stack<IDXOCascadingComboBoxItem>();
            IDXOCascadingComboBoxItem item = null;

            // A handler may locate the item directly; the tree search runs only when no handler
            // finds it.
            if (evt_LocateItem != null)
            {
                evt_LocateItem(i_value, ref item);
            }

            if (item == null)
            {
                item = RecurseFind(i_Start, i_value);
            }
            // Walking up the parents pushes the deepest item first, so popping yields the top
            // level first.
            for (IDXOCascadingComboBoxItem tmp = item; ((tmp != null) && (tmp != m_root)); tmp = tmp.Parent)
            {
                o_hierarchy.Push(tmp);
            }
            return true;
        }

        /// <summary>
        /// Get the previous combo to the passing
        /// </summary>
        /// <param name="i_cbx">the combo</param>
        /// <returns>the combo or null</returns>
        public LANDEZACascadingCombo Prev(LANDEZACascadingCombo i_cbx)
        {
            int i;
            i = m_lstCbxChain.IndexOf(i_cbx);
            i--;
            if (i < 0)
            {
                return null;
            }

            // An unknown combo gives an index of -1 and so returns null above.
            if (i < m_lstCbxChain.Count)
            {
                return m_lstCbxChain[i];
            }

            return null;
        }

        /// <summary>
        /// Manage the selection change for the combo
        /// </summary>
        /// <param name="i_item">the selected item</param>
        /// <param name="io_cbx">the combo</param>
        /// <param name="o_itemDeniedSelected">an item denied selected</param>
        /// <returns>true if the process done</returns>
        public bool SelectionChanged(IDXOCascadingComboBoxItem i_item, LANDEZACascadingCombo io_cbx, out IDXOCascadingComboBoxItem o_itemDeniedSelected)
        {
            o_itemDeniedSelected = null;

            // Selection changes raised while the manager is itself setting combos are ignored so
            // they do not fill the chain a second time.
            if (m_bGuard == true)
            {
                return true;
            }

            List<IDXOCascadingComboBoxItem> defaultPath = new List<IDXOCascadingComboBoxItem>();
            IDXOCascadingComboBoxItem tmp;

            // Follows the default or first child at each level, building the path the combos below
            // will select.
            for (tmp = GetNextDefault(i_item); tmp != null; tmp = GetNextDefault(tmp))
            {
                defaultPath.Insert(0, tmp);
            }
            // Moving the list into a stack puts the item nearest i_item on top for
            // RecurseChainDown.
            Stack<IDXOCascadingComboBoxItem> pathStack = new Stack<IDXOCascadingComboBoxItem>();
            foreach (IDXOCascadingComboBoxItem it in defaultPath)
            {
                pathStack.Push(it);
            }
            defaultPath.Clear();
            defaultPath = null;
            return RecurseChainDown(Next(io_cbx), i_item, pathStack, out o_itemDeniedSelected);
        }

        /// <summary>
        /// Set the new root of the hierarchy
        /// </summary>
        /// <param name="i_root">the new root</param>
        /// <param name="i_bSelect">are we have an item to select</param>
        public void SetRoot(IDXOCascadingComboBoxItem i_root, bool i_bSelect)
        {
            // The old state is restored afterwards so nested guarded calls keep working.
            bool bOldState = m_bGuard;
            m_bGuard = true;

            m_root = i_root;

            if (m_lstCbxChain.Count > 0)
            {
                IDXOCascadingComboBoxItem itemDenied;

                // A null stack leaves every combo filled but with nothing selected.
                RecurseChainDown(m_lstCbxChain[0], m_root, null, out itemDenied);
            }
            m_bGuard = bOldState;
        }

        /// <summary>
        /// Called when a master value select change the DependencyObject holding the value
        /// </summary>
        /// <param name="d">the master value</param>
        /// <param name="e">the new value</param>
        protected static void OnChangedMaster(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CascadedComboManager CCM = d as CascadedComboManager;
            if (CCM == null)
            {
                return;
            }

            // Ignores changes that SetMasterValue makes itself, which would otherwise start the
            // chain again.
            if (CCM.m_bGuard == true)
            {
                return;
            }

            LANDEZATrackObject masterValue = e.NewValue as LANDEZATrackObject;
            CCM.ForceMasterValue(masterValue);
        }

        /// <summary>
        /// Called when the visible root change and update all the composition
        /// </summary>
        /// <param name="d">the object holding the value</param>
        /// <param name="e">the new value</param>
        protected static void OnChangedVisibleRoot(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CascadedComboManager CCM = d as CascadedComboManager;
            if (CCM == null)
            {
                return;
            }

            IDXOCascadingComboBoxItem i = e.NewValue as IDXOCascadingComboBoxItem;
            // A null root is ignored, so the current chain is kept.
            if (i == null)
            {
                return;
            }
            CCM.SetRoot(i, false);
        }


        /// <summary>
        /// Disable all combo
        /// </summary>
        protected void DisableAll()
        {
            bool bOldState = m_bGuard;
            m_bGuard = true;

            foreach (LANDEZACascadingCombo Iter in m_lstCbxChain)
            {
                Iter.IsEnabled = false;
            }

            m_bGuard = bOldState;
        }

        /// <summary>
        /// Make all the different selection to never selected
        /// </summary>
        protected void UndeterminedAll()
        {
            bool bOldState = m_bGuard;
            m_bGuard = true;

            LANDEZATrackObject UndeterminedValue;
            // One shared undetermined value is given to every combo.
            UndeterminedValue = new LANDEZATrackObject(null, false, TrackValueStatus.Undetermined);

            foreach (LANDEZACascadingCombo Iter in m_lstCbxChain)
            {
                Iter.CurrentValue = UndeterminedValue;
            }

            m_bGuard = bOldState;
        }
        #endregion

        #region private fields
        /// <summary>
        /// Guard against reentrant selection changes
        /// </summary>
        private bool m_bGuard;

        /// <summary>
        /// The selection root node
        /// </summary>
        private IDXOCascadingComboBoxItem m_root;

        /// <summary>
        /// A list of combo
        /// </summary>
        private readonly List<LANDEZACascadingCombo> m_lstCbxChain = new List<LANDEZACascadingCombo>();
        #endregion private fields

        /// <summary>
        /// Get the next default object
        /// </summary>
        /// <param name="i_item">the item</param>
        /// <returns>the next default or null</returns>
        private IDXOCascadingComboBoxItem GetNextDefault(IDXOCascadingComboBoxItem i_item)
        {
            if (i_item == null)
            {
                return null;
            }
            if (i_item.Default != null)
            {
                return i_item.Default;
            }

            if (i_item.HasChildren == true)
            {
                // With no default, the first child is taken, which gives each lower combo a
                // selection.
                return i_item.Children[0] as IDXOCascadingComboBoxItem;
            }
            return null;
        }

        /// <summary>
        /// RecurseManager
        /// </summary>
        /// <param name="i_cbxStart">the combo start</param>
        /// <param name="i_nodePrevious">the node previous</param>
        /// <param name="i_stackSelection">The selection stack</param>
        /// <param name="o_itemDenied">the item denied</param>
        /// <returns>true if done</returns>
        private bool RecurseChainDown(LANDEZACascadingCombo i_cbxStart, IDXOCascadingComboBoxItem i_nodePrevious, Stack<IDXOCascadingComboBoxItem> i_stackSelection, out IDXOCascadingComboBoxItem o_itemDenied)
        {
            bool bOldState = m_bGuard;

            o_itemDenied = null;
            IDXOCascadingComboBoxItem ItemToSelect = null;

            // Take the item to select in the stack
            if ((i_stackSelection != null) && (i_stackSelection.Count > 0))
            {
                // Each level takes one item from the stack; when the stack runs out, the lower
                // combos have no selection.
                ItemToSelect = i_stackSelection.Pop();
            }

            // No item specified....
            if (i_nodePrevious == null)
            {
                if (i_cbxStart == null)
                {
                    // End of recursion
                    return true;
                }

                // Disable the current combo and select Index -1
                i_cbxStart.IsEnabled = false;
                // Index and source are set while guarded so that the combo's own selection events
                // are ignored.
                m_bGuard = true;
                i_cbxStart.SelectedIndex = -1;
                i_cbxStart.ObjectSource = null;
                m_bGuard = bOldState;
                // Continue to reinit all after the combo......
                return RecurseChainDown(Next(i_cbxStart), null, null, out o_itemDenied);
            }

            // Node hasn't child, reinit all after, try to set in the master value the given node
            if (i_nodePrevious.HasChildren == false)
            {
                // Disable unused combo
                if (i_cbxStart != null)
                {
                    i_cbxStart.IsEnabled = false;
                    m_bGuard = true;
                    i_cbxStart.SelectedIndex = -1;
                    i_cbxStart.ObjectSource = null;
                    m_bGuard = bOldState;
                    // Every combo below a leaf is cleared before the leaf becomes the master
                    // value.
                    RecurseChainDown(Next(i_cbxStart), null, null, out o_itemDenied);
                }

                // NO CHILD, set a new master Value
                return SetMasterValue(i_cbxStart, i_nodePrevious, out o_itemDenied);
            }

            // We can select subitem in the current combo
            if (i_cbxStart != null)
            {
                i_cbxStart.IsEnabled = true;
                m_bGuard = true;
                // The combo lists the children of the node selected one level up.
                i_cbxStart.ObjectSource = i_nodePrevious.Children;
                if (ItemToSelect != null)
                {
                    i_cbxStart.SelectedItem = ItemToSelect;
                }
                else
                {
                    i_cbxStart.SelectedIndex = -1;
                }
                m_bGuard = bOldState;
                // Continue the recursion to prepare the following combo
                return RecurseChainDown(Next(i_cbxStart), ItemToSelect, i_stackSelection, out o_itemDenied);
            }

            // Reached only when the tree goes deeper than the chain of combos.
            return false;
        }

        /// <summary>
        /// Set the master value
        /// </summary>
        /// <param name="io_cbx">the combo</param>
        /// <param name="i_item">the item to set</param>
        /// <param name="o_itemDenied">out a denied item</param>
        /// <returns>true if done</returns>
        private bool SetMasterValue(LANDEZACascadingCombo io_cbx, IDXOCascadingComboBoxItem i_item, out IDXOCascadingComboBoxItem o_itemDenied)
        {
            o_itemDenied = null;

            if (i_item == null)
            {
                return true;
            }

            // With no combo left below, the last combo in the chain owns the leaf; otherwise the
            // combo before it does.
            LANDEZACascadingCombo cb = m_lstCbxChain[m_lstCbxChain.Count - 1];

            if (io_cbx != null)
            {
                cb = Prev(io_cbx);
            }

            // The item may replace the leaf with another one, or return null to refuse it.
            IDXOCascadingComboBoxItem it = i_item.TranslateSelected(cb);

            if (it == null)
            {
                o_itemDenied = i_item;
                return false;
            }

            // True only when the leaf itself became the master value, not a replacement.
            bool bRet = (it == i_item);
            bool bOldState = m_bGuard;
            m_bGuard = true;
            MasterValue = new LANDEZATrackObject(it.ObjectValue, false, TrackValueStatus.Valid);
            m_bGuard = bOldState;
            return bRet;
        }

        /// <summary>
        /// Handle event to locate item
        /// </summary>
        public event LocatingValueHandler evt_LocateItem;
    }
}
