using System;

namespace PelveNex.Logger
{
    /// <summary>
    /// Contract for one logger with six severity levels, Trace through Fatal. Each level has the
    /// same seven overloads: lazy text, exception alone, exception with lazy text, plain text,
    /// exception with text, format string, and exception with format string. Keep the overload sets
    /// in step when adding a level or a shape.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Gets a value indicating whether logging is enabled for the <see cref="LogLevel.Trace"/> level.
        /// </summary>
        bool IsTraceEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether logging is enabled for the <see cref="LogLevel.Trace"/> level with exception.
        /// </summary>
        bool IsExceptionTraceEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether logging is enabled for the <see cref="LogLevel.Debug"/> level.
        /// </summary>
        bool IsDebugEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether logging is enabled for the <see cref="LogLevel.Debug"/> level with exception.
        /// </summary>
        bool IsExceptionDebugEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether logging is enabled for the <see cref="LogLevel.Info"/> level.
        /// </summary>
        bool IsInfoEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether logging is enabled for the <see cref="LogLevel.Info"/> level with exception.
        /// </summary>
        bool IsExceptionInfoEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether logging is enabled for the <see cref="LogLevel.Warn"/> level.
        /// </summary>
        bool IsWarnEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether logging is enabled for the <see cref="LogLevel.Warn"/> level with exception.
        /// </summary>
        bool IsExceptionWarnEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether logging is enabled for the <see cref="LogLevel.Error"/> level.
        /// </summary>
        bool IsErrorEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether logging is enabled for the <see cref="LogLevel.Error"/> level with exception.
        /// </summary>
        bool IsExceptionErrorEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether logging is enabled for the <see cref="LogLevel.Fatal"/> level.
        /// </summary>
        bool IsFatalEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether logging is enabled for the <see cref="LogLevel.Fatal"/> level with exception.
        /// </summary>
        bool IsExceptionFatalEnabled { get; }

        /// <summary>
        /// Determines whether the specified log level is enabled.
        /// </summary>
        /// <param name="level">The log level.</param>
        /// <returns>
        ///   <c>true</c> if the specified log level is enabled; otherwise, <c>false</c>.
        /// </returns>
        bool IsLogEnabled(LogLevel level);

        /// <summary>
        /// The exception-aware check, paired with the IsException*Enabled properties. Callers that
        /// attach an exception should consult this rather than IsLogEnabled, since the interface
        /// keeps the two as separate queries.
        /// </summary>
        bool IsLogExceptionEnabled(LogLevel level);

        #region Generic Logging API

        /// <summary>
        /// The delegate lets callers defer building the message text. Its cost can then depend on
        /// whether the level is enabled, instead of always being paid at the call site.
        /// </summary>
        void Log(LogLevel level, Func<string> expression);
        /// <summary>
        /// Logs an exception with no accompanying message text.
        /// </summary>
        void Log(LogLevel level, Exception exception);
        void Log(LogLevel level, Exception exception, Func<string> expression);
        void Log(LogLevel level, string message);
        void Log(LogLevel level, Exception exception, string message);
        /// <summary>
        /// The arguments are a params array. A call with a single string argument binds to the
        /// message overload above, not to this one, so a literal message is never treated as a
        /// format.
        /// </summary>
        void Log(LogLevel level, string format, params object[] arguments);
        void Log(LogLevel level, Exception exception, string format, params object[] arguments);

        #endregion

        #region Trace

        /// <summary>
        /// Each per-level group mirrors the generic Log overloads with the level fixed. Trace(x)
        /// has the same shape as Log(LogLevel.Trace, x).
        /// </summary>
        void Trace(Func<string> expression);
        void Trace(Exception exception);
        void Trace(Exception exception, Func<string> expression);
        void Trace(string message);
        void Trace(Exception exception, string message);
        /// <summary>
        /// Overload resolution prefers Trace(Exception, string) when the first argument is an
        /// Exception. Pass the exception first to get it attached rather than formatted as an
        /// argument.
        /// </summary>
        void Trace(string format, params object[] arguments);
        void Trace(Exception exception, string format, params object[] arguments);
        #endregion

        #region Debug

        void Debug(Func<string> expression);
        void Debug(Exception exception);
        void Debug(Exception exception, Func<string> expression);
        void Debug(string message);
        void Debug(Exception exception, string message);
        void Debug(string format, params object[] arguments);
        void Debug(Exception exception, string format, params object[] arguments);
        #endregion

        #region Info

        void Info(Func<string> expression);
        void Info(Exception exception);
        void Info(Exception exception, Func<string> expression);
        void Info(string message);
        void Info(Exception exception, string message);
        void Info(string format, params object[] arguments);
        void Info(Exception exception, string format, params object[] arguments);
        #endregion

        #region Warn

        void Warn(Func<string> expression);
        void Warn(Exception exception);
        void Warn(Exception exception, Func<string> expression);
        void Warn(string message);
        void Warn(Exception exception, string message);
        void Warn(string format, params object[] arguments);
        void Warn(Exception exception, string format, params object[] arguments);
        #endregion

        #region Error

        void Error(Func<string> expression);
        void Error(Exception exception);
        void Error(Exception exception, Func<string> expression);
        void Error(string message);
        void Error(Exception exception, string message);
        void Error(string format, params object[] arguments);
        void Error(Exception exception, string format, params object[] arguments);

        #endregion

        #region Fatal

        void Fatal(Func<string> expression);
        void Fatal(Exception exception);
        void Fatal(Exception exception, Func<string> expression);
        void Fatal(string message);
        void Fatal(Exception exception, string message);
        void Fatal(string format, params object[] arguments);
        void Fatal(Exception exception, string format, params object[] arguments);

        #endregion
    }
}
