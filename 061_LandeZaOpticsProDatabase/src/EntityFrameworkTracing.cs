/*
 * A singleton switch for Entity Framework tracing. Setting IsEnabled calls EnableTracing or
 * DisableTracing, but only when the value actually changes. Trace returns a handle that turns
 * tracing on when it is created and off when it is disposed. Handles are not counted, so disposing
 * any one handle switches tracing off for every holder.
 */
using System;
using System.Data.Entity;
using PelveNex;

namespace LandeZa.OpticsPro.Database
{
    public partial class EntityFrameworkTracing : SingletonProviderBase<EntityFrameworkTracing>
    {
        private bool isEnabled;
        private DbContext dbContext;

        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                // Setting the value it already has does nothing, so DisableTracing cannot run
                // twice in a row.
                if (isEnabled != value)
                {
                    isEnabled = value;
                    if (isEnabled)
                    {
                       EnableTracing();
                    }
                    else
                    {
                        DisableTracing();
                    }
                }
            }
        }

        public IDisposable Trace()
        {
            return new TraceInstance();
        }

        private class TraceInstance : IDisposable
        {
            public TraceInstance()
            {
                Instance.IsEnabled = true;
            }

            public void Dispose()
            {
                Instance.IsEnabled = false;
            }
        }

        private void DisableTracing()
        {
            // Disposes the stored context and clears the field, so a later enable starts without
            // the old context.
            dbContext.Dispose();
            dbContext = null;
        }
    }
}
