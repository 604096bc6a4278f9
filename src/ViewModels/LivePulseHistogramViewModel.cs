/*
 * Polls the device for pulse-energy history, turns each reply into a live histogram with summary
 * statistics, and exports a snapshot on request. A 0.4 s DispatcherTimer publishes a history
 * request through the mediator, and replies come back through Subscriber2 into UpdateChartCMD.
 * Parsed values go into a sliding window of at most MaxSamples readings and a matching
 * value-to-count dictionary. On the UI thread that dictionary is regrouped into BinCount
 * equal-width bars, the OxyPlot axes are rebuilt, and population statistics are recomputed. The
 * export reads the bins, bin width and range recorded by the last redraw.
 */
using MaterialDesignThemes.Wpf;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using TellaRio.Commands;
using TellaRio.Helper;
using TellaRio.Mediator.Mediator;
using TellaRio.Mediator.Subscriber;
using TellaRio.Model.Common;
using TellaRio.Model.Export;
using TellaRio.Services.Export;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using static TellaRio.Mediator.Subscriber.Subscriber2;

namespace TellaRio.ViewModels
{
    
    /// <summary>
    /// Dispose only stops and unhooks the polling timer and sets it to null.
    /// </summary>
    public class LivePulseHistogramViewModel : ViewModelBase, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Each instance owns its timer, so Dispose stops and clears only its own.
        /// </summary>
        private DispatcherTimer timer;
        /// <summary>
        /// Scratch queue shared by every single-command send: each sender adds one command,
        /// publishes, then clears it, so it is empty between calls.
        /// </summary>
        private CommandQue SingleCommandList = new CommandQue();
        private IMediator _mediator;
        /// <summary>
        /// Receives device responses addressed to PULSE_HISTOGRAM_VM; its CMD_Response event is
        /// routed to UpdateChartCMD in the constructor.
        /// </summary>
        private Subscriber2 subscriber2;
        /// <summary>
        /// Publishes the scratch queue on the SINGLE_COMMAND_QUE topic; used both for the one-off
        /// calibration request and for each timer-driven history request.
        /// </summary>
        private Subscriber3 SingleCommandPublisher;
        private readonly IExportService _exportService = new CsvPngExportService();

        public event PropertyChangedEventHandler PropertyChanged;
        private bool _includeRawData = false;

        /// <summary>
        /// Raises this class's own PropertyChanged event and drops calls with an empty name;
        /// PulseHistrogramModel notifies through the base class's OnPropertyChanged instead.
        /// </summary>
        private void RaisePropertyChanged([CallerMemberName] string propertyname = "")
        {
            if (!String.IsNullOrEmpty(propertyname))
            { 
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
            }
        }
        /// <summary>
        /// Fetched from the singleton on every access; GetCmd on it supplies the command objects
        /// queued by the two send methods.
        /// </summary>
        public CMD_List Cmdl => SingletonCmdList.GetCmdListInstance();
        public SystemStatus SystemStatus => SingletonSystemStatus.GetSystemStatusInstance();

        /// <summary>
        /// Read only when Export builds its request, to decide whether the whole sample window is
        /// copied into it.
        /// </summary>
        public bool IncludeRawData
        {
            get => _includeRawData;
            set
            {
                if (_includeRawData != value)
                {
                    _includeRawData = value;
                    RaisePropertyChanged(nameof(IncludeRawData));
                }
            }
        }

        // Command property for the button
        public ICommand ExportCommand { get; }

        /// <summary>
        /// Holds the text of the latest history reply; it is assigned even while paused or during
        /// the warm-up skip.
        /// </summary>
        public string Pulsehistory
        {
            get => _pulsehistory;
            set
            {
                if (_pulsehistory == value)
                    return;

                _pulsehistory = value;
                RaisePropertyChanged(nameof(Pulsehistory));
            }
        }

        public string Unit
        {
            get => _unit;
            set
            {
                if (_unit == value)
                    return;

                _unit = value;
                RaisePropertyChanged(nameof(Unit));
            }
        }

        /// <summary>
        /// Multiplies every parsed reading in µJ mode. It stays 1 until the PENER:CALF? reply
        /// arrives, and a later change does not rescale readings already counted.
        /// </summary>
        public float LaserCalFactor
        {
            get => _LaserCalFactor;
            set
            {
                if (_LaserCalFactor == value)
                    return;

                _LaserCalFactor = value;
                RaisePropertyChanged(nameof(LaserCalFactor));
            }
        }

        /// <summary>
        /// Raises a notification on every set, with no equality check; IsPaused keeps it in step
        /// with the pause state.
        /// </summary>
        public PackIconKind PlayPauseIconKind
        {
            get { return _PlayPauseIconKind; }
            set
            {
                _PlayPauseIconKind = value; RaisePropertyChanged(nameof(PlayPauseIconKind));
            }
        }

        /// <summary>
        /// Pausing stops the polling timer and resuming restarts it, so no requests go out while
        /// paused; the notification is raised even when the value did not change.
        /// </summary>
        public bool IsPaused
        {
            get => _isPaused;
            set
            {
                if (_isPaused != value)
                {
                    _isPaused = value;
                    if (_isPaused)
                    {
                        PlayPauseIconKind = PackIconKind.Play;
                        timer.Stop(); // 一時停止
                    }
                    else
                    {
                        PlayPauseIconKind = PackIconKind.Pause;
                        timer.Start(); // 再開
                    }
                }
                RaisePropertyChanged(nameof(IsPaused));
            }
        }
        /// <summary>
        /// UpdateStatistics writes into the existing object's properties rather than assigning
        /// StatsData, so statistics updates do not raise this setter's notification.
        /// </summary>
        public StatisticDataModel StatsData
        {
            get
            {
                return statisticsData;
            }
            set
            {
                statisticsData = value;
                RaisePropertyChanged(nameof(StatsData));
            }
        }

        /// <summary>
        /// Values are clamped to 1..100 before comparing, so 0 becomes 1 and 250 becomes 100. An
        /// effective change redraws the histogram from the stored counts without needing new data.
        /// </summary>
        public int BinCount
        {
            get => _binCount;
            set
            {
                var v = value;

                    if (v < 1) v = 1;
                    if (v > 100) v = 100;

                if (_binCount == v)
                    return;

                _binCount = v;
                RaisePropertyChanged(nameof(BinCount));
                UpdateHistogram();
            }
        }

        // Commands
        public ICommand PauseCommand { get; }

        public ICommand ResetCommand { get; }

        public ICommand ChangeUnitCntsPulseEnergyCommand { get; }

        // Model
        public PlotModel PulseHistrogramModel
        {
            get { return _pulseHistogramModel; }
            set
            {
                _pulseHistogramModel = value;
                OnPropertyChanged(nameof(PulseHistrogramModel));
            }
        }

        /// <summary>
        /// Used as the x-axis title each time SetupHistogramAxes rebuilds the axes;
        /// SwitchCountsOrMJoule changes it.
        /// </summary>
        string TitleXAxis = "Pulse Energy (µJ)";
        StatisticDataModel statisticsData = new StatisticDataModel();

        #region Data Set for Histogram and Statics
        /// <summary>
        /// Every accepted reading in arrival order, capped at MaxSamples; the oldest entry is
        /// evicted to decrement its count, and the window is exported as raw values.
        /// </summary>
        private readonly Queue<float> _valuesWindow = new Queue<float>();
        private string _pulsehistory;
        string _unit = "µJ";
        float _LaserCalFactor = 1f;
        PackIconKind _PlayPauseIconKind = PackIconKind.Pause;
        /// <summary>
        /// Rounding precision for the mean, RMS, sigma and the two derived ratios.
        /// </summary>
        int decimals = 2;
        bool _isPaused = false;
        int _binCount = 15;
        /// <summary>
        /// True keeps readings as raw counts without the calibration factor; it also changes how
        /// SetupHistogramAxes picks the grid spacing.
        /// </summary>
        bool _isCounts = false;
        /// <summary>
        /// Number of non-empty, unpaused history replies discarded after construction. With 8,
        /// replies one to eight are skipped and the ninth is the first parsed.
        /// </summary>
        int _ignoreFirstHistories = 8;
        PlotModel _pulseHistogramModel;
        OxyColor CYMENEXSecondaryBlue = OxyColor.FromRgb(28, 117, 188);
        const int MaxSamples = 100_000;
        /// <summary>
        /// Key is a reading rounded to three decimals and value is its occurrence count in the
        /// window; ExtractPulseEnergies and ResetData keep the counts summing to
        /// _valuesWindow.Count.
        /// </summary>
        private Dictionary<float, long> _rawDataBins;       
        /// <summary>
        /// Bin start mapped to bar height for the last rendered histogram; BuildHistogramRows reads
        /// it for export.
        /// </summary>
        private Dictionary<float, long> _CustomizedViewBins;
        private int _pulseCounts = 0;
        /// <summary>
        /// The x axis is padded by 10% of the data range on each side, and the y axis tops out 10%
        /// above the tallest bar.
        /// </summary>
        const float _graphScaleFactor = 0.1f;
        /// <summary>
        /// These three are recorded by UpdateHistogram so BuildHistogramRows can rebuild the bin
        /// edges without recomputing them.
        /// </summary>
        float _lastBinWidth;
        float _lastMinX;
        float _lastMaxX;

        RectangleBarSeries rectangleBarSeries;
        #endregion

        #region Constructor
        /// <summary>
        /// The response handler is attached before the calibration-factor request is published, so
        /// the reply can reach UpdateChartCMD. DefineHistogramPlot also creates _rawDataBins, which
        /// parsing relies on.
        /// </summary>
        public LivePulseHistogramViewModel()
        {

            ConfigureTimerForPulseHistory();
            _mediator = Mediator.Mediator.SingeltonMediator.GetMediator();
            subscriber2 = new Subscriber2(_mediator, CmdSourceViewModel.PULSE_HISTOGRAM_VM);
            subscriber2.CMD_Response += new EventHandler<ResponseDetails>(UpdateChartCMD);
            SingleCommandPublisher = new Subscriber3(_mediator);
            PauseCommand = new RelayCommand(PauseOrResume);
            ResetCommand = new RelayCommand(ResetDataCommand);
            ChangeUnitCntsPulseEnergyCommand = new RelayCommand(SwitchCountsOrMJoule);
            PublishCommandListOnce();
            DefineHistogramPlot();
            ExportCommand = new RelayCommandEx(_ => { Export(); }, _ => { return CanExport(); });
        }
        #endregion
        public void Dispose()
        {
            timer?.Stop();
            if (timer != null)
                timer.Tick -= SendPulseHistory;
            timer = null;
        }
        #region Methods

        /// <summary>
        /// Keeps the leading run of digits and dots. For example, "1.25uJ" gives "1.25". A leading
        /// minus sign yields an empty string, which then fails to parse, so the factor keeps its
        /// old value.
        /// </summary>
        static string CutUnit(string response)
        {
            for (int i = 0; i < response.Length; i++)
            {
                if (!Char.IsDigit(response[i]) && response[i] != '.')
                {
                    response = response.Substring(0, i);
                    break;
                }
            }
            return response;
        }
        /// <summary>
        /// Appends a point and then trims the series so that only the 50 most recent points remain.
        /// </summary>
        static Series AddPointToLineSeries(LineSeries series, double x, double y)
        {
            // Add new data point
            series.Points.Add(new DataPoint(x, y));

            // Keep only the last 50 points
            if (series.Points.Count > 50) series.Points.RemoveAt(0);
            return series;
        }
        #region histrogram plot stuff
        /// <summary>
        /// Creates the plot model, the single bar series and an initial left linear axis plus
        /// bottom category axis. The first non-empty UpdateHistogram clears these axes and replaces
        /// them with two linear axes.
        /// </summary>
        private void DefineHistogramPlot()
        {
            //intialize  histrogram properties
            PulseHistrogramModel = new PlotModel
            {
                Title = "Pulse Energy Histogram",
                PlotAreaBackground = OxyColors.White,
                TitleFont = "Arial"
            };

            _rawDataBins = new Dictionary<float, long>();
            rectangleBarSeries = new RectangleBarSeries
            {
                FillColor = CYMENEXSecondaryBlue,
                StrokeColor = OxyColors.White,
                StrokeThickness = 1.0,
                LabelFormatString = null, // or "N0"
                TrackerFormatString = "{1:0.00} : {2:0.00} - {3:0.00}\n {4:0.00} : {6:0.0}",
               };

            PulseHistrogramModel.Series.Add(rectangleBarSeries);

            PulseHistrogramModel.Axes.Add(new LinearAxis
            {
                Position= AxisPosition.Left,
                MinimumPadding = 0,
                AbsoluteMinimum = 0,
                Title = "frequency",
            });

            PulseHistrogramModel.Axes.Add(new CategoryAxis
            {
                Position = AxisPosition.Bottom,
                Title = "Pulseenergy"
            });

        }

        /// <summary>
        /// Returns bins keyed by their start, min + i * binWidth, for i from 0 to safeBinCount - 1,
        /// all pre-filled with zero. It returns an empty dictionary on null or empty data, zero
        /// bins or non-positive width. The max parameter is not read.
        /// </summary>
        private Dictionary<float, long> CreateCustomBinsSafe(
        Dictionary<float, long> dataBins,
        float binWidth,
        float min,
        float max,
        int safeBinCount)
        {
            if (dataBins == null || dataBins.Count == 0 || safeBinCount <= 0 || binWidth <= 0)
                return new Dictionary<float, long>();

            var customBins = new Dictionary<float, long>(safeBinCount);

            // pre-fill with zero so gaps are drawn
            for (int i = 0; i < safeBinCount; i++)
            {
                // The key is built with the same expression as in the counting loop below, so the
                // float keys match exactly.
                var start = min + i * binWidth;
                customBins[start] = 0;
            }

            // fill counts
            foreach (var kv in dataBins)
            {
                var v = kv.Key;
                var c = kv.Value;

                // last bin is closed on the right
                var idx = (int)((v - min) / binWidth);
                if (idx < 0) idx = 0;
                if (idx >= safeBinCount) idx = safeBinCount - 1;

                var start = min + idx * binWidth;
                customBins[start] += c;
            }

            return customBins;
        }
        /// <summary>
        /// Rebuilds the series and axes from _rawDataBins. Empty data only clears the series and
        /// returns early, leaving the axes, _CustomizedViewBins and the _last fields as they were.
        /// </summary>
        void UpdateHistogram()
        {
            if (_rawDataBins == null || _rawDataBins.Count == 0)
            {
                ResetHistogram();
                return;
            }
            // Items, series and axes are all cleared because each path below re-adds the same
            // series instance and a fresh pair of axes.
            rectangleBarSeries.Items.Clear();
            PulseHistrogramModel.Series.Clear();
            PulseHistrogramModel.Axes.Clear();

            var min = _rawDataBins.Keys.Min();
            var max = _rawDataBins.Keys.Max();
            float range = max - min;

            int binCount = Math.Max(1, BinCount);

            // set min and max when only 1 bar
            if (range <= 0)
            {
                float only = min;
                long total = _rawDataBins.Values.Sum();

                // a tiny window around the value
                SetupHistogramAxes(only - 0.5f, only + 0.5f, total, binWidth: 1f);

                rectangleBarSeries.Items.Add(
                    new RectangleBarItem(only - 0.5f, 0, only + 0.5f, total));

                PulseHistrogramModel.Series.Add(rectangleBarSeries);
                PulseHistrogramModel.InvalidatePlot(true);

                _CustomizedViewBins = new Dictionary<float, long> { { only - 0.5f, total } };
                _lastMinX = only - 0.5f;
                _lastMaxX = only + 0.5f;
                _lastBinWidth = 1f;
                return;
            }

            // distribute data points to bins from start to end
            float binWidth =  range / binCount;

            _CustomizedViewBins = CreateCustomBinsSafe(_rawDataBins, binWidth, min, max, binCount);

            // The tallest bin sets the top of the y axis.
            long maxCount = _CustomizedViewBins.Count > 0 ? _CustomizedViewBins.Values.Max() : 0;

            // Axes
            SetupHistogramAxes(min, max, maxCount, binWidth);

            // Bars from sorted items
            var sorted = _CustomizedViewBins.OrderBy(b => b.Key);
            foreach (var bin in sorted)
            {
                float start = bin.Key;
                // Each key is treated as the left edge, so adjacent bars touch and the last bar
                // ends at max, up to float rounding.
                float end = bin.Key + binWidth; // next bin start, no overlap
                rectangleBarSeries.Items.Add(new RectangleBarItem(start, 0, end, bin.Value));
            }
            _lastMinX = min;
            _lastMaxX = max;
            _lastBinWidth = binWidth;
            // push to chart
            PulseHistrogramModel.Series.Add(rectangleBarSeries);
            PulseHistrogramModel.InvalidatePlot(true);
        }
        private void ResetHistogram()
        {
            PulseHistrogramModel.Series.Clear();
            PulseHistrogramModel.InvalidatePlot(true);
        }
        /// <summary>
        /// Grid spacing is derived from the bin width. In µJ mode it is sqrt(width) rounded to one
        /// decimal, so width 2 gives major 1.4 and minor 0.7. In counts mode it is sqrt(width)
        /// rounded to an integer times 5, so width 2 gives 5.
        /// </summary>
        private void SetupHistogramAxes(float minX, float maxX, float maxY, float binWidth)
        {

            float gridSpace = _isCounts ? (float)Math.Round(Math.Sqrt(binWidth), 0) * 5 : (float)Math.Round(Math.Sqrt(binWidth), 1);

            LinearAxis xAxis = new LinearAxis()
            {
                Position= AxisPosition.Bottom,
                Minimum = minX - (maxX - minX) * _graphScaleFactor,
                Maximum = maxX + (maxX - minX) * _graphScaleFactor,
                Title = TitleXAxis
            };            

            // A spacing that rounds to zero, such as µJ width 0.001 or counts width 0.2, falls
            // back to OxyPlot's automatic steps.
            if (gridSpace > 0 && !double.IsNaN(gridSpace) && !double.IsInfinity(gridSpace))
            {
                xAxis.MajorStep = gridSpace;   // major grid spacing
                xAxis.MinorStep = gridSpace / 2; // minor grid spacing
            }
            else
            {
                // Let OxyPlot auto-scale
                xAxis.MajorStep = double.NaN;
                xAxis.MinorStep = double.NaN;
            }
            PulseHistrogramModel.Axes.Add(xAxis);

            // The y axis starts at zero; the tallest count plus 10% keeps the highest bar clear of
            // the top edge.
            LinearAxis yAxis = new LinearAxis()
            {
                Position = AxisPosition.Left,
                Minimum = 0,
                Maximum = maxY + maxY * _graphScaleFactor,
                Title = "Frequency"
            };
            PulseHistrogramModel.Axes.Add(yAxis);

        }
        /// <summary>
        /// Draws each bar centred on its key, whereas UpdateHistogram treats keys as left edges.
        /// </summary>
        private void AddHistogramBars(float binWidth)
        {
            // Add bars for custom bins

            foreach (var bin in _CustomizedViewBins.OrderBy(b => b.Key))
            {
                rectangleBarSeries.Items.Add(new RectangleBarItem(
                    bin.Key - binWidth / 2, // left
                    0,                      // bottom
                    bin.Key + binWidth / 2, // right
                    bin.Value               // height (count)
                    ));
                rectangleBarSeries.LabelFormatString = "";
            }
            PulseHistrogramModel.Series.Add(rectangleBarSeries);
        }
        #endregion
        #region Statics Stuff
        /// <summary>
        /// Computes count-weighted population statistics over the distinct readings. Example:
        /// readings 1 twice and 4 once give n 3, mean 2, variance 6 - 4 = 2, sigma 1.41, RMS
        /// sqrt(6) = 2.45, RSD 70.5 and range/mean/sigma 3 / 2 / 1.41 = 1.06.
        /// </summary>
        void UpdateStatistics()
        {
            if (_rawDataBins == null || _rawDataBins.Count == 0)
            {
                StatsData.Mean = 0;
                StatsData.Rms = 0;
                StatsData.Max = 0;
                StatsData.Min = 0;
                StatsData.Sigma = 0;
                StatsData.PulseCounts = 0;
                StatsData.RSD = 0;
                StatsData.RangeDivMeanDivSigma = 0;
                return;
            }

            long n = 0;
            double sum = 0.0;
            double sumSq = 0.0;
            var min = float.PositiveInfinity;
            var max = float.NegativeInfinity;

            foreach (var kv in _rawDataBins)
            {
                float x = kv.Key;
                long weight = kv.Value;   // frequency                

                n += weight;
                sum += x * weight;
                sumSq += (double)x * x * weight;

                if (x < min) min = x;
                if (x > max) max = x;
            }
            // Zero total weight is treated like empty data, which keeps the divisions below from
            // producing NaN.
            if (n == 0)
            {
                StatsData.Mean = 0;
                StatsData.Rms = 0;
                StatsData.Max = 0;
                StatsData.Min = 0;
                StatsData.Sigma = 0;
                StatsData.PulseCounts = 0;
                StatsData.RSD = 0;
                StatsData.RangeDivMeanDivSigma = 0;
                return;   // avoid NaN if everything was filtered out
            }
            double meanD = sum / n;
            // Clamps to zero because E[x²] - mean² can come out slightly negative from
            // floating-point cancellation when all readings are nearly equal.
            double varPop = Math.Max(0.0, (sumSq / n) - (meanD * meanD));
            double sigmaD = Math.Sqrt(varPop);
            double rmsD = Math.Sqrt(sumSq / n);

            StatsData.Mean = (float)Math.Round(meanD, decimals);
            StatsData.Rms = (float)Math.Round(rmsD, decimals);
            StatsData.Sigma = (float)Math.Round(sigmaD, decimals);
            StatsData.Max = max;
            StatsData.Min = min;
            // The long total is clamped to int.MaxValue to fit PulseCounts.
            StatsData.PulseCounts = n > int.MaxValue ? int.MaxValue : (int)n;

            // derived (guard against divide by zero)
            StatsData.RSD = StatsData.Mean != 0
                ? (float)Math.Round(StatsData.Sigma / StatsData.Mean * 100f, decimals)
                : 0f;

            StatsData.RangeDivMeanDivSigma =
                (StatsData.Mean != 0 && StatsData.Sigma != 0)
                ? (float)Math.Round((StatsData.Max - StatsData.Min) / StatsData.Mean / StatsData.Sigma, decimals)
                : 0f;

        }
        #endregion
        /// <summary>
        /// Toggles through the IsPaused property so the timer and the icon follow the new state.
        /// </summary>
        private void PauseOrResume(object obj)
        {
            IsPaused = !IsPaused;
        }

        /// <summary>
        /// Function for Reset Data Button, it resets
        ///     1.the rendered histogram and stats
        ///     2.raw data clean from which histogram is created
        /// </summary>
        private void ResetData()
        {
            // clear source + mirror
            _valuesWindow.Clear();
            // The window and the counts are cleared together so their totals stay equal after the
            // reset.
            _rawDataBins.Clear();
            _CustomizedViewBins?.Clear();

            // redraw and refresh stats
            UpdateHistogram();   // view layer
            // With no data left, UpdateHistogram clears the series and this zeroes every
            // statistic, and the requery makes CanExport report false.
            UpdateStatistics();  // VM stats

            // refresh the command
            CommandManager.InvalidateRequerySuggested();
        }
        /// <summary>
        /// ResetData touches the plot model and CommandManager, so it runs on the application
        /// dispatcher, synchronously through Invoke when called from another thread.
        /// </summary>
        private void ResetDataCommand(object obj)
        {
            var dispatch = Application.Current.Dispatcher;
            if (dispatch.CheckAccess())
            {
                ResetData();
            }
            else
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    ResetData();
                }));
            }
        }
        /// <summary>
        /// Counts and µJ readings are on different scales, so the collected data is cleared rather
        /// than converted; the new axis title appears when data next arrives.
        /// </summary>
        private void SwitchCountsOrMJoule(object obj)
        {
            _isCounts = !_isCounts;
            if (_isCounts)
            {
                TitleXAxis = "Pulse Energy (cnts)";
                Unit = "cnts";
            }
            else
            {
                TitleXAxis = "Pulse Energy (µJ)";
                Unit = "µJ";
            }
            ResetDataCommand(obj);
        }
        /// <summary>
        /// Queues one GET_PE_HISTORY command, publishes it and empties the scratch queue for the
        /// next send.
        /// </summary>
        public void SendGetPulseHistory()
        {
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.PULSE_HISTOGRAM_VM, null, Cmdl.GetCmd(eCMD.GET_PE_HISTORY));
            SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
            SingleCommandList.ClearAll();
        }

        /// <summary>
        /// Eventhandler for timer, calls publisher to subscribe the histroy cmd upon timer tick
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SendPulseHistory(object sender, EventArgs e)
        {
            // A tick that fires while paused sends nothing, on top of the timer itself being
            // stopped.
            if (!_isPaused)
            {
                SendGetPulseHistory();
            }
        }
        #region confgure timer
        /// <summary>
        /// A tick every 0.4 s means about 2.5 history requests per second while running.
        /// DispatcherTimer raises Tick on the dispatcher of the thread that created it.
        /// </summary>
        public void ConfigureTimerForPulseHistory()
        {
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(0.4);
            timer.Tick += SendPulseHistory;
            timer.Start();
        }
        #endregion
        /// <summary>
        /// Requests the pulse-energy calibration factor once; the reply is handled by the
        /// PENER:CALF? branch of UpdateChartCMD.
        /// </summary>
        public void PublishCommandListOnce()
        {
            SingleCommandList.Add(ShowOn.ALL_PAGES, CmdSourceViewModel.PULSE_HISTOGRAM_VM, null, Cmdl.GetCmd(eCMD.GET_PECALIBRATIONFACTOR));
            SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
            SingleCommandList.ClearAll();
        }
        /// <summary>
        /// Parses the pulse energies of a history response and adds them to the histogram data
        /// </summary>
        /// <param name="pulseEnergies"></param>
        private void ExtractPulseEnergies(string pulseEnergies)
        {
            if (string.IsNullOrWhiteSpace(pulseEnergies))
            {
                return;
            }
            // Tokens are split on spaces and commas with empty entries dropped, and tokens that do
            // not parse are skipped silently. With factor 2.5 in µJ mode, "1.2, 3.4" yields 3.0
            // and 8.5.
            var tokens = pulseEnergies.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            var parsed = new List<float>();

            foreach (var token in tokens)
            {
                if (float.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out var f))
                {
                    // Rounding to three decimals makes close readings share one dictionary key.
                    var adjusted = _isCounts ? (float)Math.Round(f,3) : (float)Math.Round(f * LaserCalFactor, 3);
                    parsed.Add(adjusted);
                }
            }

            if (parsed.Count == 0) return;

            foreach (var p in parsed)
            {
                if (_rawDataBins.TryGetValue(p, out var count))
                    _rawDataBins[p] = count + 1;
                else
                    _rawDataBins[p] = 1;

                _valuesWindow.Enqueue(p);

                // Eviction happens after each single reading, so the window never holds more than
                // MaxSamples. A count reaching zero removes its key, so Min and Max ignore evicted
                // readings.
                if (_valuesWindow.Count > MaxSamples)
                {
                    float oldest = _valuesWindow.Dequeue();
                    if (_rawDataBins.TryGetValue(oldest, out var cnt))
                    {
                        if (cnt <= 1) _rawDataBins.Remove(oldest);
                        else _rawDataBins[oldest] = cnt - 1;
                    }

                }
            }
            // render the chart on the UI thread
            DispatcherHelper.ExecuteOnUIThread(() =>
            {
                // The redraw, the statistics update and the requery all run on the UI thread; the
                // requery lets WPF re-evaluate CanExport once data exists.
                UpdateHistogram();
                UpdateStatistics();
                CommandManager.InvalidateRequerySuggested();
            });
        }

        /// <summary>
        /// Replies are matched by their request string: PENER:CALF? updates the calibration factor,
        /// READ:PENER:HIST? feeds the histogram, and any other reply is ignored.
        /// </summary>
        private void UpdateChartCMD(object sender, ResponseDetails e)
        {
            if (e.RequestCMD == "PENER:CALF?")
            {
                // A response that does not parse leaves the factor as it was.
                if (float.TryParse(CutUnit(e.ResponseCMD), NumberStyles.Float, CultureInfo.InvariantCulture, out var factor))
                    LaserCalFactor = factor;
                return;
            }
            
            if (e.RequestCMD != "READ:PENER:HIST?")
            {
                return;
            }

            Pulsehistory = e.ResponseCMD;

            // Replies that arrive while paused or arrive empty are stored but not counted, and
            // they do not advance the warm-up counter.
            if (!_isPaused && Pulsehistory != "")
            {
                if (_ignoreFirstHistories < 1)
                {
                    ExtractPulseEnergies(Pulsehistory);
                }
                // The counter keeps decreasing below zero after warm-up; only its sign matters to
                // the check above.
                _ignoreFirstHistories--;
            }
        }

        #region Export button
        /// <summary>
        /// Export is available only once readings exist and the plot model is built.
        /// </summary>
        private bool CanExport()
        {
            return _rawDataBins != null && _rawDataBins.Count > 0 && PulseHistrogramModel != null;
        }
        /// <summary>
        /// Builds the request from the current state. RawValues copies the window oldest first and
        /// is empty unless IncludeRawData is set.
        /// </summary>
        private void Export()
        {
            var req = new ExportRequest
            {
                Timestamp = System.DateTime.Now,
                Unit = Unit,
                BinCount = BinCount,
                LaserCalFactor = LaserCalFactor,
                Stats = StatsData,                  // current VM statistics
                HistogramBins = BuildHistogramRows(),// snapshot of counts per bin
                RawValues = IncludeRawData ? _valuesWindow.ToArray() : Array.Empty<float>(),
                PlotModel = PulseHistrogramModel,    // snapshot of bars
                IncludeRawValues = IncludeRawData
            };

            _exportService.Export(req);
        }

        /// <summary>
        /// Create histogram bin rows [start, end) and bin number at center for anlaysation in excel sheets
        /// </summary>
        /// <returns></returns>
        private List<HistogramBinRow> BuildHistogramRows()
        {
            // Without a rendered histogram the export gets no rows.
            var rows = new List<HistogramBinRow>();
            if (_CustomizedViewBins == null || _CustomizedViewBins.Count == 0)
                return rows;

            // bin width of the last rendered histogram
            float binWidth = _lastBinWidth;

            // fallback: estimate from last min/max and bin count
            if (binWidth <= 0)
            {
                var range = _lastMaxX - _lastMinX;
                binWidth = range > 0 ? range / Math.Max(1, BinCount) : 1f;
            }

            int index = 0;
            foreach (var kv in _CustomizedViewBins.OrderBy(k => k.Key))
            {
                float start = kv.Key;
                float end = kv.Key + binWidth;

                // Each row spans [start, start + width). For example, key 10 with width 2 gives
                // end 12 and centre 11, and the single-value bar from 4.5 gives the row 4.5 to 5.5
                // with centre 5.
                rows.Add(new HistogramBinRow
                {
                    BinIndex = index++,
                    BinStart = start,
                    BinEnd = end,
                    BinCenter = (start + end) / 2f,
                    Count = kv.Value
                });
            }

            return rows;
        }
        #endregion
        #endregion
    }
}
