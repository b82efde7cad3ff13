namespace PelveNex.Logger.Aspects
{
    using System;
    using System.Reflection;
    using PostSharp.Aspects;

    /// <summary>
    /// logs trace informations, within a method, with full message description
    /// </summary>
    [Serializable]
    public sealed class LogFullTraceAttribute : OnMethodBoundaryAspect
    {
        #region variable
        private readonly string loggerName;
        private readonly LogLevel level;
        private MethodFormatStrings methodFormatStrings;
        #endregion

        #region constructor
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="loggerName">name of the logger</param>
        /// <param name="level">log level</param>
        public LogFullTraceAttribute(string loggerName, LogLevel level)
        {
            // Both values are serialized with the aspect and are fixed for every method the
            // attribute is applied to.
            this.loggerName = loggerName;
            this.level = level;
        }
        #endregion

        #region OnMethodBoundaryAspect

        /// <summary>
        /// initializes the Trace part of the aspect with information needed to implement it
        /// </summary>
        /// <param name="method">methode</param>
        /// <param name="aspectInfo">aspect informations</param>
        public override void CompileTimeInitialize(MethodBase method, AspectInfo aspectInfo)
        {
            //construct already the message
            this.methodFormatStrings = LogTraceFormatter.GetMethodFormatStrings(method);
        }

        /// <summary>
        /// logs the method being entered with its arguments
        /// </summary>
        /// <param name="args">method descriptions on executing args</param>
        public override void OnEntry(MethodExecutionArgs args)
        {
            // Formatting happens inside the lambda, so the argument values are read and formatted
            // only if the level is enabled.
            LoggerManager.Instance.Log(this.loggerName, this.level, () => $"{"Entering"} {this.methodFormatStrings.Format(args.Instance, args.Method, args.Arguments.ToArray())}");
        }

        /// <summary>
        /// logs the method being left with its arguments
        /// </summary>
        /// <param name="args">method descriptions on executing args</param>
        public override void OnExit(MethodExecutionArgs args)
        {
            // OnExit runs from a finally block, so it also runs after OnException when the method
            // throws. Argument values are read at exit, after the body may have changed ref or out
            // parameters.
            LoggerManager.Instance.Log(this.loggerName, this.level, () => $"{"Leaving"} {this.methodFormatStrings.Format(args.Instance, args.Method, args.Arguments.ToArray())}");
        }

        /// <summary>
        /// the exception craches is already traced from LogFullTraceAttribute
        /// need to be overrided when using LogException and LogFullTrace at the same times
        /// </summary>
        /// <param name="args">method descriptions on executing args</param>
        public override void OnException(MethodExecutionArgs args)
        {
            // A throwing method therefore logs this line followed by the plain "Leaving" line from
            // OnExit.
            LoggerManager.Instance.Log(this.loggerName, this.level, () => $"{"Leaving"} {this.methodFormatStrings.Format(args.Instance, args.Method, args.Arguments.ToArray())} with exception: {args.Exception.Message} ({args.Exception})");
        }
        #endregion
    }
}
