using System;
using System.Reflection;
using PostSharp.Aspects;

namespace PelveNex.Logger.Attributes
{
    /// <summary>
    /// Traces entry into and exit from the methods it is put on (on a class: every method of the
    /// class) to the "Processing" logger, like LogQuickTraceAttribute does for any logger.
    /// </summary>
    [Serializable]
    public sealed class ProcessingLogAttribute : OnMethodBoundaryAspect
    {
        private const string LoggerName = "Processing";
        private string methodFullName;

        public override void CompileTimeInitialize(MethodBase method, AspectInfo aspectInfo)
        {
            methodFullName = method.DeclaringType.FullName + '.' + method.Name;
        }

        public override void OnEntry(MethodExecutionArgs args)
        {
            LoggerManager.Instance.Log(LoggerName, LogLevel.Trace, "Entering " + methodFullName);
        }

        public override void OnExit(MethodExecutionArgs args)
        {
            LoggerManager.Instance.Log(LoggerName, LogLevel.Trace, "Leaving " + methodFullName);
        }

        public override void OnException(MethodExecutionArgs args)
        {
            LoggerManager.Instance.Log(LoggerName, LogLevel.Error, args.Exception, "Exception in " + methodFullName);
        }
    }
}
