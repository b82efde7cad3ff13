using Solvanex.UI.Commands;
using PelveNex.Extensibility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LandeZa.OpticsPro.UI.RawFusion.Control
{
    using Services = PelveNex.Extensibility.Services;
    /// <summary>
    /// Logique d'interaction pour RawFusionZoomControl.xaml
    /// </summary>
    public partial class RawFusionZoomControl : UserControl
    {
        #region Fields

        /// <summary>
        /// ZoomValue is a scale factor: 1.0 means 100 %.
        /// </summary>
        public static readonly DependencyProperty ZoomValueProperty =
            DependencyProperty.Register("ZoomValue",
                typeof(double),
                typeof(RawFusionZoomControl), new PropertyMetadata(1.0, ZoomValueChangedCallback));

        public static readonly DependencyProperty MinZoomValueProperty =
            DependencyProperty.Register("MinZoomValue",
                typeof(double),
                typeof(RawFusionZoomControl), new PropertyMetadata(0.01));

        public static readonly DependencyProperty MaxZoomValueProperty =
            DependencyProperty.Register("MaxZoomValue",
                typeof(double),
                typeof(RawFusionZoomControl), new PropertyMetadata(16.0));

        public static readonly DependencyProperty ShowSliderProperty =
            DependencyProperty.Register("ShowSlider",
                typeof(bool),
                typeof(RawFusionZoomControl), new PropertyMetadata(true));

        /// <summary>
        /// Upper zoom bound to slider LargeChange. A zoom of 0.5 uses the 0.6 entry, 2.5.
        /// </summary>
        private static readonly Dictionary<double, double> ZoomToLargeChangeMap = new Dictionary<double, double>()
                                                                                     {
                                                                                         {0.3, 1}, 
                                                                                         {0.6, 2.5}, 
                                                                                         {1.0, 5},  
                                                                                         {2.0, 10},  
                                                                                         {4.0, 10}  ,
                                                                                         {8.0, 10}  ,
                                                                                         {16.0, 10}  
                                                                                     };
        #endregion

        #region Constructor
        /// <summary>
        /// Constructeur
        /// </summary>
        public RawFusionZoomControl()
        {
            InitializeComponent();
            // This shows the default zoom text before any binding changes the value.
            UpdateInputText(ZoomValue);
            AdaptLargeChange();
            this.ZoomFitCommand = Services.Helper.ServiceLocator().GetModule<BaseCommand>("ZoomFitCommand");
        }

        #endregion

        public ICommand ZoomFitCommand
        {
            get;
            private set;
        }

        public double ZoomValue
        {
            get
            {
                return Convert.ToDouble(GetValue(ZoomValueProperty));
            }
            set { SetValue(ZoomValueProperty, value); }
        }

        public double MinZoomValue
        {
            get { return Convert.ToDouble(GetValue(MinZoomValueProperty)); }
            set { SetValue(MinZoomValueProperty, value); }
        }

        public double MaxZoomValue
        {
            get { return Convert.ToDouble(GetValue(MaxZoomValueProperty)); }
            set { SetValue(MaxZoomValueProperty, value); }
        }   

        public bool ShowSlider
        {
            get { return (bool)GetValue(ShowSliderProperty); }
            set { SetValue(ShowSliderProperty, value); }
        }

        

        /// <summary>
        /// Callback lié à la propriété Zoom
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void ZoomValueChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var c = d as RawFusionZoomControl;
            if (c != null)
            {
                c.UpdateControlTextAndLargeChange();
            }
        }
        
        /// <summary>
        /// Change the text of the combobox according to the selected item.
        /// This function is called each time the combo box selection index is changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZoomEdit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.ZoomEdit.SelectedItem != null)
            {
                // The chosen item's content, such as "200 %", is copied into the editable text.
                this.ZoomEdit.Text = (this.ZoomEdit.SelectedItem as ComboBoxItem).Content as string;
                // If the combo box is not open that means that the selection has not been done by the user, and
                // that the selected item can be modify by the UpdateControlTextAndLargeChange function; We
                // need to know if TextBox for application does the job or if we let the SelectionChanged event work.
                if (this.ZoomEdit.IsDropDownOpen)
                {
                    // Change ZoomValue in order to change the text in the combobox (this will not
                    // call the UpdateControlTextAndLargeChange as ZoomValue is the same)

                    UpdateTextBox();
                }
            }
        }
        
        /// <summary>
        /// When the combo box lose focus, we update the text according to the zoom value.
        /// This forces the text of the combo box to follow the zoom value rules (min and max).
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZoomEdit_LostFocus(object sender, RoutedEventArgs e)
        {
            UpdateInputText(this.ZoomValue);
        }

        /// <summary>
        /// Only allow letters and digits in the combo box TextBox to avoid bad displayed values in the zoom combo box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZoomEdit_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // We handle textboxinput by ourselves, so we must cancel default behavior.
            e.Handled = true;
            var caracters = e.Text.ToCharArray();
            ComboBox comboBox = sender as ComboBox;
            if (caracters.Any() && comboBox != null)
            {
                // get native TextBox part of the combobox.
                TextBox textBox = comboBox.Template.FindName("PART_EditableTextBox", comboBox) as TextBox;
                char  character = caracters[0];
                if (textBox != null && Char.IsLetterOrDigit(character))
                {
                    // Modify the text in native TextBox depending on the current selection.
                    int newCarretPosition = textBox.CaretIndex + 1;
                    // A selection is removed first, so typing replaces it like a normal text box.
                    string replacedText = textBox.SelectionLength > 0 ? comboBox.Text.Remove(textBox.SelectionStart, textBox.SelectionLength) : textBox.Text;
                    textBox.Text = replacedText.Insert(textBox.CaretIndex, e.Text);
                    textBox.CaretIndex = newCarretPosition;
                }
            }

        }
        

        /// <summary>
        /// Handle KeyDown events in order to achieve the following :
        /// - Actualize the text in the combobox when enter or return key is released.
        /// - Forbid the space char in the combobox.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ZoomEdit_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter and Return are the same key value, so this test covers both.
            if (e.Key == Key.Return || e.Key==Key.Return)
            {
                this.UpdateTextBox();
                e.Handled = true;
            } else if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Met à jour le texte du zoom et le LargeChange du slider
        /// </summary>
        private void UpdateControlTextAndLargeChange()
        {

            //Change LargeChange value according to the new Zoom
            AdaptLargeChange();

            //Build zoom text
            UpdateInputText(ZoomValue);
        }
        
        private void Percent100BtnClick(object sender, RoutedEventArgs e)
        {
            //Set super sample
            this.ZoomEdit.SelectedIndex = 2;
            this.UpdateTextBox();
            
        }
        
        /// <summary>
        /// Keep only the digits of the given text.
        /// </summary>
        private static string GetDigit(string value)
        {
            // All non-digits are dropped, so "12.5 %" becomes "125", and an input with no digits
            // fails to parse.
            string result = string.Empty;
            foreach (char c in value)
            {
                if (char.IsDigit(c))
                    result += c.ToString();
            }
            return result;
        }
        
        //Met à jour l'IHM du zoom et autoriser la frappe clavier seulement en valeur %
        private void UpdateTextBox()
        {
            //filtre sur les caractères saisis pour ne garder que les % qui seront castés
            var text = this.ZoomEdit.Text;
            if (!string.IsNullOrEmpty(text))
            {
                double zoom;
                if (Double.TryParse(GetDigit(text), out zoom))
                {
                    // Percent to factor: "150 %" gives 1.5, then it is clamped to the min and max.
                    zoom = zoom / 100;
                    if (zoom < MinZoomValue)
                    {
                        ZoomValue = MinZoomValue;
                    }
                    else if (zoom > MaxZoomValue)
                    {
                        ZoomValue = MaxZoomValue;
                    }
                    else
                    {
                        ZoomValue = zoom;
                    }
                    UpdateInputText(ZoomValue);
                }
                else
                {
                    // Text that cannot be read is replaced by the current zoom.
                    UpdateInputText(ZoomValue);
                }

            }
        }

        /// <summary>
        /// Update zoom text according to double zoom value
        /// </summary>
        /// <param name="zoomValue"></param>
        private void UpdateInputText(double zoomValue)
        {
            // For example, a factor of 0.256 is shown as "26 %".
            double zoomInt = Math.Round(zoomValue * 100);
            this.ZoomEdit.Text = String.Format("{0} %", zoomInt);
        }

        /// <summary>
        /// Change the Slider LargeChange value in order to help the user when he tries to use the mouse scroll.
        /// </summary>
        private void AdaptLargeChange()
        {
            // Takes the smallest key at or above the zoom. Above 16 none matches and Min throws.
            double closestZoom = ZoomToLargeChangeMap.Keys.Where(x => this.ZoomValue <= x).Min();
            this.ZoomSlider.LargeChange = ZoomToLargeChangeMap[closestZoom];
        }
    }
}
