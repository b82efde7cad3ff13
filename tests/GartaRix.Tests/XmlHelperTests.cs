/*
 * Checks that saving a document built by XmlHelper.BuildEmptyDoc into a "Missing" subfolder of the
 * test root throws an IOException to the caller.
 */
using System.IO;
using System.Xml;
using LandeZa.OpticsPro;
using ProgramTestSupport;
using Xunit;

namespace GartaRix.Tests
{
    public class XmlHelperTests
    {
        [Fact]
        public void AFailedSaveReachesTheCaller()
        {
            var doc = new XmlDocument();
            XmlHelper.BuildEmptyDoc(doc);
            Assert.ThrowsAny<IOException>(() => XmlHelper.SaveDocToXml(doc, Path.Combine(TestApplicationPaths.Root, "Missing", "a.xml")));
        }
    }
}
