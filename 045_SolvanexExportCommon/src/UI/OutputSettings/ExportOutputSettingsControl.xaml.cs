using System.Windows;
using System.Windows.Controls;

using LandeZa.OpticsPro.Interfaces.OutputSettings;

using Solvanex.Processing.UI;

namespace Solvanex.Export.Common.UI.OutputSettings
{
	/// <summary>
	/// This control is a specific OutputSettingsControl for export purpose, so there are more options available, such as separators, labels, bounds of the component, etc...
	/// </summary>
	public partial class ExportOutputSettingsControl : UserControl
	{
		#region Dependency properties

		/// <summary>
		/// Indicates if the advanced settings are expanded or not.
		/// </summary>
		public static readonly DependencyProperty AdvancedSettingsIsExpandedProperty =
			DependencyProperty.Register("AdvancedSettingsIsExpanded", typeof(bool), typeof(ExportOutputSettingsControl), new PropertyMetadata(false));

		/// <summary>
		/// Indicates whether the pixel size unit is editable or not.
		/// </summary>
		public static readonly DependencyProperty CanEditUnitTypeProperty =
			DependencyProperty.Register("CanEditUnitType", typeof(bool), typeof(ExportOutputSettingsControl), new PropertyMetadata(true, OnCanEditUnitTypeChanged));

		/// <summary>
		/// Grouping identifier for lines in this control's view model.
		/// </summary>
		public static readonly DependencyProperty LabelsGroupProperty =
			DependencyProperty.Register("LabelsGroup", typeof(string), typeof(ExportOutputSettingsControl), new PropertyMetadata("ExportOutputSettingsLabelsGroup"));

		/// <summary>
		/// Indicates the margin for each of the settings lines in this control's view.
		/// </summary>
		public static readonly DependencyProperty LabelsMarginProperty =
			DependencyProperty.Register("LabelsMargin", typeof(Thickness), typeof(ExportOutputSettingsControl), new PropertyMetadata(new Thickness(0)));

		/// <summary>
		/// OutputSettings object we want to edit.
		/// </summary>
		public static readonly DependencyProperty OutputSettingsProperty =
			DependencyProperty.Register("OutputSettings", typeof(IFileOutputSettings), typeof(ExportOutputSettingsControl), new PropertyMetadata(OnSettingsChanged));

		/// <summary>
		/// Indicates whether the label separators are to be displayed or not.
		/// </summary>
		public static readonly DependencyProperty ShowSeparatorsProperty =
			DependencyProperty.Register("ShowSeparators", typeof(bool), typeof(ExportOutputSettingsControl), new PropertyMetadata(true));

		/// <summary>
		/// OutputSettings parts to be viewable and editable.
		/// </summary>
		public static readonly DependencyProperty VisibleSectionsProperty =
			DependencyProperty.Register("VisibleSections", typeof(OutputSettingsSections), typeof(ExportOutputSettingsControl), new PropertyMetadata(OutputSettingsSections.All, OnVisiblePartsChanged));

		#endregion Dependency properties

		#region accessors

		/// <summary>
		/// Gets or sets a value indicating whether the advanced settings are expanded or not.
		/// </summary>
		public bool AdvancedSettingsIsExpanded
		{
			get { return (bool) this.GetValue(AdvancedSettingsIsExpandedProperty); }
			set { this.SetValue(AdvancedSettingsIsExpandedProperty, value); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the pixel size unit is editable or not.
		/// </summary>
		public bool CanEditUnitType
		{
			get { return (bool) this.GetValue(CanEditUnitTypeProperty); }
			set { this.SetValue(CanEditUnitTypeProperty, value); }
		}

		/// <summary>
		/// Gets or sets the grouping identifier for lines in this control's view model.
		/// </summary>
		public string LabelsGroup
		{
			get { return (string) this.GetValue(LabelsGroupProperty); }
			set { this.SetValue(LabelsGroupProperty, value); }
		}

		/// <summary>
		/// Gets and sets the margin for each of the settings lines in this control's view.
		/// </summary>
		public Thickness LabelsMargin
		{
			get { return (Thickness) this.GetValue(LabelsMarginProperty); }
			set { this.SetValue(LabelsMarginProperty, value); }
		}

		/// <summary>
		/// Gets or sets the IOutputSettings object we want to edit.
		/// </summary>
		public IFileOutputSettings OutputSettings
		{
			get
			{
				return this.GetValue(OutputSettingsProperty) as IFileOutputSettings;
			}
			set { this.SetValue(OutputSettingsProperty, value); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the separators are to be displayed or not.
		/// </summary>
		public bool ShowSeparators
		{
			get { return (bool) this.GetValue(ShowSeparatorsProperty); }
			set { this.SetValue(ShowSeparatorsProperty, value); }
		}

		/// <summary>
		/// Gets or sets the OutputSettings parts to be viewable and editable.
		/// </summary>
		public OutputSettingsSections VisibleSections
		{
			get { return (OutputSettingsSections) this.GetValue(VisibleSectionsProperty); }
			set { this.SetValue(VisibleSectionsProperty, value); }
		}

		#endregion

		#region members

		private OutputSettingsControlViewModel viewModel;

		#endregion members

		#region events

		/// <summary>
		/// Pushes the new flag into the current view model; with no settings set yet it is applied
		/// later by OnSettingsChanged.
		/// </summary>
		private static void OnCanEditUnitTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((ExportOutputSettingsControl) d).ApplyCanEditUnitType();
		}

		/// <summary>
		/// Handles the Unloaded event of the exportControl control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void OnExportOutputSettingsControlUnloaded(object sender, RoutedEventArgs e)
		{
			// Cleans up the view model actually bound to the view, which may differ from the
			// viewModel field if the DataContext was replaced externally.
			OutputSettingsControlViewModel viewModel = this.OutputSettingsView.DataContext as OutputSettingsControlViewModel;
			if (viewModel != null)
			{
				viewModel.Cleanup();
			}
		}

		/// <summary>
		/// Replaces the view model whenever the edited settings change, cleaning up the old one
		/// before binding the new one.
		/// </summary>
		private static void OnSettingsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ExportOutputSettingsControl exportControl = (ExportOutputSettingsControl) d;

			// The previous view model is taken from DataContext, not from the field, so whatever
			// was last bound gets cleaned up.
			OutputSettingsControlViewModel oldViewModel = exportControl.OutputSettingsView.DataContext as OutputSettingsControlViewModel;
			if (oldViewModel != null)
			{
				oldViewModel.Cleanup();
			}

			// Null settings leave the view with no view model, and the Apply helpers then do
			// nothing.
			exportControl.viewModel = e.NewValue != null ? new OutputSettingsControlViewModel((IFileOutputSettings) e.NewValue) : null;

			exportControl.OutputSettingsView.DataContext = exportControl.viewModel;

			// A fresh view model knows nothing of the current control values, so both are copied
			// in again after every switch.
			exportControl.ApplyVisibleParts();
			exportControl.ApplyCanEditUnitType();
		}

		private static void OnVisiblePartsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((ExportOutputSettingsControl) d).ApplyVisibleParts();
		}

		#endregion

		#region life and death

		public ExportOutputSettingsControl()
		{
			this.InitializeComponent();
		}

		#endregion

		#region helpers

		/// <summary>
		/// A no-op while no view model exists; the value is applied again once one is created.
		/// </summary>
		private void ApplyCanEditUnitType()
		{
			if (this.viewModel != null)
			{
				this.viewModel.CanEditUnitType = this.CanEditUnitType;
			}
		}

		private void ApplyVisibleParts()
		{
			if (this.viewModel != null)
			{
				this.viewModel.VisibleSections = this.VisibleSections;
			}
		}

		#endregion
	}
}
