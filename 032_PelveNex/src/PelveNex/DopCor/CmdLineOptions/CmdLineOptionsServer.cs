/*
 * Adds the server-mode switches, starting from a copy of already parsed base options. Port and
 * timeout default to 9876 and 60 seconds. The help text embeds the current values, so it shows the
 * defaults only if AddOptions runs before parsing.
 */
namespace PelveNex.DopCor.CmdLineOptions
{
	using Mono.Options;

	internal class CmdLineOptionsServer : CmdLineOptionsBase
	{
		public const ushort DefaultPort = 9876;
		private const ushort DefaultAutoShutdownDelay = 60;

		public CmdLineOptionsServer(CmdLineOptionsBase source, bool crashOnStartup = false)
			: base(source)
		{
			this.Port = DefaultPort;
			this.AutoShutdownDelay = DefaultAutoShutdownDelay;
			this.CrashOnStartup = crashOnStartup;
		}

		public ushort Port { get; internal set; }

		public ushort AutoShutdownDelay { get; internal set; }

		public bool CrashOnStartup { get; private set; }

		/// <summary>
		/// Add options to <paramref name="optionSet"/>
		/// </summary>
		/// <param name="optionSet">The option set in which to add args validation methods</param>
		public override void AddOptions(OptionSet optionSet)
		{
			// An entry with no prototype prints as a heading line in the help output.
			optionSet.Add("Server mode switches:");
			// The doubled braces produce a literal {PORT}, which Mono.Options shows as the value
			// name in help.
			optionSet.Add<ushort>(
				"p=|port=",
				string.Format("The {{PORT}} for server mode (default: {0})", this.Port),
				a => this.Port = a);

			optionSet.Add<ushort>(
				"d=|timeout=",
				string.Format("The {{TIMEOUT}} for server shutdown without connexion (default: {0} seconds)",  this.AutoShutdownDelay),
				a => this.AutoShutdownDelay = a);
		}
	}
}
