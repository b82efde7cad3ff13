/*
 * Turns mouse gestures on a mask handle into step-by-step moves. Mouse down records the start
 * point relative to the root and takes mouse capture. While a drag is active, each mouse move
 * builds the delta since the last accepted point and raises PositionChanging, so listeners can
 * reshape or cancel it before the subclass's Offset applies it. Mouse up, or loss of capture, ends
 * the drag and disposes the capture. Derived classes supply Offset and report moves through
 * OnPositionChanged.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Helpers;
using PelveNex.ViewModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using PostSharp.Patterns.Contracts;
using PostSharp.Patterns.Model;

using Solvanex.Viewer.Interfaces;

namespace Solvanex.Viewer.Layers.Mask
{
	public abstract class MaskHandleViewModelBase : PelveNex.ViewModel.ViewModelBase, IMaskHandle
	{
		private readonly IMouseCaptureService mouseCaptureService;

		private double angle;

		/// <summary>
		/// Null when no drag is in progress; OnMouseMove ignores moves until OnMouseDown sets it.
		/// </summary>
		private Point? startMousePosition;

		private IMouseCapture mouseCapture;

		private bool isBeingMoved;

		protected bool isVisible;

		public double Angle
		{
			get
			{
				return angle;
			}
			set
			{
				// Values that IsDifferentThan does not report at tolerance 0.0001 are dropped, so
				// tiny floating-point noise raises no notification.
				if (!angle.IsDifferentThan(value, 0.0001))
				{
					return;
				}
				angle = value;
				RaisePropertyChanged<double>(() => Angle);
			}
		}

		public virtual bool IsVisible
		{
			get
			{
				return isVisible;
			}
			set
			{
				// Unlike Angle, this raises a notification even when the value is unchanged.
				isVisible = value;
				RaisePropertyChanged<bool>(() => IsVisible);
			}
		}

		public ICommand MouseDownCommand
		{
			get;
			private set;
		}

		public ICommand MouseMoveCommand
		{
			get;
			private set;
		}

		public ICommand MouseUpCommand
		{
			get;
			private set;
		}

		public ICommand MouseDoubleClickCommand
		{
			get;
			private set;
		}

		public event Action<IMaskHandle, PositionChangingEventArgs> PositionChanging;

		public event Action<IMaskHandle> PositionChanged;

		public event Action MouseDoubleClicked;

		protected MaskHandleViewModelBase([NotNull] IMouseCaptureService mouseCaptureService)
		{
			this.mouseCaptureService = mouseCaptureService;
			MouseDownCommand = new RelayCommand<MouseButtonEventArgs>(OnMouseDown);
			// CanMouseMove supplies this command's CanExecute and reports isBeingMoved.
			MouseMoveCommand = new RelayCommand<MouseEventArgs>(OnMouseMove, CanMouseMove);
			MouseUpCommand = new RelayCommand<MouseButtonEventArgs>(OnMouseUp);
			MouseDoubleClickCommand = new RelayCommand(OnMouseLeftDoubleClick);
		}

		protected virtual void OnPositionChanged(IMaskHandle handle)
		{
			PositionChanged?.Invoke(handle);
		}

		protected virtual void OnPositionChanging(PositionChangingEventArgs args)
		{
			PositionChanging?.Invoke(this, args);
		}

		private bool CanMouseMove(MouseEventArgs e)
		{
			return isBeingMoved;
		}

		private void OnMouseDown(MouseButtonEventArgs e)
		{
			startMousePosition = e.GetPosition(null);
			mouseCapture = mouseCaptureService.GetMouseCapture(e);
			mouseCapture.MouseCaptureStateChanged += OnMouseCaptureStateChanged;
			isBeingMoved = true;
		}

		private void OnMouseMove(MouseEventArgs e)
		{
			if (!startMousePosition.HasValue)
			{
				return;
			}
			Point mousePosition = e.GetPosition(null);
			// The delta is measured from the last accepted point, not from where the drag began:
			// moving from (10,10) to (15,12) gives (5,2).
			PositionChangingEventArgs args = new PositionChangingEventArgs(mousePosition - startMousePosition.Value, startMousePosition.Value);
			OnPositionChanging(args);
			if (!args.Canceled)
			{
				Offset(args.Delta);
				startMousePosition = mousePosition;
			}
			else
			{
				// A canceling listener may rewrite StartPosition, and the next delta is then
				// measured from it instead of from the current mouse point.
				startMousePosition = args.StartPosition;
			}
		}

		private void OnMouseUp(MouseButtonEventArgs e)
		{
			if (isBeingMoved)
			{
				isBeingMoved = false;
				startMousePosition = null;
				mouseCapture.MouseCaptureStateChanged -= OnMouseCaptureStateChanged;
				mouseCapture.Dispose();
				mouseCapture = null;
			}
		}

		public abstract void Offset(Vector offset);

		private void OnMouseLeftDoubleClick()
		{
			this.MouseDoubleClicked?.Invoke();
		}

		private void OnMouseCaptureStateChanged(UIElement source, bool hasCapture)
		{
			if (!hasCapture)
			{
				// Losing capture ends the drag the same way a mouse up does; OnMouseUp does not
				// read its argument, so null is passed.
				MouseUpCommand.Execute(null);
			}
		}
	}
}
