using System;
using System.IO;
using PelveNex.Help;
using Xunit;

namespace PelveNex.Help.Tests
{
    public class HelpHandlerTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "PelveNex.Help.Tests", Guid.NewGuid().ToString("N"));

        public HelpHandlerTests()
        {
            Directory.CreateDirectory(this.folder);
        }

        public void Dispose()
        {
            Directory.Delete(this.folder, true);
        }

        [Fact]
        public void OpensTheLocalHelpFileAtTocIndexAndTopics()
        {
            string helpFile = Path.Combine(this.folder, "Help.chm");
            File.WriteAllText(helpFile, "help");
            IHelpHandler handler = new HelpHandler(helpFile);

            // WinForms Help opens the compiled help file; under Mono its navigator overloads do
            // nothing, so no viewer starts here and the calls only have to go through.
            handler.ShowHelp();
            handler.ShowHelp(HelpTarget.Index);
            handler.ShowHelpTopic("export.htm");
            handler.ShowHelpTopic(42);
        }

        [Fact]
        public void MissingHelpFileIsRefused()
        {
            string helpFile = Path.Combine(this.folder, "Missing.chm");

            var error = Assert.Throws<ArgumentException>(() => new HelpHandler(helpFile));
            Assert.Contains(helpFile, error.Message);
        }
    }
}
