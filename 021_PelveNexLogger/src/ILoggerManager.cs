/*
 * Declares a contract for logging by logger name. Callers either fetch an ILogger for a name or
 * pass the name on every call to the level methods here. The overloads mirror ILogger's with a
 * leading loggerName, but there is no exception-only overload and no level-enabled query, so code
 * that wants to test a level first must go through GetLogger.
 */
using System;
using System.Collections.Generic;
namespace PelveNex.Logger
{
    public interface ILoggerManager
    {
        /// <summary>
        /// Returns a sequence of strings; the contract does not fix their format or say whether the
        /// sequence may be empty.
        /// </summary>
        IEnumerable<string> GetLogPaths();
        ILogger GetLogger(string loggerName);
        /// <summary>
        /// The Func&lt;string&gt; overloads receive the message as a delegate, as in ILogger, so an
        /// implementation can avoid building the text when the level is off; the contract does not
        /// require that.
        /// </summary>
        void Log(string loggerName, LogLevel level, Func<string> expression);
        void Log(string loggerName, LogLevel level, Exception exception, Func<string> expression);
        void Log(string loggerName, LogLevel level, string message);
        void Log(string loggerName, LogLevel level, Exception exception, string message);
        /// <summary>
        /// With no arguments after the format, a call such as Log(name, level, "text") binds to the
        /// plain message overload, because C# prefers a normal-form match over an expanded params
        /// form.
        /// </summary>
        void Log(string loggerName, LogLevel level, string format, params object[] arguments);
        void Log(string loggerName, LogLevel level, Exception exception, string format, params object[] arguments);

        /// <summary>
        /// Each group from here through Fatal repeats the Log overloads, with the level fixed by
        /// the method name.
        /// </summary>
        void Trace(string loggerName, Func<string> expression);
        void Trace(string loggerName, Exception exception, Func<string> expression);
        void Trace(string loggerName, string message);
        void Trace(string loggerName, Exception exception, string message);
        void Trace(string loggerName, string format, params object[] arguments);
        void Trace(string loggerName, Exception exception, string format, params object[] arguments);

        void Debug(string loggerName, Func<string> expression);
        void Debug(string loggerName, Exception exception, Func<string> expression);
        void Debug(string loggerName, string message);
        void Debug(string loggerName, Exception exception, string message);
        void Debug(string loggerName, string format, params object[] arguments);
        void Debug(string loggerName, Exception exception, string format, params object[] arguments);

        void Info(string loggerName, Func<string> expression);
        void Info(string loggerName, Exception exception, Func<string> expression);
        void Info(string loggerName, string message);
        void Info(string loggerName, Exception exception, string message);
        void Info(string loggerName, string format, params object[] arguments);
        void Info(string loggerName, Exception exception, string format, params object[] arguments);

        void Warn(string loggerName, Func<string> expression);
        void Warn(string loggerName, Exception exception, Func<string> expression);
        void Warn(string loggerName, string message);
        void Warn(string loggerName, Exception exception, string message);
        void Warn(string loggerName, string format, params object[] arguments);
        void Warn(string loggerName, Exception exception, string format, params object[] arguments);

        void Error(string loggerName, Func<string> expression);
        void Error(string loggerName, Exception exception, Func<string> expression);
        void Error(string loggerName, string message);
        void Error(string loggerName, Exception exception, string message);
        void Error(string loggerName, string format, params object[] arguments);
        void Error(string loggerName, Exception exception, string format, params object[] arguments);

        void Fatal(string loggerName, Func<string> expression);
        void Fatal(string loggerName, Exception exception, Func<string> expression);
        void Fatal(string loggerName, string message);
        void Fatal(string loggerName, Exception exception, string message);
        void Fatal(string loggerName, string format, params object[] arguments);
        void Fatal(string loggerName, Exception exception, string format, params object[] arguments);
    }
}
