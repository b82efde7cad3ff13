/*
 * Wraps one fixed zoom factor as a combo-box entry: the value is kept for IZoomItem.ZoomValue, and
 * its display text is made once in the constructor by ZoomSlider's shared percent converter and
 * returned by ToString.
 */
using System;
using System.Windows;

namespace LandeZa.OpticsPro.Controls
{
    public class ZoomComboItem : DependencyObject, IZoomItem
    {
        private readonly double value;
        private readonly string text;
        
        public ZoomComboItem(double value)
        {
            this.value = value;            
            this.text = (string)ZoomSlider.ZoomToStringConverter.Convert(this.value, typeof(string), null, null);
        }

          #region IZoomItem members

        public bool IsValid
        {
            get
            {
                // Preset entries are always valid, so picking one always applies its zoom.
                return true;
            }
        }

        public double ZoomValue
        {
            get
            {
                return value;
            }
        }

        #endregion IZoomItem members

        public override string ToString()
        {
            return text;
        }

        public void ResetValue()
        {
        }
    }
}
