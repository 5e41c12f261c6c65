using MoteTestConfig2.Data;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;

namespace MoteTestConfig2
{
    // Adding SVN revision numbers: http://www.codeproject.com/Articles/52525/How-to-get-revision-number-automatically-from-SVN
    // Tutorial: Using SubWCRev.exe:
    // http://tortoisesvn.net/docs/nightly/TortoiseSVN_en/tsvn-subwcrev.html
    // SubWCRev_Usage_Instructions
    // http://stackoverflow.com/questions/1652953/automatically-set-assembly-file-version-with-svn-revision
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// Determines the function of the program
        /// When no command line agrument, program the GUI
        /// When board ID and Test Config File are supplied the program them program the target board from
        /// the target config file. It will exit with one of the following exit codes.
        ///     - 0 : Program Success
        ///     - 1 : Program Aborted
        ///     - 2 - Invalid Margs
        ///     - 3 - Board ID Not Available
        ///     - 4 - Board ID Unable To Erase
        ///     - 5 -Board ID Program Error
        ///     - 6 - Reset Board Error
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Exactly two arguments select the unattended programming path; any other count opens
            // the window, so a single stray argument starts the GUI rather than failing.
            if (e.Args.Length == 2)
            {
                int _boardIdToProgram = 0;

                if (int.TryParse(e.Args[0], out _boardIdToProgram))
                {
                    ProgramBoard(_boardIdToProgram, e.Args[1]);
                }
                else
                {
                    // A board ID that is not an integer exits with code 2 before any programmer is
                    // touched.
                    Environment.Exit((int)CommandLineInterfaceErrorCodes.BOARD_ID_IS_NOT_NUMBER);
                }
            }
            else
            {
                var _mainWindow = new MainWindow();

                _mainWindow.Show();
            }
        }

        /// <summary>
        /// Steps must run in this order: confirm the board is attached, erase, load, then reset;
        /// each failure exits with its own code so a caller can tell which step stopped.
        /// Environment.Exit ends the process here, so nothing after a step runs.
        /// </summary>
        private void ProgramBoard(int pBoardId, string pTestConfigFile)
        {
            int _returnCode = 0;
            var _programOutput = new List<string>();
            // Only the file name is passed on, so any directory given on the command line is
            // dropped.
            var _fileName = Path.GetFileName(pTestConfigFile);
            
            try
            {

                // Checks the ID against the serials currently reported, so a disconnected board
                // exits with 3 instead of failing inside the erase.
                if (NordicCommandLineProgrammer.GetAllSerials().Contains(pBoardId))
                {
                    if (NordicCommandLineProgrammer.TryEraseEntireChip(pBoardId, out _programOutput, out _returnCode))
                    {
                        if (GenMoteDbProgrammer.TryLoadChip(pBoardId, _fileName, out _programOutput, out _returnCode))
                        {
                            // Reset is given 2000 ms; this matches the boot time used when the
                            // starting sequence number is 0.
                            if (NordicCommandLineProgrammer.TryResetBoard(pBoardId, 2000, out _programOutput, out _returnCode))
                            {
                                Environment.Exit((int)CommandLineInterfaceErrorCodes.NO_ERROR);
                            }
                            else
                            {
                                Environment.Exit((int)CommandLineInterfaceErrorCodes.FAILED_TO_RESET_BOARD);
                            }
                        }
                        else
                        {
                            Environment.Exit((int)CommandLineInterfaceErrorCodes.FAILED_TO_LOAD_BOARD);
                        }
                    }
                    else
                    {
                        Environment.Exit((int)CommandLineInterfaceErrorCodes.FAILED_TO_ERASE_BOARD);
                    }
                }
                else
                {
                    Environment.Exit((int)CommandLineInterfaceErrorCodes.BOARD_IS_NOT_CONNECTED);
                }
            }
            catch (Exception)
            {
                // Any exception from the steps above is reported as code 1, so the exit code never
                // distinguishes an unexpected error from a clean abort.
                Environment.Exit((int)CommandLineInterfaceErrorCodes.FATAL_EXCEPTION);
            }
        }
    }
}
