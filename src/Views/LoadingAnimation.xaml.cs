/*
 * Overlay control with two modes: a spinning animation while work runs, and a prompt showing a
 * message with either an OK button or Yes and No buttons. SetError, SetQuestion and Reset each set
 * every visibility flag at once, so only one mode shows. Each button stores its answer in Result
 * and then raises OkButtonClicked, which the host uses to release the thread waiting on the
 * prompt.
 */
using System;
using MoteTestConfig2.Models;
using System.Windows;
using System.Windows.Controls;
using WpfAnimatedGif;

namespace MoteTestConfig2.Views
{
    /// <summary>
    /// Interaction logic for LoadingAnimation.xaml
    /// </summary>
    public partial class LoadingAnimation
    {
        /// <summary>
        /// Raised by all three buttons, not only OK; the sender is this control and the event args
        /// are null.
        /// </summary>
        public EventHandler OkButtonClicked;

        /// <summary>
        /// Null for OK, true for Yes and false for No. SetQuestion and Reset clear it, so it must
        /// be read before Reset.
        /// </summary>
        public bool? Result { get; private set; }

        LoadingAnimationViewModel _ViewModel = new LoadingAnimationViewModel();

        public LoadingAnimation()
        {
            InitializeComponent();
            this.DataContext = _ViewModel;
        }

        public void SetError(string pErrorMessage)
        {
            // Two line breaks and the OK instruction are appended to the caller's message.
            _ViewModel.ErrorMessage = pErrorMessage + System.Environment.NewLine + System.Environment.NewLine + "Press OK to continue.";
            _ViewModel.ErrorPromptVisible = Visibility.Visible;
            _ViewModel.OkPromptVisible = Visibility.Visible;
            _ViewModel.YesNoPromptVisible = Visibility.Hidden;
            _ViewModel.AnimationVisible = Visibility.Hidden;
        }

        public void SetQuestion(string pQuestion)
        {
            Result = null;
            _ViewModel.ErrorMessage = pQuestion;
            _ViewModel.ErrorPromptVisible = Visibility.Visible;
            _ViewModel.OkPromptVisible = Visibility.Hidden;
            _ViewModel.YesNoPromptVisible = Visibility.Visible;
            _ViewModel.AnimationVisible = Visibility.Hidden;
        }

        public void Reset()
        {
            Result = null;
            _ViewModel.ErrorMessage = string.Empty;
            _ViewModel.ErrorPromptVisible = Visibility.Hidden;
            _ViewModel.OkPromptVisible = Visibility.Hidden;
            _ViewModel.YesNoPromptVisible = Visibility.Hidden;
            _ViewModel.AnimationVisible = Visibility.Visible;
            PlayAnimation();
        }



        public void PauseAnimation()
        {

            this.Dispatcher.Invoke(() =>
            {
                ChangeAnimationState(false);
            });

        }

        /// <summary>
        /// Marshalled to this control's dispatcher because Reset is called from worker threads.
        /// </summary>
        public void PlayAnimation()
        {

            this.Dispatcher.Invoke(() =>
            {
                ChangeAnimationState(true);
            });
        }

        /// <summary>
        /// Does nothing while the image has no animation controller, and plays or pauses only when
        /// the state actually changes.
        /// </summary>
        private void ChangeAnimationState(bool pPlaying)
        {
            var animController = ImageBehavior.GetAnimationController(_Spinner_Image);
            if (animController != null)
            {
                if (pPlaying && animController.IsPaused)
                {
                    animController.Play();
                }
                else if (!pPlaying && !animController.IsPaused)
                {
                    animController.Pause();
                }
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Result = null;
            OkButtonClicked?.Invoke(this, null);
        }

        private void _Yes_Button_Click(object sender, RoutedEventArgs e)
        {
            Result = true;
            OkButtonClicked?.Invoke(this, null);
        }

        private void _No_Button_Click(object sender, RoutedEventArgs e)
        {
            Result = false;
            OkButtonClicked?.Invoke(this, null);
        }
    }
}
