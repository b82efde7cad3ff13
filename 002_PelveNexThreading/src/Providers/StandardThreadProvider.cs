/*
 * Runs each action passed to GetExecutionContext on its own new thread at the chosen priority, and
 * reports the idle timeout given at construction, 200 ms by default.
 */
using System;
using System.Threading;

namespace PelveNex.Threading.Providers
{
	public class StandardThreadProvider : IThreadProvider
	{
		#region Fields
		private readonly uint idelTimeout;
		private readonly ThreadPriority priority = ThreadPriority.Normal;
		#endregion

		#region Ctors
		public StandardThreadProvider(ThreadPriority priority = ThreadPriority.Normal, uint idleTimeoutMs = 200)
		{
			this.priority = priority;
			this.idelTimeout = idleTimeoutMs;
		}
		#endregion

		#region Properties
		public uint IdleTimout
		{
			get
			{
				return this.idelTimeout;
			}
		}
		#endregion

		#region Methods
		public void GetExecutionContext(Action action)
		{
			var thread = new Thread(id => action())
			{
				Priority = this.priority,
				Name = "StandardThreadProvider"
			};

			// The thread is started but not kept, so this method returns without waiting for the
			// action.
			thread.Start();
		}
		#endregion
	}
}
