/*
 * Shows dialogs for whatever object is its DataContext. It subscribes to the default MvvmLight
 * Messenger with the data context as token, so only open-file and message-box messages sent with
 * that token reach it. An open-file message is shown owned by the containing window, and its
 * callback gets the chosen file name, or null when cancelled. A message-box message is shown
 * through LandeZaMessageBox, and its callback gets the button result. Subscriptions follow
 * DataContext changes and are dropped in the finalizer.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Solvanex.Mvvm.DialogBox;
using Solvanex.UI.DialogBox;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.Win32;

namespace Solvanex.Correction.ICC.Controls {
	[SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance")]
	public partial class IccComboBox : System.Windows.Controls.ComboBox {
		public IccComboBox() {
			InitializeComponent();

			DataContextChanged += OnDataContextChanged;
		}

		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
			//unregister exists messenger for the old dataContext
			if (e.OldValue != null) {
				Messenger.Default.Unregister<ShowDialogMessage<OpenFileDialog>>(this, ShowOpenDialog);
				Messenger.Default.Unregister<LandeZaDialogMessage>(this, ShowMessageBox);
			}

			if (e.NewValue != null) {
				Messenger.Default.Register<ShowDialogMessage<OpenFileDialog>>(this, e.NewValue, ShowOpenDialog);
				Messenger.Default.Register<LandeZaDialogMessage>(this, e.NewValue, ShowMessageBox);
			}
		}

		~IccComboBox() {
			Messenger.Default.Unregister<ShowDialogMessage<OpenFileDialog>>(this, ShowOpenDialog);
			Messenger.Default.Unregister<LandeZaDialogMessage>(this, ShowMessageBox);
		}

		private void ShowOpenDialog<T>(ShowDialogMessage<T> obj) where T : FileDialog, new() {
			if (obj.Instance.ShowDialog(Window.GetWindow(this)) == true) {
				obj.Execute(obj.Instance.FileName);
			}
			else {
				obj.Execute(null);
			}
		}

		private void ShowMessageBox(LandeZaDialogMessage message) {
			var landezaMessageBoxResult = LandeZaMessageBox.Show(
				Window.GetWindow(this),
				message.Content,
				Application.Current.MainWindow.Title,
				message.Button,
				message.Icon
				);

			message.ProcessCallback(landezaMessageBoxResult);
		}
	}
}
