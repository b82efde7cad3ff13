/*
 * Hosts a zoom combo box of preset factors next to a ZoomSlider. Picking a preset from the open
 * drop-down, or typing a number and confirming with Return or by leaving the box, sets ScaleFactor
 * on the zoom manager of the GPU frame in the visible Import tab, or else the visible Customize
 * tab. After each attempt the combo text is bound one-way again to that manager's ZoomValue
 * through a percent converter, so the box shows the zoom actually in force. Typed characters
 * collect in previewTextInput. Static helpers raise ChangeZoomEvent from a ZoomSlider with either
 * an absolute value or a value one slider step away.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using LandeZa.OpticsPro.Controls.DisplayGPU;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Properties;
using LandeZa.OpticsPro.UI;
using LandeZa.OpticsPro.UI.Modes_n_Tools.StdTools;
using LandeZa.OpticsPro.UI.Modes_n_Tools.StdTools.ZoomTool;
using PelveNex.UI.UI.Viewing.Display;

namespace LandeZa.OpticsPro.Controls
{
    public partial class ZoomControler : UserControl
    {
        #region Private Members

        /// <summary>
        /// Characters typed since the last commit; once typing has begun it is read back from the
        /// combo text, so the ComboBox's own editing (Backspace) counts too.
        /// </summary>
        string previewTextInput = "";

        #endregion Private Members

        #region Constructor

        public ZoomControler()
        {
            InitializeComponent();

            // Add Zoom Items in combobox zoom
            ComboBoxItem cbItem = new ComboBoxItem();
            // Presets are added from largest to smallest, which is the order the drop-down lists
            // them.
            cbItem.Content = new ZoomComboItem(4);
            m_Combo.Items.Add(cbItem);
            cbItem = new ComboBoxItem();
            cbItem.Content = new ZoomComboItem(2);
            m_Combo.Items.Add(cbItem);
            cbItem = new ComboBoxItem();
            cbItem.Content = new ZoomComboItem(1);
            m_Combo.Items.Add(cbItem);
            cbItem = new ComboBoxItem();
            cbItem.Content = new ZoomComboItem(0.75);
            m_Combo.Items.Add(cbItem);
            cbItem = new ComboBoxItem();
            cbItem.Content = new ZoomComboItem(0.5);
            m_Combo.Items.Add(cbItem);
            cbItem = new ComboBoxItem();
            cbItem.Content = new ZoomComboItem(0.25);
            m_Combo.Items.Add(cbItem);
        }

        #endregion Constructor

        #region Events

        /// <summary>
        /// Text input that reaches this handler commits whatever has been typed so far.
        /// </summary>
        private void m_Combo_TextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = true;
            SetZoomWithInputText(sender);
        }

        /// <summary>
        /// The instance overloads act on this control's own sliderZoom.
        /// </summary>
        public void RaiseZoomEvent(double i_dValue)
        {
            RaiseZoomEvent(i_dValue, sliderZoom);
        }

        public static void RaiseZoomEvent(double i_dValue, Controls.ZoomSlider i_ctrl)
        {
            // Nothing is raised while the slider has no ZoomValue yet.
            if ((i_ctrl == null) || (i_ctrl.ZoomValue == null))
                return;

            // The event carries the requested value with the tracking flag false, whereas
            // ZoomSlider's own change handler raises the same event with true.
            i_ctrl.RaiseEvent(new ZoomViewportRoutedEventArgs(ZoomViewportUse.Zoom, null, new Point(), i_dValue, false, ZoomTool.ChangeZoomEvent));
        }

        public void RaiseVariationZoomEvent(int i_iVariation)
        {
            RaiseVariationZoomEvent(i_iVariation, sliderZoom);
        }

        /// <summary>
        /// The new zoom is one slider SmallChange above or below the current position, converted
        /// back by GetZoomWithVariation. Variations other than +1 and -1, or a failed conversion,
        /// raise nothing.
        /// </summary>
        public static void RaiseVariationZoomEvent(int i_iVariation, Controls.ZoomSlider i_ctrl)
        {
            if (i_ctrl == null)
                return;

            double dValue = 0.0;
            if (!i_ctrl.GetZoomWithVariation(i_iVariation, out dValue))
                return;

            i_ctrl.RaiseEvent(new ZoomViewportRoutedEventArgs(ZoomViewportUse.Zoom, null, new Point(), dValue, false, ZoomTool.ChangeZoomEvent));
        }

        /// <summary>
        /// Reacts only while the drop-down is open, so selection changes made with the list closed
        /// leave the zoom alone. The selected item may be an IZoomItem itself or a ComboBoxItem
        /// whose Content is one; the constructor adds the second kind.
        /// </summary>
        private void m_Combo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!m_Combo.IsDropDownOpen) return;
                if (e.AddedItems.Count > 0)
                {
                    object selectedItem = e.AddedItems[0];

                    IZoomItem item = selectedItem as IZoomItem;
                    if (item == null)
                    {
                        ComboBoxItem cbItem = selectedItem as ComboBoxItem;
                        if (cbItem != null)
                        {
                            item = cbItem.Content as IZoomItem;
                        }
                    }

                    if (item != null && item.IsValid)
                    {
                        try
                        {
                            {
                                // The Import tab wins when visible, otherwise Customize is tried.
                                // If neither is visible the zoom is not changed and the text is
                                // not rebound.
                                TabContent appCont = MainWindow.MainWin.GetTabContent(ApplicationNavigationTab.Import);
                                if ((appCont == null) || (appCont.IsVisible != true))
                                    appCont = MainWindow.MainWin.GetTabContent(ApplicationNavigationTab.Customize);
                                if ((appCont != null) && (appCont.IsVisible == true))
                                {
                                    GpuFrameBase gpuFrame = appCont.GetControl() as GpuFrameBase;
                                    if (gpuFrame != null && gpuFrame.ZoomManager != null)
                                    {
                                        // A preset's value is applied directly as the scale
                                        // factor, unlike typed text, which is divided by 100
                                        // first.
                                        gpuFrame.ZoomManager.ScaleFactor = (float)item.ZoomValue;
                                        SetZoomTextBinding();
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            string mex = ex.Message;
                            // Rebinding after a failure puts the display back to the real zoom.
                            SetZoomTextBinding();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is swallowed, so a failed selection leaves the zoom as it was.
                string mex = ex.Message;
            }
        }

        /// <summary>
        /// Wheel events are swallowed so that scrolling over the box cannot change the selection.
        /// </summary>
        private void m_Combo_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// The first character after a commit starts from an empty buffer, so typing replaces the
        /// shown zoom rather than appending to it. Each later character re-reads m_Combo.Text
        /// first, which keeps Backspace edits. Example: the box shows the current zoom, typing "5"
        /// gives "5", then "0" gives "50". Because the event is handled, the text has to be written
        /// back by hand.
        /// </summary>
        private void m_Combo_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = true;
            if (previewTextInput.Length > 0)
                previewTextInput = m_Combo.Text ?? "";
            previewTextInput += e.Text;
            m_Combo.Text = previewTextInput;
        }

        private void m_Combo_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            SetZoomWithInputText(sender);
        }

        private void m_Combo_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Return commits; every other key goes on to the ComboBox as usual.
            e.Handled = false;

            if (e.Key == Key.Return)
            {
                SetZoomWithInputText(sender);
            }
        }

        /// <summary>
        /// Both focus-loss handlers commit. After the first commit the buffer is empty, so the
        /// second call finds nothing to do.
        /// </summary>
        private void m_Combo_LostFocus(object sender, RoutedEventArgs e)
        {
            SetZoomWithInputText(sender);
        }

        #endregion Events

        #region Text Input

        /// <summary>
        /// Does nothing unless something has been typed. It re-reads the combo text and parses it
        /// with double.Parse in the current culture, then applies value/100 as the scale factor, so
        /// "50" becomes 0.5. Zero or negative numbers are not applied but still clear the buffer
        /// and rebind. Text that does not parse, for example with a trailing "%", throws and is
        /// handled by the same reset in the catch.
        /// </summary>
        void SetZoomWithInputText(object sender)
        {
            try
            {
                if (previewTextInput != null && previewTextInput.Length > 0)
                    previewTextInput = m_Combo.Text ?? "";
                if (previewTextInput != null && previewTextInput.Length > 0)
                {
                    double val = double.Parse(previewTextInput);

                    if (val > 0)
                    {
                        TabContent appCont = MainWindow.MainWin.GetTabContent(ApplicationNavigationTab.Import);
                        if ((appCont == null) || (appCont.IsVisible != true))
                            appCont = MainWindow.MainWin.GetTabContent(ApplicationNavigationTab.Customize);
                        if ((appCont != null) && (appCont.IsVisible == true))
                        {
                            GpuFrameBase gpuFrame = appCont.GetControl() as GpuFrameBase;
                            if (gpuFrame != null && gpuFrame.ZoomManager != null)
                                gpuFrame.ZoomManager.ScaleFactor = (float)(val / 100);
                        }
                    }
                    previewTextInput = "";
                    SetZoomTextBinding();
                }
            }
            catch
            {
                previewTextInput = "";
                SetZoomTextBinding();
            }
        }
        
        /// <summary>
        /// In WPF, writing m_Combo.Text as a local value, as the PreviewTextInput handler does,
        /// replaces a OneWay binding on it. That is why the binding is built again after every
        /// commit or failure. The IsEditable off/on toggle runs even when no frame is found, and
        /// the binding is only replaced when a zoom manager is available.
        /// </summary>
        void SetZoomTextBinding()
        {
            m_Combo.IsEditable = false;
            m_Combo.IsEditable = true;
            TabContent appCont = MainWindow.MainWin.GetTabContent(ApplicationNavigationTab.Import);
            if ((appCont == null) || (appCont.IsVisible != true))
                appCont = MainWindow.MainWin.GetTabContent(ApplicationNavigationTab.Customize);
            if ((appCont != null) && (appCont.IsVisible == true))
            {
                GpuFrameBase gpuFrame = appCont.GetControl() as GpuFrameBase;
                if (gpuFrame != null && gpuFrame.ZoomManager != null)
                {
                    Binding bindingZoom = new Binding();
                    bindingZoom.Source = gpuFrame.ZoomManager;
                    bindingZoom.Path = new PropertyPath("ZoomValue");
                    // OneWay means text typed in the box never writes back into the zoom manager.
                    // Changes reach it only through ScaleFactor.
                    bindingZoom.Mode = BindingMode.OneWay;
                    bindingZoom.Converter = new ZoomDoubleToStringPercentConverter();// return a string to display zoom  
                    bindingZoom.ConverterParameter = 1;

                    m_Combo.SetBinding(ComboBox.TextProperty, bindingZoom);
                }
            }
        }

        #endregion Text Input

    }
}
