/*
 * Drives Program.Parse, which takes the arguments and two writers. It returns the parsed options,
 * or null when nothing should start, and reports the exit code through an out parameter.
 * StringWriters capture what would go to standard output and error so tests can assert on the
 * text, and TextWriter.Null drops it where it isn't checked.
 */
namespace DopCor.Tests
{
    using System.IO;
    using PelveNex.DopCor;
    using Xunit;

    // DopCor.exe's start: the switches ProcessingUnit passes, the defaults and the errors.
    public class CommandLineTests
    {
        [Fact]
        public void The_processing_unit_command_line_gives_the_server_options()
        {
            var output = new StringWriter();
            var error = new StringWriter();
            int exitCode;

            // Long switches take their value after an equals sign, and 7200 fits in the ushort
            // AutoShutdownDelay.
            var options = Program.Parse(new[] { "--listening", "--port=40001", "--timeout=7200" }, output, error, out exitCode);

            Assert.Equal(0, exitCode);
            Assert.True(options.ServerMode);
            Assert.Equal((ushort)40001, options.Port);
            Assert.Equal((ushort)7200, options.AutoShutdownDelay);
            // A successful parse writes nothing to the error writer.
            Assert.Equal(string.Empty, error.ToString());
        }

        [Fact]
        public void Server_mode_alone_listens_on_port_9876_and_stops_after_60_idle_seconds()
        {
            int exitCode;

            // With only the mode switch, the port and idle delay take their defaults and debug
            // stays off.
            var options = Program.Parse(new[] { "-l" }, TextWriter.Null, TextWriter.Null, out exitCode);

            Assert.Equal((ushort)9876, options.Port);
            Assert.Equal((ushort)60, options.AutoShutdownDelay);
            Assert.False(options.Debug);
        }

        [Fact]
        public void Help_lists_the_switches_of_the_asked_mode_and_starts_nothing()
        {
            var common = new StringWriter();
            var server = new StringWriter();
            int commonExit, serverExit;

            // Help returns null options with exit code 0; with -l first, the server switches and
            // their defaults are printed.
            Assert.Null(Program.Parse(new[] { "--help" }, common, TextWriter.Null, out commonExit));
            Assert.Null(Program.Parse(new[] { "-l", "--help" }, server, TextWriter.Null, out serverExit));

            Assert.Equal(0, commonExit);
            Assert.Contains("--listening", common.ToString());
            Assert.Equal(0, serverExit);
            Assert.Contains("--port=PORT", server.ToString());
            Assert.Contains("(default: 9876)", server.ToString());
            Assert.Contains("default: 60 seconds)", server.ToString());
        }

        /// <summary>
        /// 99999 is above 65535, the largest UInt16, so the port conversion fails; --verbose is not
        /// a known switch; an empty array gives no mode.
        /// </summary>
        [Theory]
        [InlineData(new[] { "-l", "--port=99999" }, "Could not convert string `99999' to type UInt16 for option `--port'")]
        [InlineData(new[] { "-l", "--verbose" }, "Unknown option: '--verbose'")]
        [InlineData(new string[0], "no mode given")]
        public void Wrong_switches_are_refused_with_exit_code_2(string[] args, string message)
        {
            var error = new StringWriter();
            int exitCode;

            // Each case returns null options with exit code 2, and the message goes to the error
            // writer.
            Assert.Null(Program.Parse(args, TextWriter.Null, error, out exitCode));

            Assert.Equal(2, exitCode);
            Assert.Contains(message, error.ToString());
        }
    }
}
