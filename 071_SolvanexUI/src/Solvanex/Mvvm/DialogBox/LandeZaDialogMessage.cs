using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight.Messaging;
using PelveNex.UI;

namespace Solvanex.Mvvm.DialogBox
{
    /// <summary>
    /// Asks the view registered for the sender's token to show a LandeZaMessageBox. Content is the
    /// text; the view passes the button the user pressed to ProcessCallback.
    /// </summary>
    public class LandeZaDialogMessage : GenericMessage<string>
    {
        private readonly Dictionary<LandeZaMessageBoxResult, string> overriddenButtonCaptions =
            new Dictionary<LandeZaMessageBoxResult, string>();

        // CTORs **************************************************************
        public LandeZaDialogMessage(string content, LandeZaMessageBoxButton button = LandeZaMessageBoxButton.Ok,
            LandeZaMessageBoxImage icon = LandeZaMessageBoxImage.None, Action<LandeZaMessageBoxResult> callback = null)
            : this(content, string.Empty, icon, button, LandeZaMessageBoxResult.None, LandeZaMessageBoxResult.Cancel, callback)
        {
        }

        public LandeZaDialogMessage(string content, string caption, LandeZaMessageBoxImage icon, LandeZaMessageBoxButton button,
            LandeZaMessageBoxResult defaultResult, LandeZaMessageBoxResult cancelResult, Action<LandeZaMessageBoxResult> callback = null)
            : base(content)
        {
            Caption = caption;
            Icon = icon;
            Button = button;
            DefaultResult = defaultResult;
            CancelResult = cancelResult;
            Callback = callback;
        }

        // Public properties **************************************************
        public string Caption { get; set; }

        public LandeZaMessageBoxImage Icon { get; set; }

        public LandeZaMessageBoxButton Button { get; set; }

        public LandeZaMessageBoxResult DefaultResult { get; set; }

        public LandeZaMessageBoxResult CancelResult { get; set; }

        public Action<LandeZaMessageBoxResult> Callback { get; private set; }

        /// <summary>
        /// Captions that replace the default ones, by button; empty when none was overridden.
        /// </summary>
        public IDictionary<LandeZaMessageBoxResult, string> OverriddenButtonCaptions
        {
            get { return overriddenButtonCaptions; }
        }

        // Public methods *****************************************************
        /// <summary>
        /// The button of this result shows caption instead of its default text; a second call
        /// for the same result replaces the first.
        /// </summary>
        public void OverrideButtonCaption(LandeZaMessageBoxResult result, string caption)
        {
            overriddenButtonCaptions[result] = caption;
        }

        /// <summary>
        /// Runs the callback with the user's answer; without a callback nothing happens.
        /// </summary>
        public void ProcessCallback(LandeZaMessageBoxResult result)
        {
            if (Callback != null)
                Callback(result);
        }
    }
}
