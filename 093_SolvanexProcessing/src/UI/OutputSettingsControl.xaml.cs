/*
 * Code-behind of a WPF user control that declares four layout dependency properties. While the
 * control is loaded, it opens a folder browser dialog for each FolderBrowserDialogMessage sent
 * through the MVVM Light messenger. It also resets the text box wired to its LostFocus handler
 * when that box loses focus with a validation error.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using PelveNex.Extensibility;
using GalaSoft.MvvmLight.Messaging;
using Solvanex.Mvvm.DialogBox;
using PostSharp.Patterns.Diagnostics;
using PostSharp.Aspects.Dependencies;

namespace Solvanex.Processing.UI
{
    public partial class OutputSettingsControl : UserControl
    {
        #region Dependency properties

        /// <summary>
        /// No default is given, so LabelsGroupName is null until set; the other three properties
        /// default to a zero margin, collapsed advanced settings and visible separators.
        /// </summary>
        public static readonly DependencyProperty LabelsGroupNameProperty = DependencyProperty.Register("LabelsGroupName", typeof(string), typeof(OutputSettingsControl));
        public static readonly DependencyProperty LabelsMarginProperty = DependencyProperty.Register("LabelsMargin", typeof(Thickness), typeof(OutputSettingsControl), new PropertyMetadata(new Thickness(0)));
        public static readonly DependencyProperty AdvancedSettingsIsExpandedProperty = DependencyProperty.Register("AdvancedSettingsIsExpanded", typeof(bool), typeof(OutputSettingsControl), new PropertyMetadata(false));
        public static readonly DependencyProperty ShowSeparatorsProperty = DependencyProperty.Register("ShowSeparators", typeof(bool), typeof(OutputSettingsControl), new PropertyMetadata(true));

        public string LabelsGroupName
        {
            get { return (string)GetValue(LabelsGroupNameProperty); }
            set { SetValue(LabelsGroupNameProperty, value); }
        }

        public Thickness LabelsMargin
        {
            get { return (Thickness)GetValue(LabelsMarginProperty); }
            set { SetValue(LabelsMarginProperty, value); }
        }

        public bool AdvancedSettingsIsExpanded
        {
            get { return (bool)GetValue(AdvancedSettingsIsExpandedProperty); }
            set { SetValue(AdvancedSettingsIsExpandedProperty, value); }
        }


        public bool ShowSeparators
        {
            get { return (bool)GetValue(ShowSeparatorsProperty); }
            set { SetValue(ShowSeparatorsProperty, value); }
        }

        #endregion //Dependency properties

        #region Constructors and destructor

        public OutputSettingsControl()
        {
            InitializeComponent();
        }
 
        #endregion //Constructors and destructor

        #region Overridden base control methods

        /// <summary>
        /// The folder-picker message is subscribed on Loaded and unsubscribed on Unloaded. While loaded,
        /// every FolderBrowserDialogMessage sent opens the dialog from this control.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            Loaded += OnLoaded;
        }

        #endregion //Overridden base control methods

        #region Event handlers

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps exactly one Unloaded handler and one messenger
            // registration when Loaded fires again after the control is attached once more.
            Unloaded -= OnUnloaded;
            Unloaded += OnUnloaded;
            Messenger.Default.Unregister<FolderBrowserDialogMessage>(this, BrowseFolder);
            Messenger.Default.Register<FolderBrowserDialogMessage>(this, BrowseFolder);
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // The handler removes itself, and OnLoaded adds it back on the next load.
            Unloaded -= OnUnloaded;
            Messenger.Default.Unregister<FolderBrowserDialogMessage>(this, BrowseFolder);
        }

        #endregion //Event handlers

        private void BrowseFolder(FolderBrowserDialogMessage message)
        {
            if (null == message)
            {
                throw new ArgumentNullException("message");
            }

            // Only an OK result passes the chosen folder path to the message's callback; any other
            // result does nothing.
            if (message.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                message.Execute(message.Dialog.SelectedPath);
            }
        }

        #region Event handlers

        private void OnCustomIccProfileTextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            var textBox = (TextBox)sender;
            // When the typed text failed validation, UpdateTarget reloads the text from the bound
            // source value, which discards the invalid entry on focus loss.
            if (System.Windows.Controls.Validation.GetHasError(textBox))
            {
                var bindingExpression = textBox.GetBindingExpression(TextBox.TextProperty);
                if (null != bindingExpression)
                {
                    bindingExpression.UpdateTarget();
                }
            }
        }
        #endregion
    }
}
