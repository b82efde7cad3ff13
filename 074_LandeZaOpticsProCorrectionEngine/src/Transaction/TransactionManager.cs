/*
 * Keeps undo and redo stacks of transactions and a nesting counter, so nested BeginTransaction
 * calls form one undo step. The outermost begin clears the redo stack and opens a new transaction,
 * and changes then accumulate into it. The matching outermost end pushes that transaction on the
 * undo stack unless it recorded nothing. Each begin pushes a selection that its matching end pops
 * and hands back.
 */
using System.Collections.Generic;

using LandeZa.OpticsPro.CorrectionEngine.Settings.Interfaces;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Settings;
using PelveNex.CorrectionEngine.Settings.Interfaces;

namespace LandeZa.OpticsPro.CorrectionEngine.Settings.Transaction
{
    internal class TransactionManager : ITransactionManager
    {
        private readonly Stack<Transaction> undoTransactions = new Stack<Transaction>();
        private readonly Stack<Transaction> redoTransactions = new Stack<Transaction>();
        private readonly object transactionLock = new object();
        private readonly Stack<IEnumerable<ICorrectionSettingsController>> selectionControllers = new Stack<IEnumerable<ICorrectionSettingsController>>();
        private Transaction currentTransaction;
        /// <summary>
        /// Current nesting depth; it is nonzero exactly while currentTransaction is open.
        /// </summary>
        private uint transactionCounter;

        public bool CanUndo
        {
            get
            {
                lock (transactionLock)
                {
                    return undoTransactions.Count > 0;
                }
            }
        }

        public bool CanRedo
        {
            get
            {
                lock (transactionLock)
                {
                    return redoTransactions.Count > 0;
                }
            }
        }

        public bool IsInTransaction
        {
            get
            {
                return transactionCounter != 0;
            }
        }

        public void AppendToTransaction(ICorrectionParameter correctionParameter, ValueChangedEventArgs e)
        {
            lock (transactionLock)
            {
                IEnumerable<ICorrectionSettingsController> selection = null;
                // Wrapping one change in its own begin and end makes it a one-change undo step
                // when no transaction is open, and merges it into the current one otherwise.
                BeginTransaction(selection);
                currentTransaction.Add(correctionParameter, e);
                EndTransaction(out selection);
            }
        }

        public uint BeginTransaction(IEnumerable<ICorrectionSettingsController> selection)
        {
            lock (transactionLock)
            {
                if (transactionCounter == 0)
                {
                    // Any new outermost transaction discards redo history, even one that ends
                    // empty. For example, undo, then begin and end with no change, and CanRedo is
                    // false.
                    redoTransactions.Clear();
                    currentTransaction = new Transaction();
                }

                selectionControllers.Push(selection);

                transactionCounter++;
            }

            // Returns the depth before this call, which is 0 for the outermost begin.
            return transactionCounter - 1;
        }

        public uint EndTransaction(out IEnumerable<ICorrectionSettingsController> selection)
        {
            lock (transactionLock)
            {
                if (transactionCounter == 0)
                {
                    throw new System.InvalidOperationException("Not in a transaction");
                }

                // Selections pop in reverse order, so each end gets back what its matching begin
                // pushed.
                selection = selectionControllers.Pop();

                transactionCounter--;

                if (transactionCounter == 0)
                {
                    if (!currentTransaction.IsEmpty())
                    {
                        undoTransactions.Push(currentTransaction);
                    }

                    currentTransaction = null;
                }
            }

            return transactionCounter;
        }

        public IEnumerable<TransactionItem> Undo()
        {
            lock (transactionLock)
            {
                // CanUndo takes the same lock again; lock is reentrant on one thread, so this does
                // not block.
                if (!CanUndo)
                {
                    return null;
                }

                var transaction = undoTransactions.Pop();
                redoTransactions.Push(transaction);

                // The transaction is already on the redo stack, but its values change only as the
                // caller enumerates the returned sequence, after the lock is released.
                return transaction.Undo();
            }
        }

        public IEnumerable<TransactionItem> Redo()
        {
            lock (transactionLock)
            {
                if (!CanRedo)
                {
                    return null;
                }

                var transaction = redoTransactions.Pop();
                undoTransactions.Push(transaction);

                return transaction.Redo();
            }
        }
    }
}
