namespace PelveNex.UI.UI.Tools
{
    using System;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Media;

    using PelveNex.UI.UI;
    using PelveNex.UI.UI.Tools;

    using Solvanex.Mvvm.DialogBox;
    using Solvanex.UI.Helpers;

    using GalaSoft.MvvmLight.Messaging;

    /// <summary>
    /// <para>
    /// Describes a border that shows the color dialog
    /// requested by its data context while it is visible.
    /// </para>
    /// </summary>
    public partial class ColorBox
    {
        // constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorBox"/> class.
        /// </summary>
        public ColorBox()
        {
            this.InitializeComponent();

            this.RegisterEvents();
        }

        private void RegisterEvents()
        {
            // Message handling follows visibility, so only a visible box can open a dialog.
            this.IsVisibleChanged += this.OnIsVisibleChanged;
        }

        /// <summary>
        /// Respond to Visibility changes
        /// </summary>
        /// <param name="sender">This instance</param>
        /// <param name="e">Parameters of the event</param>
        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue holds the boxed new IsVisible value.
            if ((bool)e.NewValue)
            {
                this.RegisterShowColorDialogHandler();
            }
            else
            {
                this.UnregisterShowColorDialogHandler();
            }
        }

        /// <summary>
        /// Registers the color dialog show handler
        /// </summary>
        private void RegisterShowColorDialogHandler()
        {
            // The DataContext at the moment the box becomes visible is used as the token. Only
            // messages sent with that same token reach this box. If the DataContext changes while
            // the box is visible, the old token stays in use until the box is hidden and shown
            // again.
            Messenger.Default.Register<ColorDialogMessage>(this, DataContext, this.ShowColorDialog);
        }

        /// <summary>
        /// Unregisters the color dialog show handler
        /// </summary>
        private void UnregisterShowColorDialogHandler()
        {
            // This removes the handler for this box whatever token it was registered with.
            Messenger.Default.Unregister<ColorDialogMessage>(this, this.ShowColorDialog);
        }

        /// <summary>
        /// Show the color dialog.
        /// </summary>
        /// <param name="message">The message</param>
        private void ShowColorDialog(ColorDialogMessage message)
        {
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }

            // The enclosing WPF window owns the Windows Forms dialog, so the dialog is modal to
            // that window.
            var owner = new Win32Window(UIHelper.FindParent<Window>(this));
            if (message.Dialog.ShowDialog(owner) == DialogResult.OK)
            {
                // The callback runs only on OK. A cancelled dialog leaves everything unchanged.
                message.Execute(message.Dialog.Color, message.Dialog.CustomColors);
            }
        }
    }
}
