/*
 * Provides a drop-down button that derives from UserDropDownButton, passing false to the base
 * constructor and adding no behaviour of its own.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Automation;
using System.Windows.Controls.Primitives;
using LandeZa.OpticsPro.Properties;



namespace LandeZa.OpticsPro.Controls
{
    public class ChromedUserDropDownButton : UserDropDownButton
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ChromedUserDropDownButton() : base(false) { }
    }
}
