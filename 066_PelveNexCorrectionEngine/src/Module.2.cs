/*
 * Bridges a native logger interface to a native NLog API. Log calls record their category name in
 * LoggersCache, map the LandeZa level to an NLogLevel, and forward the format string and argument
 * pointer to NLog_LogVA for ANSI text or NLog_LogVW for UTF-16 text. The other members wrap a
 * current-directory query and logger release.
 */
using System;

#pragma warning disable 1591

internal partial class Module
{
	/// <summary>
	/// The result of GetCurrentDirectoryW is passed back unchanged: characters written, the
	/// required size if the buffer is too small, or 0 on failure.
	/// </summary>
	internal static unsafe uint GetCurrentDirectory(uint nBufferLength, char* lpBuffer)
	{
		return GetCurrentDirectoryW(nBufferLength, lpBuffer);
	}

	internal static unsafe void ReleaseNLogLogger(PelveNex.CorrectionEngine.Logging.NLogLogger* c)
	{
		// Reinterprets the NLogLogger pointer as LandeZa.ILogger* so ReleaseLogger can take it.
		ReleaseLogger((LandeZa.ILogger*)c);
	}

	/// <summary>
	/// The four known levels map one to one; any other value, such as an out-of-range cast, falls
	/// back to NLOG_DEBUG.
	/// </summary>
	internal static NLogLevel ToNLogLevel(LandeZa.LogLevel level)
	{
		if (level == LandeZa.LogLevel.Debug)
		{
			return NLogLevel.NLOG_DEBUG;
		}
		if (level == LandeZa.LogLevel.Info)
		{
			return NLogLevel.NLOG_INFO;
		}
		if (level == LandeZa.LogLevel.Warning)
		{
			return NLogLevel.NLOG_WARN;
		}
		NLogLevel _Ok;
		if (level == LandeZa.LogLevel.Error)
		{
			_Ok = NLogLevel.NLOG_ERROR;
		}
		else
		{
			_Ok = NLogLevel.NLOG_DEBUG;
		}
		return _Ok;
	}

	internal static unsafe LandeZa.LogLevel GetLoggerLevel(PelveNex.CorrectionEngine.Logging.NLogLogger* c)
	{
		// Ignores c and reports Debug for every logger.
		return LandeZa.LogLevel.Debug;
	}

	internal static unsafe void LogMessageAnsi(PelveNex.CorrectionEngine.Logging.NLogLogger* c, sbyte* category, LandeZa.LogLevel level, sbyte* format, sbyte* args)
	{
		try
		{
			// Runs on every call, so a repeated category reaches StoreLogger again each time;
			// category must be NUL-terminated.
			PelveNex.CorrectionEngine.Logging.LoggersCache.StoreLogger(new string(value:category));
			NLogLevel _Ok;
			// Same mapping as ToNLogLevel, written inline.
			if (level == LandeZa.LogLevel.Debug)
			{
				_Ok = NLogLevel.NLOG_DEBUG;
			}
			else if (level == LandeZa.LogLevel.Info)
			{
				_Ok = NLogLevel.NLOG_INFO;
			}
			else if (level == LandeZa.LogLevel.Warning)
			{
				_Ok = NLogLevel.NLOG_WARN;
			}
			else if (level == LandeZa.LogLevel.Error)
			{
				_Ok = NLogLevel.NLOG_ERROR;
			}
			else
			{
				_Ok = NLogLevel.NLOG_DEBUG;
			}
			// Passes format and args through untouched for NLog to expand.
			NLog_LogVA(_Ok, category, format, args);
		}
		catch (System.Exception ex)
		{
			// Failures are printed to the console and not rethrown to the native caller.
			System.Console.WriteLine(value:"Logging Error :" + ex.Message);
		}
	}

	internal static unsafe void LogMessageWide(PelveNex.CorrectionEngine.Logging.NLogLogger* c, char* category, LandeZa.LogLevel level, char* format, sbyte* args)
	{
		try
		{
			// Unlike LogMessageAnsi, this reads UTF-16 strings and forwards to NLog_LogVW.
			PelveNex.CorrectionEngine.Logging.LoggersCache.StoreLogger(new string(value:category));
			NLogLevel _Ok;
			if (level == LandeZa.LogLevel.Debug)
			{
				_Ok = NLogLevel.NLOG_DEBUG;
			}
			else if (level == LandeZa.LogLevel.Info)
			{
				_Ok = NLogLevel.NLOG_INFO;
			}
			else if (level == LandeZa.LogLevel.Warning)
			{
				_Ok = NLogLevel.NLOG_WARN;
			}
			else if (level == LandeZa.LogLevel.Error)
			{
				_Ok = NLogLevel.NLOG_ERROR;
			}
			else
			{
				_Ok = NLogLevel.NLOG_DEBUG;
			}
			NLog_LogVW(_Ok, category, format, args);
		}
		catch (System.Exception ex)
		{
			System.Console.WriteLine(value:"Logging Error : " + ex.Message);
		}
	}
}

#pragma warning restore 1591
