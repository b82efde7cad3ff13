/*
 * Shows a modal message box and returns the button the user chose. The static Show overloads run
 * ShowCore on the application dispatcher, calling it synchronously from other threads. ShowCore
 * picks an owner, fixes the default and cancel buttons for the known button sets, and blocks on
 * ShowDialog. The window receives the choice as a Messenger message tokened by its own view model,
 * stores it in Result and closes, and OnClosed drops that registration. Once the window is loaded,
 * focus moves to the default button at idle priority.
 */
using System;
using System.Windows;
using Solvanex.UI.Controls;
using Solvanex.UI.Helpers;
using Solvanex.Mvvm.DialogBox;
using PelveNex.UI;
using GalaSoft.MvvmLight.Messaging;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Linq;
using System.Collections;

namespace Solvanex.UI.DialogBox
{
    /// <summary>
    /// Interaction logic for LandeZaMessageBox.xaml
    /// </summary>
    public partial class LandeZaMessageBox : DopWindow
    {
        /// <summary>
        /// Backing field for Result; if the window closes without a button message, it keeps the
        /// enum's default value.
        /// </summary>
        private LandeZaMessageBoxResult result;
        public LandeZaMessageBox(string message, string title, LandeZaMessageBoxButton button, LandeZaMessageBoxImage icon, LandeZaMessageBoxResult defaultButton, LandeZaMessageBoxResult cancelButton, IDictionary<LandeZaMessageBoxResult, string> overriddenButtonCaptions)
        {
            InitializeComponent();
            DataContext = new LandeZaMessageBoxViewModel(message, title, button, icon, defaultButton, cancelButton, overriddenButtonCaptions);
            // The DataContext token limits delivery to messages sent with this box's own view
            // model, so a press in one open box does not close another.
            Messenger.Default.Register<LandeZaMessageBoxResult>(this, DataContext, ButtonPressed);

            Loaded += LandeZaMessageBoxLoaded;
        }

        private void LandeZaMessageBoxLoaded(Object sender, RoutedEventArgs e)
        {
            // Detached on the first run so focus is set only once.
            Loaded -= LandeZaMessageBoxLoaded;
            SetFocusAsync();
        }

        private void SetFocusAsync()
        {
            // SystemIdle lets pending layout and rendering run first, so ButtonsItems has
            // generated its button containers before SetFocus looks them up.
            Dispatcher.BeginInvoke(new Action(SetFocus), DispatcherPriority.SystemIdle);
        }

        private void SetFocus()
        {
            // First throws InvalidOperationException if no button is marked IsDefault.
            var button = ((LandeZaMessageBoxViewModel)DataContext).Buttons.First(b => b.IsDefault);
            var container = ButtonsItems.ItemContainerGenerator.ContainerFromItem(button);
            // ContainerFromItem returns null when no container was generated for the item; focus
            // is then left where it is.
            if (container != null)
            {
                var actualButton = UIHelper.FindChild<System.Windows.Controls.Button>(container, null);
                actualButton?.Focus();
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            // Drops the Messenger registration for this window so it no longer receives results
            // after closing.
            Messenger.Default.Unregister<LandeZaMessageBoxResult>(this, ButtonPressed);
            base.OnClosed(e);
        }

        private void ButtonPressed(LandeZaMessageBoxResult button)
        {
            Result = button;
            // Closing ends ShowDialog in ShowCore, which then reads Result.
            Close();
        }

        public LandeZaMessageBoxResult Result
        {
            get { return result; }
            set { result = value; }
        }

        public static LandeZaMessageBoxResult Show(string message, string title = default(string), LandeZaMessageBoxButton button = default(LandeZaMessageBoxButton), LandeZaMessageBoxImage icon = LandeZaMessageBoxImage.None, LandeZaMessageBoxResult defaultFocusedButton = default(LandeZaMessageBoxResult), LandeZaMessageBoxResult cancelButton = LandeZaMessageBoxResult.Cancel, bool topMost = false)
        {
            return Show(null, message, title, button, icon, defaultFocusedButton, cancelButton, topMost, null);
        }

        public static LandeZaMessageBoxResult Show(Window owner, string message, string title = default(string), LandeZaMessageBoxButton button = default(LandeZaMessageBoxButton), LandeZaMessageBoxImage icon = LandeZaMessageBoxImage.None, LandeZaMessageBoxResult defaultFocusedButton = default(LandeZaMessageBoxResult), LandeZaMessageBoxResult cancelButton = LandeZaMessageBoxResult.Cancel, bool topMost = false, IDictionary<LandeZaMessageBoxResult, string> overrides = null)
        {
            // On the UI thread ShowCore runs directly; otherwise Invoke blocks the caller until
            // the dialog closes and hands back its result.
            if (Application.Current.Dispatcher.CheckAccess())
            {
                return ShowCore(owner, message, title, button, icon, defaultFocusedButton, cancelButton, topMost, overrides);
            }
            return (LandeZaMessageBoxResult)Application.Current.Dispatcher.Invoke(new Func<LandeZaMessageBoxResult>(() => ShowCore(owner, message, title, button, icon, defaultFocusedButton, cancelButton, topMost, overrides)), null);
        }

        private static LandeZaMessageBoxResult ShowCore(Window owner, string message, string title, LandeZaMessageBoxButton button, LandeZaMessageBoxImage icon, LandeZaMessageBoxResult defaultFocusedButton, LandeZaMessageBoxResult cancelButton, bool topMost, IDictionary<LandeZaMessageBoxResult, string> textOverrides)
        {
            if (owner == null)
            {
                // SingleOrDefault gives null when no window is active, leaving the box unowned,
                // and throws if more than one window reports IsActive.
                owner = Application.Current.Windows.Cast<Window>().SingleOrDefault(x => x.IsActive);
            }
            if (title == null)
            {
                title = string.Empty;
            }
            // For the five listed button sets, the caller's default and cancel choices are
            // overwritten. For example, YesNo always focuses Yes and treats No as cancel, and Ok
            // uses Ok for both. Any other value keeps the caller's choices.
            switch (button)
            {
                case LandeZaMessageBoxButton.Ok:
                    defaultFocusedButton = LandeZaMessageBoxResult.Ok;
                    cancelButton = LandeZaMessageBoxResult.Ok;
                    break;
                case LandeZaMessageBoxButton.OkCancel:
                    defaultFocusedButton = LandeZaMessageBoxResult.Ok;
                    cancelButton = LandeZaMessageBoxResult.Cancel;
                    break;
                case LandeZaMessageBoxButton.YesNo:
                    defaultFocusedButton = LandeZaMessageBoxResult.Yes;
                    cancelButton = LandeZaMessageBoxResult.No;
                    break;
                case LandeZaMessageBoxButton.YesNoCancel:
                    defaultFocusedButton = LandeZaMessageBoxResult.Yes;
                    cancelButton = LandeZaMessageBoxResult.Cancel;
                    break;
                case LandeZaMessageBoxButton.YesCancel:
                    defaultFocusedButton = LandeZaMessageBoxResult.Yes;
                    cancelButton = LandeZaMessageBoxResult.Cancel;
                    break;
            }
            var landeZaMessageBox = new LandeZaMessageBox(message, title, button, icon, defaultFocusedButton, cancelButton, textOverrides)
            {
                Owner = owner,
                Topmost = topMost,
            };

            landeZaMessageBox.ShowDialog();
            return landeZaMessageBox.Result;
        }
    }
}
