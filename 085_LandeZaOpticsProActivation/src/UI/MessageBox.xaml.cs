/*
 * Window that shows a MessageBoxViewModel and closes when one of its buttons reports a result. It
 * registers on the default Messenger with the view model as token, the same token each button
 * sends its MessageBoxResult with. The handler stores that result in Result before closing. Once
 * loaded, it moves keyboard focus to the default button.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Solvanex.UI.Helpers;
using GalaSoft.MvvmLight.Messaging;

namespace LandeZa.OpticsPro.Activation.UI
{
    public partial class MessageBox
    {
        public MessageBox(Window owner, string message, string title, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultButton, MessageBoxResult cancelButton)
        {
            InitializeComponent();

            Owner = owner;

            DataContext = new MessageBoxViewModel(message, title, button, icon, defaultButton, cancelButton);
            // Must follow the DataContext assignment, because the token has to be the view model
            // instance the buttons send to.
            Messenger.Default.Register<MessageBoxResult>(this, DataContext, ButtonPressed);

            Loaded += MessageBoxLoaded;
        }

        public MessageBoxResult Result { get; set; }

        #region Events

        protected override void OnClosed(EventArgs e)
        {
            // Unregisters so the Messenger stops calling a closed window.
            Messenger.Default.Unregister<MessageBoxResult>(this, ButtonPressed);

            base.OnClosed(e);
        }

        private void MessageBoxLoaded(object sender, RoutedEventArgs e)
        {
            // Detaches at once so focusing happens only on the first Loaded.
            Loaded -= MessageBoxLoaded;

            // Deferred to idle priority so the button containers exist when ContainerFromItem is
            // asked; if none is found, focus stays unchanged.
            Dispatcher.BeginInvoke(
                new Action(
                    () =>
                    {
                        // Falls back to the first button when none is default, e.g. a
                        // defaultButton outside the shown set; every button set maps to at least
                        // one result, so First has an item.
                        MessageBoxViewModel.MessageBoxButtonViewModel buttonVm = ((MessageBoxViewModel)DataContext).Buttons.FirstOrDefault(b => b.IsDefault) ?? ((MessageBoxViewModel)DataContext).Buttons.First();

                        DependencyObject uiElement = ButtonsItems.ItemContainerGenerator.ContainerFromItem(buttonVm);
                        if (uiElement != null)
                        {
                            Button button = UIHelper.FindChild<Button>(uiElement, null);
                            if (button != null)
                            {
                                button.Focus();
                            }
                        }
                    }), DispatcherPriority.SystemIdle);
        }

        private void ButtonPressed(MessageBoxResult button)
        {
            Result = button;
            Close();
        }

        #endregion
    }
}
