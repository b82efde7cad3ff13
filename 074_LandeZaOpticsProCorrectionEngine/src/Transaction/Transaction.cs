/*
 * Collects the parameter changes of one undoable step, one item per parameter, and replays them
 * backwards or forwards. Undo and Redo are lazy iterators: a change is applied only when the
 * caller enumerates to that item.
 */
using System.Collections.Generic;

using PelveNex.CorrectionEngine.Settings;
using PelveNex.CorrectionEngine.Settings.Interfaces;

namespace LandeZa.OpticsPro.CorrectionEngine.Settings.Transaction
{
    internal class Transaction
    {
        private readonly Dictionary<ICorrectionParameter, TransactionItem> items = new Dictionary<ICorrectionParameter, TransactionItem>();

        public bool IsEmpty()
        {
            return items.Count == 0;
        }

        public void Add(ICorrectionParameter correctionParameter, ValueChangedEventArgs e)
        {
            TransactionItem item = null;

            // A change whose two sides both exist and compare equal with == is dropped, so it
            // neither creates an item nor merges into one.
            if (e.HasNewValue && e.HasOldValue && e.OldValue == e.NewValue)
            {
                return;
            }

            if (items.TryGetValue(correctionParameter, out item))
            {
                item.Merge(e);
            }
            else
            {
                items.Add(correctionParameter, new TransactionItem(correctionParameter, e));
            }
        }

        public IEnumerable<TransactionItem> Undo()
        {
            foreach (var item in items.Values)
            {
                item.Undo();
                yield return item;
            }
        }

        public IEnumerable<TransactionItem> Redo()
        {
            foreach (var item in items.Values)
            {
                item.Redo();
                yield return item;
            }
        }
    }
}
