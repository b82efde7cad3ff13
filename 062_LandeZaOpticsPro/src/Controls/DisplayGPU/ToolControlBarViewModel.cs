/*
 * Backs a tool control bar that follows the preview tool reported by the preview tool controller.
 * On each tool change the old bar's view model is cleaned up and the bar disposed, a new bar is
 * taken from the tool when it affects the bar, and property notifications refresh bound views. Tab
 * changes re-raise visibility, and the four commands forward to the controller. Cleanup releases
 * the bar and unsubscribes from both events.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Solvanex.Mvvm;
using Solvanex.Mvvm.Commands;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Extensibility;
using PelveNex.Helpers;
using PelveNex.UI.Interfaces;
using PelveNex.ViewModel;
using PostSharp.Patterns.Contracts;
using PelveNex.Interfaces;

namespace LandeZa.OpticsPro.Controls.DisplayGPU
{
	using Services = PelveNex.Extensibility.Services;
	public class ToolControlBarViewModel : ViewModelBase
	{
		private readonly IPreviewToolController previewToolController;

		private readonly IApplicationNavigationService applicationNavigationService;

		private readonly ICommand previewChangesCommand;

		private readonly ICommand revertChangesCommand;

		private readonly ICommand closeToolCommand;

		private readonly ICommand applyToolCommand;

		private IPreviewTool previewTool;

		/// <summary>
		/// Resolves both dependencies through the service locator, so views can create the model
		/// without arguments.
		/// </summary>
		public ToolControlBarViewModel() : this(ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IPreviewToolController>(null), ServiceLocatorHelperExtension.ServiceLocator(Services.Helper).GetModule<IApplicationNavigationService>(null))
		{
		}

		/// <summary>
		/// Subscribes to both services' events; Cleanup removes these subscriptions.
		/// </summary>
		internal ToolControlBarViewModel([NotNull] IPreviewToolController previewToolController, [NotNull] IApplicationNavigationService applicationNavigationService)
		{
			this.previewToolController = previewToolController;
			this.applicationNavigationService = applicationNavigationService;
			this.applicationNavigationService = applicationNavigationService;
			this.applicationNavigationService.ApplicationNavigationTabChanged += OnApplicationNavigationTabChanged;
			this.previewToolController.PreviewToolChanged += OnPreviewToolChanged;
			this.previewChangesCommand = new RelayCommand(OnPreviewChangesCommand, OnCanPreviewChangesCommand);
			this.revertChangesCommand = new RelayCommand(OnRevertChangesCommand, OnCanRevertChangesCommand);
			this.closeToolCommand = new RelayCommand(OnCloseToolCommand, OnCanCloseToolCommand);
			this.applyToolCommand = new RelayCommand(OnApplyToolCommand, OnCanApplyToolCommand);
		}

		public ICommand PreviewChangesCommand
		{
			get
			{
				return previewChangesCommand;
			}
		}

		public ICommand RevertChangesCommand
		{
			get
			{
				return revertChangesCommand;
			}
		}

		public ICommand CloseToolCommand
		{
			get
			{
				return closeToolCommand;
			}
		}

		public ICommand ApplyToolCommand
		{
			get
			{
				return applyToolCommand;
			}
		}

		public ImageSource Icon
		{
			get
			{
				if (previewTool == null)
				{
					return null;
				}
				return previewTool.CommandDescriptor.Icon;
			}
		}

		public string Title
		{
			get
			{
				if (previewTool == null)
				{
					return string.Empty;
				}
				return previewTool.CommandDescriptor.Name;
			}
		}

		public FrameworkElement ControlBar { get; private set; }

		/// <summary>
		/// True only when a tool is held, it affects the bar, and the Customize tab is current;
		/// switching to another tab hides the bar without dropping the tool.
		/// </summary>
		public bool ShowControlBar
		{
			get
			{
				return previewTool != null && previewTool.AffectsToolControlBar && applicationNavigationService.CurrentTab == ApplicationNavigationTab.Customize;
			}
		}

		public bool IsLivePreviewTool
		{
			get
			{
				// ShowControlBar is checked first, which also ensures previewTool is non-null
				// before it is dereferenced.
				return ShowControlBar && previewTool.IsLivePreviewTool;
			}
		}

		public override void Cleanup()
		{
			base.Cleanup();
			CleanupToolbar();
			previewToolController.PreviewToolChanged -= OnPreviewToolChanged;
			applicationNavigationService.ApplicationNavigationTabChanged -= OnApplicationNavigationTabChanged;
		}

		/// <summary>
		/// Reads the bar's DataContext synchronously on the dispatcher because the bar is a UI
		/// element; the view model is cleaned up before the bar is disposed, and each step is
		/// skipped when absent.
		/// </summary>
		private void CleanupToolbar()
		{
			ViewModelBase dataContext = null;
			DispatcherHelper.Instance.DispatchSync(delegate
			{
				dataContext = ((ControlBar != null) ? (ControlBar.DataContext as ViewModelBase) : null);
			}, DispatcherPriority.Normal);
			if (dataContext != null)
			{
				dataContext.Cleanup();
			}
			IDisposable disposable = ControlBar as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}

		private void OnPreviewToolChanged(IPreviewTool tool)
		{
			// A null or inactive tool is treated as no tool, which hides the bar and empties Icon
			// and Title.
			previewTool = ((tool != null && tool.IsActive) ? tool : null);
			// The old bar is released before ControlBar is replaced, because its reference would
			// otherwise be lost.
			CleanupToolbar();
			ControlBar = ((previewTool != null && previewTool.AffectsToolControlBar) ? previewTool.GetToolControlBar() : null);
			// ShowControlBar is raised in every case so the view can hide the bar; the other
			// properties are refreshed only when a new bar exists.
			RaisePropertyChanged(() => ShowControlBar);
			if (previewTool != null && previewTool.AffectsToolControlBar)
			{
				RaisePropertyChanged(() => ControlBar);
				RaisePropertyChanged(() => Icon);
				RaisePropertyChanged(() => Title);
				RaisePropertyChanged(() => Icon);
				RaisePropertyChanged(() => IsLivePreviewTool);
			}
		}

		private void OnApplicationNavigationTabChanged(ApplicationNavigationTab newTab)
		{
			// Only visibility depends on the tab, so only ShowControlBar is re-raised.
			RaisePropertyChanged(() => ShowControlBar);
		}

		/// <summary>
		/// Command handlers ignore their parameter and delegate to the controller; each can-execute
		/// check asks the matching controller method.
		/// </summary>
		private void OnPreviewChangesCommand(object obj)
		{
			previewToolController.PreviewChanges();
		}

		private bool OnCanPreviewChangesCommand(object obj)
		{
			return previewToolController.CanPreviewChanges();
		}

		private void OnRevertChangesCommand(object obj)
		{
			previewToolController.RevertChanges();
		}

		private bool OnCanRevertChangesCommand(object obj)
		{
			return previewToolController.CanRevertChanges();
		}

		private void OnCloseToolCommand(object obj)
		{
			previewToolController.Close();
		}

		private bool OnCanCloseToolCommand(object obj)
		{
			return previewToolController.CanClose();
		}

		private void OnApplyToolCommand(object obj)
		{
			previewToolController.Apply();
		}

		private bool OnCanApplyToolCommand(object obj)
		{
			return previewToolController.CanApply();
		}
	}
}
