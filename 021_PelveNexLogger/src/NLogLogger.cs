using NLog;
using NLog.Common;
using NLog.Config;
using NLog.Targets;
using System.Collections.Generic;
using System.Linq;
using System;

namespace PelveNex.Logger
{
    /// <summary>
    /// NLog logger
    /// </summary>
    internal sealed class NLogLogger : LoggerBase
    {
        #region private

        /// <summary>
        /// NLog logger for messages
        /// </summary>
        private readonly NLog.Logger logger;

        /// <summary>
        /// NLog logger for exceptions
        /// </summary>
        private readonly NLog.Logger exceptionLogger;

        /// <summary>
        /// match between <see cref="LogLevel"/> and <see cref="NLog.LogLevel"/>
        /// </summary>
        private static readonly HashSet<Tuple<Logger.LogLevel, NLog.LogLevel>> LogLevelMatches = new HashSet<Tuple<Logger.LogLevel, NLog.LogLevel>>
        {
            new Tuple<Logger.LogLevel, NLog.LogLevel>(Logger.LogLevel.Trace, NLog.LogLevel.Trace),
            new Tuple<Logger.LogLevel, NLog.LogLevel>(Logger.LogLevel.Debug, NLog.LogLevel.Debug),
            new Tuple<Logger.LogLevel, NLog.LogLevel>(Logger.LogLevel.Info, NLog.LogLevel.Info),
            new Tuple<Logger.LogLevel, NLog.LogLevel>(Logger.LogLevel.Warning, NLog.LogLevel.Warn),
            new Tuple<Logger.LogLevel, NLog.LogLevel>(Logger.LogLevel.Error, NLog.LogLevel.Error),
            new Tuple<Logger.LogLevel, NLog.LogLevel>(Logger.LogLevel.Fatal, NLog.LogLevel.Fatal),
        };

        /// <summary>
        /// target for event
        /// </summary>
        [Target("RaiseEventTarget")]
        internal class RaiseEventTarget : Target
        {
            /// <summary>
            /// fired when log is added
            /// </summary>
            public event LoggerManager.LogAddedGlobalHandler LogAdded;

            /// <summary>
            /// writes logging event to the log target
            /// </summary>
            /// <param name="logEvent">log event to write</param>
            protected override void Write(AsyncLogEventInfo logEvent)
            {
                // The delegate is copied to a local so that an unsubscribe on another thread
                // between the check and the call cannot leave it null.
                LoggerManager.LogAddedGlobalHandler handlers = this.LogAdded;
                if (handlers != null)
                {
                    // This fires for every event that reaches this target, with the level
                    // converted back. Entries from the exception channel arrive under their
                    // "Exception." logger name as well.
                    handlers(logEvent.LogEvent.LoggerName, ConvertLogLevel(logEvent.LogEvent.Level), logEvent.LogEvent.FormattedMessage);
                }
            }
        }

        /// <summary>
        /// get NLog log level from Logger log level
        /// </summary>
        /// <param name="level">log level</param>
        /// <returns>NLog log level</returns>
        private static NLog.LogLevel ConvertLogLevel(Logger.LogLevel level)
        {
            // This is a linear scan of six pairs. Each level occurs once, so SingleOrDefault never
            // throws. A value outside the table falls back to Trace.
            var pair = LogLevelMatches.SingleOrDefault(t => t.Item1 == level);

            return pair == null
                ? NLog.LogLevel.Trace
                : pair.Item2;
        }

        /// <summary>
        /// get Logger log level from NLog log level
        /// </summary>
        /// <param name="level">log level</param>
        /// <returns>Logger log level</returns>
        private static Logger.LogLevel ConvertLogLevel(NLog.LogLevel level)
        {
            // NLog levels missing from the table, such as Off, come back as Trace.
            var pair = LogLevelMatches.SingleOrDefault(t => t.Item2 == level);

            return pair == null
                ? Logger.LogLevel.Trace
                : pair.Item1;
        }

        #endregion

        #region singleton constructor

        /// <summary>
        /// NLog logger floor constructor
        /// </summary>
        /// <param name="logger">log object</param>
        /// <param name="exceptionlogger">log object for exceptions</param>
        internal NLogLogger(NLog.Logger logger, NLog.Logger exceptionlogger)
        {
            // LoggerManager builds a new wrapper on every GetLogger call. Only the two NLog
            // loggers it receives are shared by name.
            this.logger = logger;
            this.exceptionLogger = exceptionlogger;
        }

        #endregion

        #region override

        /// <summary>
        /// inquire whether the log level is enabled
        /// </summary>
        /// <param name="level">log level</param>
        /// <returns>true if it is</returns>
        public override bool IsLogEnabled(Logger.LogLevel level)
        {
            // This asks the message logger only. The exception logger has its own check below.
            return this.logger.IsEnabled(ConvertLogLevel(level));
        }

        /// <summary>
        /// inquire whether the log exception level is enabled
        /// </summary>
        /// <param name="level">log level</param>
        /// <returns>true if it is</returns>
        public override bool IsLogExceptionEnabled(Logger.LogLevel level)
        {
            return this.exceptionLogger.IsEnabled(ConvertLogLevel(level));
        }

        /// <summary>
        /// log a message built by an expression
        /// </summary>
        /// <param name="level">log level</param>
        /// <param name="expression">expression building the message to log</param>
        public override void Log(Logger.LogLevel level, Func<string> expression)
        {
            try
            {
                // The expression is wrapped as a generator, so NLog invokes it only when the level
                // is enabled. Any exception escaping this call is swallowed, so logging never
                // fails the caller.
                this.logger.Log(ConvertLogLevel(level), () => expression());
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// log an exception for exception logger
        /// </summary>
        /// <param name="level">log level</param>
        /// <param name="exception">exception to log</param>
        public override void Log(Logger.LogLevel level, System.Exception exception)
        {
            try
            {
                // The exception goes to the exception logger alone.
                this.exceptionLogger.Log(ConvertLogLevel(level), exception);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// log a message built by an expression with exception for exception logger
        /// </summary>
        /// <param name="level">log level</param>
        /// <param name="exception">exception to log</param>
        /// <param name="expression">expression building the message to log</param>
        public override void Log(Logger.LogLevel level, System.Exception exception, Func<string> expression)
        {
            try
            {
                // The message is written first. If this line throws, the exception entry on the
                // next line is skipped and nothing reports it.
                this.logger.Log(ConvertLogLevel(level), () => expression());
                this.exceptionLogger.Log(ConvertLogLevel(level), exception);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// log a message
        /// </summary>
        /// <param name="level">log level</param>
        /// <param name="message">message to log</param>
        public override void Log(Logger.LogLevel level, string message)
        {
            try
            {
                // The message is captured in a generator. As above, failures stay inside this
                // method.
                this.logger.Log(ConvertLogLevel(level), () => message);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// log a message with exception for exception logger
        /// </summary>
        /// <param name="level">log level</param>
        /// <param name="exception">exception to log</param>
        /// <param name="message">message to log</param>
        public override void Log(Logger.LogLevel level, System.Exception exception, string message)
        {
            try
            {
                this.logger.Log(ConvertLogLevel(level), () => message);
                this.exceptionLogger.Log(ConvertLogLevel(level), exception);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// log a message
        /// </summary>
        /// <param name="level">log level</param>
        /// <param name="format">format of message to log</param>
        /// <param name="arguments">arguments of format</param>
        public override void Log(Logger.LogLevel level, string format, params object[] arguments)
        {
            try
            {
                // NLog applies the format to the arguments. Whatever is thrown here is caught
                // below.
                this.logger.Log(ConvertLogLevel(level), format, arguments);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// log a message with exception for exception logger
        /// </summary>
        /// <param name="level">log level</param>
        /// <param name="exception">exception to log</param>
        /// <param name="format">format of message to log</param>
        /// <param name="arguments">arguments of format</param>
        public override void Log(Logger.LogLevel level, System.Exception exception, string format, params object[] arguments)
        {
            try
            {
                // The formatted message is written first and the exception second, as two
                // independent entries.
                this.logger.Log(ConvertLogLevel(level), format, arguments);
                this.exceptionLogger.Log(ConvertLogLevel(level), exception);
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
