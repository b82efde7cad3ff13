/*
 * Process progress object hosted as a single-instance WCF service. It forwards each property
 * change, by name, and each added error to the client callback channel. AssignCallbacks must run
 * before either notification, and the remote DopCor's InitProcessInfo calls it right after hosting
 * the object.
 */
using System;
using System.Linq.Expressions;
using System.ServiceModel;
using PelveNex.DataBinding.Extensions;
using PelveNex.DataBinding;
using PelveNex.DopCor.Interfaces;
using System.Runtime.Serialization;

namespace PelveNex.DopCor.Remote
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Reentrant, IncludeExceptionDetailInFaults = true)]
    [DataContract(IsReference = true)]
    class ProcessInfo : Base.ProcessInfo
    {
        IDopCorCallbacks callbacks;

        internal void AssignCallbacks(IDopCorCallbacks cb)
        {
            callbacks = cb;
        }

        protected override void RaisePropertyChanged(Expression<Func<object>> expression)
        {
            object me;
            string pn;
            expression.GetPropertyNameFromExpression(out me, out pn);
            callbacks.OnNotifyPropertyChanged(pn);
        }

        protected override void RaiseErrorAdded(Exception exception)
        {
            callbacks.OnErrorAdded(exception);
        }
    }
}
