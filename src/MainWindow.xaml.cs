/*
 * Lets the user pick a test config found beside the executable and an attached dev board, then
 * erase, program or reset that board. The button handlers start ConfigLoadTask, EraseTask or
 * ResetTask on the thread pool. Those workers show the LoadingAnimation overlay, log command
 * output, and block on _ErrorOkClicked until a prompt button is pressed. A long-running monitor
 * started on load polls board serials every 500 ms. When the selected board disappears, it uses
 * the same overlay and wait, but it skips the check while _LoadingAnimVisible says a worker holds
 * the overlay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Collections.ObjectModel;
using MahApps.Metro.Controls;
using MoteTestConfig2.Data;
using MoteTestConfig2.Models;
using MoteTestConfig2.Views;
using System.Diagnostics;

namespace MoteTestConfig2
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        #region Variables And Constructors

        MainWindowViewModel _ViewModel = new MainWindowViewModel();
        LoadingAnimation _LoadingAnim = new LoadingAnimation();
        /// <summary>
        /// Released by the overlay's OK, Yes and No buttons. Workers reset it before showing a
        /// prompt and then wait on it, so a release left from an earlier prompt cannot end the new
        /// wait early.
        /// </summary>
        ManualResetEventSlim _ErrorOkClicked = new ManualResetEventSlim(false);
        

        /// <summary>
        /// True while the overlay sits in _Loading_Grid; only ToggleLoadingAnimation changes it.
        /// </summary>
        bool _LoadingAnimVisible = false;
        bool _DevCheckTaskRunning = true;
        Task _DevBoardCheckTask = null;

        /// <summary>
        /// The serial list is filled before Loaded fires so WindowLoadHandler can restore the last
        /// board from it. If a step throws, the message is shown and the constructor still returns,
        /// leaving the later handlers unwired.
        /// </summary>
        public MainWindow()
        {
            try
            {
                InitializeComponent();
                this.DataContext = _ViewModel;
                _ViewModel.DevBoards = new ObservableCollection<int>(NordicCommandLineProgrammer.GetAllSerials());
                _LoadingAnim = new LoadingAnimation();
                _LoadingAnim.OkButtonClicked += ErrorMessageClicked;

                // Re-reads the serials on a key press or mouse capture in the combo box, so the
                // drop-down reflects boards plugged in after startup.
                _DevBoard_ComboBox.PreviewKeyDown += UpdateDevSerialsNumbers;
                _DevBoard_ComboBox.GotMouseCapture += UpdateDevSerialsNumbers;
                this.Loaded += WindowLoadHandler;
                this.Closed += WindowCloseHandler;
            }
            catch(Exception ex)
            {
                MessageBox.Show("Failed to start program: " + ex.Message, "FATAL ERROR", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
        #endregion


        /// <summary>
        /// Replaces the whole DevBoards collection so the binding sees a new list. If reading the
        /// serials throws, an error is shown and the previous list stays.
        /// </summary>
        private void UpdateDevSerialsNumbers(object sender, EventArgs e)
        {
            lock (_DevBoard_ComboBox)
            {
                try
                {
                    _ViewModel.DevBoards = new ObservableCollection<int>(NordicCommandLineProgrammer.GetAllSerials());
                }
                catch(Exception ex)
                {
                    MessageBox.Show("Error: " + ex.Message, "ERROR", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
        }

        /// <summary>
        /// Runs on a dedicated long-running task until _DevCheckTaskRunning is cleared. Example:
        /// selected 100, attached serials go from [100, 200] to [200]. The OK prompt blocks; after
        /// OK the serials are read again, and if 100 is still missing the selection becomes 200, or
        /// 0 if nothing is attached.
        /// </summary>
        private void CheckDevBoardsTask()
        {
            while (_DevCheckTaskRunning)
            {
                List<int> devBoards = NordicCommandLineProgrammer.GetAllSerials();
                // Skipped while no board is selected (0) and while a task or prompt has the
                // overlay, so the monitor never shares its wait.
                if (_ViewModel.SelectedDevBoard != 0 && !_LoadingAnimVisible && !devBoards.Contains(_ViewModel.SelectedDevBoard))
                {
                    LoadingAnimationError("Selected dev board disconnected.\nPlease reconnect old one,\nor a new one will be selected.");
                    ToggleLoadingAnimation(false);

                    // Re-read because the board may have been reconnected while the prompt was
                    // open.
                    devBoards = NordicCommandLineProgrammer.GetAllSerials();
                    if (!devBoards.Contains(_ViewModel.SelectedDevBoard))   //didn't automatically get new board number
                    {
                        if (devBoards.Count > 0)
                        {
                            _ViewModel.SelectedDevBoard = devBoards.First();
                        }
                        else
                        {
                            _ViewModel.SelectedDevBoard = 0;
                        }
                    }
                }


                Thread.Sleep(500);
            }
        }

        private void WindowCloseHandler(object sender, EventArgs e)
        {
            _DevCheckTaskRunning = false;
            try
            {
                // Task.Dispose throws while the task has not finished, which is likely because the
                // loop may still be sleeping, so that exception is ignored.
                _DevBoardCheckTask?.Dispose();
            }
            catch { }
        }

        private void WindowLoadHandler(object sender, EventArgs e)
        {
            try
            {
                // Counts processes with this executable's name; any count above one shows a
                // message and exits before configs load.
                if (Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length > 1)
                {
                    MessageBox.Show("Application is already running", "Stop", MessageBoxButton.OK, MessageBoxImage.Hand);
                    Environment.Exit(0);
                }

                // The last board saved to user settings is restored only if still attached;
                // otherwise the first attached serial is chosen, and with none the selection stays
                // 0.
                LoadTestConfigs();
                if (_ViewModel.DevBoards.Contains(Properties.Settings.Default.LastDevBoard))
                {
                    _ViewModel.SelectedDevBoard = Properties.Settings.Default.LastDevBoard;
                }
                else if (_ViewModel.DevBoards.Count > 0)    //contains no more last dev board, choose first in list
                {
                    _ViewModel.SelectedDevBoard = _ViewModel.DevBoards.First();
                }


                if(_ViewModel.TestConfigs.Count > 0)
                {
                    _ViewModel.SelectedConfig = _ViewModel.TestConfigs.First();
                }

                // Started after the initial selection so its first poll checks the restored board.
                // An exception earlier in this handler is swallowed and skips this step.
                _DevBoardCheckTask = new Task(CheckDevBoardsTask, TaskCreationOptions.LongRunning);
                _DevBoardCheckTask.Start();
            }
            catch { }
        }

        #region Load Test File Merhods

        /// <summary>
        /// Adds one TestConfig per matching file in the executable's directory, but only if the
        /// data file it names exists there. A bad config shows its own message and is skipped;
        /// failing to list the directory exits the program.
        /// </summary>
        private void LoadTestConfigs()
        {
            string fileName = null;
            try
            {
                string[] configFileNames = Directory.GetFiles(Constants.PATH_TO_EXE_DIRECTORY, Constants.TEST_CONFIG_SEARCH_PATTERN);
                foreach (string testFile in configFileNames)
                {
                    try
                    {
                        fileName = Path.GetFileName(testFile);
                        TestConfig testConfig = new TestConfig(testFile);
                        string dataFilePath = Path.Combine(Constants.PATH_TO_EXE_DIRECTORY, testConfig.DataFile);
                        if (!File.Exists(dataFilePath))
                        {
                            throw new FileNotFoundException("Data file for config " + fileName + " does not exist at:\n" + dataFilePath);
                        }

                        _ViewModel.TestConfigs.Add(new TestConfig(testFile));
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Failed to load test config: " + fileName + "\nError:" + ex.Message, "Load Config Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to load test configs: " + ex.Message + "\nProgram closing...", "FATAL ERROR", MessageBoxButton.OK, MessageBoxImage.Hand);
                Environment.Exit(0);
            }
        }
        #endregion

        #region Error Prompt Control

        /// <summary>
        /// Only signals; the waiting worker reads Result and tidies the overlay on its own thread.
        /// </summary>
        private void ErrorMessageClicked(object sender, EventArgs e)
        {
            try
            {
                _ErrorOkClicked.Set();
            }
            catch { }
        }
        #endregion

        #region Loading Animation

        /// <summary>
        /// Showing disables the grid, resets the overlay to its spinner and makes it the only child
        /// of _Loading_Grid. Hiding re-enables the grid and empties _Loading_Grid, and does nothing
        /// if the overlay is not shown, so a second hide is a no-op.
        /// </summary>
        private void ToggleLoadingAnimation(bool pVisible)
        {
            if (pVisible)
            {
                _ViewModel.GridEnabled = false;
                _LoadingAnim.Reset();
                
                
                // Children are changed through the dispatcher because callers are worker threads;
                // clearing first matters because adding an element that is already a child throws.
                this.Dispatcher.Invoke(() =>    //clear listview children
                {
                    _Loading_Grid.Children.Clear();
                });

                this.Dispatcher.Invoke(() =>
                {
                    _Loading_Grid.Children.Add(_LoadingAnim);
                });

                _LoadingAnimVisible = true;
            }
            else
            {
                if (_LoadingAnimVisible)
                {
                    _ViewModel.GridEnabled = true;
                    _LoadingAnim.Reset();

                    this.Dispatcher.Invoke(() =>    //clear listview children
                    {
                        _Loading_Grid.Children.Clear();
                    });

                    _LoadingAnimVisible = false;
                }
            }
        }

        /// <summary>
        /// Shows a message with an OK button and blocks until any overlay button is pressed; the
        /// overlay stays up afterward until the caller hides it. Must run off the UI thread, since
        /// the click that releases the wait needs that thread.
        /// </summary>
        private void LoadingAnimationError(string pError)
        {
            _ErrorOkClicked.Reset();

            if (!_LoadingAnimVisible)
            {
                ToggleLoadingAnimation(true);
            }
            _LoadingAnim.SetError(pError);
            _ErrorOkClicked.Wait();
        }

        /// <summary>
        /// Returns true for Yes, false for No and null if released by OK. Result is read before
        /// Reset because Reset clears it, and the overlay goes back to its spinner instead of
        /// hiding.
        /// </summary>
        private bool? LoadingAnimationQuestion(string pQuestion)
        {
            if (!_LoadingAnimVisible)
            {
                ToggleLoadingAnimation(true);
            }

            _ErrorOkClicked.Reset();
            _LoadingAnim.SetQuestion(pQuestion);
            _ErrorOkClicked.Wait();

            bool? result = _LoadingAnim.Result;

            _LoadingAnim.Reset();
            return result;
        }

        #endregion

        #region Log Text Tools
        /// <summary>
        /// A null or empty message adds a bare line break as a separator. Otherwise the 12-hour
        /// timestamp, e.g. "[03:07:09.125 PM]" at 17 characters, is padded to 20, then a space
        /// precedes the text.
        /// </summary>
        private void AddToLogText(string pMessage)
        {
            string message;

            if (String.IsNullOrEmpty(pMessage))
            {
                message = Environment.NewLine;
            }
            else
            {
                message = DateTime.Now.ToString("[hh:mm:ss.fff tt]").PadRight(20) + " " + pMessage + Environment.NewLine;
            }

            _ViewModel.LogText += message;

        }

        private void AddToLogText(IEnumerable<string> pMessages)
        {
            foreach(string message in pMessages)
            {
                AddToLogText(message);
            }
        }
        #endregion

        #region Load Config Task

        /// <summary>
        /// Reloads the selected config, validates its data file, then erases, loads and resets the
        /// board, each step only if the previous one succeeded. Every outcome, exceptions included,
        /// ends in a blocking prompt, and the overlay is hidden only after the try/catch. The board
        /// serial is saved to settings only after a successful reset.
        /// </summary>
        private void ConfigLoadTask()
        {
            try
            {
                ToggleLoadingAnimation(true);
                _ViewModel.LogText = string.Empty;
                int errorCode = 0;
                List<string> nrfjprogOutput = new List<string>();

                #region Reload Data File
                // Rebuilt from its file so edits since startup are used. The bound collection is
                // changed on the UI thread, and the reloaded entry is appended, so it moves to the
                // end of the list.
                TestConfig old = _ViewModel.SelectedConfig;
                TestConfig reloadedConfig = new TestConfig(old.FilePath);

                this.Dispatcher.Invoke(() =>
                {
                    _ViewModel.TestConfigs.Remove(old);
                });


                this.Dispatcher.Invoke(() =>
                {
                    _ViewModel.TestConfigs.Add(reloadedConfig);
                });

                _ViewModel.SelectedConfig = reloadedConfig;
                #endregion

                DataFile data = new DataFile(_ViewModel.SelectedConfig);
                string info = null;
                // Any result other than NO_ERROR skips all board operations and reports info
                // alongside the code.
                DataFileError loadResult = data.CheckFile(_ViewModel.SelectedConfig, out info);
                if (loadResult == DataFileError.NO_ERROR)
                {
                    AddToLogText("ERASING DEV BOARD...");
                    if (NordicCommandLineProgrammer.TryEraseEntireChip(_ViewModel.SelectedDevBoard, out nrfjprogOutput, out errorCode))
                    {
                        AddToLogText(nrfjprogOutput);
                        AddToLogText("");
                        AddToLogText("LOADING DEV BOARD...");
                        int expectedPages = data.GetExpectedNumberOfPages();

                        // Spaces and dashes are stripped from the passkey, so "12 34-56" is passed
                        // as "123456".
                        if (GenMoteDbProgrammer.TryLoadChip(_ViewModel.SelectedDevBoard, _ViewModel.SelectedConfig.FileName, expectedPages, _ViewModel.SelectedConfig.SerialNumber, _ViewModel.SelectedConfig.PassKey.Replace(" ", "").Replace("-", ""), out nrfjprogOutput, out errorCode))
                        {
                            AddToLogText(nrfjprogOutput);

                            AddToLogText("");
                            AddToLogText("RESETING DEV BOARD...");
                            if (NordicCommandLineProgrammer.TryResetBoard(_ViewModel.SelectedDevBoard, Constants.GetBootTimeMs(_ViewModel.SelectedConfig.FirstPointTime), out nrfjprogOutput, out errorCode))
                            {
                                AddToLogText(nrfjprogOutput);
                                LoadingAnimationError("Loading complete!\nAdv ID: Dalderio__" + _ViewModel.SelectedConfig.SerialNumber + "\nPasskey: " + _ViewModel.SelectedConfig.PassKey);
                                Properties.Settings.Default.LastDevBoard = _ViewModel.SelectedDevBoard;
                                Properties.Settings.Default.Save();
                            }
                            else
                            {
                                AddToLogText(nrfjprogOutput);
                                // The code is cast to NrfjprogErrorCodesType so the message shows
                                // the matching member's name.
                                LoadingAnimationError(String.Format("Error while resetting dev board:\n{0}\n", (NrfjprogErrorCodesType)errorCode) + "PLEASE MANUALLY POWER CYCLE DEV BOARD");
                            }
                        }
                        else
                        {
                            AddToLogText(nrfjprogOutput);
                            // The code is negated to index the message table, so a code of -3
                            // reads entry 3.
                            LoadingAnimationError("Error while loading dev board:\n" + Constants.GEN_MOTE_DB_ERROR_STRINGS[errorCode * -1]);

                        }
                    }
                    else
                    {
                        AddToLogText(nrfjprogOutput);
                        LoadingAnimationError(string.Format("Error while erasing dev board:\n{0}", (NrfjprogErrorCodesType)errorCode));
                    }
                }
                else
                {
                    AddToLogText(String.Format("Error with File: {0} {1}", loadResult, info));
                    LoadingAnimationError(String.Format("Error with config data file:\n{0}\n{1}", loadResult, info));
                }

            }
            catch (Exception ex)
            {
                LoadingAnimationError("Error while loading configuration:\n" + ex.Message);
            }
            ToggleLoadingAnimation(false);
        }
        #endregion

        #region Toolbar Erase Methods

        /// <summary>
        /// Follows the ConfigLoadTask pattern but keeps the existing log text and saves no
        /// settings.
        /// </summary>
        private void EraseTask()
        {
            try
            {
                ToggleLoadingAnimation(true);
                int errorCode = 0;
                List<string> nrfjprogOutput = new List<string>();

                AddToLogText("ERASING DEV BOARD...");
                if (NordicCommandLineProgrammer.TryEraseEntireChip(_ViewModel.SelectedDevBoard, out nrfjprogOutput, out errorCode))
                {
                    AddToLogText(nrfjprogOutput);
                    AddToLogText("Erase Complete");
                    LoadingAnimationError("Erase complete!");
                }
                else
                {
                    AddToLogText(nrfjprogOutput);
                    LoadingAnimationError(String.Format("Error while erasing dev board:\n{0}", (NrfjprogErrorCodesType)errorCode));
                }
            }
            catch(Exception ex)
            {
                LoadingAnimationError("Error while erasing board:\n" + ex.Message);
            }
            ToggleLoadingAnimation(false);


        }

        /// <summary>
        /// Waits the selected config's boot time after reset, or 2000 ms when no config is
        /// selected.
        /// </summary>
        private void ResetTask()
        {
            try
            {

                ToggleLoadingAnimation(true);
                int errorCode = 0;
                List<string> nrfjprogOutput = new List<string>();

                int resetMs = 2000;
                if (_ViewModel.SelectedConfig != null)
                {
                    resetMs = Constants.GetBootTimeMs(_ViewModel.SelectedConfig.FirstPointTime);
                }

                AddToLogText("RESETTING DEV BOARD...");
                if (NordicCommandLineProgrammer.TryResetBoard(_ViewModel.SelectedDevBoard, resetMs, out nrfjprogOutput, out errorCode))
                {
                    AddToLogText(nrfjprogOutput);
                    AddToLogText("Reset Complete");
                    LoadingAnimationError("Reset complete!");
                }
                else
                {
                    AddToLogText(nrfjprogOutput);
                    LoadingAnimationError(String.Format("Error while resetting dev board:\n{0}", (NrfjprogErrorCodesType)errorCode));
                }

            }
            catch (Exception ex)
            {
                LoadingAnimationError("Error while resetting board:\n" + ex.Message);
            }
            ToggleLoadingAnimation(false);

        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Checks run on the UI thread, so only a positive board serial and a non-battery config
        /// reach ConfigLoadTask. The task runs on the thread pool so its blocking prompts do not
        /// freeze the window.
        /// </summary>
        private void _Load_Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_ViewModel.SelectedDevBoard <= 0)
                {
                    throw new ArgumentException(String.Format("Invalid dev board selected: {0}", _ViewModel.SelectedDevBoard));
                }

                if (_ViewModel.SelectedConfig == null)
                {
                    throw new ArgumentException("Invalid config selected.");
                }

                if (_ViewModel.SelectedConfig.BatteryTest)
                {
                    throw new Exception("Battery tests are no longer supported by this emulator.");
                }

                Task.Factory.StartNew(() => ConfigLoadTask());

            }
            catch(Exception ex)
            {
                MessageBox.Show("Failed to load configuration: " + ex.Message, "LOAD CONFIG ERROR", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Starts without the checks the Load button makes; failures surface through the worker's
        /// prompt.
        /// </summary>
        private void _Erase_Button_Click(object sender, RoutedEventArgs e)
        {
            Task.Factory.StartNew(() => EraseTask());
        }

        private void _Reset_Button_Click(object sender, RoutedEventArgs e)
        {
            Task.Factory.StartNew(() => ResetTask());
        }

        /// <summary>
        /// The path is quoted so a folder name with spaces stays one argument; nothing happens
        /// without a config or its folder.
        /// </summary>
        private void _OpenFolder_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_ViewModel.SelectedConfig != null && Directory.Exists(Path.GetDirectoryName(_ViewModel.SelectedConfig.FilePath)))
                {
                    Process.Start("explorer.exe", "\"" + Path.GetDirectoryName(_ViewModel.SelectedConfig.FilePath) + "\"");
                }
            }
            catch(Exception ex)
            {
                MessageBox.Show("Failed to open folder: " + ex.Message, "OPEN FOLDER ERROR", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Writes a new random serial number and passkey into the selected config.
        /// </summary>
        private void _Random_Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_ViewModel.SelectedConfig != null && Directory.Exists(Path.GetDirectoryName(_ViewModel.SelectedConfig.FilePath)))
                {
                    _ViewModel.SelectedConfig.SetSerialNumberField(Constants.GetRandomSerialNumber(), Constants.GetCryptoRandomPasskey(true));
                }
            }
            catch(Exception ex)
            {
                MessageBox.Show("ERR: " + ex.Message, "ERR", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        #endregion
    }
}
