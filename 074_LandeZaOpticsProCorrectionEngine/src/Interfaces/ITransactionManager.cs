/*
 * Declares undo and redo bookkeeping for correction parameter edits. A transaction begins with a
 * selection of settings controllers, value changes are appended to it, and ending it hands the
 * selection back. Undo and Redo return transaction items.
 */
using System.Collections.Generic;
using LandeZa.OpticsPro.CorrectionEngine.Settings.Transaction;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.CorrectionEngine.Settings;
using PelveNex.CorrectionEngine.Settings.Interfaces;

namespace LandeZa.OpticsPro.CorrectionEngine.Settings.Interfaces
{
  internal interface ITransactionManager
  {
    bool CanUndo { get; }

    bool CanRedo { get; }

    bool IsInTransaction { get; }

    void AppendToTransaction(ICorrectionParameter correctionParameter, ValueChangedEventArgs e);

    uint BeginTransaction(IEnumerable<ICorrectionSettingsController> selection);

    uint EndTransaction(out IEnumerable<ICorrectionSettingsController> selection);

    IEnumerable<TransactionItem> Undo();

    IEnumerable<TransactionItem> Redo();
  }
}
