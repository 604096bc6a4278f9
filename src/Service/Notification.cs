using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using MaterialDesignThemes.Wpf;

namespace TellaRio.Service
{
    /// <summary>
    /// Process-wide snackbar state; flags are swapped with Interlocked so callers on any thread can
    /// request messages.
    /// </summary>
    public static class Notification
    {
        public static readonly SnackbarMessageQueue SnackbarQueue =
            new SnackbarMessageQueue(TimeSpan.FromSeconds(4.0));

        // 0.2 s buffer
        private const double _buffer_secs = 0.2;

        // Base text
        private const string _baseTextCommunicationTimeout =
            "Communication timeout fault! No Laser on COM port or baudrate incorrect!";   

        // Flags / Counter
        private static int _timeoutVisible = 0;
        private static int _busyFlag = 0;

        private static int _connectionFaultCount = 0;
        private static int _lastShownConnectionFaultCount = 0;
        private static readonly object _counterSync = new object();

        /// <summary>
        /// Display temporary snackbar.
        /// <para>Blocks new temporary snackbars until time is reached.</para>
        /// </summary>
        public static void ShowAuto(string text, double seconds)
        {
            // Only one auto snackbar at a time: a call made while the flag is 1 is dropped, not
            // queued.
            if (Interlocked.CompareExchange(ref _timeoutVisible, 1, 0) != 0)
                return;

            // The queue is touched only on the UI thread; the flag is already taken, so a second
            // caller cannot slip in before this runs.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                SnackbarQueue.Enqueue(
                    text,
                    "OK", o => { },
                    null,
                    false,
                    false,
                    TimeSpan.FromSeconds(seconds));

                // Started after enqueueing, so the block lasts the display time plus 0.1 s; e.g. 4
                // s shows keep the flag for 4.1 s.
                ResetTimeoutFlagAfter(seconds);
            }));
        }

        /// <summary>
        /// Release blocking queue for auto snackbars after given time.
        /// </summary>
        private static void ResetTimeoutFlagAfter(double seconds)
        {
            // DispatcherTimer ticks on the UI thread, matching where the snackbar was queued.
            var timer = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(seconds + 0.1)
            };
            timer.Tick += (sender, e) =>
            {
                (sender as DispatcherTimer)?.Stop();
                Interlocked.Exchange(ref _timeoutVisible, 0);
            };
            timer.Start();
        }

        /// <summary>
        /// Display snackbar until action (OK) is executed or public API gets called.
        /// </summary>
        public static void ShowPersistent(string text)
        {
            // While a persistent message is up, further calls are ignored until ClearAll resets
            // the flag.
            if (Interlocked.CompareExchange(ref _busyFlag, 1, 0) != 0)
                return;

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // The 365-day duration keeps the message until OK is pressed or the queue is
                // cleared.
                SnackbarQueue.Enqueue(
                    text,
                    "OK",
                    _ => {
                        // Pressing OK both clears the queue and zeroes the count, so the next
                        // timeout starts again at Count: 1.
                        ResetConnectionFaultCounter();
                    },
                    null,
                    false,
                    false,
                    TimeSpan.FromDays(365));
            }));
        }

        /// <summary>
        /// Displays the communication timeout error (count increases after every call).
        /// <para>OK-action resets counter and snackbar message queue.</para>
        /// </summary>
        public static void ReportConnectionTimeoutFault()
        {
            // The lock keeps increment, compare and the stored shown count consistent across
            // concurrent reporters.
            lock (_counterSync)
            {
                var c = Interlocked.Increment(ref _connectionFaultCount);
                // The count has just been increased, so it only equals the stored shown value if
                // that value was set ahead of it.
                if (c == _lastShownConnectionFaultCount) return;

                // Clearing also releases the busy flag, which lets ShowPersistent replace the old
                // text with the new count.
                ClearAll(); // discard potential already queued messages

                var text = $"{_baseTextCommunicationTimeout}  (Count: {c})";
                ShowPersistent(text);

                // Recorded after queuing so the next report is compared with the count that was
                // last displayed.
                _lastShownConnectionFaultCount = c;
            }
        }

        /// <summary>
        /// Reset communication timeout fault counter.
        /// </summary>
        public static void ResetConnectionFaultCounter()
        {
            // Runs outside the lock; ClearAll takes no lock of its own.
            ClearAll(); // discard potential message queue
            lock (_counterSync)
            {
                // Resets both values together so the next report displays Count: 1.
                Interlocked.Exchange(ref _connectionFaultCount, 0);
                _lastShownConnectionFaultCount = 0;
            }
        }

        /// <summary>
        /// Clear all snackbar messages and reset busy flag.
        /// <para>Can be used to explicitly allow new persistent snackbar again (e.g. timeout resolved).</para>
        /// </summary>
        public static void ClearAll()
        {
            // Clear is posted to the UI thread like the enqueues, so it runs in order with a
            // message already posted; callers here come from the counter path and the OK action.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => SnackbarQueue.Clear()));
            Interlocked.Exchange(ref _busyFlag, 0);
        }

        /// <summary>
        /// Waits at least 0.1 s plus the 0.2 s buffer; e.g. 0 s gives 0.3 s, 4 s gives 4.2 s.
        /// </summary>
        private static void ResetFlagAfter(double seconds)
        {
            var t = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(Math.Max(0.1, seconds) + _buffer_secs)
            };
            t.Tick += (sender, args) =>
            {
                (sender as DispatcherTimer)?.Stop();
                Interlocked.Exchange(ref _busyFlag, 0);
            };
            t.Start();
        }
    }
}
