namespace PelveNex.Logger.Extension.Aspects
{
    using System;
    using System.Reflection;
    using PostSharp.Aspects;

    /// <summary>
    /// Logs an exception thrown by the method to the program's "OpticsPro" log (as 021's
    /// LogExceptionAttribute does); the exception keeps propagating.
    /// </summary>
    [Serializable]
    public sealed class DopCatchAspectAttribute : OnMethodBoundaryAspect
    {
        private string exceptionMessage;

        public override void CompileTimeInitialize(MethodBase method, AspectInfo aspectInfo)
        {
            this.exceptionMessage = "Exception in " + method.DeclaringType.FullName + '.' + method.Name + " : ";
        }

        public override void OnException(MethodExecutionArgs args)
        {
            LoggerManager.Instance.Log("OpticsPro", LogLevel.Error, () => $"{this.exceptionMessage}{args.Exception.Message} ({args.Exception})");
        }
    }

    /// <summary>
    /// Traces the entry and exit of the methods it is put on (on a class: all its methods) to the
    /// program's "OpticsPro" log, as 021's LogQuickTraceAttribute does.
    /// </summary>
    [Serializable]
    public sealed class LandeZaLogAspectAttribute : OnMethodBoundaryAspect
    {
        private string enteringMessage;
        private string leavingMessage;

        public override void CompileTimeInitialize(MethodBase method, AspectInfo aspectInfo)
        {
            string methodFullName = method.DeclaringType.FullName + '.' + method.Name;
            this.enteringMessage = "Entering " + methodFullName;
            this.leavingMessage = "Leaving " + methodFullName;
        }

        public override void OnEntry(MethodExecutionArgs args)
        {
            LoggerManager.Instance.Log("OpticsPro", LogLevel.Trace, this.enteringMessage);
        }

        public override void OnExit(MethodExecutionArgs args)
        {
            LoggerManager.Instance.Log("OpticsPro", LogLevel.Trace, this.leavingMessage);
        }

        public override void OnException(MethodExecutionArgs args)
        {
            LoggerManager.Instance.Log("OpticsPro", LogLevel.Trace, () => $"{this.leavingMessage} with exception: {args.Exception.Message} ({args.Exception})");
        }
    }
}
