/*
 * Extends ComboBox so its entries come from the ObjectSource list and its selection is mirrored
 * through the CurrentValue track object. When CurrentValue changes, OnChangedTrackObject finds the
 * matching entry with FindItem, selects it and sets the enabled state from the track status. When
 * the user picks an entry, OnSelectionChanged passes it to DoSelectionChange, which wraps the
 * entry's value in a new track object and writes it to CurrentValue. The shared m_bGuard flag
 * stops selection changes made by this class from flowing back into CurrentValue. The index
 * recorded when the dropdown opens lets a close on the same entry send it again when forcing is
 * on.
 */
#region 

using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Collections;
using System;

#endregion

namespace PelveNex.UI {
    /// <summary>
    /// LANDEZAComboBox
    /// </summary>
    public partial class LANDEZAComboBox : ComboBox {
        #region Delegates

        /// <summary>
        /// Signature of both index events: the combo, the SelectedIndex read before the change and
        /// the requested index, where -1 means no selection; the requested index is passed even
        /// when the assignment is skipped.
        /// </summary>
        public delegate void SpecializedIndexChangeHandler(
            LANDEZAComboBox io_cbx, int i_iOldValue, int i_iNewValue);
        #endregion
        #region Fields

        /// <summary>
        /// Default null; changes run OnChangedTrackObject. The property system reports a change
        /// only when the new value differs, and DoSelectionChange builds a new track object for
        /// each pick, so each pick reaches the callback.
        /// </summary>
        public static readonly DependencyProperty CurrentValueProperty =
        DependencyProperty.Register("CurrentValue", typeof(LANDEZATrackObject), typeof(LANDEZAComboBox),
                                    new FrameworkPropertyMetadata(null,
                                                                  FrameworkPropertyMetadataOptions.AffectsRender,
                                                                  OnChangedTrackObject));


        /// <summary>
        /// Changes rebuild Items through OnChangedObjectSource. Assigning the same list instance
        /// again reports no change, so edits made inside an already assigned list do not show until
        /// a different list is set.
        /// </summary>
        public static readonly DependencyProperty ObjectSourceProperty =
    DependencyProperty.Register("ObjectSource", typeof(List<object>), typeof(LANDEZAComboBox),
                                new FrameworkPropertyMetadata(null,
                                                              FrameworkPropertyMetadataOptions.AffectsRender,
                                                              OnChangedObjectSource));
        
        protected bool m_bForceFireChange = false;


        /// <summary>
        /// While true, DoSelectionChange returns at once. Guarded blocks save the old value and
        /// restore it rather than setting false, so a nested guarded call leaves the outer guard in
        /// place.
        /// </summary>
        protected bool m_bGuard = false;
        /// <summary>
        /// SelectedIndex captured when the dropdown opened; -1 when nothing was selected then or
        /// after the close has consumed it.
        /// </summary>
        protected int m_iSelectionOnOpen = -1;

        /// <summary>
        /// When true, OnChangedTrackObject disables the control even for a Valid or Undetermined
        /// status.
        /// </summary>
        protected bool m_isDisabledSpecial = false;
        #endregion
        #region Events

        /// <summary>
        /// Raised by SpecializedSelection after SelectedIndex is assigned; SpecializedIndexChanging
        /// comes before it, and both fire on every call, even when the index stays the same.
        /// </summary>
        public event SpecializedIndexChangeHandler SpecializedIndexChanged;
        public event SpecializedIndexChangeHandler SpecializedIndexChanging;
        #endregion
        #region Constructors

        /// <summary>
        /// FindResource throws when the key cannot be resolved, so the style must be reachable when
        /// the control is constructed.
        /// </summary>
        public LANDEZAComboBox() {
            this.Style = (Style)this.FindResource("ComboBoxStyle");
        }
        #endregion
        #region Properties

        /// <summary>
        /// Typed as object, but the property is registered as LANDEZATrackObject, so setting any
        /// other type fails validation.
        /// </summary>
        public object CurrentValue {
            get {
                return GetValue(CurrentValueProperty);
            }
            set {
                SetValue(CurrentValueProperty, value);
            }
        }


        public bool ForceFireChange {
            get {
                return m_bForceFireChange;
            }
            set {
                m_bForceFireChange = value;
            }
        }

        public List<object> ObjectSource {
            get {
                return (List<object>)GetValue(ObjectSourceProperty);
            }
            set {
                SetValue(ObjectSourceProperty, value);
            }
        }
        #endregion
 
        #region Methods

        /// <summary>
        /// Returns the position of the first entry whose IDXOComboBoxItem, taken directly or from a
        /// ComboBoxItem's Content, reports IsIn for the value, or -1. Every entry advances the
        /// counter: for [plain string, ComboBoxItem wrapping matching B] the result is 1.
        /// </summary>
        public int FindItem(object i_item) {
            int iIndex = -1;

            foreach (object itemSource in Items) {
                ++iIndex;
                IDXOComboBoxItem item = itemSource as IDXOComboBoxItem;
                if (  item == null
                   && itemSource is ComboBoxItem
                   ) {
                    item = ((ComboBoxItem)itemSource).Content as IDXOComboBoxItem;
                }

                if (  item != null
                   && item.IsIn(i_item)) {
                    return iIndex;
                }
            }

            return -1;
        }

        /// <summary>
        /// Selects under the guard, so CurrentValue is not rewritten; the index is always assigned
        /// and both events fire.
        /// </summary>
        public void SelectItem(int i_index) {
            bool bGuard = m_bGuard;
            m_bGuard = true;

            SpecializedSelection(i_index, false);
            m_bGuard = bGuard;
        }

        /// <summary>
        /// The change callback guards its own rebuild, but for a null list it clears Items without
        /// the guard; calling this method keeps that clearing out of DoSelectionChange.
        /// </summary>
        public virtual void SetGuardedObjectSource(List<object> pList) {
            bool bGuard = m_bGuard;
            m_bGuard = true;

            
            SetValue(ObjectSourceProperty, pList);
            m_bGuard = bGuard;
        }

        /// <summary>
        /// With i_bCheck true the assignment is skipped when the index already matches; with false
        /// it is always made. An index of -1 clears the selection.
        /// </summary>
        public virtual void SpecializedSelection(int i_iIndex, bool i_bCheck) {
            int iOldSelectedIndex = SelectedIndex;
            int iNewSelectedIndex = i_iIndex;
            if (SpecializedIndexChanging != null) {
                SpecializedIndexChanging(this, iOldSelectedIndex, iNewSelectedIndex);
            }

            if (  !i_bCheck
               || SelectedIndex != i_iIndex
               ) {
                SelectedIndex = i_iIndex;
            }

            if (SpecializedIndexChanged != null) {
                SpecializedIndexChanged(this, iOldSelectedIndex, iNewSelectedIndex);
            }
        }

        public void UseAutoTemplate() {
            ItemTemplateSelector = new LANDEZAComboBoxDataTemplateSelector(this);
        }
        #endregion
        #region Event Handlers

        /// <summary>
        /// Valid looks the value up with FindItem; Undetermined and a null track object select -1
        /// and keep the enabled state from m_isDisabledSpecial; Empty or any other status selects
        /// -1 and disables. The guard keeps the resulting SelectionChanged from building another
        /// track object.
        /// </summary>
        protected static void OnChangedTrackObject(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            LANDEZAComboBox cmb = d as LANDEZAComboBox;
            if (cmb == null) {
                return;
            }

            bool bGuard = cmb.m_bGuard;
            cmb.m_bGuard = true;

            LANDEZATrackObject trackObject = e.NewValue as LANDEZATrackObject;

            bool bEnabled = !cmb.m_isDisabledSpecial;
            int iIndex = -1;
            if (trackObject != null) {
                switch (trackObject.Status) {
                    case TrackValueStatus.Valid:
                        iIndex = cmb.FindItem(trackObject.ObjectValue);
                        break;
                    case TrackValueStatus.Undetermined:
                        break;
                    case TrackValueStatus.Empty:
                    default:
                        bEnabled = false;
                        break;
                }
            }
            
            if (  cmb.IsEnabled != bEnabled) {
                cmb.IsEnabled = bEnabled;
            }

            cmb.SpecializedSelection(iIndex, true);

            cmb.m_bGuard = bGuard;
        }
        
        /// <summary>
        /// Only the first added item counts. If it yields an IDXOComboBoxItem with a non-null
        /// ObjectValue, a Valid, non-tracking track object is written to CurrentValue. Otherwise
        /// the first removed item is reselected under the guard, so picking an unusable entry or
        /// clearing the selection returns to the previous one.
        /// </summary>
        protected virtual void DoSelectionChange(IList i_lstAdded, IList i_lstRemoved) {
            if (m_bGuard) {
                return;
            }
            
            IDXOComboBoxItem pItem = null;
            if (  i_lstAdded != null
               && i_lstAdded.Count > 0
               ) {
                object value = i_lstAdded[0];
                pItem = value as IDXOComboBoxItem;
                if (  pItem == null
                   && value is ComboBoxItem
                   && ((ComboBoxItem)value).Content is IDXOComboBoxItem
                   ) {
                    pItem = ((ComboBoxItem)value).Content as IDXOComboBoxItem;
                }
            }

            if (  pItem != null
               && pItem.ObjectValue != null
               ) {
                LANDEZATrackObject item = new LANDEZATrackObject();
                item.Tracking = false;
                item.ObjectValue = FetchItemValue(pItem);
                item.Status = TrackValueStatus.Valid;

                CurrentValue = item;

                return;
            }


            if (  i_lstRemoved != null
               && i_lstRemoved.Count > 0
               ) {
                bool bGuard = m_bGuard;
                m_bGuard = true;

                SelectedItem = i_lstRemoved[0];

                m_bGuard = bGuard;
            }
        }

        protected virtual object FetchItemValue(IDXOComboBoxItem item) {
            return item.ObjectValue;
        }
        
        /// <summary>
        /// A changed index already went through OnSelectionChanged, so only a close on the opening
        /// index is handled. Example: opened and closed at 2, ForceFireChange false, item's
        /// ForceSelectionChanged true: CurrentValue gets a new track object for the same item.
        /// </summary>
        protected override void OnDropDownClosed(EventArgs e) {
            base.OnDropDownClosed(e);

            int iSelection = m_iSelectionOnOpen;
            m_iSelectionOnOpen = -1;

            if (  iSelection == -1
               || SelectedIndex != iSelection
               ) {
                return;
            }

            bool bForceFire = m_bForceFireChange;


            IDXOComboBoxItem pItem = SelectedItem as IDXOComboBoxItem;
            if (pItem == null
              && SelectedItem is ComboBoxItem
              && ((ComboBoxItem)SelectedItem).Content is IDXOComboBoxItem
              ) {
                pItem = ((ComboBoxItem)SelectedItem).Content as IDXOComboBoxItem;
            }

            if (!bForceFire
               && pItem != null
               ) {
                bForceFire = pItem.ForceSelectionChanged;
            }
            
            if (!bForceFire) {
                return;
            }

            List<object> list = new List<object>();
            list.Add(SelectedItem);
            DoSelectionChange(list, null);
        }

        protected override void OnDropDownOpened(EventArgs e) {
            base.OnDropDownOpened(e);

            m_iSelectionOnOpen = SelectedIndex;
        }

        /// <summary>
        /// The base call raises SelectionChanged first, so its handlers still see the previous
        /// CurrentValue.
        /// </summary>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e) {
            base.OnSelectionChanged(e);
            DoSelectionChange(e.AddedItems, e.RemovedItems);
        }

        /// <summary>
        /// Rebuilds Items inside BeginInit/EndInit under the guard, then selects the first new
        /// entry whose IsIn matches the old selection (unwrapped from a ComboBoxItem). Old X, list
        /// [A, B, C] with B and C matching gives 1; no match gives -1. CurrentValue is not touched.
        /// </summary>
        private static void OnChangedObjectSource(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            LANDEZAComboBox cmb = d as LANDEZAComboBox;
            if (cmb == null) {
                return;
            }

            List<object> pNewItemSource = e.NewValue as List<object>;
            if (pNewItemSource == null) {
                cmb.Items.Clear();
                return;
            }

            bool bGuard = cmb.m_bGuard;
            cmb.m_bGuard = true;

            cmb.BeginInit();

            object pOldSelectedObject = cmb.SelectedItem;
            if (pOldSelectedObject is ComboBoxItem) {
                pOldSelectedObject = ((ComboBoxItem)pOldSelectedObject).Content;
            }

            // Entries are added to Items directly; WPF throws on Items.Add while ItemsSource is
            // set.
            cmb.Items.Clear();
            int iIndex = 0;
            int itemIndex2Select = -1;
            foreach (object item in pNewItemSource) {
                cmb.Items.Add(item);

                IDXOComboBoxItem pItem = item as IDXOComboBoxItem;
                if (  pItem == null
                   && item is ComboBoxItem
                   ) {
                    pItem = ((ComboBoxItem)item).Content as IDXOComboBoxItem;
                }

                if (pItem != null) {
                    if (  itemIndex2Select == -1
                       && pItem.IsIn(pOldSelectedObject)
                       ) {
                        itemIndex2Select = iIndex;
                    }
                }
                ++iIndex;
            }
            cmb.SpecializedSelection(itemIndex2Select, false);

            cmb.EndInit();
            cmb.m_bGuard = bGuard;
        }
        #endregion

    }
}
