using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Microsoft.Deployment.WindowsInstaller;
using Solvanex.CustomActions;
using Xunit;

namespace Solvanex.CustomActions.Tests
{
    public class CustomActionsTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "Solvanex.CustomActions.Tests", Guid.NewGuid().ToString("N"));

        public CustomActionsTests()
        {
            Directory.CreateDirectory(this.folder);
        }

        public void Dispose()
        {
            Directory.Delete(this.folder, true);
        }

        [Fact]
        public void ExecuteOclCheckRunsTheCommandFromCustomActionData()
        {
            // Stands for oclcheck.exe: a tool that leaves a marker beside itself.
            string tool = Path.Combine(this.folder, "oclcheck");
            string marker = Path.Combine(this.folder, "ran");
            WriteExecutable(tool, "#!/bin/sh\ntouch \"" + marker + "\"\n");
            var session = new Session();
            session.CustomActionData["ExecOclCheckCommandLine"] = tool;

            Assert.Equal(ActionResult.Success, ExecuteOclCheck.ExecuteOclCheckCustomAction(session));
            Assert.True(File.Exists(marker));
        }

        [Fact]
        public void HasInstalledLightroomSetsNotInstalledWhenTheToolExitsWith8()
        {
            // The MSI Binary table holds the lightroom-versions tool; exit code 8 means no Lightroom.
            var session = new Session();
            session.Database.AddTable("Binary", "Name", "Data");
            session.Database.AddRow("Binary", "LightroomVersionsBinary", Encoding.ASCII.GetBytes("#!/bin/sh\nexit 8\n"));
            // Windows runs the extracted .exe as it is; on Linux the file needs its execute bit,
            // which the extraction keeps when it overwrites a file that has it.
            string extractPath = Path.Combine(Path.GetTempPath(), "lightroom-versions-op10.exe");
            WriteExecutable(extractPath, string.Empty);

            Assert.Equal(ActionResult.Success, HasInstalledLightroom.HasInstalledLightroomCustomAction(session));
            Assert.Equal("0", session["ISLIGHTROOMINSTALLED"]);
            Assert.False(File.Exists(extractPath));
        }

        private static void WriteExecutable(string path, string content)
        {
            File.WriteAllText(path, content);
            using (Process chmod = Process.Start(new ProcessStartInfo("chmod", "+x \"" + path + "\"") { UseShellExecute = false }))
            {
                chmod.WaitForExit();
            }
        }
    }
}
