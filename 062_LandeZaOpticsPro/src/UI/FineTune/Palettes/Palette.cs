namespace LandeZa.OpticsPro.UI.FineTune.Palettes
{
	using LandeZa.OpticsPro.Controls.DisplayGPU;
	using LandeZa.OpticsPro.Interfaces;
	using LandeZa.OpticsPro.Interfaces.MainWindow;
	using LandeZa.OpticsPro.Interfaces.UI;
    using LandeZa.OpticsPro.Properties;
	using LandeZa.OpticsPro.UI.FineTune.Palettes.Rollups;
	using PelveNex.Extensibility;
    using PelveNex.UI.UI.Viewing.Tools;
    using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Input;
	using System.Linq;
	using System.Collections.Generic;
	using System.Windows.Media;
	using PelveNex.PropertySources;

	/// <summary>
	/// Interaction logic for Palette.xaml
	/// </summary>
	public abstract partial class Palette : Expander, IPalette, IDisposable
	{
		#region RoutedEvent

        public event RoutedEventHandler ToolSelectedEvent
        {
            add { AddHandler(PreviewTool.RollupDoublonOpenRoutedEvent, value); }
            remove { RemoveHandler(PreviewTool.RollupDoublonOpenRoutedEvent, value); }
        }

		#endregion RoutedEvent

		#region Event

		public virtual bool ShowPropertyUI(IProperty i_prop)
		{
			return false;
		}
		
		#endregion Event

		public static double		s_dMaxWidth = 0;

		protected GpuFrameBase gpuFrameBase;
		protected PaletteWindow floater;
		protected bool m_bDragging;
		protected bool m_bCaptured;
		protected Point m_ptDown;
		protected Point m_ptFloat;
		protected bool m_bFloatPoint;

		#region Event

		private void OnStretchedHeaderTemplateLoaded(object sender, RoutedEventArgs e)
		{
			var border = sender as Border;
			var contentPresenter = border.TemplatedParent as ContentPresenter;
			contentPresenter.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Stretch);
		}
		#endregion
		#region DependencyProperty

		public StackPanel RollupsPanel
		{
			get { return this.Rollups; }
		}

		#region IsPresetEditing

		/// <summary>
		/// IsPresetEditing Dependency Property
		/// </summary>
		public static readonly DependencyProperty IsPresetEditingProperty = DependencyProperty.Register(
			"IsPresetEditing",
			typeof(bool),
			typeof(Palette),
			new PropertyMetadata(false));

		/// <summary>
		/// Gets or sets a value indicating whether this is in preset edition mode or not.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if preset edition mode; otherwise, <c>false</c>.
		/// </value>
		public bool IsPresetEditing
		{
			get { return (bool)this.GetValue(IsPresetEditingProperty); }
			set { this.SetValue(IsPresetEditingProperty, value); }
		}

		#endregion

		#region FloatingProperty

		/// <summary>
		/// Floating Dependency Property
		/// </summary>
		public static readonly DependencyProperty FloatingProperty = DependencyProperty.Register(
			"Floating",
			typeof(bool),
			typeof(Palette),
			new PropertyMetadata(false, FloatingPaletteChanged));

		/// <summary>
		/// Notification of the palette floating property
		/// If true, the palette should be floating
		/// </summary>
		/// <param name="d">The palette whose property changed.</param>
		/// <param name="e">Notified value of the floating property change.</param>
		public static void FloatingPaletteChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var palette = d as Palette;
			if (null == palette)
			{
				return;
			}

			bool bFloating = (bool)e.NewValue;
			if (bFloating)
			{
				palette.FloatPalette();
			}
			else
			{
				palette.DockPalette();
				palette.BringIntoView();
			}

		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is floating.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if floating; otherwise, <c>false</c>.
		/// </value>
		public bool Floating
		{
			get { return (bool)this.GetValue(FloatingProperty); }
			set { this.SetValue(FloatingProperty, value); }
		}

		#endregion	// FloatingProperty

		#region Title_MouseEvent

		private void Title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Handling the press stops the Expander header from toggling on its own; the toggle is
			// done on release, and only when no drag took place.
			e.Handled = true;

			m_bDragging = false;
			m_bCaptured = true;
			m_ptDown = e.GetPosition(Title);

			Title.CaptureMouse();
		}

		private void Title_MouseMove(object sender, MouseEventArgs e)
		{
			if (!m_bCaptured) return;

			System.Windows.Point point = e.GetPosition(this.Title);

			Vector vector = point - m_ptDown;

			// Moving only turns into a drag once the pointer leaves the system drag rectangle;
			// until then a release is taken as a click that toggles IsExpanded.
			if (!m_bDragging)
			{
				if (Math.Abs(vector.X) < System.Windows.Forms.SystemInformation.DragSize.Width &&
					Math.Abs(vector.Y) < System.Windows.Forms.SystemInformation.DragSize.Height)
				{
					return;
				}
			}

			m_bDragging = true;

			if (!this.Floating)
			{
				// The screen position is recorded before Floating is set, because the Floating
				// callback calls FloatPalette, which places the new window at this point.
				m_ptFloat = this.PointToScreen(new Point(0,0));
				m_bFloatPoint = true;

				this.Floating = true;
				// Reparenting the palette into the floating window drops the capture, which sets
				// m_bCaptured to false through LostMouseCapture, so capture is taken again here.
				m_bCaptured = this.Title.CaptureMouse();
			}

			// m_ptDown is not updated: the offset is measured from the title, which moves with the
			// window, so each move adds only the latest displacement.
			this.floater.Left += vector.X;
			this.floater.Top += vector.Y;
		}

		private void Title_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (!m_bCaptured) return;
			this.Title.ReleaseMouseCapture();

			if (!m_bDragging)
			{
				this.IsExpanded = !this.IsExpanded;
			}
			else
			{
				Dock? dock = null;

				// If the palette is docked at release time, its current dock site goes to
				// DragMoveDock; a floating palette passes null.
				if (!this.Floating)
				{
					dock = this.DockSite;
				}
				this.floater.DragMoveDock(dock);
			}

			m_bDragging = false;
			m_bCaptured = false;
		}

		private void Title_LostMouseCapture(object sender, MouseEventArgs e)
		{
			m_bCaptured = false;

			this.Title.ReleaseMouseCapture();
		}

		#endregion	//Title_MouseEvent

		#region IMPORT

		private readonly IApplicationNavigationService navigationService = PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModule<IApplicationNavigationService>();

		#endregion IMPORT

		protected Dictionary<Dock, Panel> m_dictDocker = new Dictionary<Dock, Panel>();

		#endregion //DependencyProperty

		#region DockSiteProperty

		/// <summary>
		/// DockSite Dependency Property
		/// </summary>
		public static readonly DependencyProperty DockSiteProperty = DependencyProperty.Register(
			"DockSite",
			typeof(Dock),
			typeof(Palette),
			new PropertyMetadata(Dock.Right, DockSitePaletteChanged));

		/// <summary>
		/// Notification of the palette dock site to change.
		/// </summary>
		/// <param name="d">The palette whose property changed.</param>
		/// <param name="e">Notified value of the dock site property change.</param>
		public static void DockSitePaletteChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var palette = d as Palette;
			if (null == palette)
			{
				return;
			}

			// ChangeDock's first parameter is the old dock and its second the new one.
			Dock oldDock = (Dock)e.OldValue;
			Dock newDock = (Dock)e.NewValue;
			palette.ChangeDock(oldDock, newDock);
			palette.BringIntoView();
		}

		#endregion DockSiteProperty

		#region TrueTitleProperty

		/// <summary>
		/// TrueTitle Dependency Property
		/// </summary>
		public static readonly DependencyProperty TrueTitleProperty = DependencyProperty.Register(
			"TrueTitle",
			typeof(string),
			typeof(Palette),
			new PropertyMetadata(string.Empty));

		/// <summary>
		/// Gets or sets the true title of the palette.
		/// </summary>
		/// <value>
		/// The true title.
		/// </value>
		public string TrueTitle
		{
			get { return (string)this.GetValue(TrueTitleProperty); }
			set { this.SetValue(TrueTitleProperty, value); }
		}

		#endregion

		#region IsContentEnabledProperty

		/// <summary>
		/// IsContentEnabled Dependency Property
		/// </summary>
		public static readonly DependencyProperty IsContentEnabledProperty = DependencyProperty.Register(
			"IsContentEnabled",
			typeof(bool),
			typeof(Palette),
			new PropertyMetadata(true, IsContentEnabledChanged));

		/// <summary>
		/// Notification of the palette content enable to change the IsEnabled.
		/// </summary>
		/// <param name="d">The palette whose property changed.</param>
		/// <param name="e">Notified value of property change.</param>
		public static void IsContentEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var palette = d as Palette;
			if (null == palette)
			{
				return;
			}

			bool bEnable = (bool)e.NewValue;
            palette.EnableContent(bEnable);
		}

		#endregion

		#region FrameworkElement

		public void RemoveRollup(int i_iIndex)
		{
			// An index out of range does nothing.
			if (i_iIndex < 0 || i_iIndex >= this.Rollups.Children.Count)
			{
				return;
			}

			object context = null;
			var child = this.Rollups.Children[i_iIndex];
			var element = child as FrameworkElement;
			if (element != null)
			{
				context = element.DataContext;
				element.DataContext = context;
				this.Rollups.Children.Remove(element);
			}
			else
			{
				this.Rollups.Children.RemoveAt(i_iIndex);
			}
		}

		#endregion FrameworkElement

		#region Core

		protected Palette(GpuFrameBase frame, string title)
		{
			this.gpuFrameBase = frame;
			this.InitializeComponent();

			this.TrueTitle = title;
			this.ShouldDisplay = true;

			this.Hide.Command = PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModule<Solvanex.UI.Commands.BaseCommand>("PaletteHideCommand");
			this.Hide.CommandTarget = this;
			this.Hide.CommandParameter = this;

			this.IsVisibleChanged += Palette_IsVisibleChanged;

			// IsContentEnabled follows the DataContext's IsReadWrite one way, and its change
			// callback passes the value to EnableContent.
			System.Windows.Data.Binding bindingIsReadWrite = new System.Windows.Data.Binding("IsReadWrite");
			bindingIsReadWrite.Mode = System.Windows.Data.BindingMode.OneWay;
			this.SetBinding(IsContentEnabledProperty, bindingIsReadWrite);
		}

		/// <summary>
		/// Forces the visible.
		/// </summary>
		/// <param name="i_bUpdate">if set to <c>true</c> update gpu frame, otherwise set only the palette visibility.</param>
		public void ForceVisible(bool i_bUpdate)
		{
			// "docks" visibility managment
			this.ForceDockSiteVisible();

			// "palette" visibility management
			Visibility = Visibility.Visible;
			ShouldDisplay = true;

			// Update the gpu frame
			if (i_bUpdate)
			{
				UpdateVisibility(true);
			}
		}

		/// <summary>
		/// Forces the collapse.
		/// </summary>
		/// <param name="i_bUpdate">if set to <c>true</c> update gpu frame, otherwise set only the palette visibility.</param>
		public void ForceCollapse(bool i_bUpdate)
		{
			// "palette" visibility management
			Visibility = Visibility.Collapsed;
			ShouldDisplay = false;

			// Update the gpu frame
			if (i_bUpdate)
			{
				UpdateVisibility(true);
			}
		}

		/// <summary>
		/// Updates the visibility.
		/// This method is called by ForceVisible/ForceCollapse.
		/// </summary>
		/// <param name="i_bBringToView">if set to <c>true</c> preview will bring current palette to visible.</param>
		public void UpdateVisibility(bool i_bBringToView)
		{
			// I'm docked and i want to be visible
			if (i_bBringToView && this.IsVisible && this.IsDocked)
			{
				// Then make me visible if i'm not (because of docking)
				BringIntoView();
			}

			// Re update preview
			if (null != gpuFrameBase)
			{
				gpuFrameBase.AdjustDockViewerVisibility();
			}
		}

		void Palette_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Re update preview
			UpdateVisibility(false);

			// Notify we have changed our visibility
			OnVisibilityChanged();
		}

		#region OnClick

		private void OnClickMenuPop(object sender, RoutedEventArgs args)
		{
			if (null == this.MenuPop)
			{
				return;
			}
			PalettePopupMenu popup = new PalettePopupMenu(this);
			popup.PlacementTarget = this.MenuPop;
			popup.Placement = PlacementMode.Bottom;
			popup.IsOpen = true;
		}

		#endregion OnClick

		#region Event

		void OnVisibilityChanged()
		{
			if (null != VisibilityChanged)
			{
				VisibilityChanged();
			}
		}

		#endregion Event


		#endregion Core

		#region DockSite

		/// <summary>
		/// Gets or sets the dock site.
		/// </summary>
		/// <value>
		/// The dock site.
		/// </value>
		public Dock DockSite
		{
			get { return (Dock)this.GetValue(DockSiteProperty); }
			set { this.SetValue(DockSiteProperty, value); }
		}

		/// <summary>
		/// Gets the docker panel match to the supplied Dock.
		/// </summary>
		/// <param name="i_dock">The dock site.</param>
		/// <returns></returns>
		public Panel GetDocker(Dock i_dock)
		{
			if (null == m_dictDocker)
			{
				return null;
			}

			if (m_dictDocker.ContainsKey(i_dock))
			{
				return m_dictDocker[i_dock];
			}

			return null;
		}

		/// <summary>
		/// Sets the docker panel for the supplied Dock.
		/// </summary>
		/// <param name="i_dock">The dock site.</param>
		/// <param name="i_panel">The panel (Left, Right).</param>
		public void SetDocker(Dock i_dock, Panel i_panel)
		{
			m_dictDocker.ContainsKey(i_dock);
			m_dictDocker[i_dock] = i_panel;
		}

		/// <summary>
		/// Resets the docker panel for the supplied Dock.
		/// </summary>
		/// <param name="i_dock">The dock site.</param>
		public void ResetDocker(Dock i_dock)
		{
			if (!m_dictDocker.ContainsKey(i_dock))
			{
				return;
			}

			m_dictDocker.Remove(i_dock);
		}

		/// <summary>
		/// Forces the dock site to be visible.
		/// </summary>
		public void ForceDockSiteVisible()
		{
			if (this.Floating)
			{
				return;
			}

			if (null != this.gpuFrameBase)
			{
				DockSiteViewer site = this.gpuFrameBase.FindDockSite(this.DockSite);
				if(null != site)
				{
					site.SiteVisibility = Visibility.Visible;
				}
			}
		}
		
		#endregion DockSite

		#region Floating

		/// <summary>
		/// Gets the floater.
		/// </summary>
		/// <value>
		/// The floater.
		/// </value>
		public PaletteWindow Floater
		{
			get { return this.floater; }
		}

		/// <summary>
		/// Determines the floating position
		/// </summary>
		/// <param name="i_ptTL">I_pt TL.</param>
		/// <param name="i_ptBR">I_pt BR.</param>
		/// <param name="o_dockSite">The o_dock site.</param>
		/// <returns></returns>
		public bool DragMoveFloatingLimit(Point i_ptTL, Point i_ptBR, out Dock o_dockSite)
		{
			o_dockSite = Dock.Right;

			Point ptScreen = this.gpuFrameBase.PointToScreen(new Point(0, 0));

			double dRightLimit = ptScreen.X + this.gpuFrameBase.ActualWidth;
			double dBottomLimit = ptScreen.Y + this.gpuFrameBase.ActualHeight;

			var dWidth = i_ptBR.X - i_ptTL.X;

			// A margin of 16 pixels around the viewer still counts as inside; beyond it the
			// palette stays floating and no dock is returned.
			if (i_ptTL.Y > dBottomLimit + 16)
			{
				// Outside bound bottom
				return false;
			}

			if (i_ptTL.Y < ptScreen.Y - 16)
			{
				// Outside bound top
				return false;
			}

			if (i_ptTL.X > dRightLimit + 16)
			{
				// Outside bound right
				return false;
			}

			if (i_ptBR.X < ptScreen.X - 16)
			{
				// Outside bound left
				return false;
			}

			// Docking happens only when the palette is within its own width plus 48 pixels of the
			// viewer's right or left edge. Right is tested first, so it wins when both apply, as
			// in a narrow viewer.
			if (i_ptTL.X > dRightLimit - dWidth - 48)
			{
				// Force Right
				o_dockSite = Dock.Right;
				return true;
			}

			if (i_ptBR.X < ptScreen.X + dWidth + 48)
			{
				// Force Left
				o_dockSite = Dock.Left;
				return true;
			}

			// A palette that is inside the viewer but near neither edge returns false and keeps
			// floating.
			return false;
		}

		/// <summary>
		/// Sets the floating point, it is used for palette popup FLOAT/DOCK
		/// </summary>
		public Point FloatingPoint
		{
			set
			{
				m_ptFloat = value;
				m_bFloatPoint = true;
			}

			get
			{
				return m_ptFloat;
			}
		}

		/// <summary>
		/// Floatings to point.
		/// Used when display FLOATING palette
		/// </summary>
		public void FloatToPoint()
		{
			// if palette window exist and set the Left and Top 
			if (null != this.floater)
			{
				if (this.m_bFloatPoint)
				{
					this.floater.WindowStartupLocation = WindowStartupLocation.Manual;
					this.floater.Left = FloatingPoint.X;
					this.floater.Top = FloatingPoint.Y;
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether [frame visible].
		/// </summary>
		/// <value>
		///   <c>true</c> if [frame visible]; otherwise, <c>false</c>.
		/// </value>
		private bool FrameVisible
		{
			get { return (this.navigationService.CurrentTab == ApplicationNavigationTab.Customize); }
		}

		/// <summary>
		/// Floats the palette to his new location according to the newly affected, and Float mode.
		/// </summary>
		protected void FloatPalette()
		{
			
			Panel docker = GetDocker(this.DockSite);
			if (null == docker)
			{
				return;
			}

			// The keyboard focus and the window's logical focus are both saved, and focus is
			// parked on the main window while the palette changes parents, then both are put back.
			var keyboardFocusedElement = Keyboard.FocusedElement;

			// Retrieve the focused element
			var window = MainWindow.MainWin;
			var oldElement = FocusManager.GetFocusedElement(window);

			// Move focus to attached preview
			FocusManager.SetFocusedElement(window, window);
			Keyboard.Focus(window);

			if (null == floater)
			{
				floater = PaletteWindow.CreatePaletteWindow(this);
			}

			// The palette must leave the docker before being added to the floating grid, because a
			// WPF element can have only one logical parent.
			docker.Children.Remove(this);

			floater.PaletteGrid.Children.Add(this);
			FloatToPoint();

			// Palette appear
			// Do not show if this palette belongs to a frame that is not visible
			if (FrameVisible && Visibility == Visibility.Visible)
			{
				floater.Show();
			}

			

			window.Activate();

			// Restore focus if exists
			if (null != oldElement)
			{
				// Try to set back to this palette
				if (this.IsAncestorOf(oldElement as System.Windows.DependencyObject))
				{
					FocusManager.SetFocusedElement(this, oldElement);
				}
				else
				{
					FocusManager.SetFocusedElement(window, oldElement);
				}
			}
			if (null!= keyboardFocusedElement) Keyboard.Focus(keyboardFocusedElement);
		}

		#endregion Floating

		#region Dock

		/// <summary>
		/// Changes the dock site (right, left) and put the palette in the right docker child panel (viewer or worksetting), and update the focus.
		/// </summary>
		/// <param name="i_dockOld">The old dock site.</param>
		/// <param name="i_dockNew">The new dock site.</param>
		protected void ChangeDock(Dock i_dockOld, Dock i_dockNew)
		{
			if (i_dockOld == i_dockNew)
			{
				return;
			}

			// While floating the palette is not in any docker, so only DockSite changes;
			// DockPalette later uses the new site.
			if (this.Floating)
			{
				return;
			}

			Panel panelOld = GetDocker(i_dockOld);
			if (null == panelOld)
			{
				return;
			}

			Panel panelNew = GetDocker(i_dockNew);
			if (null == panelNew)
			{
				return;
			}
			
			// Keep focus
			var keyboardFocusedElement = Keyboard.FocusedElement;

			// Retrieve the focused element
			var window = MainWindow.MainWin;
			var oldElement = FocusManager.GetFocusedElement(window);

			panelOld.Children.Remove(this);

			panelNew.Children.Add(this);

			// Restore focus
			if (null != oldElement)
			{
				// Try to set back to this palette
				if (this.IsAncestorOf(oldElement as System.Windows.DependencyObject))
				{
					FocusManager.SetFocusedElement(this, oldElement);
				}
				else
				{
					FocusManager.SetFocusedElement(window, oldElement);
				}
			}
			if (null != keyboardFocusedElement) Keyboard.Focus(keyboardFocusedElement);
		}

		/// <summary>
		/// Gets the dock site viewer.
		/// </summary>
		/// <param name="i_docker">The docker panel (left or right).</param>
		/// <returns>Returns the dock site viewer of palette.</returns>
		public DockSiteViewer GetDockSiteViewer(Panel i_docker)
		{
			DockSiteViewer site = null;

			if( null == i_docker)
			{
				return site;
			}

			FrameworkElement candidate = i_docker.Parent as FrameworkElement;
			while (candidate != null)
			{
				site = candidate as DockSiteViewer;
				if(null != site)
				{
					break;
				}

				candidate = candidate.Parent as FrameworkElement;
			}

			return site;
		}
		
		protected void DockPalette()
		{
			Panel panel = GetDocker(this.DockSite);
			if (null == panel)
			{
				return;
			}
			

			// Keep focus
			var keyboardFocusedElement = Keyboard.FocusedElement;

			// Retrieve the focused element
			var window = MainWindow.MainWin;
			var oldElement = FocusManager.GetFocusedElement(window);

			// Move focus to attached preview
			FocusManager.SetFocusedElement(window, window);
			Keyboard.Focus(window);

			if (null != floater)
			{
				// Store floating position
				this.m_bFloatPoint = true;
				this.m_ptFloat.X = floater.Left;
				this.m_ptFloat.Y = floater.Top;

				// Palette disappear
				floater.Hide();

				// Remove from floating panel
				floater.PaletteGrid.Children.Remove(this);
			}

			panel.Children.Add(this);

			window.Activate();

			// Restore focus if exists
			if (null != oldElement)
			{
				// Try to set back to this palette
				if (this.IsAncestorOf(oldElement as System.Windows.DependencyObject))
				{
					FocusManager.SetFocusedElement(this, oldElement);
				}
				else
				{
					FocusManager.SetFocusedElement(window, oldElement);
				}
			}

			if (null != keyboardFocusedElement) Keyboard.Focus(keyboardFocusedElement);
		}

		/// <summary>
		/// Gets a value indicating whether this instance is docked.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is docked; otherwise, <c>false</c>.
		/// </value>
		public bool IsDocked
		{
			get
			{
                // Get the docker, left or right
				Panel panel = GetDocker(this.DockSite);
				if (null == panel)
				{
					return false;
				}
				// if index of this control in docker is > -1 il is shown, otherwise is hidden
				return (panel.Children.IndexOf(this) >= 0);
			}
		}

		#endregion Dock
		
		#region Overrides

		protected override Size MeasureOverride(Size constraint)
		{
			Size resultat = base.MeasureOverride(constraint);
			// All palettes measure at least s_dMaxWidth wide, so palettes sharing a dock line up;
			// at 0 the measured width is used as is.
			if (Palette.s_dMaxWidth > resultat.Width)
			{
				resultat.Width = Palette.s_dMaxWidth;
			}
			return resultat;
		}

		public virtual void EnableContent(bool enable)
		{
		}

		public virtual void StartEditPreset()
		{
		}

		public virtual void EndEditPreset()
		{
		}

		public virtual void CheckAllPresetEditors(bool i_bCheck)
		{
		}

		#endregion Overrides

		/// <summary>
		/// Occurs when the visibility of the palette changes.
		/// </summary>
		public event Action VisibilityChanged;

		#region IPalette

		/// <summary>
		/// Gets a value indicating whether this instance should be displayed.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance should be displayed; otherwise, <c>false</c>.
		/// </value>
		public bool ShouldDisplay { get; set; }

		bool IPalette.IsExpanded
		{
			get { return this.IsExpanded; }
			set { this.IsExpanded = value; }
		}

		Visibility IPalette.Visibility
		{
			get { return this.Visibility; }
		}

		/// <summary>
		/// Gets the type of the palette.
		/// </summary>
		/// <value>
		/// The type of the palette.
		/// </value>
        public abstract PaletteType PaletteType { get; }

        /// <summary>
        /// Gets the type of the correction.
        /// </summary>
        /// <value>
        /// The type of the correction.
        /// </value>
        public abstract LandeZa.OpticsPro.Interfaces.CorrectionType CorrectionType { get; }

        /// <summary>
        /// Gets a value indicating whether this instance can drag.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can drag; otherwise, <c>false</c>.
        /// </value>
        public abstract bool CanDrag { get; }

        /// <summary>
        /// Gets a value indicating whether this instance can drop.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can drop; otherwise, <c>false</c>.
        /// </value>
        public abstract bool CanDrop { get; }

        /// <summary>
		/// Gets the correction plugin from identifier.
		/// </summary>
		/// <param name="identifier">The identifier.</param>
		/// <returns></returns>
		protected static ICorrectionPlugin GetCorrectionPluginFromIdentifier(Guid identifier)
		{
			IEnumerable <ICorrectionPlugin> plugins = PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModules<ICorrectionPlugin>();
			// SingleOrDefault throws when two plugins share the identifier and gives null when
			// none match.
			return plugins.SingleOrDefault(c => c.UIIdentifier == identifier);
		}

		/// <summary>
		/// Gets the correction plugins from correction type.
		/// </summary>
		/// <param name="correctionType">Type of the correction.</param>
		/// <returns></returns>
        protected IEnumerable<ICorrectionPlugin> GetCorrectionPluginsFromCorrectionType(LandeZa.OpticsPro.Interfaces.CorrectionType correctionType)
		{
			IEnumerable<ICorrectionPlugin> plugins = PelveNex.Extensibility.Services.Helper.ServiceLocator().GetModules<ICorrectionPlugin>();
			// A plugin matches when its flags include every flag of the requested type; with type
			// 0 every plugin matches.
			return plugins.Where(c => (c.CorrectionType & correctionType) == correctionType);
		}

	

		/// <summary>
		/// Removes the palette.
		/// </summary>
		public void RemovePalette()
		{
            FineTuneFrame fineTuneFrame = this.gpuFrameBase as FineTuneFrame;
			if (null != fineTuneFrame)
			{
				fineTuneFrame.RemoveCustomPalette(this);
			}
		}


		/// <summary>
		/// Renames the palette.
		/// </summary>
        public void RenamePalette()
		{
			var palettes = (IEnumerable<Palette>)null;

            FineTuneFrame fineTuneFrame = this.gpuFrameBase as FineTuneFrame;
			if (null != fineTuneFrame)
			{
				palettes = (IEnumerable<Palette>)fineTuneFrame.Palettes;
			}

			var dlg = new PaletteWindowDialog(LandeZa.OpticsPro.Properties.Resources.Palette_Rename_Title, TrueTitle, palettes)
			{
				Owner = PelveNex.Extensibility.Services.Helper.MainWindow().TopMostWindow
			};
			dlg.ShowDialog();

			// A closed or cancelled dialog leaves DialogResult null or false and the title is
			// kept.
			if (dlg.DialogResult == null || (bool)!dlg.DialogResult)
			{
				return;
			}

			TrueTitle = dlg.PaletteName;
		}

		#endregion //IPalette

		#region ISerializePaletteSettings

		/// <summary>
		/// Serializes the palette settings.
		/// </summary>
		/// <returns></returns>
		public LandeZa.OpticsPro.UI.Workspace.Workspace.Palette SerializePaletteSettings()
		{
			LandeZa.OpticsPro.UI.Workspace.Workspace.Palette palette = new LandeZa.OpticsPro.UI.Workspace.Workspace.Palette();

			palette.Expanded = IsExpanded;
			// ShouldDisplay is saved, not Visibility, so a palette hidden only because its frame
			// is hidden still comes back as shown.
			palette.Visibility = ShouldDisplay ? Visibility.Visible : Visibility.Collapsed;

			palette.Floating = Floating;
			if (null != this.floater)
			{
				palette.FloatingPosition = new Point(this.floater.Left, this.floater.Top);
			}

			palette.PaletteType = this.PaletteType;
            // Correction type is saved only for correction palettes and the name only for custom
            // ones; other palette types are rebuilt from their type.
            if (this.PaletteType == PaletteType.Correction)
			{
				palette.CorrectionType = this.CorrectionType;
			}
            if (this.PaletteType == PaletteType.Custom)
			{
				palette.Name = this.TrueTitle;
			}

			// Rollup
			IEnumerable<Rollup> rollups = this.Rollups.Children.OfType<Rollup>();
			foreach (Rollup rollup in rollups)
			{
				LandeZa.OpticsPro.UI.Workspace.Workspace.Palette.Rollup rollupSettings = new LandeZa.OpticsPro.UI.Workspace.Workspace.Palette.Rollup();
				rollupSettings.Expanded = rollup.IsExpanderExpanded;
				rollupSettings.ExpandedAdvanced = rollup.ShowAdvancedPalette;
				rollupSettings.Id = rollup.Id;

				palette.Rollups.Add(rollupSettings);
			}

			return palette;
		}

		/// <summary>
		/// Deserializes the palette settings.
		/// </summary>
		/// <param name="palette">The palette.</param>
		public void DeserializePaletteSettings(LandeZa.OpticsPro.UI.Workspace.Workspace.Palette palette)
		{
			this.IsExpanded = palette.Expanded;
			this.ShouldDisplay = palette.Visibility == Visibility.Visible;
			this.Visibility = ShouldDisplay ? Visibility.Visible : Visibility.Collapsed;

			if (palette.Floating)
			{
				m_bFloatPoint = true;
				m_ptFloat = palette.FloatingPosition;
				// A restored position is clamped with the minimum 200 by 100 size, because the
				// palette has no measured layout yet when the workspace is loaded.
				FloatingPointValid(ref m_ptFloat, true);

				this.Floating = true;
				FloatToPoint();
			}
			else
			{
				this.Floating = false;
				// Bring back viewer palette to top
				Panel panel = GetDocker(this.DockSite);
				DockSiteViewer viewer = GetDockSiteViewer(panel);
				if (null != viewer)
				{
					viewer.MoveDockerToBottom(panel);
				}
			}
			
			// Order rollups
			IEnumerable<Rollup> unsortedRollups = this.Rollups.Children.OfType<Rollup>().ToArray();
            // Rollups are ordered as listed in the saved settings; saved ids with no matching
            // rollup yield null and are dropped, and rollups not named in the settings keep their
            // place after the reordered ones.
            IEnumerable<Rollup> orderedRollups = palette.Rollups.Select(rollup => unsortedRollups.FirstOrDefault(r => rollup.Id == r.Id)).Where(rollup => rollup != null).ToArray();
			IList<UIElement> rollupsToRearrange;
			if (palette.PaletteType == PaletteType.Custom)
			{
				IEnumerator<UserControlSeparator> separatorEnumerator = this.Rollups.Children.OfType<UserControlSeparator>().GetEnumerator();
				IEnumerator<Rollup> rollupEnumerator = orderedRollups.GetEnumerator();
				rollupsToRearrange = new List<UIElement>();
				bool keep;
				bool other;
				// For custom palettes separators and rollups are interleaved one for one:
				// separator, rollup, separator, rollup. When one sequence runs out the rest of the
				// other is appended, so 3 separators and 1 rollup give S, R, S, S.
				do
				{
					keep = separatorEnumerator.MoveNext();
					other = rollupEnumerator.MoveNext();
					if (keep)
					{
						rollupsToRearrange.Add(separatorEnumerator.Current);
					}

					if (other)
					{
						rollupsToRearrange.Add(rollupEnumerator.Current);
					}
				}
				while (keep || other);
			}
			else
			{
				rollupsToRearrange = orderedRollups.Cast<UIElement>().ToList();
			}

			// Walking the list backwards and inserting each element at index 0 leaves the elements
			// at the front of the panel in list order; for the list A, B, C, C goes in first, then
			// B, then A, so the panel starts A, B, C.
			foreach (UIElement rollup in rollupsToRearrange.Reverse())
			{
				this.Rollups.Children.Remove(rollup);
				this.Rollups.Children.Insert(0, rollup);
			}

			// Deserialize rollups
            foreach (Rollup rollup in this.Rollups.Children.OfType<Rollup>())
			{
				// Expanded state is applied after reordering and only to rollups whose id appears
				// in the settings; others keep their current state.
				LandeZa.OpticsPro.UI.Workspace.Workspace.Palette.Rollup rollupSettings = palette.Rollups.FirstOrDefault(e => e.Id == rollup.Id);
				if (null != rollupSettings)
				{
					rollup.IsExpanderExpanded = rollupSettings.Expanded;
					rollup.ShowAdvancedPalette = rollupSettings.ExpandedAdvanced;
				}
			}
		}

		/// <summary>
		/// Floatings the point valid.
		/// </summary>
		/// <param name="io_pt">The io_pt.</param>
		public void FloatingPointValid(ref Point io_pt, bool i_bInitial)
		{
			System.Windows.Forms.Screen screen = null;
			Size szScreen = new Size(200, 100);
			if (!i_bInitial)
			{
				var ptCaption = this.Title.PointToScreen(new Point(0, 0));
				ptCaption = this.PointFromScreen(ptCaption);

				// The width covers the palette up to the right edge of its title, so the title
				// stays on screen; neither size goes below 200 by 100.
				szScreen.Width = Math.Max(ptCaption.X + this.Title.ActualWidth, szScreen.Width);
				szScreen.Height = Math.Max(this.ActualHeight, szScreen.Height);
			}

			// The probe rectangle has the palette's expected size so that Screen.FromRectangle
			// picks the monitor that holds most of it, not only the one under the corner.
			System.Drawing.Rectangle rect = new System.Drawing.Rectangle((int)io_pt.X, (int)io_pt.Y, (int)szScreen.Width, (int)szScreen.Height);
			screen = System.Windows.Forms.Screen.FromRectangle(rect);
			if (null == screen)
			{
				return;
			}

			// Get the closest screen
			var rcArea = screen.WorkingArea;
			Rect rcIn = new Rect(rcArea.X, rcArea.Y, rcArea.Width, rcArea.Height);

			if (io_pt.X < rcIn.X)
			{
				io_pt.X = rcIn.X;
			}
			else if (io_pt.X > rcIn.X + rcIn.Width - szScreen.Width)
			{
				io_pt.X = rcIn.X + rcIn.Width - szScreen.Width;
			}

			// Always will be visible title bar
			if (io_pt.Y < rcIn.Y)
			{
				io_pt.Y = rcIn.Y;
			}
			else if (io_pt.Y > rcIn.Y + rcIn.Height - szScreen.Height / 2)
			{
				io_pt.Y = rcIn.Y + rcIn.Height - szScreen.Height;
			}
		}


		#endregion //ISerializePaletteSettings

		#region Paletts Handle

		/// <summary>
		/// Shows the floating frame.
		/// </summary>
		/// <param name="show">if set to <c>true</c> [show].</param>
		/// <remarks>
		/// Used to avoid floating palette to be visible when frame is displayed
		/// while in the wrong image quality tab
		/// </remarks>
		public virtual void ShowFloatingFrame(bool show)
		{
			if (!this.Floating)
			{
				return;
			}

			// Showing is refused while the image quality tab is not current, so floating windows
			// never appear over other tabs.
			if (show && !this.FrameVisible)
			{
				return;
			}

			if (null != this.floater)
			{
				// On show, the window takes the palette's own visibility, so a collapsed palette
				// stays hidden; on hide it becomes Hidden, not Collapsed.
				this.floater.Visibility = show ? this.Visibility : Visibility.Hidden;
			}
		}

		#region Disposable

		public void Dispose()
		{
            if (null != this.floater)
            {
                // Only a floating palette is a child of the floating grid; a docked one is left in
                // its docker.
                if (Floating)
                {
                    this.floater.PaletteGrid.Children.Remove(this);
                }

                this.floater.Hide();
                this.floater.Close();
				this.floater = null;
            }

            System.Windows.Data.BindingOperations.ClearBinding(this, IsContentEnabledProperty);
			this.IsVisibleChanged -= this.Palette_IsVisibleChanged;

			System.Windows.Data.BindingOperations.ClearBinding(this, FloatingProperty);

			this.Hide.Command = null;
			this.Hide.CommandTarget = null;

			this.CommandBindings.Clear();
			this.Title.ClearValue(TextBlock.TextProperty);			
		}

		#endregion //IDisposable
		#endregion	//Palettes Handle

	}
}
