using System;

namespace PelveNex.CorrectionEngine.Settings
{
    /// <summary>
    /// Args containing old and new value of the settings, for Appkit !
    /// </summary>
    public class ValueChangedEventArgs : EventArgs
    {
        public ValueChangedEventArgs(object oldValue, bool hasOldValue, object newValue, bool hasNewValue)
        {
            OldValue = oldValue;
            HasOldValue = hasOldValue;
            NewValue = newValue;
            HasNewValue = hasNewValue;
        }

        /// <summary>
        /// Before and after values come with separate Has flags, so an unset value can be told
        /// apart from a null one.
        /// </summary>
        public object OldValue { get; private set; }
        public bool HasOldValue { get; private set; }
        public object NewValue { get; private set; }
        public bool HasNewValue { get; private set; }

        /// <summary>
        /// Allows to overwrite new value in computation chain
        /// </summary>
        /// <param name="newValue"></param>
        /// <param name="hasNewValue"></param>
        public void ReplaceNewValue(object newValue, bool hasNewValue)
        {
            HasNewValue = hasNewValue;
            NewValue = newValue;
        }
    }
}
