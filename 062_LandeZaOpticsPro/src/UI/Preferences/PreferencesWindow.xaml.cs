using System;
using System.Windows;
using Solvanex.UI.Controls;
using LandeZa.OpticsPro.UI.Preferences.ViewModels.Interfaces;
using GalaSoft.MvvmLight.Messaging;
using Solvanex.Mvvm.DialogBox;
using LandeZa.OpticsPro.UI.Preferences;
using Solvanex.Mvvm;
using System.Windows.Controls;
using Solvanex.Mvvm.Commands;
using System.Windows.Markup;
using System.Windows.Data;
using Solvanex.Processing;

namespace LandeZa.OpticsPro.UI.Preferences
{
	/// <summary>
	/// Interaction logic for PreferencesWindow.xaml
	/// </summary>
	public partial class PreferencesWindow : DopWindow
	{
        /// <summary>
        /// Shares the process-wide messenger, so registration must be undone on close or the window
        /// stays referenced.
        /// </summary>
        private static readonly IMessenger DefaultMessenger = Messenger.Default;


        /// <summary>Creates new instance of <see cref="PreferencesWindow"/> that implements <see cref="Window"/></summary>
        /// <param name="viewModel">View model.</param>
        public PreferencesWindow(IPreferencesWindowViewModel viewModel) : this()
        {
            if (viewModel == null)
                throw new ArgumentNullException("viewModel");

            DataContext = viewModel;
        }


        /// <summary>Creates new instance of <see cref="PreferencesWindow"/> that implements <see cref="Window"/></summary>
        public PreferencesWindow()
		{
			this.InitializeComponent();
		}

		#region Overriden methods
		/// <summary>Saves GUI changes.</summary>
		public void Save()
		{
			// Check that all tite tab items is valid.
			foreach (TabItem item in TabControl.Items)
			{
				// Tabs whose content does not implement IPreferenceTabPage are skipped and count
				// as valid.
				var view = item.Content as IPreferenceTabPage;
				if (view != null && !view.Validate())
				{
					// A failed validation closes the dialog as cancelled, and no view model is
					// saved, not even those of valid tabs.
					DialogResult = false;
					Close();
					return;
				}
			}

			// Save changes only in case of all tabs is valid.
			var viewModel = DataContext as IPreferencesWindowViewModel;
			// Without a view model in DataContext the dialog still reports success with nothing
			// saved.
			if (viewModel != null)
				viewModel.Save();

			DialogResult = true;
			Close();
		}

		/// <summary>Cancels GUI changes.</summary>
		public void Cancel()
		{
			DialogResult = false;
			Close();
		}
		#endregion

		#region Private methods

		/// <summary>Called when initialized.</summary>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);
			// Registering here and unregistering in OnClosed keeps folder requests tied to this
			// window's lifetime.
			DefaultMessenger.Register<FolderBrowserDialogMessage>(this, BrowseFolder);
		}

		/// <summary>Called when he window has been closed.</summary>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		protected override void OnClosed(EventArgs e)
		{
			DefaultMessenger.Unregister<FolderBrowserDialogMessage>(this, BrowseFolder);
			base.OnClosed(e);
		}

		/// <summary>Called immediatly after users choose validate button.</summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		private void OnOk(object sender, RoutedEventArgs e)
		{
			Save();
		}

		/// <summary>Called immediatly after users cancel modifications.</summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
		private void OnCancel(object sender, RoutedEventArgs e)
		{
			Cancel();
		}

        public void BrowseFolder(FolderBrowserDialogMessage message)
        {
            if (message == null)
                throw new ArgumentNullException("message");

            // The chosen path is applied only when the user confirms; cancelling the dialog leaves
            // the target unchanged.
            if (message.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                message.Execute(message.Dialog.SelectedPath);
        }



	    #endregion
	}

    /// <summary>
    /// Binds an enum property to radio buttons: each button passes its enum value as the converter
    /// parameter.
    /// </summary>
    public class PrefsShowThumbnailConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            CheckParameters(value, parameter);

            // True when the bound value equals the button's parameter, so exactly one button
            // appears checked.
            return value.Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            CheckParameters(value, parameter);
            // Returns the parameter whatever the checked state is, so the binding should write
            // back only when a button becomes checked.
            return parameter;
        }
        #endregion

        #region private methods
        private void CheckParameters(object value, object parameter)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            if (parameter == null)
                throw new ArgumentNullException("parameter");
        }
        #endregion
    }
}
