/*
 * Each test gets a simulated board: an empty file named by its serial in a boards folder that
 * MOTE_BOARDS_DIR points to, along with a config and a 300-reading data file. The tests drive
 * erase, load and reset through NordicCommandLineProgrammer and GenMoteDbProgrammer. They check
 * the return value, the exit code as mapped through the error tables, and the lines written into
 * the board file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MoteTestConfig2.Data;
using Xunit;

namespace MoteTestConfig2.Tests {
    /// <summary>
    /// Runs the board jobs against the stand-ins in stubs/, on simulated boards in a folder of
    /// this test's own. The loader reads the config from the current directory, as the program
    /// passes only its file name.
    /// </summary>
    public class BoardTests : IDisposable {
        /// <summary>
        /// BOARD gets a file in the constructor and MISSING_BOARD never does, so MISSING_BOARD
        /// stands for a board that is not connected.
        /// </summary>
        private const int BOARD = 682000001;
        private const int MISSING_BOARD = 682000009;
        private readonly TempFolder _Folder = new TempFolder();
        private readonly string _Boards;
        /// <summary>
        /// This is captured when the field initialisers run, before the constructor body changes
        /// the current directory, so Dispose can restore it.
        /// </summary>
        private readonly string _OldDirectory = Directory.GetCurrentDirectory();

        /// <summary>
        /// Walks up from the test output folder to the first ancestor that holds a stubs folder,
        /// and puts that folder first on PATH so a program looked up by name is found there before
        /// any other copy. The walk needs such a folder in some ancestor.
        /// </summary>
        static BoardTests() {
            var lDirectory = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(lDirectory.FullName, "stubs"))) {
                lDirectory = lDirectory.Parent;
            }
            Environment.SetEnvironmentVariable("PATH", Path.Combine(lDirectory.FullName, "stubs") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
        }

        public BoardTests() {
            _Boards = Directory.CreateDirectory(Path.Combine(_Folder.Path, "boards")).FullName;
            // MOTE_BOARDS_DIR and the current directory are shared by the whole process, so each
            // test instance sets both again for its own folder.
            Environment.SetEnvironmentVariable("MOTE_BOARDS_DIR", _Boards);
            File.WriteAllText(Path.Combine(_Boards, $"{BOARD}"), string.Empty);
            // The 300 readings fill two pages, which is the count the load tests expect in "Pages:
            // 2".
            _Folder.WriteReadings("data.csv", 300);
            _Folder.Write("TestA.CSV", "Test Id, A", "Serial Number, 011234567", "PassKey, 123 - 456", "First Point Time, 1", "Data File, data.csv", "END_OF_FILE");
            // This is set last, after the files exist, so that the config is found by its bare
            // file name TestA.CSV.
            Directory.SetCurrentDirectory(_Folder.Path);
        }

        public void Dispose() {
            // The directory is restored before the folder is deleted, since Windows will not
            // delete a folder that is a process's current directory.
            Directory.SetCurrentDirectory(_OldDirectory);
            _Folder.Dispose();
        }

        [Fact]
        public void ListsConnectedBoards() {
            // A second board is just a second file, and GetAllSerials is expected to list both
            // serials in this order.
            File.WriteAllText(Path.Combine(_Boards, "682000002"), string.Empty);

            Assert.Equal(new List<int>() { BOARD, 682000002 }, NordicCommandLineProgrammer.GetAllSerials());
        }

        [Fact]
        public void LoadButtonChainProgramsTheBoard() {
            var lConfig = new TestConfig(Path.Combine(_Folder.Path, "TestA.CSV"));
            var lData = new DataFile(lConfig);
            Assert.Equal(DataFileError.NO_ERROR, lData.CheckFile(lConfig, out _));

            Assert.True(NordicCommandLineProgrammer.TryEraseEntireChip(BOARD, out _, out _));
            // The passkey "123 - 456" is passed with spaces and dashes stripped, so the board file
            // records PassKey: 123456. The page count is taken from the data file.
            Assert.True(GenMoteDbProgrammer.TryLoadChip(BOARD, lConfig.FileName, lData.GetExpectedNumberOfPages(), lConfig.SerialNumber,
                lConfig.PassKey.Replace(" ", "").Replace("-", ""), out var lOutput, out var lExitCode));
            Assert.True(NordicCommandLineProgrammer.TryResetBoard(BOARD, Constants.GetBootTimeMs(lConfig.FirstPointTime), out _, out _));

            Assert.Equal(0, lExitCode);
            Assert.Contains("Pages: 2", lOutput);
            Assert.Equal(new[] { "Config: TestA.CSV", "Serial Number: 011234567", "PassKey: 123456", "Pages: 2" },
                File.ReadAllLines(Path.Combine(_Boards, $"{BOARD}")));
        }

        [Fact]
        public void UnattendedLoadTakesSerialAndPasskeyFromConfig() {
            // The overload that takes only the config name reads the serial and passkey from
            // TestA.CSV itself. The passkey arrives as 123-456, with spaces dropped but the dash
            // kept, unlike in the button chain.
            Assert.True(GenMoteDbProgrammer.TryLoadChip(BOARD, "TestA.CSV", out _, out _));

            Assert.Equal(new[] { "Config: TestA.CSV", "Serial Number: 011234567", "PassKey: 123-456", "Pages: 2" },
                File.ReadAllLines(Path.Combine(_Boards, $"{BOARD}")));
        }

        [Fact]
        public void BoardNotConnectedFailsEraseLoadAndReset() {
            // Erase and reset return nrfjprog-style codes, so their raw exit codes are cast to
            // NrfjprogErrorCodesType. The load instead uses its code as an index into
            // GEN_MOTE_DB_ERROR_STRINGS.
            Assert.False(NordicCommandLineProgrammer.TryEraseEntireChip(MISSING_BOARD, out _, out var lEraseCode));
            Assert.Equal(NrfjprogErrorCodesType.NoDebuggersError, (NrfjprogErrorCodesType)lEraseCode);

            Assert.False(GenMoteDbProgrammer.TryLoadChip(MISSING_BOARD, "TestA.CSV", 2, "011234567", "123456", out var lOutput, out var lLoadCode));
            Assert.Equal("Dev Board NOT found", Constants.GEN_MOTE_DB_ERROR_STRINGS[lLoadCode]);
            // The load output ends with a line giving the exit code.
            Assert.Equal($"Exit Code: {lLoadCode}", lOutput[lOutput.Count - 1]);

            Assert.False(NordicCommandLineProgrammer.TryResetBoard(MISSING_BOARD, 0, out _, out var lResetCode));
            Assert.Equal(NrfjprogErrorCodesType.NoDebuggersError, (NrfjprogErrorCodesType)lResetCode);
        }

        [Fact]
        public void LoadFailsWhenExpectedPagesDoNotMatch() {
            // One page is expected here, against the two that the data file holds.
            Assert.False(GenMoteDbProgrammer.TryLoadChip(BOARD, "TestA.CSV", 1, "011234567", "123456", out _, out var lExitCode));

            Assert.Equal("Page Missmatch. Number programmed did not match number expected.", Constants.GEN_MOTE_DB_ERROR_STRINGS[lExitCode]);
            // A failed load leaves the board file empty, as the constructor wrote it.
            Assert.Equal(string.Empty, File.ReadAllText(Path.Combine(_Boards, $"{BOARD}")));
        }
    }
}
