/*
 * Abstract list view for items of type T that adds drag and drop, switchable display templates and
 * column sorting. A left press on an item records that item and its position and captures the
 * mouse. A later move past the system drag size starts a drag with the data object from the
 * derived class's GetDragDataObject. A release without a drag narrows the selection to the pressed
 * item and moves keyboard focus. Views are registered by name pairs through CreateViewIndex, which
 * hands back an integer key. That key can then be assigned to CurrentViewIndex to swap the panel
 * template and the view.
 */
using System.Windows.Input;
using PelveNex.Logger;
using PelveNex.Logger.Extension;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using LandeZa.OpticsPro.Interfaces;

namespace LandeZa.OpticsPro.Controls
{
    /// <summary>
    /// Classe dérivée de prise en charge du drag & drop (DrDr)
    /// et du gestionnaire de templates d'affichage.
    /// </summary>
    public abstract class LandeZaListView<T> : LandeZaListViewBase where T : class
    {
        /// <summary>
        /// Next key handed out by CreateViewIndex; it only grows, so keys are never reused.
        /// </summary>
        private int _uuTemplateId = 0;
         /// <summary>
         /// Item found under the last left press; left as it was when the press hits no item of
         /// type T.
         /// </summary>
         private T m_ItemAtDown = null;
        private bool m_bItemDownValid = false;

        /// <summary>
        /// Armed by a press on an item and cleared either when the pointer moves far enough to drag
        /// or on release; while set, release treats the gesture as a click.
        /// </summary>
        private bool m_fIsDragNeeded = false;
        private Point m_ptAtDown;
        public abstract DataObject GetDragDataObject();


        public LandeZaListView()
        {
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.SelectAll, new ExecutedRoutedEventHandler(OnSelectAll)));

            this.MouseLeftButtonDown += new MouseButtonEventHandler(_OnMouseDown);
            this.MouseMove += new MouseEventHandler(_OnMouseMove);
            this.MouseLeftButtonUp += new MouseButtonEventHandler(_OnMouseUp);
            this.PreviewMouseDoubleClick += new MouseButtonEventHandler(_OnDblClick);
        }




  

        /// <summary>
        /// Registered views by key; filled only through CreateViewIndex.
        /// </summary>
        private readonly Dictionary<int, OneViewInfo> _dicoOfTemplatesNames = new Dictionary<int,OneViewInfo>();

 
        
        private int _currentViewIndex = -1;

        public int CurrentViewIndex
        {
            get { return _currentViewIndex; }
            set
            {
                try
                {
                    // A key that was never registered is ignored, so the current view does not
                    // change.
                    if (_dicoOfTemplatesNames.ContainsKey(value) == false)
                        return;

                    var info = _dicoOfTemplatesNames[value];

                    _currentViewIndex = value;

                    // Both properties are cleared first, so a failed lookup below leaves the list
                    // with no panel template and no view.
                    this.ItemsPanel = null;
                    this.View = null;
                    this.ItemsPanel = FindResource(info.TemplateName) as ItemsPanelTemplate;

                    this.View = FindResource(info.ResourceName) as ViewBase;
                }
                catch
                {
                    // Any lookup failure is replaced by this exception; by now _currentViewIndex
                    // already holds the new key, which is the index named in the message.
                    throw new Exception("Could not find the resource of index #" + _currentViewIndex);
                }
            }
        }



        /// <summary>
        /// Keys follow call order: the first registration returns 0, the second 1, and so on.
        /// </summary>
        public int CreateViewIndex(string resourceName, string templateName)
        {
            int i = _uuTemplateId++;

            _dicoOfTemplatesNames.Add(i, new OneViewInfo(resourceName, templateName));

            return i;
        }


      
        public bool IsSortable
        {
            get { return (bool)GetValue(IsSortableProperty); }
            set { SetValue(IsSortableProperty, value); }
        }
        /// <summary>
        /// Registered without metadata, so its default is false.
        /// </summary>
        public static readonly DependencyProperty IsSortableProperty =
                DependencyProperty.Register("IsSortable", typeof(bool), typeof(LandeZaListView<T>));

        public T ItemAtDown
        {
            get { return m_ItemAtDown; }
        }


           public virtual void SortCollection(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;

            // Clicks that do not come from a column header, or from a header with no Tag, are left
            // unhandled.
            if (headerClicked == null || headerClicked.Tag == null)
            {
                e.Handled = false;
                return;
            }

            int.Parse(headerClicked.Tag.ToString());
        }

        
        /// <summary>
        /// Does nothing when the item has no generated container, for example when it has not been
        /// realized.
        /// </summary>
        public void EnsureVisible(object item)
        {
            if (item == null)
                return;

            ListViewItem lvi = GetListViewItem(item);

            if (lvi != null)
                lvi.BringIntoView();
        }

        public ListViewItem GetListViewItem(object item)
        {
            DependencyObject container = ItemContainerGenerator.ContainerFromItem(item);
            ListViewItem lvi = container as ListViewItem;
            return lvi;
        }

        /// <summary>
        /// Sends an outside button event through the same press logic, so it also arms the drag
        /// state and may capture the mouse.
        /// </summary>
        public void EmulateMouseDown(object sender, MouseButtonEventArgs e)
        {
            _OnMouseDown(sender, e);
            }

        /// <summary>
        /// Toggles on the default collection view: sorting the current ascending key again switches
        /// it to descending; any other case sorts ascending. Calling Sort("Name") three times gives
        /// ascending, descending, then ascending.
        /// </summary>
        public void Sort(string propertyName)
        {
            ICollectionView resultDataView = CollectionViewSource.GetDefaultView(GetItemsSource());
            if (resultDataView == null)
                return;

            if (resultDataView.SortDescriptions.Count > 0)
            {
                SortDescription sortDesc = resultDataView.SortDescriptions[0];
                if (sortDesc.PropertyName == propertyName)
                {
                    if (resultDataView.SortDescriptions[0].Direction == ListSortDirection.Ascending)
                    {
                        resultDataView.SortDescriptions.Clear();
                        resultDataView.SortDescriptions.Add(new SortDescription(propertyName, ListSortDirection.Descending));
                        return;
                    }
                }
            }
            resultDataView.SortDescriptions.Clear();
            resultDataView.SortDescriptions.Add(new SortDescription(propertyName, ListSortDirection.Ascending));

        }


        

        #region Drag and Drop stuff


        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            // Capture losses raised by the list itself are passed straight to the base class.
            if (e.Source != this)
            {
                Log.Helper.OpticsPro().Debug("**OnLostMouseCapture received**");
                _EndDrag();
            }

            base.OnLostMouseCapture(e);
        }

        private void OnSelectAll(object pSender, ExecutedRoutedEventArgs e)
        {
            SelectAll();
        }

        private void _EndDrag()
        {
        }
        

        /// <summary>
        /// Look-up the data object by going up the visual tree until we find
        /// something that resolves to this type
        /// </summary>
        private bool _GetItemUnderMouse(MouseButtonEventArgs e, ref T item, ref Point pt)
        {
            // The point is written back even when no item is found, so mouse down always updates
            // m_ptAtDown.
            pt = e.GetPosition(this);
            HitTestResult htr = VisualTreeHelper.HitTest(this, pt);
            if (htr == null)
                return false;
            FrameworkElement fe = htr.VisualHit as FrameworkElement;
            // Walks up through Parent links until an element whose DataContext is a T is found;
            // the walk stops at the list, because its own DataContext is not an item.
            while (fe != null && fe != this)	//don't process this and its parents.  We don't want to look at our ItemsSource
            {
                object o = fe.DataContext;
                if (o is T)
                {
                    item = (T)o;
                    return true;
                }

                fe = fe.Parent as FrameworkElement;
            }
            return false;
        }


        #region Double click Exclusion

        /// <summary>
        /// Double-clicks on empty space, or on an item while Ctrl or Shift is held, are marked
        /// handled, so only plain double-clicks on an item continue.
        /// </summary>
        private void _OnDblClick(object sender, MouseButtonEventArgs e)
        {
            T item = null;
            Point ptAtDown = new Point();
            if (_GetItemUnderMouse(e, ref item, ref ptAtDown) && item != null)
            {

                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)
                  || Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                {
                    e.Handled = true;
                    return;
                }
           }
           else
            {
                e.Handled = true;
                return;
            }

            
           
        }
        #endregion

        private void _OnItemsCurrentChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Mise en place d'initialisation pour le drag'n'drop.  Seuls les
        /// objets correspondant au type générique [T] sont passibles de drag'n'drop.
        /// Sélection multiple activée.
        /// </summary>
        private void _OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Ctrl-clicks leave the drag state untouched and fall through to the base class's
            // default toggle selection.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                return;
            }
                        
            if (_GetItemUnderMouse(e, ref m_ItemAtDown, ref m_ptAtDown))
            {
                m_bItemDownValid = true;
                // Handling a press on an already selected item stops the base class from
                // collapsing a multiple selection, so the whole selection can be dragged; the
                // click is completed on mouse up instead.
                if (SelectedItems.Contains(m_ItemAtDown))
                {
                    e.Handled = true;
                }

                  // With Shift held the press is left to range selection and no drag is armed.
                  if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                  {
                      return;
                  }

                m_fIsDragNeeded = true;
                CaptureMouse();
            }
            else
            {
                m_bItemDownValid = false;
                // A press on empty space clears the selection.
                UnselectAll();
            }
        }

        // Il faut transmettre la progression du drag'n'drop
        private void _OnMouseMove(object sender, MouseEventArgs e)
        {
            if (SelectedItems.Count == 0)
                return;

            if (m_fIsDragNeeded)
            {
                Point ptCurrent = e.GetPosition(this);
                // The drag starts once either axis exceeds the system drag size: with a 4 by 4
                // size, a press at (10,10) followed by a move to (15,11) starts it, because 5
                // exceeds 4.
                if ((Math.Abs(ptCurrent.X - m_ptAtDown.X) > System.Windows.Forms.SystemInformation.DragSize.Width) ||
                  (Math.Abs(ptCurrent.Y - m_ptAtDown.Y) > System.Windows.Forms.SystemInformation.DragSize.Height))
                {
                  
                    // The flag is cleared and capture released before DoDragDrop, which blocks
                    // until the drop ends, so a later release does not act as a click.
                    m_fIsDragNeeded = false;
                        if (IsMouseCaptured == true)
                            ReleaseMouseCapture();

                        DataObject dataObj = GetDragDataObject();
                        if (dataObj != null)
                        {
                           DragDrop.DoDragDrop(this, dataObj, DragDropEffects.Copy | DragDropEffects.Move);
                        }
                }
            }
            }

        /// <summary>
        /// Mise en place de fin de drag'n'drop.
        /// </summary>
        private void _OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Reaching here with the flag still set means no drag took place; the selection is
            // narrowed to the pressed item, so clicking one of three selected items leaves only
            // that one selected.
            if (m_fIsDragNeeded)
            {
                m_fIsDragNeeded = false;  // cancel drag

                if (IsMouseCaptured == true)
                    ReleaseMouseCapture();

                if (m_bItemDownValid)
                {
                    switch (SelectionMode)
                    {
                        case SelectionMode.Single:
                            SelectedItem = m_ItemAtDown;
                            break;

                        default:
                            SetSelectedItems(new T[] { m_ItemAtDown });
                            break;
                    }
                }
            }

            _EndDrag();

            // A single selection moves focus to its item container when one exists; otherwise, or
            // with several or no items selected, the list itself takes focus.
            if (SelectedItems.Count == 1)
            {
                IInputElement focusTarget = null;
                T selected = SelectedItem as T;
                ItemContainerGenerator generator = ItemContainerGenerator;
                if (generator != null)
                    focusTarget = generator.ContainerFromItem(selected) as IInputElement;

                Keyboard.Focus(focusTarget ?? this);
                return;
            }

            Keyboard.Focus(this);
        }

        #endregion Drag and Drop stuff

  
       
    }
}
