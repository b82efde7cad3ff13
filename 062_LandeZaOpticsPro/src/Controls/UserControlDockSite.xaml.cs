/*
 * Hosts collapsible content in a DockPanel side slot, with a separator on the side that faces the
 * rest of the panel. The DockLocation and SiteVisibility dependency properties pass through their
 * change callbacks into SetDockLocation and SetSiteVisibility. Those methods do the actual work on
 * the attached DockPanel.Dock value, the two separators and the Scroller. Clicking a separator
 * toggles SiteVisibility, so that path also goes through the callback and raises
 * OnVisibilityChanged. The constructor calls both setters directly because WPF does not invoke
 * change callbacks for default values.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LandeZa.OpticsPro.Controls
{
    /// <summary>
    /// Interaction logic for UserControlDockSite.xaml
    /// </summary>
    public partial class UserControlDockSite : UserControl
    {
        /// <summary>
        /// Identify the DockLocation dependency property
        /// </summary>
        public static readonly DependencyProperty DockLocationProperty = DependencyProperty.Register("DockLocation",
                                                                                                     typeof (Dock),
                                                                                                     typeof (
                                                                                                         UserControlDockSite
                                                                                                         ),
                                                                                                     new FrameworkPropertyMetadata
                                                                                                         (
                                                                                                         Dock.Right,
                                                                                                         FrameworkPropertyMetadataOptions
                                                                                                             .
                                                                                                             AffectsParentMeasure,
                                                                                                         OnDockLocationChanged
                                                                                                         ));

        /// <summary>
        /// Identify the dependency property "SiteVisibilityProperty"
        /// </summary>
        public static readonly DependencyProperty SiteVisibilityProperty = DependencyProperty.Register(
            "SiteVisibility",
            typeof (Visibility), typeof (UserControlDockSite),
            new FrameworkPropertyMetadata(Visibility.Visible,
                                          FrameworkPropertyMetadataOptions.AffectsMeasure |
                                          FrameworkPropertyMetadataOptions.AffectsRender, OnSiteVisibilityChanged));

        public static double s_dSeparatorWidth = 6;

        /// <summary>
        /// Receives the Scroller's new visibility, which SetSiteVisibility limits to Visible or
        /// Collapsed.
        /// </summary>
        public delegate void VisibilityChangedHandler(Visibility newVisibilityState);

        /// <summary>
        /// Get/set the dock location
        /// </summary>
        public Dock DockLocation
        {
            get { return (Dock) GetValue(DockLocationProperty); }
            set { SetValue(DockLocationProperty, value); }
        }

        /// <summary>
        /// Raised by every SetSiteVisibility call, including the one in the constructor, which runs
        /// before any outside handler can subscribe.
        /// </summary>
        public event VisibilityChangedHandler OnVisibilityChanged;

        /// <summary>
        /// Get/set the site visibility - setting value shows or hides the site content
        /// </summary>
        public Visibility SiteVisibility
        {
            get { return (Visibility) GetValue(SiteVisibilityProperty); }
            set { SetValue(SiteVisibilityProperty, value); }
        }
        #region [Methods: Public]

        /// <summary>
        /// This is the method that responds to the PropertyChangedEvent event.
        /// </summary>
        public static void OnDockLocationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var site = d as UserControlDockSite;
            if (site == null)
            {
                return;
            }
            var dock = Dock.Right;
            try
            {
                // e.NewValue comes from a Dock-typed property; if the cast still fails, the site
                // is left unchanged.
                dock = (Dock) e.NewValue;
            }
            catch
            {
                return;
            }
            // Because DockLocation is registered with AffectsParentMeasure, the parent DockPanel
            // re-measures once this applies the new side.
            site.SetDockLocation(dock);
        }

        public static void OnSiteVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var site = d as UserControlDockSite;
            if (site == null)
            {
                return;
            }
            var vis = Visibility.Visible;
            try
            {
                vis = (Visibility) e.NewValue;
            }
            catch
            {
                return;
            }
            // Hidden is passed through as is here and is mapped to Collapsed by SetSiteVisibility.
            site.SetSiteVisibility(vis);
        }

        #endregion

        #region [ Constructor ]

        /// <summary>
        /// Create a dock site docked on the right and visible
        /// </summary>
        public UserControlDockSite()
        {
            InitializeComponent();
            // Applies the default Right dock and Visible state explicitly, since the property
            // callbacks fire only when a value changes away from those defaults.
            SetDockLocation(Dock.Right);
            SetSiteVisibility(Visibility.Visible);
        }
        #endregion

        #region [Methods: Private]

        private void _UpdateSeparatorsFromDockLocation()
        {
            // Reads the attached value back from DockPanel rather than from DockLocation, so it
            // reflects whatever SetDockLocation last wrote. For example, Dock.Left shows only the
            // right separator, the edge that faces the panel's remaining space.
            Dock i_dockLocation = DockPanel.GetDock(this);
            switch (i_dockLocation)
            {
                case Dock.Left:
                    m_SeparatorRight.Visibility = Visibility.Visible;
                    m_SeparatorLeft.Visibility = Visibility.Collapsed;
                    break;
                case Dock.Right:
                    m_SeparatorLeft.Visibility = Visibility.Visible;
                    m_SeparatorRight.Visibility = Visibility.Collapsed;
                    break;
                // Top, Bottom or any other value collapses both separators.
                default:
                    m_SeparatorRight.Visibility = Visibility.Collapsed;
                    m_SeparatorLeft.Visibility = Visibility.Collapsed;
                    break;
            }
        }
        public void SetDockLocation(Dock i_dock)
        {
            // Writes only the attached DockPanel.Dock value; DockLocation keeps its own value when
            // this is called directly.
            DockPanel.SetDock(this, i_dock);
            _UpdateSeparatorsFromDockLocation();
        }


        /// <summary>
        /// Hidden is treated as Collapsed, so the Scroller is either shown or fully collapsed; a
        /// direct call does not change SiteVisibility.
        /// </summary>
        public void SetSiteVisibility(Visibility i_visi)
        {
            //Affichage stack panel en fonction de la visibilité
            Scroller.Visibility = (i_visi == Visibility.Visible) ? Visibility.Visible : Visibility.Collapsed;
            // Passing Scroller.Visibility means subscribers receive Collapsed when Hidden was
            // requested.
            if (OnVisibilityChanged != null)
            {
                OnVisibilityChanged(Scroller.Visibility);
            }
        }

        #endregion

        private void _OnMouseDownSeparator(object sender, MouseButtonEventArgs e)
        {
            // Toggles through the property so that OnSiteVisibilityChanged applies the change:
            // Visible becomes Collapsed, while Collapsed or Hidden becomes Visible.
            SiteVisibility = (SiteVisibility == Visibility.Visible) ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
