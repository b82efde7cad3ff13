/*
 * User control for the Import tab. It hosts an ImportTabFrame in the second grid row and a list of
 * import plugins. While loaded, it listens for progression-dialog messages to open or close the
 * modal ImportProgressionDialog. It also handles sticky-header clicks and routes paging keys to
 * the plugin list's scroll viewer.
 */
using System.Windows;
using System.Windows.Input;

using LandeZa.OpticsPro.Interfaces.ImportPlugin;

using Solvanex.Mvvm.DialogBox;
using Solvanex.UI.Extensions;
using Solvanex.UI.Helpers;

using PelveNex.UI.UI.Viewing;

using GalaSoft.MvvmLight.Messaging;
using System.Windows.Controls;

namespace LandeZa.OpticsPro.UI.ImportTab
{
	/// <summary>
	/// Logique d'interaction pour ImportTabItem.xaml
	/// </summary>
	public partial class ImportTabItem : UserControl
	{
		#region Life

		public ImportTabItem(ViewerContext viewerContext, ImportTabViewModel viewModel)
		{
			InitializeComponent();

			base.DataContext = viewModel;

			// The frame is built in code rather than in XAML because it needs the ViewerContext.
			// It is placed in row 1 of the grid named Grid and exposed through the ImportTabFrame
			// property.
			ImportTabFrame importTabFrame = new ImportTabFrame(viewerContext);
			Grid.SetRow(importTabFrame, 1);
			Grid.Children.Add(importTabFrame);
			this.ImportTabFrame = importTabFrame;
		}

		#endregion

		#region Properties

		internal ImportTabFrame ImportTabFrame { get; private set; }

		#endregion Properties

		#region Event Handlers

		private void ImportTabItem_OnLoaded(object sender, System.Windows.RoutedEventArgs e)
		{
			// Registration lasts only while the control is loaded, so an unloaded tab receives no
			// dialog messages.
			Messenger.Default.Register<ImportProgressionDialogMessage>(this, ShowCreateDialogMessage);
		}

		private void ImportTabItem_OnUnloaded(object sender, System.Windows.RoutedEventArgs e)
		{
			Messenger.Default.Unregister<ImportProgressionDialogMessage>(this, ShowCreateDialogMessage);
		}

		private void ShowCreateDialogMessage(ImportProgressionDialogMessage message)
		{
			if (message.Show)
			{
				importProgressionDialog = new ImportProgressionDialog
													{
														DataContext = message.ViewModel,
														Owner = System.Windows.Application.Current.MainWindow
													};
				// ShowDialog does not return until the dialog closes. The dialog's closing handler
				// blocks every close until a later message with Show false sets DialogResult.
				importProgressionDialog.ShowDialog();
			}
			else
			{
				if (importProgressionDialog != null && importProgressionDialog.IsVisible)
				{
					// DialogResult must be set before Close, or OnWindowClosing cancels the close.
					// The field is then cleared, and a repeated hide message does nothing.
					importProgressionDialog.DialogResult = true;
					importProgressionDialog.Close();
					importProgressionDialog = null;
				}
			}
		}

		private void OnStickyHeaderLeftMouseButtonUpHandler(object sender, MouseButtonEventArgs e)
		{
			FrameworkElement header = sender as FrameworkElement;
			if (header != null)
			{
				// The clicked header's data item maps back to its list container. The plugin gets
				// the first chance to centre its own selection, and if there is no plugin or it
				// returns false, the container is scrolled into view.
				FrameworkElement container = this.ListOfImportPlugins.ItemContainerGenerator.ContainerFromItem(header.DataContext) as FrameworkElement;
				if (container != null)
				{
					IImportPlugin importPlugin = container.DataContext as IImportPlugin;
					if (importPlugin == null || !importPlugin.BringSelectionIntoCenter())
					{
						container.BringIntoStickyHeaderedView(true);
					}
				}
			}
			// Handled stays false so the mouse-up keeps routing to other handlers.
			e.Handled = false;
		}

		#endregion Event Handlers

		private void OnPreviewKeyDown(object sender, KeyEventArgs e)
		{
			ScrollViewer sv = UIHelper.FindChild<ScrollViewer>(this.ListOfImportPlugins, null);
			// Keys typed into a TextBox are left alone, so Home and End still move the caret
			// there.
			if ((sv != null) && !(e.OriginalSource is TextBox))
			{
				e.Handled = true;
				switch (e.Key)
				{
					case Key.PageUp: sv.PageUp(); return;
					case Key.PageDown: sv.PageDown(); return;
					case Key.Home: sv.ScrollToHome(); return;
					case Key.End: sv.ScrollToEnd(); return;
				}
				// The keys not listed above pass on unhandled, because Handled is set to true only
				// on the paging keys.
				e.Handled = false;
			}
		}
		private ImportProgressionDialog importProgressionDialog;
	}
}
