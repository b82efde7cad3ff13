/*
 * Routed event arguments carrying one expand flag; each constructor forwards its routed event and
 * source to RoutedEventArgs, then stores the flag through Init.
 */
using System;
using System.Windows;

namespace PelveNex.UI
{
    public class ForceAdvancedExpandRoutedEventArgs : RoutedEventArgs
    {
        public ForceAdvancedExpandRoutedEventArgs(bool i_bExpand)
        {
            Init(i_bExpand);
        }

        public ForceAdvancedExpandRoutedEventArgs(bool i_bExpand, RoutedEvent routedEvent) : base(routedEvent)
        {
            Init(i_bExpand);
        }

        public ForceAdvancedExpandRoutedEventArgs(bool i_bExpand, RoutedEvent routedEvent, Object source) : base(routedEvent, source)
        {
            Init(i_bExpand);
        }

        protected void Init(bool i_bExpand)
        {
            m_bExpand = i_bExpand;
        }

        /// <summary>
        /// Public and writable, so any handler along the route can read or change it.
        /// </summary>
        public bool m_bExpand;
    }
}
