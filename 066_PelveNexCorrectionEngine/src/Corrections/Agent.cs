/*
 * Wraps a native correction agent pointer and exposes two events that report, with a target name
 * and scale, when a target finishes preparing or processing. Dispose(true) first clears the native
 * target-changed delegate and then deletes the native delegate and agent objects. The finalizer
 * reaches the same deletes without clearing the delegate. SetProfile hands a nonzero native
 * calibration module pointer straight to the native agent.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using PelveNex.CorrectionEngine.Collection;
using PelveNex.CorrectionEngine.Images;
using PelveNex.Interfaces;
using PelveNex.CorrectionEngine.Runtime;

namespace PelveNex.CorrectionEngine.Corrections
{

	public sealed class Agent : IDisposable
	{
        /// <summary>
        /// Both events carry the target name so that each Target subscriber can filter down to its
        /// own name, as Target.RaiseTargetDidPrepare and RaiseTargetDidProcess do.
        /// </summary>
        public event TargetDidPrepareHandler TargetDidPrepare;
        public event TargetDidProcessHandler TargetDidProcess;

        public delegate void TargetDidPrepareHandler(string name, uint scale, IImage image, Dictionary correctionSettings, Error error);
        public delegate void TargetDidProcessHandler(string name, uint scale, IRegion region, IImage image, Dictionary correctionSettings, Error error);

        public unsafe void RemoveAllTargets()
		{
			Module.Agent_removeAllTargets(m_agent);
		}

        private bool m_disposed;

		~Agent()
		{
			Dispose(false);
		}

		[HandleProcessCorruptedStateExceptions]
		protected unsafe void Dispose(bool d)
		{
            if (d)
            {
                if (m_disposed)
                {
                    // An explicit second Dispose throws ObjectDisposedException instead of freeing
                    // the native objects again.
                    throw(new ObjectDisposedException("Object already disposed"));
                }

                // The native agent is told to drop its delegate before the delegate object is
                // deleted below.
                Module.Agent_setTargetDidChangeDelegate(m_agent, null);
                m_disposed = true;
            }

            Module.delete_(m_delegate);
            Module.delete_(m_agent);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		public unsafe void SetProfile(IntPtr profile)
		{
            // A zero pointer is rejected with an ArgumentException whose message is the parameter
            // name. Any other value is cast and passed on unchecked.
            if (profile == IntPtr.Zero)
                throw new System.ArgumentException("profile");

            LandeZa.AppKit.Calibration.CalibrationModule* profileModule = (LandeZa.AppKit.Calibration.CalibrationModule*)profile.ToPointer();
            Module.Agent_setProfile(m_agent, profileModule);
		}

		private unsafe LandeZa.AppKit.Corrections.Agent* m_agent;
        private unsafe TargetChangedDelegate* m_delegate;
        private GCHandle m_targetChangedHandle;
    }
}
