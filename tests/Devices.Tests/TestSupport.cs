using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GARDAREN.ZALVATIA.Devices.Tests
{
    /// <summary>
    /// Helpers shared by the tests: the shipped checks file and the built programs.
    /// </summary>
    internal static class TestSupport
    {
        public const string ChecksFile = "ZalvatiaChecks.xml";

        /// <summary>
        /// A program built beside this test assembly, its path from the repository's root with
        /// {0} for the build configuration.
        /// </summary>
        public static string BuiltProgram(string path)
        {
            var baseDir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/'));
            return Path.GetFullPath(Path.Combine(baseDir.FullName, "../../../../..", string.Format(path, baseDir.Parent.Name)));
        }

        public static string[] FileMicrs()
        {
            return XDocument.Load(ChecksFile).Root.Elements("Check").Select(c => c.Attribute("MICR").Value).ToArray();
        }
    }
}
