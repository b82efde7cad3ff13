using System.IO;
using System.Windows.Input;
using PelveNex.ViewModel;
using Solvanex.Mvvm.Commands;

namespace LandeZa.OpticsPro.UI.Main
{
    /// <summary>
    /// The notification of the main menu shown after an update was installed: it offers the
    /// release notes of the new version until the user dismisses it.
    /// </summary>
    public class NotificationViewModel : ViewModelBase
    {
        private bool isVisible;

        public NotificationViewModel(bool isNewUpdateStarted, string releaseNotePath)
        {
            ReleaseNotePath = releaseNotePath;
            isVisible = isNewUpdateStarted;
            OpenReleaseNoteCommand = new RelayCommand(_ => OpenReleaseNote(), _ => !string.IsNullOrEmpty(ReleaseNotePath) && File.Exists(ReleaseNotePath));
            CloseCommand = new RelayCommand(_ => IsVisible = false);
        }

        public string ReleaseNotePath { get; private set; }

        public bool IsVisible
        {
            get { return isVisible; }
            set { Set(() => IsVisible, ref isVisible, value); }
        }

        public ICommand OpenReleaseNoteCommand { get; private set; }

        public ICommand CloseCommand { get; private set; }

        private void OpenReleaseNote()
        {
            System.Diagnostics.Process.Start(ReleaseNotePath);
            IsVisible = false;
        }
    }
}
