/*
 * Base class for services that detect, per session, whether another copy of the same executable is
 * running and talk to it over WCF. The base's OnServiceStarted reports whether this is the first
 * instance. A first instance subscribes to the startup service's ApplicationStarted, where
 * subclasses can host a server; other instances get an empty hook by default. SendCommand looks
 * for other processes with the same name in the same session. It reaches each one through an
 * address built from that process's id and UniqueName. CreateServer builds the same address from
 * the current process id, so both sides compute matching endpoints.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.ServiceModel;

using LandeZa.OpticsPro.DopCommon.WCF;
using LandeZa.OpticsPro.Interfaces;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.Services
{
	using Helpers = LandeZa.OpticsPro.DopCommon.WCF.Helpers;

	[PostSharp.Patterns.Model.INotifyPropertyChangedAttribute]
	internal abstract class RemoteServiceBase : DopCommon.Services.SingleInstanceServiceBase
	{
		internal RemoteServiceBase(IAppStartupService startupService)
		{
			if (startupService == null)
			{
				throw new ArgumentNullException("startupService");
			}

			this.startupService = startupService;
		}

		protected override string UniqueName
		{
			get { return "Local\\{FB8FAD98-8898-41D5-9ACD-6A2F5D40017C}"; }
		}

		protected override void OnServiceStarted(bool firstInstance)
		{
			if (firstInstance)
			{
				this.StartedFirstInstance();
			}
			else
			{
				this.StartedWithOtherInstance();
			}
		}

		public override void CloseService()
		{
			// Removing the handler is harmless even when StartedFirstInstance never subscribed it.
			this.startupService.ApplicationStarted -= this.ApplicationStarted;
			base.CloseService();
		}

		protected virtual void StartedFirstInstance()
		{
			this.startupService.ApplicationStarted += this.ApplicationStarted;
		}

		protected virtual void StartedWithOtherInstance()
		{
		}

		protected virtual void ApplicationStarted()
		{
		}

		protected bool SendCommand<TContract>(Action<TContract> remoteAction) where TContract : class
		{
			foreach (int pid in this.FindOtherInstancePid())
			{
				// Each process gets up to AttemptsMax (10) tries, each with a fresh client whose
				// Open is given AttemptTimeout (500 ms).
				for (ushort attempt = 0; attempt < AttemptsMax; attempt++)
				{
					string baseUri = this.ComputeBaseUri(pid);
					TContract contract = Helpers.CreateClient<TContract>(baseUri, null);

					try
					{
						((ICommunicationObject)contract).Open(AttemptTimeout);
						remoteAction(contract);
						Log.Helper.OpticsPro().Info("Command sent to remote instance with baseUri {0}", baseUri);
						// Returns on the first successful call; remaining candidate processes are
						// not contacted.
						return true;
					}
					catch (EndpointNotFoundException)
					{
					}
					catch (Exception ex)
					{
						// A missing endpoint is retried silently, while any other failure is
						// logged and then retried as well.
						Log.Helper.OpticsPro().Warn(ex, "Unable to send command to remote instance with baseUri {0}", baseUri);
					}
					finally
					{
						((ICommunicationObject)contract).CloseConnection();
					}
				}
			}

			// Reached when no other instance was found or every attempt on every candidate failed.
			return false;
		}

		protected ServiceHost CreateServer<TService, TContract>(TContract singletonInstance)
			where TService : class
			where TContract : class
		{
			int processId = Process.GetCurrentProcess().Id;
			string baseUri = this.ComputeBaseUri(processId);

			return Helpers.CreateServer<TService, TContract>(baseUri, singletonInstance);
		}

		private string ComputeBaseUri(int processId)
		{
			// Invariant culture keeps the digits identical in both processes; pid 4312 yields
			// "4312-" followed by UniqueName.
			string pidString = processId.ToString(CultureInfo.InvariantCulture);
			return string.Format("{0}-{1}", pidString, this.UniqueName);
		}

		private IEnumerable<int> FindOtherInstancePid()
		{
			Process currentProcess = Process.GetCurrentProcess();
			Process[] processes = Process.GetProcessesByName(CurrentProcessName);

			if (processes.Length > 1)
			{
				foreach (Process process in processes)
				{
					// Only processes in the same session count, matching the per-session scope of
					// the instance check.
					if (process.Id != currentProcess.Id && process.SessionId == currentProcess.SessionId)
					{
						yield return process.Id;
					}
				}
			}
		}

		/// <summary>
		/// Derived from the first command-line argument, so a path ending in "app.exe" gives "app".
		/// </summary>
		protected static readonly string CurrentProcessName = System.IO.Path.GetFileNameWithoutExtension(System.Environment.GetCommandLineArgs()[0]);

		private const ushort AttemptsMax = 10;

		private static readonly TimeSpan AttemptTimeout = TimeSpan.FromMilliseconds(500);

		private readonly IAppStartupService startupService;
	}
}
