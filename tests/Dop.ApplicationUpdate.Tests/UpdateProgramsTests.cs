using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using LandeZa.OpticsPro;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Paths;
using Solvanex.ApplicationUpdate.OclCheck;
using Xunit;

namespace Dop.ApplicationUpdate.Tests
{
    /// <summary>
    /// Each update program's handler, built from the types its Main registers, on the setup
    /// argument the update passes.
    /// </summary>
    public class UpdateProgramsTests
    {
        [Fact]
        public void OclCheckStartsOclcheckBesideTheProgramOnUpdate()
        {
            // oclcheck.exe is outside the tree: the runner records the start instead of running it.
            var paths = new ApplicationPaths(new DopProductDescription());
            var runner = new RecordingProcessRunner();

            Assert.True(new OclCheckUpdateHandler(paths, runner).HandleEvents(new[] { "--squirrel-updated", "11.0.2" }));

            var start = Assert.Single(runner.Started);
            Assert.Equal("\"" + Path.Combine(paths.ExecutablePath, "oclcheck.exe") + "\"", start.FileName);
            Assert.Equal("-c ocl64.cache", start.Arguments);
        }

        private class RecordingProcessRunner : IProcessRunner
        {
            public List<ProcessStartInfo> Started { get; } = new List<ProcessStartInfo>();

            public void Execute(ProcessStartInfo startInfo) => this.Started.Add(startInfo);
        }
    }
}
