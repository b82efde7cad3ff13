/*
 * Detects whether this process is the first to start the service by creating a named mutex from
 * UniqueName, and passes the result to the subclass through OnServiceStarted. The handle stays
 * held until CloseService or ReleaseMutex closes it, so InitService must run first.
 */
using System.Threading;

namespace LandeZa.OpticsPro.DopCommon.Services
{
    public abstract class SingleInstanceServiceBase : PelveNex.Extensibility.IService, PelveNex.Extensibility.ISharedModule, PelveNex.Extensibility.IModuleBase, PelveNex.Extensibility.IExtension
    {
        private Mutex startMutex;

        protected abstract string UniqueName { get; }

        public virtual void InitService()
        {
            bool firstInstance;
            this.startMutex = new Mutex(true, this.UniqueName, out firstInstance);

            this.OnServiceStarted(firstInstance);
        }

        public bool CanCloseService()
        {
            return true;
        }

        public virtual void CloseService()
        {
            ReleaseMutex();
        }

        protected void ReleaseMutex()
        {
            if (this.startMutex != null)
            {
                this.startMutex.Close();
                // Clearing the field makes repeated calls to ReleaseMutex do nothing.
                this.startMutex = null;
            }
        }

        protected abstract void OnServiceStarted(bool firstInstance);
    }
}
