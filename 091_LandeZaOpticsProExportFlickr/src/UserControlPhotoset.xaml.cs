/*
 * Wizard page that, on load, fetches the user's Flickr photosets into a list, shows the user name
 * and upload bandwidth, and lets the user pick a photoset or no set as the upload destination. The
 * choice is written to the exporter's SelectedSet, where null means no set. Each handler here sets
 * Next to enabled only while the session holds at least one file, and Previous to disabled.
 */
using System.Windows;
using System.Windows.Controls;
using LandeZa.OpticsPro.Export.Flickr.Properties;
using LandeZa.OpticsPro.Export.FlickrNet;

namespace LandeZa.OpticsPro.Export.Flickr
{
	/// <summary>
	/// Interaction logic for UserControlPhotoset.xaml
	/// </summary>
	public partial class UserControlPhotoset : UserControl, IWizardPage
	{
		/// <summary>
		/// Null when the parameterless constructor is used, which is why the Loaded catch checks it
		/// before touching the wizard controller.
		/// </summary>
		IExporter exporter;

		#region Constructors
		
		public UserControlPhotoset()
		{
			InitializeComponent();
			this.Loaded += new RoutedEventHandler(UserControlPhotoset_Loaded);
		}

		public UserControlPhotoset(IExporter exporter)
		{
			InitializeComponent();
			this.Loaded += new RoutedEventHandler(UserControlPhotoset_Loaded);
			this.exporter = exporter;
		}

		#endregion
		
		#region Properties

		public IExporter Exporter
		{
			get { return exporter; }
		}

		#endregion

		void UserControlPhotoset_Loaded(object sender, RoutedEventArgs e)
		{
			// The loading window stays open across the Flickr calls and is closed after the
			// try/catch whether they succeeded or failed.
			FeedbackWindow feedback = FeedbackWindow.Feedback(this, Properties.Resources.Loading);

			bool goodToGo = true;
			try
			{
				// Any failure here or below is reported by the catch, leaving the page without a
				// preselected destination.
				Photoset[] sets = FlickExporter.Flickr.PhotosetsGetList().PhotosetCollection;
				PhotosetList.ItemsSource = sets;

				xUserName.Content = string.Format(Properties.Resources.UserName, FlickExporter.CurrentUser);

				UserStatus status = FlickExporter.Flickr.PeopleGetUploadStatus();
				// The bar spans zero to the account's bandwidth maximum, so with a maximum of 100
				// and 40 used it shows 40 percent filled.
				xProgress.Maximum = status.BandwidthMax;
				xProgress.Minimum = 0;
				xProgress.Value = status.BandwidthUsed;

				exporter.WizardController.NextButtonEnabled = (Exporter.Session.Files.Count > 0);
				exporter.WizardController.PreviousButtonEnabled = false;
			}
			catch (System.Exception ex)
			{
				goodToGo = false;
				MessageBox.Show(ex.Message);
				if (exporter != null)
				{
					exporter.WizardController.NextButtonEnabled = (exporter.Session.Files.Count > 0);
					exporter.WizardController.PreviousButtonEnabled = false;
				}
			}

			feedback.Close();

			if (goodToGo)
			{
				// "No set" is preselected only after a successful load, making no photoset the
				// default destination.
				radioNoSet.IsChecked = true;
			}
		}

		private void CreateSet(object sender, RoutedEventArgs e)
		{

		}

		void SetDestinationToSelectedSet(object sender, RoutedEventArgs e)
		{
			FlickExporter data = exporter as FlickExporter;
			// SelectedItem is null when nothing is selected, so the cast passes null through and
			// the result matches choosing no set.
			data.SelectedSet = (Photoset)PhotosetList.SelectedItem;
		}

		void SetDestinationToEmptySet(object sender, RoutedEventArgs e)
		{
			FlickExporter data = exporter as FlickExporter;
			data.SelectedSet = null;
		}

		public bool BackButtonClicked()
		{
			exporter.WizardController.NextButtonEnabled = (Exporter.Session.Files.Count > 0);
			exporter.WizardController.PreviousButtonEnabled = false;
			return true;
		}

		public void FormatSelectionChanged()
		{
			exporter.WizardController.NextButtonEnabled = (exporter.Session.Files.Count > 0);
		}
	}
}
