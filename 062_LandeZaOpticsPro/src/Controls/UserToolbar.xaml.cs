/*
 * Wraps the stack panel spForButtons as a simple toolbar. Callers can read the panel and its
 * controls, add icon radio buttons, and remove a given set of controls.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using PelveNex.UI;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using PelveNex.Extensibility;

namespace LandeZa.OpticsPro.Controls
{
    public partial class UserToolbar : UserControl
    {
        public UserToolbar()
        {
            InitializeComponent();
        }

        public StackPanel GetStackPanel()
        {
            return spForButtons;
        }

        public int GetControlCount()
        {
            return spForButtons.Children.Count;
        }

        /// <summary>
        /// Returns a new list, so callers can change it without touching the panel. Children that
        /// are not Control instances are skipped, so the count may be lower than GetControlCount.
        /// </summary>
        public List<System.Windows.Controls.Control> GetControls()
        {
            List<System.Windows.Controls.Control> res = new List<System.Windows.Controls.Control>();
            foreach( object o in spForButtons.Children )
            {
                System.Windows.Controls.Control c = o as System.Windows.Controls.Control;
                if( c != null )
                    res.Add( c );
            }
            return res;
        }

        /// <summary>
        /// A null button is ignored.
        /// </summary>
        public void AddRadioButton( LandeZaRadioButton io_btn )
        {
            if( io_btn != null )
                spForButtons.Children.Add( io_btn );
        }

        /// <summary>
        /// Creates an icon radio button styled by the IconRadioButtonStyle resource and appends it
        /// to the end of the panel. The icon is loaded through UI.Misc.GetImage. A null or empty
        /// tooltip leaves the tooltip unset.
        /// </summary>
        public LandeZaRadioButton AddRadioButton( string i_groupName, string i_icon, int i_width, int i_height, string i_tooltip, object i_tag )
        {
            // Create
            LandeZaRadioButton btn = new LandeZaRadioButton();
            btn.Style = this.FindResource( "IconRadioButtonStyle" ) as System.Windows.Style;
            btn.IconSource = UI.Misc.GetImage( i_icon );
            btn.GroupName = i_groupName;
            btn.Tag = i_tag;
            btn.Background = System.Windows.Media.Brushes.Black;
            // Setup tooltip
            if(!string.IsNullOrEmpty(i_tooltip))
                btn.ToolTip = i_tooltip;
            // Show this RadioButton
            spForButtons.Children.Add(btn);

            return btn;
        }

		/// <summary>
		/// A null or empty list returns at once. Each listed control is removed from the panel.
		/// </summary>
		public void RemoveControls(List<System.Windows.Controls.Control> list)
		{
			if (list == null || list.Count == 0)
				return;
			foreach (var item in list)
			{
				spForButtons.Children.Remove(item);
			}
		}
    }
}
