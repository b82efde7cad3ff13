using System;
using System.Linq;
using System.Reflection;
using PostSharp.Aspects;

namespace PelveNex.Logger.Aspects
{
    /// <summary>
    /// logs timing, within a method
    /// </summary>
    [Serializable]
    public sealed class LogTimingAttribute : OnMethodBoundaryAspect
    {
        #region variable
        private readonly string loggerName;
        private readonly LogLevel level;
        private string profilingMessage;
        #endregion

        #region constructor
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="loggerName">name of the logger</param>
        /// <param name="level">log level</param>
        public LogTimingAttribute(string loggerName, LogLevel level)
        {
            this.loggerName = loggerName;
            this.level = level;
        }

        /// <summary>
        /// constructor for the "Timing" logger
        /// </summary>
        /// <param name="level">log level</param>
        public LogTimingAttribute(LogLevel level = LogLevel.Debug)
            : this("Timing", level)
        {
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
            string methodFullName = method.DeclaringType.FullName + '.' + method.Name;
            // The prefix ends with a space and the interpolation below adds another, so the output
            // reads "Profiling Shop.Orders.Save :  12 ms" with two spaces.
            this.profilingMessage = "Profiling " + methodFullName + @" : ";
        }

        /// <summary>
        /// collect start time
        /// </summary>
        /// <param name="args">method descriptions on executing args</param>
        public override void OnEntry(MethodExecutionArgs args)
        {
            // The start time is wall-clock time from DateTime.Now.
            args.MethodExecutionTag = DateTime.Now;
        }

        /// <summary>
        /// collect end time
        /// </summary>
        /// <param name="args">method descriptions on executing args</param>
        public override void OnExit(MethodExecutionArgs args)
        {
            // The end time is taken before the logging call, so time spent inside the logger is
            // not counted.
            DateTime endTime = DateTime.Now;
            // The format has no decimal part, so milliseconds are rounded to a whole number and
            // grouped by spaces. For example, 1234567.8 becomes "1 234 568 ms".
            DateTime entryTime = (DateTime)args.MethodExecutionTag;
            LoggerManager.Instance.Log(this.loggerName, this.level, () => $"{this.profilingMessage} {(endTime - entryTime).TotalMilliseconds:### ### ##0 ms}");
        }

        /// <summary>
        /// the exception craches is already traced from LogFullTraceAttribute
        /// need to be overrided when using LogException and LogFullTrace at the same times
        /// </summary>
        /// <param name="args">method descriptions on executing args</param>
        public override void OnException(MethodExecutionArgs args)
        {
            DateTime endTime = DateTime.Now;
            // On exception this line is logged first, and OnExit then logs a second timing without
            // the exception text.
            DateTime entryTime = (DateTime)args.MethodExecutionTag;
            LoggerManager.Instance.Log(this.loggerName, this.level, () => $"{this.profilingMessage} {(endTime - entryTime).TotalMilliseconds:### ### ##0 ms} with exception: {args.Exception.Message} ({args.Exception})");
        }
        #endregion
    }
}
