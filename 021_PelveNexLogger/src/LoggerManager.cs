using System;
using System.Collections.Generic;
using System.Linq;

namespace PelveNex.Logger
{
    /// <summary>
    /// logger manager (global object supports multi-instanciation)
    /// </summary>
    /// <remarks>
    /// Logger uses Singleton design pattern and is Thread-safe.
    /// Logger is wrapper around NLog
    /// </remarks>
    public class LoggerManager : ILoggerManager
    {
        #region private

        /// <summary>
        /// NLog target for event
        /// </summary>
        private static readonly NLogLogger.RaiseEventTarget EventTarget = new NLogLogger.RaiseEventTarget();

        /// <summary>
        /// Singleton of PelveNex.Logger object implemented using Lazy
        /// </summary>
        private static readonly Lazy<LoggerManager> instance = new Lazy<LoggerManager>(() => new LoggerManager());

        /// <summary>
        /// Singleton floor constructor
        /// </summary>
        /// <remarks>
        /// this constructor is called even if it is not limited the builder access level accuracy of the  language
        /// </remarks>
        private LoggerManager()
        {
            // Runs once, on the first read of Instance. Lazy in its default mode lets only one
            // thread run this factory.
            bool configurationIsInitialized = false;
            try
            {
                // Reading Configuration can make NLog load its configuration. Any failure there is
                // treated the same as having no configuration.
                configurationIsInitialized = NLog.LogManager.Configuration != null;
            }
            catch { }

            if (!configurationIsInitialized)
            {
                // An existing configuration is kept and extended, not replaced. With this empty
                // one, only the event target added below receives entries.
                NLog.LogManager.Configuration = new NLog.Config.LoggingConfiguration();  //setup empty configuration if NLog is not initialized
            }

            // add target for event
            NLog.LogManager.Configuration.AddTarget("RaiseEvent", EventTarget);
            // Inserted at index 0 so it is evaluated before every other rule, and a later rule
            // marked final cannot keep events from it. The "*" pattern with minimum Trace makes
            // every logger at every level raise LogAdded, whatever the file outputs accept. The
            // reconfiguration that follows lets loggers created earlier pick up this rule.
            NLog.LogManager.Configuration.LoggingRules.Insert(0, new NLog.Config.LoggingRule("*", NLog.LogLevel.Trace, EventTarget));

            // rebuild config
            NLog.LogManager.ReconfigExistingLoggers();
        }

        #endregion

        #region delegate

        /// <summary>
        /// Delegate of global log added handler
        /// </summary>
        /// <param name="loggerName">name of the logger</param>
        /// <param name="level">the level</param>
        /// <param name="message">message text</param>
        public delegate void LogAddedGlobalHandler(string loggerName, LogLevel level, string message);

        #endregion

        #region event

        /// <summary>
        /// Global log added event
        /// </summary>
        public static event LogAddedGlobalHandler LogAdded
        {
            // Subscribing only touches the static target and does not build the manager. Events
            // are raised only after Instance has been read, because the target is attached to NLog
            // in the constructor.
            add { EventTarget.LogAdded += value; } 
            remove { EventTarget.LogAdded -= value; } 
        }

        #endregion

        #region interface

        /// <summary>
        /// singleton of this class
        /// </summary>
        /// <remarks>
        /// In order to guarantee the unique instance, the constructor is also declared private
        /// </remarks>
        public static ILoggerManager Instance
        {
            // The first read attaches the event target to the NLog configuration. Every logging
            // method of this class goes through an instance, so the target is always in place for
            // them.
            get { return instance.Value; }
        }

        /// <summary>
        /// Get loggers paths
        /// </summary>
        /// <returns>Logger paths</returns>
        public IEnumerable<string> GetLogPaths()
        {
            // The result is empty when no file target qualifies. Duplicates are kept, and the
            // order follows AllTargets.
            List<string> logPaths = new List<string>();

            // The configuration is read at call time, so targets added after the manager was built
            // are included.
            IEnumerable<NLog.Targets.FileTarget> fileTargets = NLog.LogManager.Configuration.AllTargets.OfType<NLog.Targets.FileTarget>();
            foreach (var fileTarget in fileTargets)
            {
                // FileName is a SimpleLayout protformed by multiple LayoutRenderer
                var fileName = fileTarget.FileName as NLog.Layouts.SimpleLayout;
                // Only a file name that starts with literal text yields a path. One starting with
                // a layout such as ${basedir} is skipped. For example, "logs/app-${shortdate}.log"
                // has the literal "logs/app-" first, which adds "logs".
                if (fileName != null && fileName.Renderers.Count > 0 && fileName.Renderers[0] is NLog.LayoutRenderers.LiteralLayoutRenderer)
                {
                    // first renderer isn't an exact log path because it may contain the application folder and system variables
                    // but we can use it to have the relative log path
                    logPaths.Add(System.IO.Path.GetDirectoryName(((NLog.LayoutRenderers.LiteralLayoutRenderer)fileName.Renderers[0]).Text));  // we don't consider multiple file name layout
                }
            }

            // The caller receives the list typed as IEnumerable.
            return logPaths;
        }

        /// <summary>
        /// Read a logger
        /// </summary>
        /// <param name="loggerName">logger name</param>
        /// <returns>logger</returns>
        public ILogger GetLogger(string loggerName)
        {
            // A new wrapper is built on every call, with no caching here. Exceptions go to a
            // logger named "Exception." followed by the name, so configuration rules can route
            // them apart, for instance with "Exception.*". Because + binds tighter than ??, a null
            // name produces an exception logger named "Exception.".
            return new NLogLogger(NLog.LogManager.GetLogger(loggerName ?? string.Empty), NLog.LogManager.GetLogger("Exception." + loggerName ?? string.Empty));
        }

        #region Generalized log method

        /// <summary>
        /// log a message built by an expression
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="level">log level</param>
        /// <param name="expression">expression building the message to log</param>
        public void Log(string loggerName, LogLevel level, Func<string> expression)
        {
            // Every call in this region goes through GetLogger, so each entry builds its own
            // wrapper before writing.
            this.GetLogger(loggerName).Log(level, expression);
        }

        /// <summary>
        /// log a message built by an expression with exception for exception logger
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="level">log level</param>
        /// <param name="exception">exception to log</param>
        /// <param name="expression">expression building the message to log</param>
        public void Log(string loggerName, LogLevel level, System.Exception exception, Func<string> expression)
        {
            // One wrapper writes both the message entry and the exception entry.
            this.GetLogger(loggerName).Log(level, exception, expression);
        }

        /// <summary>
        /// log a message
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="level">log level</param>
        /// <param name="message">message to log</param>
        public void Log(string loggerName, LogLevel level, string message)
        {
            // A call with loggerName and one string binds here, not to the format overload.
            this.GetLogger(loggerName).Log(level, message);
        }

        /// <summary>
        /// log a message with exception for exception logger
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="level">log level</param>
        /// <param name="exception">exception to log</param>
        /// <param name="message">message to log</param>
        public void Log(string loggerName, LogLevel level, System.Exception exception, string message)
        {
            // The message goes to the named logger and the exception to its "Exception."
            // counterpart.
            this.GetLogger(loggerName).Log(level, exception, message);
        }

        /// <summary>
        /// log a message
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="level">log level</param>
        /// <param name="format">format of message to log</param>
        /// <param name="arguments">arguments of format</param>
        public void Log(string loggerName, LogLevel level, string format, params object[] arguments)
        {
            // The arguments are passed on as one array, and NLog applies the format.
            this.GetLogger(loggerName).Log(level, format, arguments);
        }

        /// <summary>
        /// log a message with exception for exception logger
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="level">log level</param>
        /// <param name="exception">exception to log</param>
        /// <param name="format">format of message to log</param>
        /// <param name="arguments">arguments of format</param>
        public void Log(string loggerName, LogLevel level, System.Exception exception, string format, params object[] arguments)
        {
            this.GetLogger(loggerName).Log(level, exception, format, arguments);
        }

        #endregion

        #region Specialized log method

        #region For Trace

        /// <summary>
        /// Log a message built by an expression at the Trace level
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="expression">expression building the message to log</param>
        public void Trace(string loggerName, Func<string> expression)
        {
            // Specialized methods fix the level and hand on to the general Log method of the same
            // shape.
            this.Log(loggerName, LogLevel.Trace, expression);
        }

        /// <summary>
        /// Log an exception with a message built by an expression at the Trace level
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="exception">exception to log</param>
        /// <param name="expression">expression building the message to log</param>
        public void Trace(string loggerName, System.Exception exception, Func<string> expression)
        {
            // This produces two entries, one per channel.
            this.Log(loggerName, LogLevel.Trace, exception, expression);
        }

        /// <summary>
        /// Log a message at the Trace level
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="message">message to log</param>
        public void Trace(string loggerName, string message)
        {
            // A single string binds here rather than to the format overload below.
            this.Log(loggerName, LogLevel.Trace, message);
        }

        /// <summary>
        /// Log a message with arguments at the Trace level
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="format">format of message to log</param>
        /// <param name="arguments">arguments of format</param>
        public void Trace(string loggerName, string format, params object[] arguments)
        {
            this.Log(loggerName, LogLevel.Trace, format, arguments);
        }

        #endregion

        #region For Debug

        /// <summary>
        /// Log a message built by an expression at the Debug level
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="expression">expression building the message to log</param>
        public void Debug(string loggerName, Func<string> expression)
        {
            this.Log(loggerName, LogLevel.Debug, expression);
        }

        /// <summary>
        /// Log an exception with a message built by an expression at the Debug level
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="exception">exception to log</param>
        /// <param name="expression">expression building the message to log</param>
        public void Debug(string loggerName, System.Exception exception, Func<string> expression)
        {
            this.Log(loggerName, LogLevel.Debug, exception, expression);
        }

        /// <summary>
        /// Log a message at the Debug level
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="message">message to log</param>
        public void Debug(string loggerName, string message)
        {
            this.Log(loggerName, LogLevel.Debug, message);
        }

        /// <summary>
        /// Log a message with arguments at the Debug level
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="format">format of message to log</param>
        /// <param name="arguments">arguments of format</param>
        public void Debug(string loggerName, string format, params object[] arguments)
        {
            this.Log(loggerName, LogLevel.Debug, format, arguments);
        }

        #endregion

        #region For Info

        /// <summary>
        /// Log a message built by an expression at the Info level
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="expression">expression building the message to log</param>
        public void Info(string loggerName, Func<string> expression)
        {
            this.Log(loggerName, LogLevel.Info, expression);
        }

        /// <summary>
        /// Log an exception with a message built by an expression at the Info level
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="exception">exception to log</param>
        /// <param name="expression">expression building the message to log</param>
        public void Info(string loggerName, System.Exception exception, Func<string> expression)
        {
            this.Log(loggerName, LogLevel.Info, exception, expression);
        }

        /// <summary>
        /// Log a message at the Info level
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="message">message to log</param>
        public void Info(string loggerName, string message)
        {
            this.Log(loggerName, LogLevel.Info, message);
        }

        /// <summary>
        /// Log a message with arguments at the Info level
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="format">format of message to log</param>
        /// <param name="arguments">arguments of format</param>
        public void Info(string loggerName, string format, params object[] arguments)
        {
            this.Log(loggerName, LogLevel.Info, format, arguments);
        }

        #endregion

        #region For Warn

        /// <summary>
        /// Log a message built by an expression at the Warn level
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="expression">expression building the message to log</param>
        public void Warn(string loggerName, Func<string> expression)
        {
            // Warn maps to LogLevel.Warning, which becomes NLog's Warn.
            this.Log(loggerName, LogLevel.Warning, expression);
        }

        /// <summary>
        /// Log an exception with a message built by an expression at the Warn level
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="exception">exception to log</param>
        /// <param name="expression">expression building the message to log</param>
        public void Warn(string loggerName, System.Exception exception, Func<string> expression)
        {
            this.Log(loggerName, LogLevel.Warning, exception, expression);
        }

        /// <summary>
        /// Log a message at the Warn level
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="message">message to log</param>
        public void Warn(string loggerName, string message)
        {
            this.Log(loggerName, LogLevel.Warning, message);
        }

        /// <summary>
        /// Log a message with arguments at the Warn level
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="format">format of message to log</param>
        /// <param name="arguments">arguments of format</param>
        public void Warn(string loggerName, string format, params object[] arguments)
        {
            this.Log(loggerName, LogLevel.Warning, format, arguments);
        }

        #endregion

        #region For Error

        /// <summary>
        /// Log a message built by an expression at the Error level
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="expression">expression building the message to log</param>
        public void Error(string loggerName, Func<string> expression)
        {
            this.Log(loggerName, LogLevel.Error, expression);
        }

        /// <summary>
        /// Log an exception with a message built by an expression at the Error level
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="exception">exception to log</param>
        /// <param name="expression">expression building the message to log</param>
        public void Error(string loggerName, System.Exception exception, Func<string> expression)
        {
            this.Log(loggerName, LogLevel.Error, exception, expression);
        }

        /// <summary>
        /// Log a message at the Error level
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="message">message to log</param>
        public void Error(string loggerName, string message)
        {
            this.Log(loggerName, LogLevel.Error, message);
        }

        /// <summary>
        /// Log a message with arguments at the Error level
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="format">format of message to log</param>
        /// <param name="arguments">arguments of format</param>
        public void Error(string loggerName, string format, params object[] arguments)
        {
            this.Log(loggerName, LogLevel.Error, format, arguments);
        }

        #endregion

        #region For Fatal

        /// <summary>
        /// Log a message built by an expression at the Fatal level
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="expression">expression building the message to log</param>
        public void Fatal(string loggerName, Func<string> expression)
        {
            this.Log(loggerName, LogLevel.Fatal, expression);
        }

        /// <summary>
        /// Log an exception with a message built by an expression at the Fatal level
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="exception">exception to log</param>
        /// <param name="expression">expression building the message to log</param>
        public void Fatal(string loggerName, System.Exception exception, Func<string> expression)
        {
            this.Log(loggerName, LogLevel.Fatal, exception, expression);
        }

        /// <summary>
        /// Log a message at the Fatal level
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="message">message to log</param>
        public void Fatal(string loggerName, string message)
        {
            this.Log(loggerName, LogLevel.Fatal, message);
        }

        /// <summary>
        /// Log a message with arguments at the Fatal level
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="format">format of message to log</param>
        /// <param name="arguments">arguments of format</param>
        public void Fatal(string loggerName, string format, params object[] arguments)
        {
            this.Log(loggerName, LogLevel.Fatal, format, arguments);
        }

        #endregion

        #region For TraceException
        /// <summary>
        /// Log an exception at the Trace level
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="exception">exception to log</param>
        /// <param name="message">a message to add</param>
        public void Trace(string loggerName, System.Exception exception, string message)
        {
            // The exception-with-message overloads are grouped apart but route the same way,
            // writing to both channels.
            this.Log(loggerName, LogLevel.Trace, exception, message);
        }

        /// <summary>
        /// Log an exception with a message with arguments at the Trace level
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="exception">exception to log</param>
        /// <param name="format">format of message to add</param>
        /// <param name="arguments">arguments of format</param>
        public void Trace(string loggerName, System.Exception exception, string format, params object[] arguments)
        {
            // The format is applied to the message entry only. The exception entry carries the
            // exception alone.
            this.Log(loggerName, LogLevel.Trace, exception, format, arguments);
        }
        #endregion

        #region For DebugException
        /// <summary>
        /// Log an exception at the Debug level
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="exception">exception to log</param>
        /// <param name="message">a message to add</param>
        public void Debug(string loggerName, System.Exception exception, string message)
        {
            this.Log(loggerName, LogLevel.Debug, exception, message);
        }

        /// <summary>
        /// Log an exception with a message with arguments at the Debug level
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="exception">exception to log</param>
        /// <param name="format">format of message to add</param>
        /// <param name="arguments">arguments of format</param>
        public void Debug(string loggerName, System.Exception exception, string format, params object[] arguments)
        {
            this.Log(loggerName, LogLevel.Debug, exception, format, arguments);
        }
        #endregion

        #region For InfoException
        /// <summary>
        /// Log an exception at the Info level
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="exception">exception to log</param>
        /// <param name="message">a message to add</param>
        public void Info(string loggerName, System.Exception exception, string message)
        {
            this.Log(loggerName, LogLevel.Info, exception, message);
        }

        /// <summary>
        /// Log an exception with a message with arguments at the Info level
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="exception">exception to log</param>
        /// <param name="format">format of message to add</param>
        /// <param name="arguments">arguments of format</param>
        public void Info(string loggerName, System.Exception exception, string format, params object[] arguments)
        {
            this.Log(loggerName, LogLevel.Info, exception, format, arguments);
        }
        #endregion

        #region For WarnException
        /// <summary>
        /// Log an exception at the Warn level
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="exception">exception to log</param>
        /// <param name="message">a message to add</param>
        public void Warn(string loggerName, System.Exception exception, string message)
        {
            // Uses LogLevel.Warning for both entries.
            this.Log(loggerName, LogLevel.Warning, exception, message);
        }

        /// <summary>
        /// Log an exception with a message with arguments at the Warn level
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="exception">exception to log</param>
        /// <param name="format">format of message to add</param>
        /// <param name="arguments">arguments of format</param>
        public void Warn(string loggerName, System.Exception exception, string format, params object[] arguments)
        {
            this.Log(loggerName, LogLevel.Warning, exception, format, arguments);
        }
        #endregion

        #region For ErrorException
        /// <summary>
        /// Log an exception at the Error level
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="exception">exception to log</param>
        /// <param name="message">a message to add</param>
        public void Error(string loggerName, System.Exception exception, string message)
        {
            this.Log(loggerName, LogLevel.Error, exception, message);
        }

        /// <summary>
        /// Log an exception with a message with arguments at the Error level
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="exception">exception to log</param>
        /// <param name="format">format of message to add</param>
        /// <param name="arguments">arguments of format</param>
        public void Error(string loggerName, System.Exception exception, string format, params object[] arguments)
        {
            this.Log(loggerName, LogLevel.Error, exception, format, arguments);
        }
        #endregion

        #region For FatalException
        /// <summary>
        /// Log an exception at the Fatal level
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="exception">exception to log</param>
        /// <param name="message">a message to add</param>
        public void Fatal(string loggerName, System.Exception exception, string message)
        {
            // Fatal entries also pass through the event rule, so LogAdded subscribers see them
            // like any other level.
            this.Log(loggerName, LogLevel.Fatal, exception, message);
        }

        /// <summary>
        /// Log an exception with a message with arguments at the Fatal level
        /// </summary>
        /// <param name="loggerName">the name of the logger</param>
        /// <param name="exception">exception to log</param>
        /// <param name="format">format of message to add</param>
        /// <param name="arguments">arguments of format</param>
        public void Fatal(string loggerName, System.Exception exception, string format, params object[] arguments)
        {
            this.Log(loggerName, LogLevel.Fatal, exception, format, arguments);
        }
        #endregion

        #endregion

        #endregion
    }
}
