/*
 * Wizard page that lists the session's exported files through a ListCollectionView, where each row
 * switches between a display template and an editing template. Row buttons change the file's
 * ExportInfo state or remove the file, then refresh the view so ImageDataTemplateSelector picks
 * the template again. The static template properties look resources up through the most recently
 * constructed instance, so one must exist before the selector runs.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace LandeZa.OpticsPro.Export.Flickr
{
	/// <summary>
	/// Interaction logic for UserControlUpload.xaml
	/// </summary>
	public partial class UserControlUpload : UserControl, IWizardPage
	{
		#region Data Templates

		public static System.Windows.DataTemplate ImageDataTemplate
		{
			get { return (System.Windows.DataTemplate)_sThis.FindResource("ImageDataTemplate"); }
		}

		public static System.Windows.DataTemplate EditingTemplate
		{
			get { return (System.Windows.DataTemplate)_sThis.FindResource("EditingTemplate"); }
		}

		#endregion

		#region Constructors

		public UserControlUpload(IExporter exporter)
		{
			InitializeComponent();

			// The static template properties resolve resources through this instance, so the last
			// page constructed is the one they use.
			_sThis = this;

			this.exporter = exporter;
			this.Loaded += new RoutedEventHandler(UserControlUpload_Loaded);
			// Refreshing this view rebuilds the rows, which is how a state change reaches the
			// template selector.
			this.view = new ListCollectionView(exporter.Session.Files);
		}

		#endregion
		
		#region Properties

		public IExporter Exporter
		{
			get { return exporter; }
		}

		#endregion
		
		void UserControlUpload_Loaded(object sender, RoutedEventArgs e)
		{
			xList.ItemsSource = view;

			RefreshList();
		}

		void RefreshList()
		{
			view.Refresh();
		}

		void SetImageInfo(object sender, RoutedEventArgs e)
		{
			Button button = sender as Button;
			ExportedFile img = button.DataContext as ExportedFile;
			ExportInfo info = (ExportInfo)img.UserData;

			// A file's first edit attaches a new ExportInfo as its UserData, which the selector
			// and the validate and cancel handlers then read.
			if (info == null)
			{
				info = new ExportInfo();
				img.UserData = info;
			}

			info.ImageState = ImageState.Editing;

			RefreshList();
		}

		void DeleteImage(object sender, RoutedEventArgs e)
		{
			Button button = sender as Button;
			ExportedFile img = button.DataContext as ExportedFile;
			// The file removes itself from the session, and the refresh then drops its row.
			img.Remove();

			RefreshList();
		}

		void ValidateInfo(object sender, RoutedEventArgs e)
		{
			Button button = sender as Button;
			ExportedFile img = button.DataContext as ExportedFile;
			ExportInfo info = (ExportInfo)img.UserData;

			info.ImageState = ImageState.Showing;

			RefreshList();
		}

		void CancelInfo(object sender, RoutedEventArgs e)
		{
			Button button = sender as Button;
			ExportedFile img = button.DataContext as ExportedFile;
			ExportInfo info = (ExportInfo)img.UserData;

			// Cancel only returns the row to Showing, the same as validate; nothing entered is
			// reverted here.
			info.ImageState = ImageState.Showing;

			RefreshList();
		}

		public bool BackButtonClicked()
		{
			exporter.WizardController.NextButtonEnabled = (Exporter.Session.Files.Count > 0);
			// This page enables Previous, while the photoset page disables it.
			exporter.WizardController.PreviousButtonEnabled = true;
			return true;
		}

		public void FormatSelectionChanged()
		{
			exporter.WizardController.NextButtonEnabled = (exporter.Session.Files.Count > 0);
		}

		IExporter exporter;
		ListCollectionView view;
		static UserControlUpload _sThis;
	}
}
