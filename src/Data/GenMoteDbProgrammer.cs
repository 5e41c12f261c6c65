/*
 * Runs the external tool named by Constants.GEN_MOTE_DB_FILE_NAME to program one board from a test
 * config file, and reports the tool's output lines and exit code. The two TryLoadChip overloads
 * differ only in their arguments: one passes the config file and board serial, and the other adds
 * page count, mote serial number and passkey. Each starts the tool without a window, reads all
 * standard output, waits for exit, and returns true only for exit code 0.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace MoteTestConfig2.Data {
    public static class GenMoteDbProgrammer {
        public static bool TryLoadChip(int pSerialNumber, string pTestConfigFileName, int pNumExpectedPages, string pMoteSerialNumber, string pPasskey, out List<string> pProgramOutput, out int pExitCode) {
            pExitCode = -1;
            pProgramOutput = new List<string>() { $"Programming Board: {pSerialNumber}" };
            using (Process lGenMoteDbProcess = new Process()) {
                lGenMoteDbProcess.StartInfo.UseShellExecute = false;
                lGenMoteDbProcess.StartInfo.CreateNoWindow = true;
                lGenMoteDbProcess.StartInfo.RedirectStandardOutput = true;
                lGenMoteDbProcess.StartInfo.FileName = Constants.GEN_MOTE_DB_FILE_NAME;
                // Argument order is config file, board serial, page count, mote serial, passkey;
                // only the config path is quoted.
                lGenMoteDbProcess.StartInfo.Arguments = $"{QuoteArgument(pTestConfigFileName)} {pSerialNumber} {pNumExpectedPages} {pMoteSerialNumber} {pPasskey}";
                lGenMoteDbProcess.Start();
                // Output is drained with ReadToEnd before waiting for the exit, so the child
                // cannot stall on a full output pipe.
                pProgramOutput.AddRange(lGenMoteDbProcess.StandardOutput.ReadToEnd().Split(new[] { System.Environment.NewLine }, System.StringSplitOptions.None));
                lGenMoteDbProcess.WaitForExit();
                pExitCode = lGenMoteDbProcess.ExitCode;
                lGenMoteDbProcess.Close();
            }
            // The list ends with "Exit Code: n" on failure or an empty string on success, after
            // the header line and the tool's output lines. A trailing newline in that output also
            // leaves an empty entry, since the split keeps empty parts.
            pProgramOutput.Add(pExitCode != 0 ? $"Exit Code: {pExitCode}" : string.Empty);
            return pExitCode == 0;
        }

        public static bool TryLoadChip(int pSerialNumber, string pTestConfigFileName, out List<string> pProgramOutput, out int pExitCode) {
            pExitCode = -1;
            pProgramOutput = new List<string>() { $"Programming Board: {pSerialNumber}" };
            using (Process lGenMoteDbProcess = new Process()) {
                lGenMoteDbProcess.StartInfo.UseShellExecute = false;
                lGenMoteDbProcess.StartInfo.CreateNoWindow = true;
                lGenMoteDbProcess.StartInfo.RedirectStandardOutput = true;
                lGenMoteDbProcess.StartInfo.FileName = Constants.GEN_MOTE_DB_FILE_NAME;
                // Only the config file and board serial are passed here.
                lGenMoteDbProcess.StartInfo.Arguments = $"{QuoteArgument(pTestConfigFileName)} {pSerialNumber}";
                lGenMoteDbProcess.Start();
                pProgramOutput.AddRange(lGenMoteDbProcess.StandardOutput.ReadToEnd().Split(new[] { System.Environment.NewLine }, System.StringSplitOptions.None));
                lGenMoteDbProcess.WaitForExit();
                pExitCode = lGenMoteDbProcess.ExitCode;
                lGenMoteDbProcess.Close();
            }
            pProgramOutput.Add(pExitCode != 0 ? $"Exit Code: {pExitCode}" : string.Empty);
            return pExitCode == 0;
        }

        /// <summary>
        /// Wraps the value in double quotes and backslash-escapes any inner quotes, so a path with
        /// spaces stays one argument; null or empty gives an empty string.
        /// </summary>
        private static string QuoteArgument(string pArgument) {
            if (string.IsNullOrEmpty(pArgument)) {
                return string.Empty;
            }
            return $"\"{pArgument.Replace("\"", "\\\"")}\"";
        }
    }
}
