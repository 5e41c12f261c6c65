/*
 * Holds the main window's bindable state: the title, the loaded test configs and the chosen one,
 * the attached board serials and the chosen one, whether the main grid accepts input, and the log
 * text. Each property stores its value through the base class's SetProperty. MainWindow reads and
 * writes these from the UI thread and from worker threads.
 */
using System.Collections.ObjectModel;
using MoteTestConfig2.Data;

namespace MoteTestConfig2.Models
{
    public class MainWindowViewModel : ViewModelBase
    {
        #region Fields

        string _Title = "Mote Test Config | V" + Constants.SOFTWARE_VERSION + " | Built: " + Constants.BUILD_DATE + " | Build: " + SvnRevision.REVISION;
        ObservableCollection<TestConfig> _TestConfigs = new ObservableCollection<TestConfig>();

        TestConfig _SelectedConfig;

        ObservableCollection<int> _DevBoards = new ObservableCollection<int>();
        /// <summary>
        /// 0 means no board is selected; the Load button rejects values not above 0 and the monitor
        /// skips its check while it is 0.
        /// </summary>
        int _SelectedDevBoard;
        /// <summary>
        /// Turned off while the overlay is shown and back on when it is hidden.
        /// </summary>
        bool _GridEnabled = true;
        string _LogText = string.Empty;
        #endregion

        #region Properties
        public string Title
        {
            get { return _Title; }
            set { SetProperty(ref _Title, value); }
        }

        public ObservableCollection<TestConfig> TestConfigs
        {
            get { return _TestConfigs; }
            set { SetProperty(ref _TestConfigs, value); }
        }

        public TestConfig SelectedConfig
        {
            get { return _SelectedConfig; }
            set { SetProperty(ref _SelectedConfig, value); }
        }

        public ObservableCollection<int> DevBoards
        {
            get { return _DevBoards; }
            set { SetProperty(ref _DevBoards, value); }
        }
        public int SelectedDevBoard
        {
            get { return _SelectedDevBoard; }
            set { SetProperty(ref _SelectedDevBoard, value); }
        }

        public bool GridEnabled
        {
            get { return _GridEnabled; }
            set { SetProperty(ref _GridEnabled, value); }
        }

        public string LogText
        {
            get { return _LogText; }
            set { SetProperty(ref _LogText, value); }
        }

        #endregion
    }
}
