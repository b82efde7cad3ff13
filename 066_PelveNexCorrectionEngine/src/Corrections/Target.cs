/*
 * A named handle to one target inside an Agent, with a fixed mode. Scheduling, output, parameter
 * and error calls are forwarded to the Agent, which receives this Target so it knows which target
 * is meant. The Agent's completion events carry a target name. Each Target subscribes at
 * construction and re-raises, without the name, only those events whose name equals its own.
 * Dispose detaches from the Agent and, on the explicit path, also clears this Target's own
 * subscribers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using PelveNex.CorrectionEngine.Collection;
using PelveNex.CorrectionEngine.Images;
using PelveNex.Interfaces;
using PelveNex.CorrectionEngine.Runtime;

namespace PelveNex.CorrectionEngine.Corrections
{
    public sealed class Target : IDisposable
    {

		/// <summary>
		/// Subscribing here means the agent's event lists hold a reference to this target until
		/// Dispose removes the handlers.
		/// </summary>
		internal Target(string name, TargetMode mode, Agent agent)
		{
			m_Name = name;
			m_Mode = mode;
			m_Agent = agent;

            m_Agent.TargetDidPrepare += RaiseTargetDidPrepare;
            m_Agent.TargetDidProcess += RaiseTargetDidProcess;  
		}
        ~Target()
        {
            Dispose(false);
        }

        [HandleProcessCorruptedStateExceptions]
        protected void Dispose(bool d)
        {
            if (d)
            {
                if (m_Agent != null)
                {
                    m_Agent.TargetDidPrepare -= RaiseTargetDidPrepare;
                    m_Agent.TargetDidProcess -= RaiseTargetDidProcess;
                }

                // Each subscriber is removed one by one from the invocation list, leaving the
                // event null so no later agent callback reaches them.
                if (TargetDidPrepare != null)
                    foreach (var handler in TargetDidPrepare.GetInvocationList())
                        TargetDidPrepare -= (TargetDidPrepareHandler)handler;

                if (TargetDidProcess != null)
                    foreach (var handler in TargetDidProcess.GetInvocationList())
                        TargetDidProcess -= (TargetDidProcessHandler)handler;
            }
            else if (m_Agent != null)
            {
                // The finalizer path only detaches from the agent and leaves this target's own
                // event lists as they are.
                m_Agent.TargetDidPrepare -= RaiseTargetDidPrepare;
                m_Agent.TargetDidProcess -= RaiseTargetDidProcess;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public string Name { get { return m_Name; } }
        public TargetMode Mode { get { return m_Mode; } }

        /// <summary>
        /// AgentRunner.SchedulePrepare calls this after its own target null check. Here the runner
        /// itself must be non-null.
        /// </summary>
        internal void SchedulePrepare(AgentRunner agentRunner, uint scale)
		{
			if (agentRunner == null)
				throw(new ArgumentNullException("agentRunner"));
			m_Agent.SchedulePrepare(this, scale, agentRunner);
		}

		internal void ScheduleProcess(AgentRunner agentRunner, uint scale, IRegion region)
		{
            if (agentRunner == null)
                throw(new ArgumentNullException("agentRunner"));
			m_Agent.ScheduleProcess(this, scale, region, agentRunner);
		}

		internal void ScheduleProcess(AgentRunner agentRunner, uint scale)
		{
			ScheduleProcess(agentRunner, scale, null);
		}

		public IImage GetOutputImage(uint scale)
		{
			return m_Agent.GetOutputImage(this, scale);
		}

		/// <summary>
		/// Null settings are rejected before reaching the agent. A non-null dictionary is passed
		/// through as is.
		/// </summary>
		public void UpdateParameters(System.Collections.Generic.IDictionary<string,object> correctionSettings)
		{
			if (correctionSettings == null)
				throw(new ArgumentNullException("correctionSettings"));
			m_Agent.UpdateParameters(this, correctionSettings);
		}

        public Error GetError(uint scale)
        {
            return m_Agent.GetError(this, scale);
        }

        public delegate void TargetDidPrepareHandler(uint scale, IImage image, Dictionary correctionSettings, Error error);
        public event TargetDidPrepareHandler TargetDidPrepare;
        public delegate void TargetDidProcessHandler(uint scale, IRegion region, IImage image, Dictionary correctionSettings, Error error);
        public event TargetDidProcessHandler TargetDidProcess;

        private void RaiseTargetDidPrepare(string name, uint scale, IImage image, Dictionary correctionSettings, Error error)
        {
            // Plain string equality decides delivery. For example, when the agent raises for "A",
            // a target named "A" forwards the event and one named "B" ignores it. Two targets with
            // the same name would both forward it.
            if (name == m_Name && TargetDidPrepare != null)
                TargetDidPrepare(scale, image, correctionSettings, error);
        }

        private void RaiseTargetDidProcess(string name, uint scale, IRegion region, IImage image, Dictionary correctionSettings, Error error)
        {
            if (name == m_Name && TargetDidProcess != null)
                TargetDidProcess(scale, region, image, correctionSettings, error);
        }

        private Agent m_Agent;
        private string m_Name;
        private TargetMode m_Mode;
    }
}
