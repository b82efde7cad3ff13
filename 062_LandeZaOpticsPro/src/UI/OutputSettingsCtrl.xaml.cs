/*
 * Turns events raised inside this control into public events that carry a FileOutputSettings. Each
 * private handler casts its sender with "as", so a sender that is not a FileOutputSettings reaches
 * subscribers as null. An event with no subscribers is skipped. Only the begin-edit handler marks
 * its routed event handled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PelveNex.Extensibility;
using LandeZa.OpticsPro.OutputSettings;
using PelveNex.UI;

namespace LandeZa.OpticsPro.UI
{
    public partial class OutputSettingsCtrl : UserControl
    {
        #region Delegates

        /// <summary>
        /// All six delegates share one signature that takes the affected output settings.
        /// </summary>
        public delegate void UnvalidateOutputSettingHandler(FileOutputSettings os);

        public delegate void ValidateOutputSettingHandler(FileOutputSettings os);

        public delegate void DeleteOutputSettingHandler(FileOutputSettings os);

        public delegate void StartEditingHandler(FileOutputSettings os);

        public delegate void EndEditingHandler(FileOutputSettings os);

        public delegate void ActivateHandler(FileOutputSettings os);

        #endregion

        #region Events

        /// <summary>
        /// Cancel raises this "unvalidate" event, and Apply raises the validate event below.
        /// </summary>
        public event UnvalidateOutputSettingHandler OnUnvalidateOutputSetting;
        public event ValidateOutputSettingHandler OnValidateOutputSetting;
        public event DeleteOutputSettingHandler OnDeleteOutputSetting;
        public event StartEditingHandler OnStartEditing;
        public event EndEditingHandler OnEndEditing;
        public event ActivateHandler OnActivate;
        
        #endregion

        #region Constructors

        public OutputSettingsCtrl()
        {
            InitializeComponent();
        }

        #endregion

        #region Event Processing

        /// <summary>
        /// The sender itself is forwarded as the settings object, not any data from the event args.
        /// </summary>
        private void _OnCancel(object sender, EventArgs e)
        {
            if (OnUnvalidateOutputSetting != null)
                OnUnvalidateOutputSetting(sender as FileOutputSettings);
        }

        private void _OnApply(object sender, EventArgs e)
        {
            if (OnValidateOutputSetting != null)
                OnValidateOutputSetting(sender as FileOutputSettings);
        }

        private void _OnActivate(object sender, EventArgs e)
        {
            if (OnActivate != null)
                OnActivate(sender as FileOutputSettings);
        }

        private void _OnDelete(object sender, EventArgs e)
        {
            if (OnDeleteOutputSetting != null)
                OnDeleteOutputSetting(sender as FileOutputSettings);
        }

        private void _OnBeginOutputEdit(object sender, RoutedEventArgs e)
        {
            // Setting Handled before notifying stops this begin-edit event from bubbling to
            // ancestor elements; the end-edit handler leaves its event unhandled.
            e.Handled = true;
            if (OnStartEditing != null)
                OnStartEditing(sender as FileOutputSettings);
        }

        private void _OnEndOutputEdit(object sender, RoutedEventArgs e)
        {
            if (OnEndEditing != null)
                OnEndEditing(sender as FileOutputSettings);
        }

        #endregion
    }
}
