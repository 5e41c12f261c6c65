using System;
using System.IO;
using System.Linq;

namespace MoteTestConfig2.Tests {
    /// <summary>
    /// A test's own folder of config and data files, deleted when the test ends.
    /// </summary>
    public sealed class TempFolder : IDisposable {
        public string Path { get; } = Directory.CreateTempSubdirectory("motetest").FullName;

        public string Write(string pName, params string[] pLines) {
            var lPath = System.IO.Path.Combine(Path, pName);
            File.WriteAllLines(lPath, pLines);
            return lPath;
        }

        public string WriteReadings(string pName, int pCount) {
            return Write(pName, Enumerable.Range(1, pCount).Select(i => $"{i}, 140").ToArray());
        }

        public void Dispose() {
            Directory.Delete(Path, true);
        }
    }
}
