using System.Linq;
using System.Xml.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GARDAREN.ZALVATIA.Devices.Tests
{
    /// <summary>
    /// Helpers shared by the tests: the shipped checks file.
    /// </summary>
    internal static class TestSupport
    {
        public const string ChecksFile = "ZalvatiaChecks.xml";

        public static string[] FileMicrs()
        {
            return XDocument.Load(ChecksFile).Root.Elements("Check").Select(c => c.Attribute("MICR").Value).ToArray();
        }
    }
}
