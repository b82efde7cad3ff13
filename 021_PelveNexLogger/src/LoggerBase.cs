namespace PelveNex.Logger
{
    /// <summary>
    /// base logger (unnecessary encapsulation)
    /// to delegate in the absence of granular log level
    /// </summary>
    internal abstract class LoggerBase : ILogger
    {
        #region private interface

        /// <summary>
        /// inquire whether the log level is enabled
        /// </summary>
        /// <param name="level">log level</param>
        /// <returns>true if it is</returns>
        public abstract bool IsLogEnabled(LogLevel level);

        /// <summary>
        /// inquire whether the log exception level is enabled
        /// </summary>
        /// <param name="level">log level</param>
        /// <returns>true if it is</returns>
        public abstract bool IsLogExceptionEnabled(LogLevel level);

        /// <summary>
        /// log a message built by an expression
        /// </summary>
        /// <param name="level">log level</param>
        /// <param name="expression">expression building the message to log</param>
        public abstract void Log(LogLevel level, System.Func<string> expression);

        /// <summary>
        /// log an exception for exception logger
        /// </summary>
        /// <param name="level">log level</param>
        /// <param name="exception">exception to log</param>
        public abstract void Log(LogLevel level, System.Exception exception);

        /// <summary>
        /// log a message built by an expression with exception for exception logger
        /// </summary>
        /// <param name="level">log level</param>
        /// <param name="exception">exception to log</param>
        /// <param name="expression">expression building the message to log</param>
        public abstract void Log(LogLevel level, System.Exception exception, System.Func<string> expression);

        /// <summary>
        /// log a message
        /// </summary>
        /// <param name="level">log level</param>
        /// <param name="message">message to log</param>
        public abstract void Log(LogLevel level, string message);

        /// <summary>
        /// log a message with exception for exception logger
        /// </summary>
        /// <param name="level">log level</param>
        /// <param name="exception">exception to log</param>
        /// <param name="message">message to log</param>
        public abstract void Log(LogLevel level, System.Exception exception, string message);

        /// <summary>
        /// log a message
        /// </summary>
        /// <param name="level">log level</param>
        /// <param name="format">format of message to log</param>
        /// <param name="arguments">arguments of format</param>
        public abstract void Log(LogLevel level, string format, params object[] arguments);

        /// <summary>
        /// log a message with exception for exception logger
        /// </summary>
        /// <param name="level">log level</param>
        /// <param name="exception">exception to log</param>
        /// <param name="format">format of message to log</param>
        /// <param name="arguments">arguments of format</param>
        public abstract void Log(LogLevel level, System.Exception exception, string format, params object[] arguments);

        #endregion

        #region logger-compatible public interface

        #region For Trace

        /// <summary>
        /// returns true if logging is enabled for the Trace
        /// </summary>
        public bool IsTraceEnabled
        {
            // Every member in this region only forwards to the abstract members above with a fixed
            // level. A subclass overrides those ten members and gets all six levels. This property
            // asks the message channel only.
            get { return this.IsLogEnabled(LogLevel.Trace); }
        }

        /// <summary>
        /// returns true if logging is enabled for the Trace for exception
        /// </summary>
        public bool IsExceptionTraceEnabled
        {
            // The exception channel is queried separately. In NLogLogger it is a distinct NLog
            // logger, so this can be true while IsTraceEnabled is false, or the reverse.
            get { return this.IsLogExceptionEnabled(LogLevel.Trace); }
        }

        /// <summary>
        /// Log a message built by an expression at the Trace level
        /// </summary>
        /// <param name="expression">expression building the message to log</param>
        public void Trace(System.Func<string> expression)
        {
            // The expression is handed on unevaluated, so the caller pays for building the text
            // only if the implementation invokes it.
            this.Log(LogLevel.Trace, expression);
        }

        /// <summary>
        /// Log an exception at the Trace level
        /// </summary>
        /// <param name="exception">exception to log</param>
        public void Trace(System.Exception exception)
        {
            // Exception only. In NLogLogger this writes to the exception channel alone and adds
            // nothing to the message channel.
            this.Log(LogLevel.Trace, exception);
        }

        /// <summary>
        /// Log an exception with a message built by an expression at the Trace level
        /// </summary>
        /// <param name="exception">exception to log</param>
        /// <param name="expression">expression building the message to log</param>
        public void Trace(System.Exception exception, System.Func<string> expression)
        {
            // A message plus an exception reaches both channels. In NLogLogger these are two
            // separate entries, with the message written first.
            this.Log(LogLevel.Trace, exception, expression);
        }

        /// <summary>
        /// Log a message at the Trace level
        /// </summary>
        /// <param name="message">message to log</param>
        public void Trace(string message)
        {
            // A call with a single string binds to this overload rather than the format one,
            // because a candidate without params expansion wins overload resolution.
            this.Log(LogLevel.Trace, message);
        }

        /// <summary>
        /// Log an exception with a message at the Trace level
        /// </summary>
        /// <param name="exception">exception to log</param>
        /// <param name="message">message to log</param>
        public void Trace(System.Exception exception, string message)
        {
            // The same binding rule applies here: Trace(exception, "text") takes this overload,
            // not the format one with an empty argument array.
            this.Log(LogLevel.Trace, exception, message);
        }

        /// <summary>
        /// Log a message with arguments at the Trace level
        /// </summary>
        /// <param name="format">format of message to log</param>
        /// <param name="arguments">arguments of format</param>
        public void Trace(string format, params object[] arguments)
        {
            // The arguments travel on as one array, and the implementation applies the format. A
            // null array is passed on as it is.
            this.Log(LogLevel.Trace, format, arguments);
        }

        /// <summary>
        /// Log an exception with a message with arguments at the Trace level
        /// </summary>
        /// <param name="exception">exception to log</param>
        /// <param name="format">format of message to log</param>
        /// <param name="arguments">arguments of format</param>
        public void Trace(System.Exception exception, string format, params object[] arguments)
        {
            this.Log(LogLevel.Trace, exception, format, arguments);
        }

        #endregion

        #region For Debug

        /// <summary>
        /// returns true if logging is enabled for the Debug
        /// </summary>
        public bool IsDebugEnabled
        {
            // Same shape as the Trace region. Only the level constant differs, and the Debug and
            // Trace regions must stay in step if either changes.
            get { return this.IsLogEnabled(LogLevel.Debug); }
        }

        /// <summary>
        /// returns true if logging is enabled for the Debug for exception
        /// </summary>
        public bool IsExceptionDebugEnabled
        {
            // The exception channel can be enabled for Debug independently of the message channel.
            get { return this.IsLogExceptionEnabled(LogLevel.Debug); }
        }

        /// <summary>
        /// Log a message built by an expression at the Debug level
        /// </summary>
        /// <param name="expression">expression building the message to log</param>
        public void Debug(System.Func<string> expression)
        {
            this.Log(LogLevel.Debug, expression);
        }

        /// <summary>
        /// Log an exception at the Debug level
        /// </summary>
        /// <param name="exception">exception to log</param>
        public void Debug(System.Exception exception)
        {
            // This writes to the exception channel only, like every exception-only overload in
            // this class.
            this.Log(LogLevel.Debug, exception);
        }

        /// <summary>
        /// Log an exception with a message built by an expression at the Debug level
        /// </summary>
        /// <param name="exception">exception to log</param>
        /// <param name="expression">expression building the message to log</param>
        public void Debug(System.Exception exception, System.Func<string> expression)
        {
            // Writes to both channels when routed through NLogLogger.
            this.Log(LogLevel.Debug, exception, expression);
        }

        /// <summary>
        /// Log a message at the Debug level
        /// </summary>
        /// <param name="message">message to log</param>
        public void Debug(string message)
        {
            this.Log(LogLevel.Debug, message);
        }

        /// <summary>
        /// Log an exception with a message at the Debug level
        /// </summary>
        /// <param name="exception">exception to log</param>
        /// <param name="message">message to log</param>
        public void Debug(System.Exception exception, string message)
        {
            this.Log(LogLevel.Debug, exception, message);
        }

        /// <summary>
        /// Log a message with arguments at the Debug level
        /// </summary>
        /// <param name="format">format of message to log</param>
        /// <param name="arguments">arguments of format</param>
        public void Debug(string format, params object[] arguments)
        {
            this.Log(LogLevel.Debug, format, arguments);
        }

        /// <summary>
        /// Log an exception with a message with arguments at the Debug level
        /// </summary>
        /// <param name="exception">exception to log</param>
        /// <param name="format">format of message to log</param>
        /// <param name="arguments">arguments of format</param>
        public void Debug(System.Exception exception, string format, params object[] arguments)
        {
            this.Log(LogLevel.Debug, exception, format, arguments);
        }

        #endregion

        #region For Info

        /// <summary>
        /// returns true if logging is enabled for the Info
        /// </summary>
        public bool IsInfoEnabled
        {
            // The Info region is again a pure forward with LogLevel.Info.
            get { return this.IsLogEnabled(LogLevel.Info); }
        }

        /// <summary>
        /// returns true if logging is enabled for the Info for exception
        /// </summary>
        public bool IsExceptionInfoEnabled
        {
            get { return this.IsLogExceptionEnabled(LogLevel.Info); }
        }

        /// <summary>
        /// Log a message built by an expression at the Info level
        /// </summary>
        /// <param name="expression">expression building the message to log</param>
        public void Info(System.Func<string> expression)
        {
            this.Log(LogLevel.Info, expression);
        }

        /// <summary>
        /// Log an exception at the Info level
        /// </summary>
        /// <param name="exception">exception to log</param>
        public void Info(System.Exception exception)
        {
            // The exception channel is the only one written by this overload.
            this.Log(LogLevel.Info, exception);
        }

        /// <summary>
        /// Log an exception with a message built by an expression at the Info level
        /// </summary>
        /// <param name="exception">exception to log</param>
        /// <param name="expression">expression building the message to log</param>
        public void Info(System.Exception exception, System.Func<string> expression)
        {
            this.Log(LogLevel.Info, exception, expression);
        }

        /// <summary>
        /// Log a message at the Info level
        /// </summary>
        /// <param name="message">message to log</param>
        public void Info(string message)
        {
            this.Log(LogLevel.Info, message);
        }

        /// <summary>
        /// Log an exception with a message at the Info level
        /// </summary>
        /// <param name="exception">exception to log</param>
        /// <param name="message">message to log</param>
        public void Info(System.Exception exception, string message)
        {
            this.Log(LogLevel.Info, exception, message);
        }

        /// <summary>
        /// Log a message with arguments at the Info level
        /// </summary>
        /// <param name="format">format of message to log</param>
        /// <param name="arguments">arguments of format</param>
        public void Info(string format, params object[] arguments)
        {
            this.Log(LogLevel.Info, format, arguments);
        }

        /// <summary>
        /// Log an exception with a message with arguments at the Info level
        /// </summary>
        /// <param name="exception">exception to log</param>
        /// <param name="format">format of message to log</param>
        /// <param name="arguments">arguments of format</param>
        public void Info(System.Exception exception, string format, params object[] arguments)
        {
            this.Log(LogLevel.Info, exception, format, arguments);
        }

        #endregion

        #region For Warn

        /// <summary>
        /// returns true if logging is enabled for the Warn
        /// </summary>
        public bool IsWarnEnabled
        {
            // Warn members map to LogLevel.Warning. NLogLogger translates that value to NLog's
            // Warn, so this enum name and the method names differ by design of the table there.
            get { return this.IsLogEnabled(LogLevel.Warning); }
        }

        /// <summary>
        /// returns true if logging is enabled for the Warn for exception
        /// </summary>
        public bool IsExceptionWarnEnabled
        {
            // This asks about the exception channel at Warning, not the message channel.
            get { return this.IsLogExceptionEnabled(LogLevel.Warning); }
        }

        /// <summary>
        /// Log a message built by an expression at the Warn level
        /// </summary>
        /// <param name="expression">expression building the message to log</param>
        public void Warn(System.Func<string> expression)
        {
            this.Log(LogLevel.Warning, expression);
        }

        /// <summary>
        /// Log an exception at the Warn level
        /// </summary>
        /// <param name="exception">exception to log</param>
        public void Warn(System.Exception exception)
        {
            // The exception-only variant uses LogLevel.Warning as well.
            this.Log(LogLevel.Warning, exception);
        }

        /// <summary>
        /// Log an exception with a message built by an expression at the Warn level
        /// </summary>
        /// <param name="exception">exception to log</param>
        /// <param name="expression">expression building the message to log</param>
        public void Warn(System.Exception exception, System.Func<string> expression)
        {
            this.Log(LogLevel.Warning, exception, expression);
        }

        /// <summary>
        /// Log a message at the Warn level
        /// </summary>
        /// <param name="message">message to log</param>
        public void Warn(string message)
        {
            this.Log(LogLevel.Warning, message);
        }

        /// <summary>
        /// Log an exception with a message at the Warn level
        /// </summary>
        /// <param name="exception">exception to log</param>
        /// <param name="message">message to log</param>
        public void Warn(System.Exception exception, string message)
        {
            this.Log(LogLevel.Warning, exception, message);
        }

        /// <summary>
        /// Log a message with arguments at theWarnm level
        /// </summary>
        /// <param name="format">format of message to log</param>
        /// <param name="arguments">arguments of format</param>
        public void Warn(string format, params object[] arguments)
        {
            this.Log(LogLevel.Warning, format, arguments);
        }

        /// <summary>
        /// Log an exception with a message with arguments at the Warn level
        /// </summary>
        /// <param name="exception">exception to log</param>
        /// <param name="format">format of message to log</param>
        /// <param name="arguments">arguments of format</param>
        public void Warn(System.Exception exception, string format, params object[] arguments)
        {
            this.Log(LogLevel.Warning, exception, format, arguments);
        }

        #endregion

        #region For Error

        /// <summary>
        /// returns true if logging is enabled for the Error
        /// </summary>
        public bool IsErrorEnabled
        {
            // Error members forward with LogLevel.Error, in the same pattern as the lower levels.
            get { return this.IsLogEnabled(LogLevel.Error); }
        }

        /// <summary>
        /// returns true if logging is enabled for the Error for exception
        /// </summary>
        public bool IsExceptionErrorEnabled
        {
            get { return this.IsLogExceptionEnabled(LogLevel.Error); }
        }

        /// <summary>
        /// Log a message built by an expression at the Error level
        /// </summary>
        /// <param name="expression">expression building the message to log</param>
        public void Error(System.Func<string> expression)
        {
            this.Log(LogLevel.Error, expression);
        }

        /// <summary>
        /// Log an exception at the Error level
        /// </summary>
        /// <param name="exception">exception to log</param>
        public void Error(System.Exception exception)
        {
            // This writes to the exception channel alone.
            this.Log(LogLevel.Error, exception);
        }

        /// <summary>
        /// Log an exception with a message built by an expression at the Error level
        /// </summary>
        /// <param name="exception">exception to log</param>
        /// <param name="expression">expression building the message to log</param>
        public void Error(System.Exception exception, System.Func<string> expression)
        {
            this.Log(LogLevel.Error, exception, expression);
        }

        /// <summary>
        /// Log a message at the Error level
        /// </summary>
        /// <param name="message">message to log</param>
        public void Error(string message)
        {
            this.Log(LogLevel.Error, message);
        }

        /// <summary>
        /// Log an exception with a message at the Error level
        /// </summary>
        /// <param name="exception">exception to log</param>
        /// <param name="message">message to log</param>
        public void Error(System.Exception exception, string message)
        {
            this.Log(LogLevel.Error, exception, message);
        }

        /// <summary>
        /// Log a message with arguments at the Error level
        /// </summary>
        /// <param name="format">format of message to log</param>
        /// <param name="arguments">arguments of format</param>
        public void Error(string format, params object[] arguments)
        {
            this.Log(LogLevel.Error, format, arguments);
        }

        /// <summary>
        /// Log an exception with a message with arguments at the Error level
        /// </summary>
        /// <param name="exception">exception to log</param>
        /// <param name="format">format of message to log</param>
        /// <param name="arguments">arguments of format</param>
        public void Error(System.Exception exception, string format, params object[] arguments)
        {
            this.Log(LogLevel.Error, exception, format, arguments);
        }

        #endregion

        #region For Fatal

        /// <summary>
        /// returns true if logging is enabled for the Fatal
        /// </summary>
        public bool IsFatalEnabled
        {
            // Fatal is the highest level in the conversion table, and members here forward with
            // LogLevel.Fatal.
            get { return this.IsLogEnabled(LogLevel.Fatal); }
        }

        /// <summary>
        /// returns true if logging is enabled for the Fatal for exception
        /// </summary>
        public bool IsExceptionFatalEnabled
        {
            get { return this.IsLogExceptionEnabled(LogLevel.Fatal); }
        }

        /// <summary>
        /// Log a message built by an expression at the Fatal level
        /// </summary>
        /// <param name="expression">expression building the message to log</param>
        public void Fatal(System.Func<string> expression)
        {
            this.Log(LogLevel.Fatal, expression);
        }

        /// <summary>
        /// Log an exception at the Fatal level
        /// </summary>
        /// <param name="exception">exception to log</param>
        public void Fatal(System.Exception exception)
        {
            // This writes to the exception channel alone.
            this.Log(LogLevel.Fatal, exception);
        }

        /// <summary>
        /// Log an exception with a message built by an expression at the Fatal level
        /// </summary>
        /// <param name="exception">exception to log</param>
        /// <param name="expression">expression building the message to log</param>
        public void Fatal(System.Exception exception, System.Func<string> expression)
        {
            // Writes to both channels when routed through NLogLogger, with the message first.
            this.Log(LogLevel.Fatal, exception, expression);
        }

        /// <summary>
        /// Log a message at the Fatal level
        /// </summary>
        /// <param name="message">message to log</param>
        public void Fatal(string message)
        {
            this.Log(LogLevel.Fatal, message);
        }

        /// <summary>
        /// Log an exception with a message at the Fatal level
        /// </summary>
        /// <param name="exception">exception to log</param>
        /// <param name="message">message to log</param>
        public void Fatal(System.Exception exception, string message)
        {
            this.Log(LogLevel.Fatal, exception, message);
        }

        /// <summary>
        /// Log a message with arguments at the Fatal level
        /// </summary>
        /// <param name="format">format of message to log</param>
        /// <param name="arguments">arguments of format</param>
        public void Fatal(string format, params object[] arguments)
        {
            this.Log(LogLevel.Fatal, format, arguments);
        }

        /// <summary>
        /// Log an exception with a message with arguments at the Fatal level
        /// </summary>
        /// <param name="exception">exception to log</param>
        /// <param name="format">format of message to log</param>
        /// <param name="arguments">arguments of format</param>
        public void Fatal(System.Exception exception, string format, params object[] arguments)
        {
            this.Log(LogLevel.Fatal, exception, format, arguments);
        }

        #endregion

        #endregion
    }
}
