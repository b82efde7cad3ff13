/*
 * Server-mode options derived from the already parsed common options. They default to port 9876
 * and a 60-second shutdown delay, and add -p/--port and -d/--timeout switches that Mono.Options
 * parses as ushort.
 */
using System;
using PelveNex.DopCor.CmdLineOptions.ValidationAttributes;
using Mono.Options;

namespace PelveNex.DopCor.CmdLineOptions
{
  internal class CmdLineOptionsServer : CmdLineOptionsBase
  {
    public const ushort DefaultPort = 9876;
    private const ushort DefaultAutoShutdownDelay = 60; // in seconds

    public CmdLineOptionsServer(CmdLineOptionsBase source, bool crashOnStartup = false)
      : base(source)
    {
      Port = DefaultPort;
      AutoShutdownDelay = DefaultAutoShutdownDelay;
      CrashOnStartup = crashOnStartup;
    }

    public ushort Port { get; internal set; }

    public ushort AutoShutdownDelay { get; internal set; }

    public bool CrashOnStartup { get; private set; }

    public override void AddOptions(OptionSet optionSet)
    {
      //### Server mode switches

      optionSet.Add("Server mode switches:");

      // The defaults are formatted into the help text when AddOptions runs, and {{PORT}} prints as
      // {PORT}. This override does not call base.AddOptions, so it registers only the server
      // switches.
      optionSet.Add<ushort>("p=|port=", String.Format("The {{PORT}} for server mode (default: {0})", Port), a => Port = a);
      optionSet.Add<ushort>("d=|timeout=", String.Format("The {{TIMEOUT}} for server shutdown without connexion (default: {0} seconds)", AutoShutdownDelay), a => AutoShutdownDelay = a);
    }
  }
}
