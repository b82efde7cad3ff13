using System;

namespace PelveNex.Undo
{
    /// <summary>
    /// A recorded change that can be undone; undoing gives the step that redoes it.
    /// </summary>
    public interface IUndo : IDisposable
    {
        /// <summary>
        /// False when the step recorded nothing, so UndoRedoManager.Close discards it.
        /// </summary>
        bool IsValid();

        IRedo Undo();

        string ToString();
    }

    /// <summary>
    /// An undone change that can be applied again; redoing gives the step that undoes it.
    /// </summary>
    public interface IRedo : IDisposable
    {
        IUndo Redo();

        string ToString();
    }
}
