/*
 * Keeps the application to a single running copy. A copy started alongside another asks that
 * instance over WCF to bring its main window to the front, then kills its own process. The first
 * instance waits for application startup and then hosts itself as a singleton WCF server. Its
 * BringToFront forwards to the main window service. Enabled can only be set until it is first
 * read, and when it reads true, InitService and CloseService skip the base behavior.
 */
using System;
using System.Diagnostics;
using System.ServiceModel;
using System.Runtime.Serialization;
using System.ComponentModel.Composition;

using PelveNex.Extensibility.Attributes;
using PostSharp.Patterns.Contracts;

using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Interfaces.MainWindow;
using System.Windows;

namespace LandeZa.OpticsPro.Services
{
	[DataContract]
	[ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
	[PartCreationPolicy(CreationPolicy.Shared)]
	[ServiceInitOrder(6)]
	[PostSharp.Patterns.Model.INotifyPropertyChangedAttribute]
	internal class SingleInstanceService : RemoteServiceBase, ISingleInstanceRemote, ISingleInstanceService
	{
		[ImportingConstructor]
		internal SingleInstanceService(IAppStartupService startupService,
                                        [NotNull] IMainWindowService mainWindowService)
			: base(startupService) 
		{
		    if (mainWindowService == null)
		    {
		        throw new ArgumentNullException("mainWindowService");
		    }
			this.mainWindowService = mainWindowService;
		}

		public bool Enabled
		{
			get
			{
				// Any read locks the value, so once InitService has checked it, a later setter
				// call throws.
				enabledUsed = true;
				return enabled;
			}
			set 
			{ 
				if (enabledUsed)
					throw new Exception("Value can't be changed once used");
				enabled = value;
			}
		}

		private bool enabled = false;
		private bool enabledUsed = false;

		public void BringToFront()
		{
			this.mainWindowService.BringToFront();
		}

		protected override void StartedWithOtherInstance()
		{
			this.SendCommand<ISingleInstanceRemote>(p => p.BringToFront());
            // The process is killed whatever SendCommand returned, even if no other instance could
            // be reached.
            Process.GetCurrentProcess().Kill();
			base.StartedWithOtherInstance();
		}

        protected override void ApplicationStarted()
        {
            // Hosting this existing object requires InstanceContextMode.Single, which the class's
            // ServiceBehavior sets.
            this.server = this.CreateServer<SingleInstanceService, ISingleInstanceRemote>(this);
        }

        public override void InitService()
        {
            if (!Enabled)
                base.InitService();
        }

        public override void CloseService()
		{
            if (!Enabled)
            {
                // The server is null when ApplicationStarted never ran, for example in a copy that
                // was not the first instance.
                if (this.server != null)
                {
                    this.server.Close();
                }
                base.CloseService();
            }
		}

		private readonly IMainWindowService mainWindowService;

		private ServiceHost server;
	}
}
