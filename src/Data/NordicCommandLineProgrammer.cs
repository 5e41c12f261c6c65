/*
 * Drives the external programmer named by Constants.NRF_CLI_PROGRAMMER_FILE_NAME to erase a chip,
 * reset a board and list connected serial numbers. Every public method goes through RunNrfCommand,
 * which runs the tool without a window, collects its standard output as lines and returns the exit
 * code. Callers treat exit code 0 as success.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace MoteTestConfig2.Data {
    public class NordicCommandLineProgrammer {

        public static bool TryEraseEntireChip(int pSerialNumber, out List<string> pProgramOutput, out int pExitCode) {
            pExitCode = -1;
            pProgramOutput = new List<string>();
            // Passes -e together with -s and the board serial.
            pExitCode = RunNrfCommand(out pProgramOutput, new string[] { "-e", "-s", $"{pSerialNumber}" });
            return pExitCode == 0;
        }

        public static bool TryResetBoard(int pSerialNumber, int pStartDelayMs, out List<string> pProgramOutput, out int pExitCode) {
            pProgramOutput = new List<string>();
            var lExitStrings = new List<string>();
            pExitCode = -1;
            // Runs --pinresetenable first and --pinreset only if that exits 0. pExitCode comes
            // from the last command run, and output from both is combined. The pStartDelayMs sleep
            // happens only after both succeed, and it blocks the calling thread.
            pExitCode = RunNrfCommand(out pProgramOutput, new string[] { "--pinresetenable", "-s", $"{pSerialNumber}" });
            if (pExitCode == 0) {
                pExitCode = RunNrfCommand(out lExitStrings, new string[] { "--pinreset", "-s", $"{pSerialNumber}" });
                pProgramOutput.AddRange(lExitStrings);
                if (pExitCode == 0) {
                    Thread.Sleep(pStartDelayMs);
                }
            }
            return pExitCode == 0;
        }

        public static List<int> GetAllSerials() {
            var lSerialNumbers = new List<int>();
            List<string> lStringList;
            // Runs -i and keeps only output lines that parse as int, which drops blank and text
            // lines. A non-zero exit gives an empty list, the same result as finding no boards.
            if (RunNrfCommand(out lStringList, new string[] { "-i" }) == 0) {
                lStringList.RemoveAll(IsNotNumber);
                lSerialNumbers.AddRange(lStringList.Select(int.Parse).ToList());
            }
            return lSerialNumbers;
        }

        private static int RunNrfCommand(out List<string> pProgramOutput, params string[] pCommandLineArguments) {
            var lExitCode = -1;
            pProgramOutput = new List<string>();
            using (var lNrfProcess = new Process()) {
                lNrfProcess.StartInfo.UseShellExecute = false;
                lNrfProcess.StartInfo.CreateNoWindow = true;
                lNrfProcess.StartInfo.RedirectStandardOutput = true;
                lNrfProcess.StartInfo.FileName = Constants.NRF_CLI_PROGRAMMER_FILE_NAME;
                lNrfProcess.StartInfo.Arguments = string.Join(" ", pCommandLineArguments);
                lNrfProcess.Start();
                pProgramOutput.AddRange(lNrfProcess.StandardOutput.ReadToEnd().Split(new[] { System.Environment.NewLine }, System.StringSplitOptions.None));
                lNrfProcess.WaitForExit();
                lExitCode = lNrfProcess.ExitCode;
                lNrfProcess.Close();
            }
            return lExitCode;
        }

        private static bool IsNotNumber(string s) {
            int result;
            return !int.TryParse(s, out result);
        }
    }
}
