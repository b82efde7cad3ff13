/*
 * Queues each action on the shared .NET thread pool and always reports a fixed idle timeout of
 * 200.
 */
using System;
using System.Threading;

namespace PelveNex.Threading.Providers
{
	public class ThreadPoolThreadProvider : IThreadProvider
	{
		public uint IdleTimout
		{
			get
			{
				return 200;
			}
		}

		public void GetExecutionContext(Action action)
		{
			ThreadPool.QueueUserWorkItem(_ => action());
		}
	}
}
