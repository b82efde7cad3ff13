/*
 * Collects scheduled work into a native thread graph, runs it, and exposes progress and
 * cancellation through a wrapped Progress object. SchedulePrepare and ScheduleProcess check the
 * target and hand this runner to it. The internal ThreadGraph property creates the graph on first
 * access under a lock. Run requires that graph, executes it with the native progress pointer, and
 * then always destroys it, so every batch must be rescheduled before the next Run. Progress events
 * are re-raised as the runner's own ProgressChanged and StepChanged.
 */
using System;
using System.Runtime.ExceptionServices;
using PelveNex.Interfaces;
using PelveNex.CorrectionEngine.Synchro;

namespace PelveNex.CorrectionEngine.Corrections
{
    public class AgentRunner : IDisposable
    {
        private bool m_disposed;

		/// <summary>
		/// The constructor subscribes to the Progress events so they can be forwarded.
		/// Dispose(true) removes those same handlers.
		/// </summary>
		public AgentRunner()
		{
			m_disposed = false;
            m_lock = new Object();
			m_progress = new Synchro.Progress();
            m_progress.ProgressChanged += RaiseProgressChanged;
            m_progress.StepChanged += RaiseStepChanged;
		}

		~AgentRunner()
		{
			Dispose(false);
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual unsafe void Dispose(bool d)
		{
            // The explicit path throws if already disposed, unsubscribes, and disposes Progress.
            // The finalizer path only frees the native graph.
            if (d)
            {
                if (m_disposed)
                {
                    throw(new ObjectDisposedException("Object already disposed"));
                }

                m_progress.ProgressChanged -= RaiseProgressChanged;
                m_progress.StepChanged -= RaiseStepChanged;
            }

            if (d)
            {
                m_progress.Dispose();
                m_progress = null;
                if (m_threadGraph != null)
                {
                    // The graph is destroyed first and its memory freed afterwards, mirroring how
                    // ThreadGraph builds it: it allocates with new_ and then constructs with
                    // ThreadGraph_ctor_1.
                    Module.ThreadGraph_dtor(m_threadGraph);
                    Module.delete_((void*) m_threadGraph);
                }
                m_threadGraph = null;
                m_disposed = true;
            }
            else
            {
                if (m_threadGraph != null)
                {
                    Module.ThreadGraph_dtor(m_threadGraph);
                    Module.delete_((void*) m_threadGraph);
                }
                m_threadGraph = null;
            }
		}

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

		public unsafe void Run()
		{
            // A graph exists only after some scheduling call has touched ThreadGraph. Without one,
            // Run throws InvalidOperationException.
            if (m_threadGraph == null)
                throw (new System.InvalidOperationException("You must call SchedulePrepare/ScheduleProcess before calling Run()"));

			try
			{
                Module.ThreadGraph_run(m_threadGraph, m_progress.ProgressPtr);
			}
			finally
			{
                // The finally block tears the graph down even when the native run throws. After
                // this point, a Run call with no new scheduling hits the InvalidOperationException
                // above.
                if (m_threadGraph != null)
                {
                    Module.ThreadGraph_dtor(m_threadGraph);
                    Module.delete_((void*)m_threadGraph);
                }

                m_threadGraph = null;
			}
		}

		public void Cancel()
		{
			// Cancel sets a flag in the native progress object, and IsCancelled reads it back
			// through TestCancel.
			m_progress.Cancel();
		}

		public void SchedulePrepare(Target target, UInt32 scale)
		{
            if (target == null)
                throw(new ArgumentNullException("target"));
			target.SchedulePrepare(this, scale);
		}

		public void ScheduleProcess(Target target, UInt32 scale, IRegion region)
		{
            if (target == null)
                throw(new ArgumentNullException("target"));
			target.ScheduleProcess(this, scale, region);
		}

		/// <summary>
		/// This overload passes a null region through to the three-argument ScheduleProcess.
		/// </summary>
		public void ScheduleProcess(Target target, UInt32 scale)
		{
            ScheduleProcess(target, scale, null);
		}

        public bool IsCancelled
        {
            get
            {
                return m_progress.TestCancel();
            }
        }

        public double ProgressionPercent
        {
            get
            {
                return m_progress.CurrentProgressPercent;
            }
        }

        public double Progression
        {
            get
            {
                return m_progress.CurrentProgress;
            }
        }

        public double Maximum
        {
            get
            {
                return m_progress.MaximumProgress;
            }
        }

        public string Step
        {
            get
            {
                return m_progress.CurrentStep;
            }
        }

		internal unsafe ThreadGraphNative* ThreadGraph
		{
			get
			{
                // The lock keeps concurrent first accesses from creating two graphs. Only the
                // first caller that finds the field null allocates.
                lock (m_lock)
                {
                    if (m_threadGraph == null)
                    {
                        // Raw memory is allocated first and then constructed in place. If the
                        // constructor throws, the block is deleted and the exception rethrown. If
                        // new_ returns null, the field stays null and null is returned.
                        ThreadGraphNative* node = (ThreadGraphNative*)Module.new_(sizeof(ThreadGraphNative));
                        try
                        {
                            m_threadGraph = ((node != null) ? Module.ThreadGraph_ctor_1(node) : null);
                        }
                        catch (Exception)
                        {
                            Module.delete_(node);
                            throw;
                        }
                    }
                }

                return m_threadGraph;
			}
		}

		internal unsafe ProgressNative* Progress
		{
			get
			{
				return m_progress.ProgressPtr;
			}
		}

        /// <summary>
        /// Forwarding does nothing when no one has subscribed to the runner's event.
        /// </summary>
        void RaiseProgressChanged(double current, double maximum)
        {
            if (ProgressChanged != null)
                ProgressChanged(current, maximum);
        }

        void RaiseStepChanged(string step)
        {
            if (StepChanged != null)
                StepChanged(step);
        }

		/// <summary>
		/// The native graph is owned by this runner. It is null between runs and is set again on
		/// the next ThreadGraph access.
		/// </summary>
		private unsafe ThreadGraphNative* m_threadGraph;
        public delegate void ProgressChangedHandler(double current, double maximum);
        public event ProgressChangedHandler ProgressChanged;
        public delegate void StepChangedHandler(string step);
        public event StepChangedHandler StepChanged;
		private Progress m_progress;
        private Object m_lock;
    }
}
