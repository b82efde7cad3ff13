/*
 * Keeps an undo history capped at s_iUndoLimit entries and an unbounded redo stack. An action is
 * staged with Open, and Close either pushes it onto the undo history, when it reports IsValid, or
 * disposes it. Undo pops entries and pushes each IRedo they return onto the redo stack; Redo does
 * the reverse. Dispose disposes everything held and nulls both stacks, so the manager cannot be
 * used afterwards.
 */
using System;
using System.Collections.Generic;

namespace PelveNex.Undo
{
    public class UndoRedoManager : IDisposable
    {
        /// <summary>
        /// Read by each instance's field initializer, so changing it affects only managers created
        /// afterwards.
        /// </summary>
        protected static int s_iUndoLimit = 100;

        protected LimitedStack<IUndo> m_undo = new LimitedStack<IUndo>(s_iUndoLimit);
        protected Stack<IRedo>        m_redo = new Stack<IRedo>();

        #region Undo management
        public bool CanUndo
        {
            get
            {
                return (m_undo.Count != 0);
            }
        }

        public bool CanRedo
        {
            get
            {
                return (m_redo.Count != 0);
            }
        }

        public bool Undo(int i_steps)
        {
            bool bOk = false;

            // Clamping bounds the loop to available entries; asking for 5 steps with 2 entries
            // runs twice.
            int iSteps = Math.Min(i_steps, m_undo.Count);
            for ( ; 0 != iSteps; iSteps--)
            {
                IUndo undo = m_undo.Pop();
                if (null != undo)
                {
                    // An entry whose Undo returns null leaves both stacks without replacement; the
                    // result is true if at least one step produced a redo.
                    IRedo redo = undo.Undo();
                    if (null != redo)
                    {
                        bOk = true;
                        m_redo.Push(redo);
                    }
                }
            }

            return bOk;
        }

        public bool Redo(int i_steps)
        {
            bool bOk = false;

            int iSteps = Math.Min(i_steps, m_redo.Count);
            for ( ; 0 != iSteps; iSteps--)
            {
                IRedo redo = m_redo.Pop();
                if (null != redo)
                {
                    // Same pattern as Undo: a null result drops the entry, and true means at least
                    // one step moved back to the undo history.
                    IUndo undo = redo.Redo();
                    if (null != undo)
                    {
                        bOk = true;
                        m_undo.Push(undo);
                    }
                }
            }

            return bOk;
        }
        #endregion

        #region Open/Close Undo support
        protected IUndo m_current = null;
        public IUndo Current
        {
            get
            {
                return m_current;
            }
        }

        public bool IsCurrently
        {
            get
            {
                return (null != m_current);
            }
        }

        /// <summary>
        /// Only one action can be open at a time; a second Open fails until Close clears the
        /// current one.
        /// </summary>
        public bool Open(IUndo i_undo)
        {
            if (null != m_current)
            {
                return false;
            }

            m_current = i_undo;
            return true;
        }

        public bool Close(Type i_type)
        {
            if (null == m_current)
            {
                return false;
            }

            // Make sure the type we close is the right one
            Type typeCurrent = m_current.GetType();
            // Either direction of assignability is accepted, so closing with a base or derived
            // type of the open action succeeds.
            if (   (false == typeCurrent.IsAssignableFrom(i_type))
                && (false == i_type.IsAssignableFrom(typeCurrent))
               )
            {
                return false;
            }

            if ( m_current.IsValid() )
            {
                m_undo.Push(m_current);
                m_current = null;
                // Recording a new action invalidates the redo history, so its entries are disposed
                // before clearing.
                foreach (IRedo redo in m_redo)
                {
                    redo.Dispose();
                }
                m_redo.Clear();
            }
            else
            {
                // An invalid action is discarded, but Close still returns true because the open
                // action was closed.
                m_current.Dispose();
                m_current = null;
            }

            return true;
        }
        #endregion

        public void Dispose()
        {
            if (null != m_current)
            {
                m_current.Dispose();
                m_current = null;
            }

            foreach (IUndo undo in m_undo)
            {
                undo.Dispose();
            }
            m_undo.Clear();
            m_undo = null;

            foreach (IRedo redo in m_redo)
            {
                redo.Dispose();
            }
            m_redo.Clear();
            m_redo = null;
        }
    }
}
