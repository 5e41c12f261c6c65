/*
 * Tests how TestConfig reads a config made of name, value lines, and how it rewrites the file when
 * the serial or passkey is missing, invalid or changed. Each test writes TestA.CSV into its own
 * TempFolder. After any rewrite the test checks the file on disk, so the contents checked are what
 * a later load would see.
 */
using System;
using System.IO;
using MoteTestConfig2.Data;
using Xunit;

namespace MoteTestConfig2.Tests {
    public class TestConfigTests : IDisposable {
        private readonly TempFolder _Folder = new TempFolder();

        public void Dispose() {
            _Folder.Dispose();
        }

        [Fact]
        public void LoadsNamedValuesUntilEndOfFile() {
            // Values are normalised on load: Test Id loses its space, PassKey becomes "123 - 456",
            // 10 days become 14400 minutes (10 × 24 × 60), and on and OFF give true and false
            // whatever their case. Originator comes after END_OF_FILE, so it stays null.
            var lPath = _Folder.Write("TestA.CSV", "Test Id, T 1", "Format Rev, 1001", "Serial Number, 011234567", "PassKey, 123-456",
                "Use Life Days, 10", "Battery Test, on", "Flash Update, OFF", "Data File, data.csv", "END_OF_FILE", "Originator, Late");

            var lConfig = new TestConfig(lPath);

            // FileName holds only the file name, without its folder.
            Assert.Equal("TestA.CSV", lConfig.FileName);
            Assert.Equal("T1", lConfig.TestId);
            Assert.Equal(1001, lConfig.FormatRev);
            Assert.Equal("011234567", lConfig.SerialNumber);
            Assert.Equal("123 - 456", lConfig.PassKey);
            Assert.Equal(14400, lConfig.UseLifeMinutes);
            Assert.True(lConfig.BatteryTest);
            Assert.False(lConfig.FlashUpdate);
            Assert.Equal("data.csv", lConfig.DataFile);
            Assert.Null(lConfig.Originator);
        }

        [Fact]
        public void MoteIdWithoutSerialGetsValidSerialAndPasskeyWrittenToFile() {
            // This config has a Mote Id line but no Serial Number line.
            var lPath = _Folder.Write("TestA.CSV", "Test Id, T1", "Mote Id, 7", "Data File, data.csv");

            var lConfig = new TestConfig(lPath);

            Assert.True(Constants.IsValidSerialNumber(lConfig.SerialNumber));
            Assert.True(Constants.IsValidPassKey(lConfig.PassKey));
            // The Mote Id line is gone, and the Serial Number and PassKey lines stand in its place
            // between Test Id and Data File.
            Assert.Equal(new[] { "Test Id, T1", $"Serial Number, {lConfig.SerialNumber}", $"PassKey, {lConfig.PassKey}", "Data File, data.csv" },
                File.ReadAllLines(lPath));
        }

        [Fact]
        public void InvalidPasskeyIsReplacedAndSerialKept() {
            // 1234567 has seven digits, so it fails IsValidPassKey.
            var lPath = _Folder.Write("TestA.CSV", "Serial Number, 011234567", "PassKey, 1234567");

            var lConfig = new TestConfig(lPath);

            Assert.Equal("011234567", lConfig.SerialNumber);
            Assert.True(Constants.IsValidPassKey(lConfig.PassKey));
            // Only the PassKey line changes, and the serial line is kept as written.
            Assert.Equal(new[] { "Serial Number, 011234567", $"PassKey, {lConfig.PassKey}" }, File.ReadAllLines(lPath));
        }

        [Theory]
        [InlineData("Serial Number, 011234567", "Data File, data.csv")]
        [InlineData("Serial Number, 011234567", "PassKey, ", "Data File, data.csv")]
        public void SerialWithoutPasskeyGetsPasskeyWrittenToFile(params string[] pLines) {
            var lPath = _Folder.Write("TestA.CSV", pLines);

            var lConfig = new TestConfig(lPath);

            Assert.Equal("011234567", lConfig.SerialNumber);
            Assert.True(Constants.IsValidPassKey(lConfig.PassKey));
            Assert.Equal(new[] { "Serial Number, 011234567", $"PassKey, {lConfig.PassKey}", "Data File, data.csv" }, File.ReadAllLines(lPath));
        }

        [Fact]
        public void MoteIdCanBeSetInConfigWithoutMoteIdLine() {
            var lPath = _Folder.Write("TestA.CSV", "Serial Number, 011234567", "PassKey, 123 - 456");

            // SetMoteId writes to the file, as a fresh TestConfig on the same path reads 7 back.
            new TestConfig(lPath).SetMoteId("7");

            Assert.Equal("7", new TestConfig(lPath).MoteId);
        }

        [Fact]
        public void BadNumberFailsNamingItsLine() {
            var lPath = _Folder.Write("TestA.CSV", "Test Id, T1", "Format Rev, abc");

            var lError = Assert.Throws<Exception>(() => new TestConfig(lPath));

            Assert.StartsWith("Failed to parse test config at line 2:", lError.Message);
        }

        [Fact]
        public void RandomSerialNumberButtonRewritesBothLines() {
            var lPath = _Folder.Write("TestA.CSV", "Test Id, T1", "Serial Number, 011234567", "PassKey, 123 - 456", "Data File, data.csv");
            var lConfig = new TestConfig(lPath);
            var lSerial = Constants.GetRandomSerialNumber();
            var lPasskey = Constants.GetCryptoRandomPasskey(true);

            // Both lines are rewritten where they stood, and Test Id and Data File are left as
            // written.
            lConfig.SetSerialNumberField(lSerial, lPasskey);

            var lReloaded = new TestConfig(lPath);
            Assert.Equal(lSerial, lReloaded.SerialNumber);
            Assert.Equal(lPasskey, lReloaded.PassKey);
            Assert.Equal(new[] { "Test Id, T1", $"Serial Number, {lSerial}", $"PassKey, {lPasskey}", "Data File, data.csv" }, File.ReadAllLines(lPath));
        }
    }
}
