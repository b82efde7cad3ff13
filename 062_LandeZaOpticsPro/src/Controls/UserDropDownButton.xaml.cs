/*
 * A user control with a label and a button that opens a drop-down ContextMenu built on demand.
 * Setting IsOpening to true runs _OnBtnClick. That method focuses the main window's viewer
 * container, asks the virtual BuildContextMenu for a menu and opens it under the button. When the
 * menu closes, IsOpening is reset to false so the next true opens it again. The chromed and
 * default button styles are looked up once and shared by all instances.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using LandeZa.OpticsPro.UI;

namespace LandeZa.OpticsPro.Controls
{
	public partial class UserDropDownButton : UserControl
	{
		#region Events
		/// <summary>
		/// A handler returns the menu to show, or null to show nothing.
		/// </summary>
		public delegate ContextMenu BuildContextMenuHandler();

		/// <summary>
		/// With several subscribers, only the last handler's menu is used, because a multicast
		/// delegate returns the result of its final call.
		/// </summary>
		public event BuildContextMenuHandler OnBuildContextMenu;
		#endregion

		#region Static fields
		/// <summary>
		/// Set by the first constructor that runs and reused by every later instance; IsChromed
		/// compares the button's style against this exact reference.
		/// </summary>
		static private Style s_styleChromed = null;
		static private Style s_styleDefault = null;
		#endregion

		#region Constructors
		public UserDropDownButton() : this( false ) {}

		public UserDropDownButton(bool i_bChromedStyle)
		{
			InitializeComponent();

			// FindResource throws if the key cannot be resolved, unlike the TryFindResource used
			// in SetFlat.
			if (s_styleChromed == null)
			{
				s_styleChromed = (Style)FindResource("ChromedButtonStyle");
			}
			if (s_styleDefault == null)
			{
				s_styleDefault = (Style)FindResource("DefaultButtonStyle");
			}

			SetChromed( i_bChromedStyle );

			m_butMenu.Click += m_butMenu_Click;
			m_butMenu.IsEnabledChanged += m_butMenu_IsEnabledChanged;
		}

		void m_butMenu_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			m_butMenu.IsEnabled = true;
		}
		#endregion

		#region Public methods
		void m_butMenu_Click(object sender, RoutedEventArgs e)
		{
		}

        /// <summary>
        /// Compute width needed to write the control text
        /// </summary>
        /// <param name="i_str">String that has to be written in control</param>
        /// <returns>Width</returns>
        public double ComputeBestWidth(string i_str)
        {
            double dbWith = 0;

            //  Indicate that we begin object initialization.
            this.BeginInit();
            // Compute strings that needs to be displayed in the control
            string strSave = m_tbLabel.Text;
            double dbActualWidth = m_tbLabel.ActualWidth;

            m_tbLabel.Text = i_str;
            // Infinite available width lets the TextBlock report its unwrapped text width as
            // DesiredSize, independent of the width it currently has.
            m_tbLabel.Measure( new Size( double.PositiveInfinity, m_tbLabel.ActualHeight ) );
            dbWith = m_tbLabel.DesiredSize.Width;

            // Put back value
            m_tbLabel.Text = strSave;
            // Restores the original text and measures again at the previous width, so the label's
            // layout returns to its state before the call.
            m_tbLabel.Measure(new Size(dbActualWidth, m_tbLabel.ActualHeight));
            m_tbLabel.InvalidateMeasure();

            //  Indicate that we end object initialization.
            this.EndInit();

            return dbWith;
        }
		/// <summary>
		/// If FlatButtonStyle cannot be resolved, the current style stays unchanged.
		/// </summary>
		public void SetFlat()
		{
			Style newStyle = (Style)TryFindResource("FlatButtonStyle");
			if (newStyle != null)
			{
				m_butMenu.Style = newStyle;
			}
		}

        public void SetStyle(Style style)
        {
            if (style != null)
            {
                m_butMenu.Style = style;
            }
        }

		public void SetChromed( bool i_bChromed )
		{
			// IsChromed is false for any style other than the cached chromed one. So after
			// SetFlat, SetChromed(false) returns here and keeps the flat style, while
			// SetChromed(true) replaces it.
			bool bChromed = IsChromed();

			if (bChromed == i_bChromed)
				return;

			if( i_bChromed )
			{
				m_butMenu.Style = s_styleChromed;
			}
			else
			{
				m_butMenu.Style = s_styleDefault;
			}
		}

		public bool IsChromed()
		{
			Style style = m_butMenu.Style;

			return s_styleChromed.Equals(style);
		}

		/// <summary>
		/// Overridable source of the drop-down menu; the base version delegates to
		/// OnBuildContextMenu and returns null when nothing is subscribed.
		/// </summary>
		public virtual ContextMenu BuildContextMenu()
		{
			if (OnBuildContextMenu != null)
			{
			    return OnBuildContextMenu();
			}
			return null;
		}

        private static void OnIsOpeningChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UserDropDownButton uc = d as UserDropDownButton;
            if (d == null)
                return;

            try
            {
                bool newValue = (bool)e.NewValue;
                // Only a change to true opens the menu. menu_Closed sets the property back to
                // false, so the next true is a real change and fires this callback again.
                if (newValue)
                {
                    uc._OnBtnClick(null, null);
                }
            }
            catch { }
        }

        public static readonly DependencyProperty IsOpeningProperty = DependencyProperty.Register("IsOpening",
                                          typeof(bool), typeof(UserDropDownButton), new PropertyMetadata(false, OnIsOpeningChanged));

        public bool IsOpening
        {
            get { return (bool)GetValue(IsOpeningProperty); }
            set { SetValue(IsOpeningProperty, value); }
        }

        private void _OnBtnClick(object sender, RoutedEventArgs e)
		{
            // Focus is needed to be able to handled the mouse wheel
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            // Requires the application's main window to be a MainWindow.
            mainWindow.FineTuneCtrl.ViewerContainer.Focus();

            ContextMenu menu = BuildContextMenu();
            if (menu == null)
            	return;

            // The menu opens below the button and is at least as wide as the button.
            menu.PlacementTarget = m_butMenu;
            menu.Placement = PlacementMode.Bottom;
			menu.MinWidth = m_butMenu.ActualWidth;

            menu.Closed += menu_Closed;
            menu.IsOpen = true;
        }

        void menu_Closed(object sender, RoutedEventArgs e)
        {
            IsOpening = false;
        }

		public void SetButtonLabel(string title)
		{
			m_tbLabel.Text = title;
		}
		#endregion
	}
}
