/*
 * A dialog window that closes with DialogResult true or false when its view model raises Ok or
 * Cancel. Each time the view model reports a "LockFeedback" change, it fades in the FeedbackLock
 * label. The field previous holds the one context whose PropertyChanged is subscribed, and that
 * subscription moves whenever DataContextChanged fires. Notifications from other threads are sent
 * to the application dispatcher before the label is animated.
 */
using TellaRio.ViewModels;
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace TellaRio.Views
{
    /// <summary>
    /// Interaction logic for AccesslevelDialogView.xaml
    /// </summary>
    public partial class AccesslevelDialogView : Window
    {
        INotifyPropertyChanged previous;

        public AccesslevelDialogView(bool startWithNewKeyOption)
        {
            this.InitializeComponent();

            AccesslevelDialogViewmodel vm = this.DataContext as AccesslevelDialogViewmodel;

            // Setting DialogResult closes a window opened with ShowDialog, so raising Ok or Cancel
            // in the view model ends the dialog.
            vm.Ok += (o, e) => this.DialogResult = true;
            vm.Cancel += (o, e) => this.DialogResult = false;

            // Because previous already holds the initial context, the first call below removes a
            // handler that was never added, which does nothing, and then adds it once.
            previous = (INotifyPropertyChanged)this.DataContext;
            this.DataContextChanged += (sender, args) => this.SubscribeToDataContextChanges((INotifyPropertyChanged)args.NewValue);
            this.SubscribeToDataContextChanges(previous);
        }

        /// <summary>
        /// Detaches from the old context first, so a replaced view model stops calling into this
        /// window; a null context leaves nothing attached.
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
            // BeginAnimation must run on the UI thread, so a notification raised elsewhere is
            // queued there asynchronously instead of run directly.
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
            // Opacity jumps to 0.25 and rises to endValue, for example to 1.0 over one second;
            // FillBehavior.Stop removes the animation at its end, so opacity returns to its base
            // value.
            DoubleAnimation animation = new DoubleAnimation(
                        0.25,
                        endValue,
                        duration,
                        FillBehavior.Stop);

            targetLabel.BeginAnimation(System.Windows.Controls.Label.OpacityProperty, animation);
        }
    }
}
