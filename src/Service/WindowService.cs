/*
 * Keeps at most one FPS burst window and one live pulse histogram window open at a time. Each is
 * built with a new view model on the first request. Later requests restore and focus the open
 * window. Each field holds the window until its Closed event clears it, so the next request builds
 * a new window and view model.
 */
using TellaRio.ViewModels;
using TellaRio.Views;
using OxyPlot;
using OxyPlot.Series;
using System.Windows;


namespace TellaRio.Service
{
    public class WindowService
    {
        private Window? _FPSBurstWindow;
        private Window? _pulseHistogramWindow;
        
        public void ShowFPSBurstWindow()
        {
            // A null field means no window of this kind is open, either because none was ever
            // created or because the last one was closed.
            if (_FPSBurstWindow == null)
            {
                _FPSBurstWindow = new FPSBurstView
                {
                    DataContext = new FPSBurstViewModel()
                };

                // Clearing the field on close is what allows a later call to create a fresh window
                // instead of activating a closed one.
                _FPSBurstWindow.Closed += (s, e) =>
                {
                    _FPSBurstWindow = null;
                };

                _FPSBurstWindow.Show();
            }
            else
            {
                // Activate alone does not restore a minimized window, so the state is set back to
                // Normal first.
                if (_FPSBurstWindow.WindowState == WindowState.Minimized)
                    _FPSBurstWindow.WindowState = WindowState.Normal;

                _FPSBurstWindow.Activate();
            }
        }

        public void ShowPulseHistogrammWindow()
        {
            if (_pulseHistogramWindow == null)
            {
                _pulseHistogramWindow = new LivePulseHistogramView
                {
                    DataContext = new LivePulseHistogramViewModel()
                };

                _pulseHistogramWindow.Closed += (s, e) =>
                {
                    _pulseHistogramWindow = null;
                };

                _pulseHistogramWindow.Show();
            }
            else
            {
                if (_pulseHistogramWindow.WindowState == WindowState.Minimized)
                    _pulseHistogramWindow.WindowState = WindowState.Normal;

                _pulseHistogramWindow.Activate();
            }
        }
    }
}
