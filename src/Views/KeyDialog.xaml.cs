/*
 * A key-entry dialog that closes with DialogResult true or false when its view model raises Ok or
 * Cancel. The constructor argument shows or collapses the panel for entering a new key. Text input
 * is limited to digits, and a "LockFeedback" change from the view model fades in the FeedbackLock
 * label. The PropertyChanged subscription follows the current data context through the field
 * previous and is moved on each DataContextChanged.
 */
using TellaRio.ViewModels;
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;

namespace TellaRio.Views
{
    /// <summary>
    /// Interaction logic for KeyDialog.xaml
    /// </summary>
    public partial class KeyDialog : Window
    {
        INotifyPropertyChanged previous;

        public KeyDialog(bool startWithNewKeyOption)
        {
            this.InitializeComponent();

            KeyDialogViewmodel vm = this.DataContext as KeyDialogViewmodel;

            vm.Ok += (o, e) => this.DialogResult = true;
            vm.Cancel += (o, e) => this.DialogResult = false;

            // A false argument hides the new-key panel; a true argument shows it.
            if (!startWithNewKeyOption)
            {
                this.NewKeyEnterPanel.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.NewKeyEnterPanel.Visibility = Visibility.Visible;
            }

            // Seeding previous with the initial context makes the first subscribe call remove a
            // handler that was never added, which does nothing, and then add it once.
            previous = (INotifyPropertyChanged)this.DataContext;
            this.DataContextChanged += (sender, args) => this.SubscribeToDataContextChanges((INotifyPropertyChanged)args.NewValue);
            this.SubscribeToDataContextChanges(previous);
        }

        // Only Makes numeric button presses possible
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // The pattern matches any run of non-digit characters; "7" passes, while "a", "-" or
            // "." set Handled so the text is not entered.
            Regex regex = new Regex("[^0-9]+"); // regex that disables all non positive intigers

            e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// Detaches from the old context before attaching to the new one, so a replaced view model
        /// no longer calls this window; a null context leaves nothing attached.
        /// </summary>
        private void SubscribeToDataContextChanges(INotifyPropertyChanged viewModel)
        {
            // (Pseudo-Weak Event Pattern): Singleton must not reference this (View) => manually unsubscribe on null or new 'DataContext'
            if (this.previous is not null)
            {
                this.previous.PropertyChanged -= this.PropertyChanged;
            }

            this.previous = viewModel;
            if (viewModel is not null)
            {
                viewModel.PropertyChanged += this.PropertyChanged;
            }
        }

        private void AnimateTextForFeedback(PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "LockFeedback") FadeInnText(this.FeedbackLock, 1.0, TimeSpan.FromSeconds(1));
        }

        private void PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (!args.PropertyName.Equals("LockFeedback")) return;
            // BeginAnimation must run on the UI thread, so a notification from another thread is
            // queued asynchronously on the dispatcher.
            if (Application.Current.Dispatcher.CheckAccess())
            {
                AnimateTextForFeedback(args);
            }
            else
            {
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => AnimateTextForFeedback(args)));
            }
        }

        private void FadeInnText(System.Windows.Controls.Label targetLabel, double endValue, TimeSpan duration)
        {
            // The label starts at opacity 0.25 and rises to endValue, for example 1.0 over one
            // second; FillBehavior.Stop then removes the animation, and opacity returns to its
            // base value.
            System.Windows.Media.Animation.DoubleAnimation animation = new System.Windows.Media.Animation.DoubleAnimation(
                        0.25,
                        endValue,
                        duration,
                        System.Windows.Media.Animation.FillBehavior.Stop);

            targetLabel.BeginAnimation(System.Windows.Controls.Label.OpacityProperty, animation);
        }
    }
}
