/*
 * Service-side process status that sends property changes and errors to the client over the DopCor
 * callback channel instead of raising local events. AssignCallbacks has to run first;
 * DopCor.InitProcessInfo calls it right after hosting the instance.
 */
using PelveNex.DataBinding.Extensions;
using PelveNex.Logger.Extension;
using PelveNex.DopCor.Interfaces;
using System.ServiceModel;
using System.Runtime.Serialization;
using System.Linq.Expressions;
using System;

namespace PelveNex.DopCor.Remote
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Reentrant, IncludeExceptionDetailInFaults = true)]
    [DataContract(IsReference = true)]
    class ProcessInfo : Base.ProcessInfo
    {
        private IDopCorCallbacks callbacks;
        
        internal void AssignCallbacks(IDopCorCallbacks cb)
        {
            callbacks = cb;
        }

        protected override void RaisePropertyChanged(Expression<Func<object>> expression)
        {
            object sender;
            string propertyName;
            // Reduces an expression such as () => Progression to the name Progression, which the
            // client then raises again as PropertyChanged.
            expression.GetPropertyNameFromExpression(out sender, out propertyName);
            callbacks.OnNotifyPropertyChanged(propertyName);
        }

        protected override void RaiseErrorAdded(Exception exception)
        {
            callbacks.OnErrorAdded(exception);
        }
    }
}
