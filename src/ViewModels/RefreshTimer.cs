/*
 * Wraps System.Timers.Timer in small timer classes. Start sets a new interval and restarts the
 * count from zero, Stop halts the timer, and Dispose closes it. RefreshTimer, StopTimer, ComTimer
 * and MyTimer build a one-shot timer with a 1000 ms default in their constructors. StdTimer also
 * records that it has elapsed so callers can poll it, ComTimer can block restarts with a flag, and
 * MyTimer raises TimeOutEvent carrying the request id passed to Start.
 */
using System;
using System.Timers;

namespace TellaRio.ViewModels
{
    public class RefreshTimer : IDisposable
    {
        private System.Timers.Timer rtmr = new System.Timers.Timer();

        public RefreshTimer()
        {
            rtmr.AutoReset = false;
            rtmr.Enabled = false;
            rtmr.Interval = 1000;
            rtmr.Elapsed += OnTimedCommEvent;
           
        }

        public void OnTimedCommEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
        }

        

        /// <summary>
        /// Stopping before starting restarts the count from zero even while the timer is running,
        /// so with AutoReset off it fires once, timeoutperiod ms after this call.
        /// </summary>
        public  void Start(double timeoutperiod)
        {
            rtmr.Interval = timeoutperiod;
            rtmr.Stop();
            rtmr.Start();
        }

        public void Stop()
        {
            rtmr.Stop();
        }



        #region Dispose()

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                rtmr.Close();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

    }

    public class StdTimer : IDisposable
    {
        private System.Timers.Timer rtmr1 = new System.Timers.Timer();
        /// <summary>
        /// Set on a timer thread by the Elapsed handler, cleared by Start and Stop, and read
        /// through TimerIsElapsed.
        /// </summary>
        private bool timerElapsed;
        public StdTimer()
        {           

        }
        private void TimerElapsed(Object source, System.Timers.ElapsedEventArgs e)
        {
            timerElapsed = true;
        }

        public bool TimerIsElapsed()
        {
            return timerElapsed;
        }

        /// <summary>
        /// Handlers run in the order they were added, so EHandler runs before the TimerElapsed
        /// added right after it and still sees TimerIsElapsed return false.
        /// </summary>
        public void setElapsedEvent(ElapsedEventHandler EHandler)
        {
            rtmr1.Elapsed += EHandler;
            rtmr1.Elapsed += TimerElapsed; ;
        }

       

        public void RefreshTimer(uint interval)
        {
            rtmr1.AutoReset = false;
            rtmr1.Enabled = false;
            rtmr1.Interval = 1000;           
            rtmr1.Elapsed += TimerElapsed;
           
        }

        /// <summary>
        /// The flag is cleared between Stop and Start, so a poll during the new run never sees the
        /// result of the previous one.
        /// </summary>
        public void Start(double interval)
        {
            
            rtmr1.Interval = interval;
            rtmr1.Stop();
            timerElapsed = false;
            rtmr1.Start();
        }

        public void Stop()
        {
            rtmr1.Stop();
            timerElapsed = false;
        }



        #region Dispose()

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                rtmr1.Close();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

    }

    public class StopTimer : IDisposable
    {
        public System.Timers.Timer stmr;

        public StopTimer()
        {
            stmr = new System.Timers.Timer();
            stmr.AutoReset = false;
            stmr.Enabled = false;
            stmr.Interval = 1000;
            stmr.Elapsed += OnTimedCommEvent;

        }

        public void OnTimedCommEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
        }

        public void Start(double timeoutperiod)
        {
            stmr.Interval = timeoutperiod;
            stmr.Stop();
            stmr.Start();

        }

        public void Stop()
        {
            stmr.Stop();
        }



        #region Dispose()

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                stmr.Close();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }

    


    public class ComTimer : IDisposable
    {
        private const double minDelay = 1;
        private System.Timers.Timer tmr;
        /// <summary>
        /// While true, Start is ignored: a running timer keeps its interval and is not restarted,
        /// but Stop still halts it.
        /// </summary>
        private bool locktmr;
        public double MinDelay { get => minDelay; }

        public ComTimer()
        {
            locktmr = false;
            tmr = new System.Timers.Timer();
            tmr.AutoReset = false;
            tmr.Enabled = false;
            tmr.Interval = 1000;
            tmr.Elapsed += OnTimedCommEvent;

        }
        public void LockRestart()
        {
            locktmr = true;
        }

        public void UnLockRestart()
        {
            locktmr = false;
        }

        public void DisableAutoReset()
        {
            tmr.AutoReset = false;
        }

        public void OnTimedCommEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
        }

        /// <summary>
        /// For example, after LockRestart a Start(200) call does nothing, and after UnLockRestart
        /// the same call restarts the count with 200 ms.
        /// </summary>
        public void Start(double timeoutperiod)
        {
            if (locktmr == false)
            {
                tmr.Interval = timeoutperiod;
                tmr.Stop();
                tmr.Start();
            }
        }

        public void Stop()
        {
            tmr.Stop();
        }



        #region Dispose()

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                tmr.Close();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }


    public class MyTimer : IDisposable
    {
        public event EventHandler<TimerEventArgs> TimeOutEvent;

        public System.Timers.Timer rtmr = new System.Timers.Timer();        
        /// <summary>
        /// Reads the live interval, so it is 1000 until the first Start and afterwards the last
        /// timeoutperiod passed in.
        /// </summary>
        public double TimeOutMs { get => rtmr.Interval; }
        /// <summary>
        /// Request id from the last Start, passed with every TimeOutEvent; ResetTimeOut sets it
        /// back to 0.
        /// </summary>
        private byte TempRequest;

        public MyTimer()
        {
            rtmr.AutoReset = false;
            rtmr.Enabled = false;
            rtmr.Interval = 1000;
            rtmr.Elapsed += HandleTimerElapsed;
            rtmr.Stop();
        }


        protected virtual void TimeOut(TimerEventArgs e)
        {
            TimeOutEvent?.Invoke(this, e);
        }

        /// <summary>
        /// Runs on a thread-pool thread unless SynchronizingObject is set on the public rtmr, so
        /// TimeOutEvent subscribers are called off the UI thread.
        /// </summary>
        private void HandleTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            TimeOut(new TimerEventArgs(TempRequest));
        }


        public void Start(double timeoutperiod, byte RequestId = 0)
        {
            TempRequest = RequestId;
            rtmr.Interval = timeoutperiod;
            rtmr.Stop();
            rtmr.Start();

        }

        /// <summary>
        /// Restarts with the current interval but passes id 0. For example, after Start(500, 7), a
        /// reset followed by a timeout reports request 0, not 7.
        /// </summary>
        public void ResetTimeOut()
        {
            Start(rtmr.Interval,0);
        }

        public void Stop()
        {
            rtmr.Stop();
        }



        #region Dispose()

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                rtmr.Close();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

    }
}
