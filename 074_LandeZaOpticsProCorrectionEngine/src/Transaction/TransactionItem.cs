/*
 * Records one parameter's change inside a transaction and can reapply either side of it. A missing
 * side means the parameter had no value, so it is removed rather than set.
 */
using System;

using PelveNex.CorrectionEngine.Settings;
using PelveNex.CorrectionEngine.Settings.Interfaces;

namespace LandeZa.OpticsPro.CorrectionEngine.Settings.Transaction
{
    internal class TransactionItem
    {
        private readonly ICorrectionParameter correctionParameter;
        private ValueChangedEventArgs valueChangedArgs;

        public TransactionItem(ICorrectionParameter correctionParameter, ValueChangedEventArgs valueChangedArgs)
        {
            this.correctionParameter = correctionParameter;
            this.valueChangedArgs = valueChangedArgs;
        }


        internal Type CorrectionType { get { return correctionParameter.CorrectionType; } }

        internal string PropertyName { get { return correctionParameter.PropertyName; } }

        public void Undo()
        {
            if (valueChangedArgs.HasOldValue)
            {
                correctionParameter.SetValue(valueChangedArgs.OldValue, false);
            }
            else
            {
                correctionParameter.RemoveValue(false);
            }
        }

        public void Redo()
        {
            if (valueChangedArgs.HasNewValue)
            {
                correctionParameter.SetValue(valueChangedArgs.NewValue, false);
            }
            else
            {
                correctionParameter.RemoveValue(false);
            }
        }

        /// <summary>
        /// Only the later change's new value and its flag are passed to the recorded args, and the
        /// later event's OldValue is not used. This keeps repeated edits of a parameter in one
        /// transaction as a single item.
        /// </summary>
        public void Merge(ValueChangedEventArgs e)
        {
            valueChangedArgs.ReplaceNewValue(e.NewValue, e.HasNewValue);
        }
    }
}
