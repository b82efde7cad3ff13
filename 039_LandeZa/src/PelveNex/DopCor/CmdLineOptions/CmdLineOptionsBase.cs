/*
 * Holds the command-line options common to every mode and registers their switches on a
 * Mono.Options OptionSet, which subclasses extend through AddOptions. Changing Debug raises
 * LogLevelChanged with DEBUG when on and INFO when off. GetDumpOptions lists each property as
 * "name = 'value'", and Validate runs DataAnnotations validation over all properties and collects
 * the failure messages.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using PelveNex.Logger;
using Mono.Options;

namespace PelveNex.DopCor.CmdLineOptions
{
  internal class CmdLineOptionsBase
  {
    public const LogLevel LogLevelDebug = LogLevel.DEBUG;
    public const LogLevel LogLevelDefault = LogLevel.INFO;
    private bool debug;

    public CmdLineOptionsBase()
    {
      debug = false;
    }

    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    protected CmdLineOptionsBase(CmdLineOptionsBase source)
    {
      ServerMode = source.ServerMode;
      Debug = source.Debug;
    }

    public event Action<LogLevel> LogLevelChanged;

    public bool ServerMode { get; internal set; }

    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    public bool Debug
    {
      get { return debug; }
      internal set
      {
        if (debug == value)
        {
          return;
        }

        debug = value;
        RaiseLogLevelChanged(debug);
      }
    }

    public virtual void AddOptions(OptionSet optionSet)
    {
      //### Common switches:

      optionSet.Add("l|listening", "Server mode (Use `-l --help` for related help)", a => ServerMode = a != null);

      // Mono.Options passes null when a flag is switched off with a trailing minus, as in
      // --debug-, and a non-null value when it is given plainly.
      optionSet.Add("debug", "Increase verbosity", a => Debug = a != null);
    }

    public StringBuilder GetDumpOptions()
    {
      var sb = new StringBuilder();

      // The properties come from the runtime type, so a subclass such as the server options also
      // dumps its own properties.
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

      var context = new ValidationContext(this, null, null);
      var result = new List<ValidationResult>();
      // With validateAllProperties set, every validation attribute on the properties is checked,
      // not only Required.
      var isValid = Validator.TryValidateObject(this, context, result, validateAllProperties: true);
      if (!isValid)
      {
        foreach (var validationResult in result)
        {
          errors.Add(validationResult.ErrorMessage);
        }
      }
      return isValid;
    }

    private void RaiseLogLevelChanged(bool debugEnabled)
    {
      var logLevelChanged = LogLevelChanged;
      if (logLevelChanged != null)
      {
        logLevelChanged(debugEnabled ? LogLevelDebug : LogLevelDefault);
      }
    }
  }
}
