/*
 * Defines a routed event payload and its handler delegate, carrying the display areas to
 * recalculate, the size they were rearranged to, and whether a mode change is under way.
 */
using PelveNex.UI.UI.Viewing.Display;
using System.Collections.Generic;
using System.Windows;

namespace LandeZa.OpticsPro.Controls
{
    public delegate void RearrangeRoutedEventHandler(object sender, RearrangeRoutedEventArgs e);

    public class RearrangeRoutedEventArgs : RoutedEventArgs
    {
        public RearrangeRoutedEventArgs(List<DisplayArea> area, Size rearrangedSize, bool changingMode, RoutedEvent evt, object source)
            : base(evt, source)
        {
            Init(area, rearrangedSize, changingMode);
        }
        public bool ChangingMode { get; private set; }
        public List<DisplayArea> RecalcAreaList { get; private set; }
        public Size RearrangedSize { get; private set; }
        /// <summary>
        /// Sets all three properties; it is protected, so derived argument types can reuse it.
        /// </summary>
        protected void Init(List<DisplayArea> area, Size rearrangedSize, bool changingMode)
        {
            RecalcAreaList = area;
            ChangingMode = changingMode;
            RearrangedSize = rearrangedSize;
        }
    }
}
