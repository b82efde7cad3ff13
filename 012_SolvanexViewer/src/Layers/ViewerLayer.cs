/*
 * Wraps a WPF element as a viewer layer, mapping its stacking order to the Panel z-index and its
 * visibility to the element's Visibility.
 */
using Solvanex.Viewer.Interfaces.Layers;
using PostSharp.Patterns.Contracts;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Solvanex.Viewer.Layers
{
	public class ViewerLayer : IViewerLayer, INotifyPropertyChanged
	{
		public ViewerLayer([NotNull] FrameworkElement control)
		{
			Control = control;
		}

		public event PropertyChangedEventHandler PropertyChanged;
		public event Action<IViewerLayer> VisibilityChanged;

		public int Order
		{
			get { return Panel.GetZIndex(Control); }
			set { Panel.SetZIndex(Control, value); }
		}

		public string Name { get; set; }

		public bool IsVisible
		{
			get { return Control.Visibility == Visibility.Visible; }
			set
			{
				// VisibilityChanged fires only on a real change. A Hidden element reads as not
				// visible, so setting true makes it Visible and fires, while setting false leaves
				// it Hidden without firing.
				if (IsVisible != value)
				{
					Control.Visibility = value
						? Visibility.Visible
						: Visibility.Collapsed;

					RaiseVisibilityChanged();
				}
			}
		}

		public FrameworkElement Control { get; protected set; }
		public IEnumerable<InputBinding> InputBindings { get; protected set; }

		private void RaiseVisibilityChanged()
		{
			VisibilityChanged?.Invoke(this);
		}
	}
}
