/*
 * Backs an ICC profile combo box. AvailableIccProfiles starts with an emptyProfile entry, followed
 * by a mirror of the adds and removes of the inner persisted collection. Picking the empty entry
 * opens a file dialog through the Messenger, with this view model as token, so the IccComboBox
 * whose DataContext it is shows the dialog. A chosen file is checked by IccProfileValidating and
 * may be replaced by IccProfileLoading; it is then added to the inner collection and becomes the
 * selection. Each selection change is reported through SelectedIccProfileChanged.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Solvanex.Correction.ICC.IccProfiles;
using Solvanex.Correction.ICC.Properties;
using Solvanex.Mvvm.DialogBox;
using PelveNex.Helpers;
using PelveNex.UI;
using PelveNex.ViewModel;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;

namespace Solvanex.Correction.ICC.ViewModel {
	public class IccComboBoxViewModel<TProfile> : ViewModelBase where TProfile : IccProfile, new() {
		#region Members

		private readonly ObservableCollection<TProfile> availableIccProfiles = new ObservableCollection<TProfile>();
		private readonly IccProfilesCollectionBase<TProfile> innerIccProfiles;
		private readonly TProfile emptyProfile;
		private TProfile selectedIccProfile;
		/// <summary>
		/// Set while AvailableIccProfiles is being changed, so SetIccProfile ignores selection
		/// writes that the bound combo box makes during that change.
		/// </summary>
		private bool isUpdating;

		#endregion Members

		#region Constructor

		public IccComboBoxViewModel(IccProfilesCollectionBase<TProfile> innerIccProfiles, TProfile emptyProfile) {
			if (innerIccProfiles == null) { throw new ArgumentNullException("innerIccProfiles"); }
			if (emptyProfile == null) { throw new ArgumentNullException("emptyProfile"); }

			//Commands
			RemoveIccProfileCommand = new RelayCommand<object>(DeleteIccProfile, CanDeleteIccProfile);

			this.innerIccProfiles = innerIccProfiles;
			this.emptyProfile = emptyProfile;

			selectedIccProfile = this.emptyProfile;

			InitInnerIccProfiles();

			//to force loading first...
			availableIccProfiles.Add(this.emptyProfile);
			// A synthetic Add event copies the profiles already in the inner collection after the
			// empty entry, through the same handler that later mirrors changes.
			UpdateIccProfilesList(null, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, innerIccProfiles));
		}

		#endregion Constructor

		#region Public members

		/// <summary>
		/// Return false with an errorMessage to reject a file in the open dialog; with several
		/// handlers, only the last one's result counts.
		/// </summary>
		public delegate bool IccProfileValidatingHandler(string filePath, out string errorMessage);

		public event IccProfileValidatingHandler IccProfileValidating;

		/// <summary>
		/// Handlers may replace the new profile; a result equal to emptyProfile cancels the load.
		/// </summary>
		public delegate void IccProfileLoadingHandler(ref TProfile profile);

		public event IccProfileLoadingHandler IccProfileLoading;

		public event Action<TProfile> SelectedIccProfileChanged;

		public ICommand RemoveIccProfileCommand { get; private set; }

		public ObservableCollection<TProfile> AvailableIccProfiles {
			get { return availableIccProfiles; }
		}

		public TProfile SelectedIccProfile {
			get { return selectedIccProfile; }
			set {
				// Null writes are ignored, which lets RevertIccProfile clear the binding briefly
				// without losing the selection.
				if (value != null) {
					SetIccProfile(value);
				}
			}
		}

		public override void Cleanup() {
			SelectedIccProfileChanged = null;
			innerIccProfiles.CollectionChanged -= UpdateIccProfilesList;
			base.Cleanup();
		}

		#endregion

		#region ViewModel Core members

		private void InitInnerIccProfiles() {
			innerIccProfiles.CollectionChanged += UpdateIccProfilesList;
		}

		private void SetIccProfile(TProfile iccProfile) {
			if (isUpdating) { return; }

			// Choosing the empty entry does not select it. It opens the file browser instead, and
			// the selection stays as it was until a file is loaded.
			if (emptyProfile.Equals(iccProfile)) {
				BrowseIccProfile();
				return;
			}

			// The inner collection skips duplicates; a new profile reaches AvailableIccProfiles
			// through UpdateIccProfilesList.
			innerIccProfiles.Add(iccProfile);
			selectedIccProfile = iccProfile;

			RaisePropertyChanged(() => SelectedIccProfile);
			RaiseSelectedIccProfileChanged(selectedIccProfile);
		}

		private void UpdateIccProfilesList(object sender, NotifyCollectionChangedEventArgs e) {
			try {
				isUpdating = true;
				switch (e.Action) {
					case NotifyCollectionChangedAction.Add:
						foreach (TProfile item in e.NewItems) {
							availableIccProfiles.Add(item);
						}
						return;
					case NotifyCollectionChangedAction.Remove:
						foreach (TProfile item in e.OldItems) {
							availableIccProfiles.Remove(item);
						}
						return;
					default:
						throw new NotImplementedException();
				}
			}
			finally {
				isUpdating = false;
			}
		}

		private void RaiseSelectedIccProfileChanged(TProfile iccProfile) {
			var handler = SelectedIccProfileChanged;
			if (handler != null) {
				handler(iccProfile);
			}
		}

		private bool CanDeleteIccProfile(object iccProfile) {
			return !emptyProfile.Equals(iccProfile);
		}

		private void DeleteIccProfile(object iccProfile) {
			var profile = (TProfile)iccProfile;

			int index = AvailableIccProfiles.IndexOf(profile);
			// The next entry is preferred, else the previous one. With [empty, A, B], deleting A
			// selects B, and deleting B selects A. Deleting the only entry gives -1, which falls
			// back to emptyProfile.
			index = (index + 1 < AvailableIccProfiles.Count) ? index + 1 : index - 1;
			var newIccProfile = (index < 0) ? emptyProfile : AvailableIccProfiles.ElementAt(index);

			// The new selection is published before the profile is removed; the removal then drops
			// it from AvailableIccProfiles through the inner collection's change event.
			selectedIccProfile = newIccProfile;
			RaisePropertyChanged(() => SelectedIccProfile);
			innerIccProfiles.Remove(profile);
			RaiseSelectedIccProfileChanged(selectedIccProfile);
		}

		#endregion ViewModel Core members

		#region IccProfile File Dialog

		private void BrowseIccProfile() {
			var messageBox = new ShowDialogMessage<OpenFileDialog>(this, OnIccFileSelected);
			messageBox.Instance.FileOk += ValidateProfile;
			messageBox.Instance.CheckFileExists = true;
			messageBox.Instance.CheckPathExists = true;
			messageBox.Instance.DereferenceLinks = true;
			messageBox.Instance.Multiselect = false;
			messageBox.Instance.Filter = Resources.ColorProfilesFilter;
			string iccFileDirectory = Settings.Default.ICCProfile_LastDir;
			// The start folder falls back from the last used directory to the system color profile
			// folder, then to the system folder itself.
			if (string.IsNullOrEmpty(iccFileDirectory) || !System.IO.Directory.Exists(iccFileDirectory)) {
				iccFileDirectory = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "spool\\drivers\\color");

				try {
					if (!System.IO.Directory.Exists(iccFileDirectory)) {
						iccFileDirectory = Environment.GetFolderPath(Environment.SpecialFolder.System);
					}
				}
				catch {
					iccFileDirectory = Environment.GetFolderPath(Environment.SpecialFolder.System);
				}
			}

			messageBox.Instance.RestoreDirectory = true;
			messageBox.Instance.InitialDirectory = iccFileDirectory;

			Messenger.Default.Send(messageBox, this);
		}

		private void OnIccFileSelected(OpenFileDialog ofd, string filePath) {
			// Null or empty means the dialog was cancelled.
			if (string.IsNullOrEmpty(filePath)) {
				RevertIccProfile();
				return;
			}

			Settings.Default.ICCProfile_LastDir = System.IO.Path.GetDirectoryName(filePath);
			Settings.Default.Save();

			var newIccProfile = new TProfile() { FilePath = filePath };
			RaiseIccProfileLoading(ref newIccProfile);

			if (emptyProfile.Equals(newIccProfile)) {
				RevertIccProfile();
				return;
			}

			// Profiles whose files have vanished are pruned before the new one is added.
			innerIccProfiles.Reload();
			innerIccProfiles.Add(newIccProfile);

			selectedIccProfile = newIccProfile;

			RaisePropertyChanged(() => SelectedIccProfile);
			RaiseSelectedIccProfileChanged(selectedIccProfile);
		}

		private void RaiseIccProfileLoading(ref TProfile profile) {
			var handler = IccProfileLoading;
			if (handler != null) {
				handler(ref profile);
			}
		}

		private bool RaiseIccProfileValidating(string filePath, out string errorMessage) {
			var handler = IccProfileValidating;
			if (handler != null) {
				return handler(filePath, out errorMessage);
			}
			errorMessage = null;
			return true;
		}

		private void RevertIccProfile() {
			// Deferred through the dispatcher so it runs after the current selection update.
			// Raising null and then the kept profile makes the combo box show the real selection
			// again, instead of the empty entry the user picked.
			System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => {
				var newIccProfile = SelectedIccProfile;

				selectedIccProfile = null;
				RaisePropertyChanged(() => SelectedIccProfile);

				selectedIccProfile = newIccProfile;
				RaisePropertyChanged(() => SelectedIccProfile);
			}));
		}

		private void ValidateProfile(object sender, CancelEventArgs e) {
			var dialog = sender as OpenFileDialog;
			if (dialog == null) {
				return;
			}

			string errorMessage;
			bool validationRes = RaiseIccProfileValidating(dialog.FileName, out errorMessage);
			if (!validationRes) {
				var message = new LandeZaDialogMessage(errorMessage, LandeZaMessageBoxButton.Ok, LandeZaMessageBoxImage.Information, null);
				Messenger.Default.Send(message, this);
			}
			// Cancelling FileOk keeps the dialog open so the user can pick another file.
			e.Cancel = !validationRes;
		}

		#endregion
	}
}
