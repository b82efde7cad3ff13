/*
 * A collapsible rollup header that hosts one palette inside a palette's rollup stack.
 * InnerInitialization, called after construction, sets the title and, when the content UI is a
 * PaletteContainer, binds expansion, advanced mode, scale-restriction warning, activation, preset
 * and visibility to the container's view model and palette control. Title mouse handlers toggle
 * expansion on a click. Once the pointer passes the system drag threshold, they start a
 * drag-and-drop carrying this rollup, with a translucent snapshot window following the cursor.
 * isMouseDown and isDragging carry state between the down, move and up handlers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Solvanex.Correction.Common.ScaleRestriction;
using Solvanex.Correction.Common.View;
using Solvanex.Correction.Common.ViewModel;
using LandeZa.OpticsPro.Interop;
using PelveNex.UI;
using PelveNex.UI.UI.Viewing.Tools;

namespace LandeZa.OpticsPro.UI.FineTune.Palettes.Rollups
{
	public partial class Rollup : UserControl
	{
		/// <summary>
		/// Two-way bound in InnerInitialization to the palette control's own ShowAdvancedPalette.
		/// </summary>
		public static readonly DependencyProperty ShowAdvancedPaletteProperty = DependencyProperty.Register("ShowAdvancedPalette", typeof(bool), typeof(Rollup));

		/// <summary>
		/// Defaults to true. Because the callback fires only on a change, the default does not
		/// apply a style here.
		/// </summary>
		public static readonly DependencyProperty ShowExpanderProperty = DependencyProperty.Register("ShowExpander", typeof(bool), typeof(Rollup), new PropertyMetadata(true, ShowExpanderStyleChanged));

		private readonly RollupContent content;

		/// <summary>
		/// Set by a press on the title of a draggable palette, and cleared once a drag starts, on
		/// release or on capture loss.
		/// </summary>
		private bool isMouseDown = false;

		/// <summary>
		/// Set once a drag has started, so that the following mouse-up does not toggle expansion.
		/// </summary>
		private bool isDragging = false;

		/// <summary>
		/// Starts as the XAML Activate toggle, but may be replaced by one supplied by the header
		/// override.
		/// </summary>
		private ToggleButton butActivate;

		/// <summary>
		/// Press position relative to Title, used for the drag-threshold test.
		/// </summary>
		private System.Windows.Point pointDown;

		/// <summary>
		/// Subscribers receive PreviewTool.RollupDoublonOpenRoutedEvent as it routes through this
		/// control.
		/// </summary>
		public event RoutedEventHandler ToolSelectedEvent
		{
			add
			{
				AddHandler(PreviewTool.RollupDoublonOpenRoutedEvent, value);
			}
			remove
			{
				RemoveHandler(PreviewTool.RollupDoublonOpenRoutedEvent, value);
			}
		}

		public Guid Id => content.RollupUnique.ID.GUID;

		public bool IsExpanderExpanded
		{
			get
			{
				return Exp.IsExpanded;
			}
			set
			{
				Exp.IsExpanded = value;
			}
		}

		private Palette ParentPalette
		{
			get
			{
				// Starts from this control but checks only its ancestors along the logical Parent
				// chain. Returns the nearest Palette, or null.
				FrameworkElement frameworkElement = this;
				while (frameworkElement != null)
				{
					frameworkElement = frameworkElement.Parent as FrameworkElement;
					if (frameworkElement is Palette result)
					{
						return result;
					}
				}
				return null;
			}
		}

		public RollupUniqueId UniqueId => content.RollupUnique;

		public bool ShowAdvancedPalette
		{
			get
			{
				return (bool)GetValue(ShowAdvancedPaletteProperty);
			}
			set
			{
				SetValue(ShowAdvancedPaletteProperty, value);
			}
		}

		public bool ShowExpander
		{
			get
			{
				return (bool)GetValue(ShowExpanderProperty);
			}
			set
			{
				SetValue(ShowExpanderProperty, value);
			}
		}

		private static void ShowExpanderStyleChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
		{
			bool showExpander = (bool)dependencyPropertyChangedEventArgs.NewValue;
			Rollup rollup = (Rollup)dependencyObject;
			// FindResource throws if the chosen key is not in scope.
			rollup.Exp.Style = (Style)rollup.FindResource(showExpander ? "SubPaletteExpanderStyle" : "HiddenExpanderStyle");
		}

		public Rollup(RollupContent content)
		{
			InitializeComponent();
			this.content = content;
			butActivate = Activate;
		}

		public void CheckPreset(bool check)
		{
			// Does nothing for non-presetable content or when PresetCheck is null.
			if (content.Presetable && PresetCheck != null)
			{
				PresetCheck.IsChecked = check;
			}
		}

		public void InnerInitialization()
		{
			// Set before any binding. For correction palettes the activation binding set later
			// replaces this value.
			butActivate.IsChecked = true;
			if (content.HeaderOverride != null)
			{
				// When the override does not take over the header, the default title is shown. An
				// activate toggle from the override then replaces the built-in one, which is
				// hidden and removed from HeaderDock.
				if (!content.HeaderOverride.SetHeader(Exp))
				{
					TitleText.Text = content.RollupName;
					ToggleButton activate = content.HeaderOverride.GetActivate(HeaderDock);
					if (activate != null)
					{
						butActivate = null;
						Activate.Visibility = Visibility.Hidden;
						HeaderDock.Children.Remove(Activate);
						butActivate = activate;
					}
				}
			}
			else
			{
				TitleText.Text = content.RollupName;
			}
			PaletteContainer paletteContainer = content.RollupBaseUI as PaletteContainer;
			if (paletteContainer != null)
			{
				base.DataContext = paletteContainer.DataContext;
			}
			else
			{
				// Help and Reset work only through a palette container's view model.
				HelpButton.Visibility = ResetButton.Visibility = Visibility.Collapsed;
			}
			// Hidden by default; only correction palettes bind it to a visible state.
			PresetBorder.Visibility = Visibility.Collapsed;
			if (paletteContainer != null)
			{
				Binding expandedBinding = new Binding();
				expandedBinding.Source = paletteContainer.DataContext;
				expandedBinding.Path = new PropertyPath("IsPaletteExpanded");
				expandedBinding.Mode = BindingMode.TwoWay;
				// Two-way, so expanding here updates IsPaletteExpanded and a view-model change
				// expands or collapses the expander.
				Exp.SetBinding(System.Windows.Controls.Expander.IsExpandedProperty, expandedBinding);
				// An explicit cast, so a container whose DataContext is not a
				// PaletteContainerViewModel throws here.
				IPaletteBase paletteControl = ((PaletteContainerViewModel)paletteContainer.DataContext).PaletteControl;
				// Stays hidden unless the palette is a CorrectionPaletteBase, whose binding then
				// drives its visibility.
				butActivate.Visibility = Visibility.Hidden;
				if (paletteControl != null)
				{
					Binding advancedBinding = new Binding();
					advancedBinding.Source = paletteControl;
					advancedBinding.Path = new PropertyPath(PaletteBase.ShowAdvancedPaletteProperty);
					advancedBinding.Mode = BindingMode.TwoWay;
					SetBinding(ShowAdvancedPaletteProperty, advancedBinding);
					// The warning is shown via HasRestriction, with ScaleRestrictionHint as its
					// tooltip, only for scale-restriction providers.
					if (paletteControl.DataContext is IScaleRestrictionProvider)
					{
						Binding restrictionBinding = new Binding
						{
							Source = paletteControl,
							Path = new PropertyPath("DataContext.HasRestriction"),
							Mode = BindingMode.OneWay,
							Converter = new BooleanToVisibilityConverter()
						};
						ScaleRestrictionWarning.SetBinding(System.Windows.UIElement.VisibilityProperty, restrictionBinding);
						Binding hintBinding = new Binding
						{
							Source = paletteControl,
							Path = new PropertyPath("DataContext.ScaleRestrictionHint"),
							Mode = BindingMode.OneWay
						};
						ScaleRestrictionWarning.SetBinding(FrameworkElement.ToolTipProperty, hintBinding);
					}
					// Correction palettes drive the activate toggle's checked state, visibility
					// and enabled state, plus the Auto label and preset controls. PresetCheck
					// reuses the same availability binding for its enabled state.
					if (paletteControl is CorrectionPaletteBase)
					{
						butActivate.Visibility = Visibility.Visible;
						Binding activeBinding = new Binding();
						activeBinding.Source = paletteControl;
						activeBinding.Path = new PropertyPath(CorrectionPaletteBase.IsCorrectionActiveProperty);
						activeBinding.Mode = BindingMode.TwoWay;
						butActivate.SetBinding(ToggleButton.IsCheckedProperty, activeBinding);
						Binding activeVisibilityBinding = new Binding();
						activeVisibilityBinding.Source = paletteControl;
						activeVisibilityBinding.Path = new PropertyPath(CorrectionPaletteBase.ActiveVisibilityProperty);
						activeVisibilityBinding.Mode = BindingMode.TwoWay;
						butActivate.SetBinding(System.Windows.UIElement.VisibilityProperty, activeVisibilityBinding);
						Binding availableBinding = new Binding();
						availableBinding.Source = paletteControl;
						availableBinding.Path = new PropertyPath(CorrectionPaletteBase.IsCorrectionAvailableProperty);
						availableBinding.Mode = BindingMode.OneWay;
						butActivate.SetBinding(System.Windows.UIElement.IsEnabledProperty, availableBinding);
						Binding autoBinding = new Binding();
						autoBinding.Converter = new BooleanToVisibilityConverter();
						autoBinding.Source = paletteControl;
						autoBinding.Path = new PropertyPath(CorrectionPaletteBase.IsCorrectionGlobalAutoProperty);
						autoBinding.Mode = BindingMode.OneWay;
						lblAuto.SetBinding(System.Windows.UIElement.VisibilityProperty, autoBinding);
						Binding presetEditionBinding = new Binding();
						presetEditionBinding.Source = paletteControl;
						presetEditionBinding.Converter = new BooleanToVisibilityConverter();
						presetEditionBinding.Path = new PropertyPath(CorrectionPaletteBase.IsCorrectionPresetEditionProperty);
						presetEditionBinding.Mode = BindingMode.OneWay;
						PresetBorder.SetBinding(System.Windows.UIElement.VisibilityProperty, presetEditionBinding);
						Binding presetIncludedBinding = new Binding();
						presetIncludedBinding.Source = paletteControl;
						presetIncludedBinding.Mode = BindingMode.TwoWay;
						presetIncludedBinding.Path = new PropertyPath(CorrectionPaletteBase.IsCorrectionPresetIncludedProperty);
						PresetCheck.SetBinding(ToggleButton.IsCheckedProperty, presetIncludedBinding);
						PresetCheck.SetBinding(System.Windows.UIElement.IsEnabledProperty, availableBinding);
					}
				}
				BaseUI.Content = paletteContainer;
				// The path is resolved against the container, so the whole rollup hides whenever
				// the palette control does.
				Binding visibilityBinding = new Binding("DataContext.PaletteControl.Visibility");
				visibilityBinding.Source = paletteContainer;
				visibilityBinding.Mode = BindingMode.OneWay;
				SetBinding(System.Windows.UIElement.VisibilityProperty, visibilityBinding);
			}
		}

		/// <summary>
		/// Scrolls this rollup and its immediate siblings into view while something is dragged over
		/// it. This keeps neighbouring drop positions reachable in a scrolling stack.
		/// </summary>
		protected override void OnDragOver(System.Windows.DragEventArgs e)
		{
			base.OnDragOver(e);
			StackPanel stackPanel = Parent as StackPanel;
			BringIntoView();
			if (stackPanel != null)
			{
				int previousIndex = stackPanel.Children.IndexOf(this);
				if (previousIndex > 0 && stackPanel.Children[previousIndex - 1] is FrameworkElement frameworkElement2)
				{
					frameworkElement2.BringIntoView();
				}
				if (previousIndex < stackPanel.Children.Count - 1 && stackPanel.Children[previousIndex + 1] is FrameworkElement frameworkElement3)
				{
					frameworkElement3.BringIntoView();
				}
			}
		}

		protected override void OnDrop(System.Windows.DragEventArgs e)
		{
			FrameworkElement frameworkElement = Parent as FrameworkElement;
			// Finds the nearest MyPalette ancestor. A drop whose routed source is a Rollup already
			// in that palette's RollupsPanel returns early and skips base handling.
			while (frameworkElement != null && !(frameworkElement is MyPalette))
			{
				frameworkElement = frameworkElement.Parent as FrameworkElement;
			}
			if (frameworkElement != null)
			{
				MyPalette myPalette = frameworkElement as MyPalette;
				if (myPalette != null && myPalette.RollupsPanel != null && e.Source is Rollup rollup && myPalette.RollupsPanel.Children.IndexOf(rollup) >= 0)
				{
					return;
				}
			}
			base.OnDrop(e);
		}

		private void OnLostMouseCapture(object sender, MouseEventArgs e)
		{
			// Clearing both flags on capture loss keeps a later move from starting a drag without
			// a fresh press.
			isMouseDown = false;
			isDragging = false;
		}

		private void OnMouseDownHandler(object sender, MouseEventArgs arguments)
		{
			Palette parentPalette = ParentPalette;
			// Only a palette that allows dragging starts tracking. Capturing on Title keeps move
			// and up events arriving here even outside it.
			if (parentPalette != null && parentPalette.CanDrag)
			{
				isMouseDown = true;
				pointDown = arguments.GetPosition(Title);
				arguments.Handled = true;
				Title.CaptureMouse();
			}
		}

		private void OnMouseMoveHandler(object sender, MouseEventArgs arguments)
		{
			if (!isMouseDown || arguments.LeftButton != MouseButtonState.Pressed)
			{
				return;
			}
			Vector vector = arguments.GetPosition(Title) - pointDown;
			// A drag starts when either axis reaches the system drag size. With a 4×4 size, a move
			// of (5, 1) fails the X test and starts a drag.
			if (!(Math.Abs(vector.X) < System.Windows.Forms.SystemInformation.DragSize.Width) || !(Math.Abs(vector.Y) < System.Windows.Forms.SystemInformation.DragSize.Height))
			{
				Title.ReleaseMouseCapture();
				isDragging = true;
				isMouseDown = false;
				// Builds a snapshot of MainGrid at its own size, using a VisualBrush whose Viewbox
				// sits at MainGrid's offset within this rollup. It shows the snapshot in a
				// borderless, half-transparent window with a 5-pixel left pad, owned by the main
				// window.
				Size size = new Size(MainGrid.RenderSize.Width, MainGrid.RenderSize.Height);
				VisualBrush visualBrush = new VisualBrush(MainGrid);
				visualBrush.ViewboxUnits = BrushMappingMode.Absolute;
				visualBrush.Viewbox = new Rect(MainGrid.TranslatePoint(new System.Windows.Point(0.0, 0.0), this), size);
				System.Windows.Shapes.Rectangle rectangle = new System.Windows.Shapes.Rectangle();
				rectangle.Width = size.Width;
				rectangle.Height = size.Height;
				rectangle.Fill = visualBrush;
				Border border = new Border();
				border.Padding = new Thickness(5.0, 0.0, 0.0, 0.0);
				border.Child = rectangle;
				System.Windows.Window window = new System.Windows.Window();
				window.Content = border;
				window.WindowStyle = WindowStyle.None;
				window.WindowState = WindowState.Normal;
				window.ResizeMode = ResizeMode.NoResize;
				window.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
				window.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
				window.VerticalAlignment = VerticalAlignment.Top;
				window.VerticalContentAlignment = VerticalAlignment.Top;
				window.ShowInTaskbar = false;
				window.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
				window.Topmost = false;
				window.AllowsTransparency = true;
				window.Opacity = 0.5;
				window.Owner = MainWindow.MainWin;
				window.WindowStartupLocation = WindowStartupLocation.Manual;
				window.Background = Brushes.Transparent;
				window.QueryContinueDrag += OnQueryContinueDragHandler;
				// The initial position is this rollup's origin, expressed relative to
				// MainWindow.MainWin.
				System.Windows.Point point = PointToScreen(new System.Windows.Point(0.0, 0.0));
				point = MainWindow.MainWin.PointFromScreen(point);
				window.Left = point.X;
				window.Top = point.Y;
				window.Show();
				DataObject dataObject = new DataObject();
				dataObject.SetData(typeof(Rollup), this);
				// Copy is always offered, while Move is added only when the rollup sits inside a
				// MyPalette.
				DragDropEffects dragDropEffects = DragDropEffects.Copy;
				MyPalette myPalette = null;
				FrameworkElement frameworkElement = Parent as FrameworkElement;
				while (frameworkElement != null)
				{
					myPalette = frameworkElement as MyPalette;
					if (myPalette != null)
					{
						break;
					}
					frameworkElement = frameworkElement.Parent as FrameworkElement;
				}
				if (myPalette != null)
				{
					dragDropEffects |= DragDropEffects.Move;
				}
				// DoDragDrop blocks until the drag ends. Meanwhile the window's QueryContinueDrag
				// handler moves the snapshot to the cursor.
				switch (DragDrop.DoDragDrop(window, dataObject, dragDropEffects))
				{
				// A Move or None result removes the rollup from its MyPalette, while Copy leaves
				// it in place.
				case DragDropEffects.None:
				case DragDropEffects.Move:
					if (myPalette != null)
					{
						int index = myPalette.RollupsPanel.Children.IndexOf(this);
						if (index >= 0)
						{
							// Removes the element after this rollup first, while index still points
							// at the rollup itself.
							if (index < myPalette.RollupsPanel.Children.Count - 1)
							{
								myPalette.RemoveRollup(index + 1);
							}
							myPalette.RemoveRollup(index);
							// If the panel is left with at most one child, AddEmpty is called.
							int count = myPalette.RollupsPanel.Children.Count;
							if (count <= 1)
							{
								myPalette.AddEmpty();
							}
						}
					}
					break;
				}
				// The snapshot window is closed whatever the drag result was.
				window.Close();
			}
		}

		private void OnMouseUpHandler(object sender, MouseEventArgs arguments)
		{
			isMouseDown = false;
			// A press and release without a drag toggles expansion. After a drag, capture was
			// already released in the move handler.
			if (!isDragging)
			{
				Title.ReleaseMouseCapture();
				Exp.IsExpanded = !Exp.IsExpanded;
			}
			isDragging = false;
		}

		private void OnQueryContinueDragHandler(object sender, QueryContinueDragEventArgs arguments)
		{
			System.Windows.Window window = sender as System.Windows.Window;
			if (window != null)
			{
				// Puts the snapshot window's top-left at the position Functions.GetCursorPos
				// reports, so the window follows the pointer during the drag.
				Functions.GetCursorPos(out POINT lpPoint);
				window.Left = lpPoint.X;
				window.Top = lpPoint.Y;
			}
		}
	}
}
