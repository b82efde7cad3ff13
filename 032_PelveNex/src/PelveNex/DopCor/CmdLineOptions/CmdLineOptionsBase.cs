/*
 * Holds the command-line switches shared by all modes and registers them with a Mono.Options
 * OptionSet, whose callbacks write straight into these properties during parsing. When Debug
 * changes, LogLevelChanged is raised with Debug or Info, so listeners must subscribe before
 * parsing. GetDumpOptions prints every public property through TypeDescriptor, and Validate runs
 * the DataAnnotations attributes declared on those properties.
 */
namespace PelveNex.DopCor.CmdLineOptions
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.ComponentModel.DataAnnotations;
	using System.Text;

	using PelveNex.Logger;

	using Mono.Options;

	internal class CmdLineOptionsBase
	{
		public const LogLevel LogLevelDefault = LogLevel.Info;
		public const LogLevel LogLevelDebug = LogLevel.Debug;
		private bool debug;

		public CmdLineOptionsBase()
		{
			this.debug = false;
		}

		/// <summary>
		/// Assigning Debug goes through its setter, but on a freshly built instance no handler is
		/// attached yet, so no event fires here.
		/// </summary>
		protected CmdLineOptionsBase(CmdLineOptionsBase source)
		{
			this.ServerMode = source.ServerMode;
			this.Debug = source.Debug;
		}

		public event Action<LogLevel> LogLevelChanged;

		public bool ServerMode { get; internal set; }

		public bool Debug
		{
			get
			{
				return this.debug;
			}

			internal set
			{
				// Skipping equal values means a repeated --debug switch raises the event only
				// once.
				if (this.debug == value)
				{
					return;
				}

				this.debug = value;
				this.RaiseLogLevelChanged(this.debug);
			}
		}

		/// <summary>
		/// Add options to <paramref name="optionSet"/>
		/// </summary>
		/// <param name="optionSet">The option set in which to add args validation methods</param>
		public virtual void AddOptions(OptionSet optionSet)
		{
			// Mono.Options passes null when a switch is turned off with a trailing minus, such as
			// -l-, so a != null becomes the boolean value.
			optionSet.Add(
				"l|listening",
				"Server mode (Use `-l --help` for related help)",
				a => this.ServerMode = a != null);

			optionSet.Add(
				"debug",
				"Increase verbosity",
				a => this.Debug = a != null);
		}

		public StringBuilder GetDumpOptions()
		{
			var sb = new StringBuilder();

			foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(this))
			{
				sb.AppendFormat("{0} = '{1}'", descriptor.Name, descriptor.GetValue(this));
				sb.AppendLine();
			}

			return sb;
		}

		public bool Validate(out List<string> errors)
		{
			errors = new List<string>();
			List<ValidationResult> validationResults = new List<ValidationResult>();
			// Passing true checks every property attribute, not just Required, and each failure's
			// message is copied into errors.
			if (Validator.TryValidateObject(this, new ValidationContext(this, null, null), validationResults, true))
			{
				return true;
			}
			else
			{
				foreach (var validationResult in validationResults)
				{
					errors.Add(validationResult.ErrorMessage);
				}

				return false;
			}
		}

		private void RaiseLogLevelChanged(bool debugEnabled)
		{
			// The handler is copied to a local so that an unsubscribe between the null check and
			// the call cannot leave it null.
			var evt = this.LogLevelChanged;
			if (evt != null)
			{
				evt(debugEnabled ? LogLevelDebug : LogLevelDefault);
			}
		}
	}
}
