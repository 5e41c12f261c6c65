/*
 * Holds the loading overlay's bindable state: the text of its message and which of its parts are
 * visible (spinner, message panel, OK button, Yes/No buttons). LoadingAnimation sets these
 * together for each mode.
 */
using System.Windows;

namespace MoteTestConfig2.Models
{
    public class LoadingAnimationViewModel : ViewModelBase
    {
        #region _Fields

        /// <summary>
        /// Left at the enum default, Visibility.Visible, so the spinner shows from the start while
        /// every prompt starts hidden.
        /// </summary>
        Visibility _AnimationVisible;
        Visibility _ErrorPromptVisible = Visibility.Hidden;
        Visibility _OkPromptVisible = Visibility.Hidden;
        Visibility _YesNoPromptVisible = Visibility.Hidden;

        string _ErrorMessage = string.Empty;
        #endregion

        #region Properties

        public Visibility AnimationVisible
        {
            get { return _AnimationVisible; }
            set { SetProperty(ref _AnimationVisible, value); }
        }

        public Visibility ErrorPromptVisible
        {
            get { return _ErrorPromptVisible; }
            set { SetProperty(ref _ErrorPromptVisible, value); }
        }

        public Visibility OkPromptVisible
        {
            get { return _OkPromptVisible; }
            set { SetProperty(ref _OkPromptVisible, value); }
        }

        public Visibility YesNoPromptVisible
        {
            get { return _YesNoPromptVisible; }
            set { SetProperty(ref _YesNoPromptVisible, value); }
        }

        public string ErrorMessage
        {
            get { return _ErrorMessage; }
            set { SetProperty(ref _ErrorMessage, value); }
        }

        #endregion

    }
}
