using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight.Messaging;

namespace Solvanex.Mvvm.DialogBox
{
    /// <summary>
    /// Asks the view registered for the sender's token to ask for a name, starting from
    /// InitialValue and refusing ForbiddenValues; the view passes the name, or null when
    /// cancelled, to ProcessCallback.
    /// </summary>
    public class SaveAsDialogMessage : MessageBase
    {
        private readonly Action<string> callback;

        public SaveAsDialogMessage(string title, string acceptButtonLabel, string initialValue,
            IEnumerable<string> forbiddenValues, Action<string> callback)
        {
            Title = title;
            AcceptButtonLabel = acceptButtonLabel;
            InitialValue = initialValue;
            ForbiddenValues = forbiddenValues;
            this.callback = callback;
        }

        public string Title { get; private set; }

        public string AcceptButtonLabel { get; private set; }

        public string InitialValue { get; private set; }

        public IEnumerable<string> ForbiddenValues { get; private set; }

        /// <summary>
        /// Runs the callback with the name; without a callback nothing happens.
        /// </summary>
        public void ProcessCallback(string name)
        {
            if (callback != null)
                callback(name);
        }
    }
}
