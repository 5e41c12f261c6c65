/*
 * Tests DataFile parsing and CheckFile against data files built in a temp folder. LoadConfig
 * writes a config whose Format Rev and First Point Time vary per test. CheckFile returns one
 * DataFileError along with a description, and the description is null when there is no error.
 */
using System;
using System.Linq;
using MoteTestConfig2.Data;
using Xunit;

namespace MoteTestConfig2.Tests {
    public class DataFileTests : IDisposable {
        private readonly TempFolder _Folder = new TempFolder();

        public void Dispose() {
            _Folder.Dispose();
        }

        /// <summary>
        /// The Data File value is the full path that TempFolder.Write returns, not a bare name.
        /// </summary>
        private TestConfig LoadConfig(int pFormatRev, int pFirstPointTime, string pDataFile) {
            return new TestConfig(_Folder.Write("TestA.CSV", $"Format Rev, {pFormatRev}", "Serial Number, 011234567", "PassKey, 123 - 456",
                $"First Point Time, {pFirstPointTime}", $"Data File, {pDataFile}", "END_OF_FILE"));
        }

        [Fact]
        public void GoodFileHasNoErrorAndItsPageCount() {
            var lConfig = LoadConfig(1, 1, _Folder.WriteReadings("data.csv", 257));
            var lData = new DataFile(lConfig);

            Assert.Equal(DataFileError.NO_ERROR, lData.CheckFile(lConfig, out var lDescription));
            Assert.Null(lDescription);
            // The 257 readings take two pages, so one page holds fewer than 257.
            Assert.Equal(2, lData.GetExpectedNumberOfPages());
        }

        [Theory]
        [InlineData(1, "1,140|2,140|4,140", DataFileError.MISSING_SEQUENCE, "Sequence 3 missing")]
        [InlineData(1, "1,140|2880,140|2881,140", DataFileError.SEQUENCE_OUT_OF_RANGE, "Sequence 2881 > 2880")]
        [InlineData(5, "1,140|2,140", DataFileError.SEQUENCE_PAST_END_SEQ, "Start seq 5 > last seq 2")]
        [InlineData(1, "1,140|2,140|4,SHORT", DataFileError.STABILITY_DATACHECK_BEFORE_DATACHECK_START, "Sequence 4 has value of SHORT.")]
        public void CheckFileReportsTheMostSevereError(int pFirstPointTime, string pLines, DataFileError pError, string pDescription) {
            var lConfig = LoadConfig(1001, pFirstPointTime, _Folder.Write("data.csv", pLines.Split('|')));

            Assert.Equal(pError, new DataFile(lConfig).CheckFile(lConfig, out var lDescription));
            Assert.StartsWith(pDescription, lDescription);
        }

        [Fact]
        public void ErrorSymbolIsAcceptedOnlyAboveFormatRev1000() {
            // Sequences 1 to 35 read 140 and sequence 36 reads SHORT. Unlike the SHORT at sequence
            // 4 in the theory above, this one gives NO_ERROR.
            var lLines = Enumerable.Range(1, 35).Select(i => $"{i}, 140").Append("36, SHORT").ToArray();
            var lDataFile = _Folder.Write("data.csv", lLines);

            var lConfig = LoadConfig(1001, 1, lDataFile);
            var lData = new DataFile(lConfig);
            Assert.Equal(MoteEmulatorPointError.STABILITY_ERROR, lData.DataPoints.Last().PointError);
            Assert.Equal(DataFileError.NO_ERROR, lData.CheckFile(lConfig, out _));

            var lOldConfig = LoadConfig(1000, 1, lDataFile);
            var lError = Assert.Throws<Exception>(() => new DataFile(lOldConfig));
            Assert.StartsWith("Failed to parse data file at line 36:", lError.Message);
        }

        [Fact]
        public void BadSequenceFailsNamingItsLine() {
            // A non-numeric sequence makes the constructor throw before CheckFile is ever reached.
            var lConfig = LoadConfig(1, 1, _Folder.Write("data.csv", "1, 140", "x, 140"));

            var lError = Assert.Throws<Exception>(() => new DataFile(lConfig));

            Assert.StartsWith("Failed to parse data file at line 2:", lError.Message);
        }
    }
}
