/*
 * Drives a pulse-burst measurement screen: a dispatcher timer polls the device through the
 * mediator, and the replies become per-burst pulse-energy statistics and a bar chart. Each tick
 * sends one request, chosen from the pause, emission and burst-busy state: a burst trigger, a read
 * of the pulse history, or only the event bits. Replies arrive in UpdateFPSBurstCMD, which stores
 * the calibration factor, the status flags or the history text. A history is parsed into
 * PulseEnergies, and then, on the UI thread, UpdateStatistics runs before UpdateHistogram rebuilds
 * the axes, bars, labels and mean line from those values. Every outgoing request goes through the
 * one shared SingleCommandList in the order add, publish, clear, and spinner set points are sent
 * either at once or 500 ms after the last change.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Threading;
using System.Windows.Media;
using System.Windows.Input;
using OxyPlot;
using OxyPlot.Series;
using OxyPlot.Axes;
using OxyPlot.Annotations;
using OxyColor = OxyPlot.OxyColor;
using MaterialDesignThemes.Wpf;
using TellaRio.Commands;
using TellaRio.Mediator.Mediator;
using TellaRio.Mediator.Subscriber;
using TellaRio.Model.Common;
using TellaRio.Helper;

namespace TellaRio.ViewModels
{
    /// <summary>
    /// Exposes the live statistics and the plot for binding; the poll timer started in the
    /// constructor keeps ticking into this instance until Dispose unhooks it.
    /// </summary>
    public class FPSBurstViewModel : ViewModelBase, INotifyPropertyChanged, IDisposable
    {
       
        /// <summary>
        /// With no argument the compiler supplies the calling member's name, as in the Pulsehistory
        /// setter; an empty name raises nothing.
        /// </summary>
        private void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyname = "")
        {
            if(!string.IsNullOrEmpty(propertyname))
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
            }
        }

        /// <summary>
        /// Fetched through the accessor on every get rather than kept in a field; the send methods
        /// use it to build each command with its parameters.
        /// </summary>
        public CMD_List Cmdl
        {
            get { return SingletonCmdList.GetCmdListInstance(); }
        }

        /// <summary>
        /// Decodes the event register from the status reply; its burst-busy and emission flags are
        /// copied into BurstBusy and EmissionOn.
        /// </summary>
        public SystemStatus SystemStatus
        {
            get { return SingletonSystemStatus.GetSystemStatusInstance(); }
        }

        public event PropertyChangedEventHandler? PropertyChanged;  

        private IMediator _mediator;
        /// <summary>
        /// Created with the same source tag that the outgoing queues carry; its CMD_Response event
        /// is handled by UpdateFPSBurstCMD.
        /// </summary>
        private Subscriber2 subscriber2;
        /// <summary>
        /// Used here only to publish the outgoing queues on the single-command topic.
        /// </summary>
        private Subscriber3 SingleCommandPublisher;

        /// <summary>
        /// Multiplier from raw counts to energy; it stays 1 until the device answers the
        /// calibration request, so until then µJ mode shows the raw counts unchanged.
        /// </summary>
        private float _LaserCalFactor = 1;
        private string TitleYAxis = "Pulse Energy (µJ)";
        private TellaRio.Model.Common.StatisticDataModel statisticsData = new TellaRio.Model.Common.StatisticDataModel();
        /// <summary>
        /// Shared scratch queue: every sender adds to it, publishes it and clears it, so it is
        /// empty between calls.
        /// </summary>
        private CommandQue SingleCommandList = new CommandQue();
        /// <summary>
        /// Decimal places used for rounding every statistic.
        /// </summary>
        int decimals = 2;

        /// <summary>
        /// The default of 400 ms matches the timer's initial 0.2 s tick, which is half a loop.
        /// </summary>
        private int _loopTime = 400;
     
        // only for defaults
        private string _unit = "µJ";

        private string _pulsehistory;
        private PlotModel _pulseHistogramMdel;
        /// <summary>
        /// A single instance is reused for every redraw: its items are cleared and it is added
        /// again to the emptied series list.
        /// </summary>
        private RectangleBarSeries rectangleBarSeries;
        private OxyColor firstPulseColor;
        

        //colors
        OxyColor CYMENEXPrimaryBlue = OxyColor.FromRgb(10, 87, 164);
        /// <summary>
        /// Fill colour of every bar except a first bar that deviates from the mean.
        /// </summary>
        OxyColor CYMENEXSecondaryBlue = OxyColor.FromRgb(28, 117, 188);
        OxyColor Annotaioncolor_CYMENEX_DarkGreyHeaders = OxyColor.FromRgb(45, 52, 55); // CYMENEX Dark Grey Headers #2D3437

        /// <summary>
        /// Used both as the label font size and in the 38.4 px headroom kept above the y maximum.
        /// </summary>
        private int _graphFontSize = 16;
        /// <summary>
        /// Holds the raw history reply exactly as received; it is set even while paused, but only
        /// parsed when running.
        /// </summary>
        public string Pulsehistory
        {
            get { return _pulsehistory; }
            set
            {
                if (_pulsehistory != value)
                {
                    _pulsehistory = value;
                    RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Applied as each new history is parsed; changing it does not rescale the bars already
        /// shown.
        /// </summary>
        public float LaserCalFactor
        {
            get { return _LaserCalFactor; }
            set
            {
                if (_LaserCalFactor != value)
                {
                    _LaserCalFactor = value;
                    RaisePropertyChanged("LaserCalFactor");
                }
            }
        }
        /// <summary>
        /// Replacing the whole object notifies the view; the statistics code changes its members in
        /// place instead.
        /// </summary>
        public StatisticDataModel StatsData
        {
            get { return this.statisticsData; }
            set
            {
                this.statisticsData = value;
                RaisePropertyChanged("StatsData");
            }
        }
        /// <summary>
        /// Shown in the labels and the tooltip; the first-pulse label compares it with "µJ" to
        /// choose two decimals or whole counts.
        /// </summary>
        public string Unit
        {
            get { return _unit; }
            set
            {
                if (_unit != value)
                {
                    _unit = value;
                    RaisePropertyChanged("Unit");
                }
            }
        }

        PackIconKind _PlayPauseIconKind = PackIconKind.PauseCircle;

        public PackIconKind PlayPauseIconKind
        {
            get { return _PlayPauseIconKind; }
            set
            {
                _PlayPauseIconKind = value;
                RaisePropertyChanged("PlayPauseIconKind");
            }
        }

        /// <summary>
        /// The icon changes only when the value changes, but IsPaused is notified on every set.
        /// While paused, ticks send nothing and history replies are no longer parsed.
        /// </summary>
        public bool IsPaused
        {
            get { return _isPaused; }
            set
            {
                if (_isPaused != value)
                {
                    _isPaused = value;

                    if (_isPaused)
                    {
                        PlayPauseIconKind = PackIconKind.PlayCircle;
                    }
                    else
                    {
                        PlayPauseIconKind = PackIconKind.PauseCircle;

                    }
                }

                RaisePropertyChanged("IsPaused");
            }
        }

        /// <summary>
        /// Copied from each status reply; only while it is true does a tick trigger a burst or read
        /// the history.
        /// </summary>
        public bool EmissionOn
        {
            get { return _emissionOn; }
            set
            {
                _emissionOn = value;
                RaisePropertyChanged("EmissionOn");
            }
        }

        /// <summary>
        /// While true, and no history has just been read, a tick asks only for the event bits.
        /// </summary>
        public bool BurstBusy
        {
            get { return _burstBusy; }
            set
            {
                _burstBusy = value;
                RaisePropertyChanged("BurstBusy");
            }
        }

        private System.Windows.Threading.DispatcherTimer timer;
        /// <summary>
        /// Setting this restarts the poll timer at half the value, so 1000 gives a 500 ms tick;
        /// because the trigger and the history read alternate, one burst cycle takes about two
        /// ticks.
        /// </summary>
        public int LoopTime
        {
            get { return _loopTime; }
            set
            {
                _loopTime = value;
                RaisePropertyChanged("LoopTime");
                UpdateTimerInterval();
            }

        }

        /// <summary>
        /// Number of histories folded into the running means; it is the divisor n of the
        /// incremental average, and it resets on a unit switch or an empty history.
        /// </summary>
        public int IterationCount
        {
            get { return _iterationCount; }
            set
            {
                _iterationCount = value;
                RaisePropertyChanged("IterationCount");
            }
        }

        public int PulseCounts
        {
            get { return _pulseCounts; }
            set
            {
                _pulseCounts = value;
                RaisePropertyChanged("PulseCounts");

            }
        }

        /// <summary>
        /// The view binds to this model; the model object stays the same and only its contents are
        /// rebuilt.
        /// </summary>
        public PlotModel PulseHistogramModel
        {
            get { return _pulseHistogramMdel; }
            set
            {
                _pulseHistogramMdel = value;
                OnPropertyChanged("PulseHistogramModel");
            }
        }








        public ICommand PauseCommand { get; }
        /// <summary>
        /// Toggles between raw counts and calibrated energy.
        /// </summary>
        public ICommand ChangeUnitCntsPulseEnergyCommand { get; }
        /// <summary>
        /// Takes the spinner's name as its parameter and defers the send.
        /// </summary>
        public ICommand SendSetPoint_Delayed { get; }
        public ICommand SendBurstCountsCommand { get; }
        public ICommand SendFPSDelayCommand { get; }
        public ICommand SendRepRateCommand { get; }
        public ICommand SendPumptimeCommand { get; }
        public ICommand SendLooptimeCommand { get; }

        // Set points edited by the window's spinners; each is sent by its command above.
        public int BurstCounts { get; set; }
        public double FPSDelay { get; set; }
        public double RepRate { get; set; }
        public double Pumptime { get; set; }
        /// <summary>
        /// Debounce timer for the deferred set points; only SendSetPointDelayed and its own tick
        /// start and stop it.
        /// </summary>
        private readonly DispatcherTimer setPointTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(500) };
        /// <summary>
        /// Set-point command chosen by the latest spin; a later spin with another name replaces it,
        /// so one set point goes out per quiet period.
        /// </summary>
        private ICommand? pendingSetPoint;
        


        /// <summary>
        /// The histogram model is built before the timer starts, because a history reply ends in
        /// UpdateHistogram; the calibration request is published before the first tick.
        /// </summary>
        public FPSBurstViewModel()
        {
            // _isPaused is already false, so this only raises IsPaused, and the icon keeps its
            // pause default.
            this.IsPaused = false;  
            _mediator = SingeltonMediator.GetMediator();
            subscriber2 = new Subscriber2(_mediator, CmdSourceViewModel.FPS_BURST_SETUP_VM);
            subscriber2.CMD_Response += UpdateFPSBurstCMD;

            SingleCommandPublisher = new Subscriber3(_mediator);

            PauseCommand = new RelayCommand(PauseOrResume);
            ChangeUnitCntsPulseEnergyCommand = new RelayCommand(SwitchCountsOrMJoule);
            // BurstCounts is widened to double, so a count of 10 is sent as "10".
            SendBurstCountsCommand = new RelayCommand(o => SendSetPoint(eCMD.SET_BURST_CNTS, BurstCounts));
            SendFPSDelayCommand = new RelayCommand(o => SendSetPoint(eCMD.SET_FPS_DELAY, FPSDelay));
            SendRepRateCommand = new RelayCommand(o => SendSetPoint(eCMD.SET_QSW_PRF, RepRate));
            SendPumptimeCommand = new RelayCommand(o => SendSetPoint(eCMD.SET_EPULSE_PUMPTIME, Pumptime));
            SendSetPoint_Delayed = new RelayCommand(SendSetPointDelayed);
            // The tick stops the timer first, which makes it one-shot: the pending command runs
            // once per quiet period.
            setPointTimer.Tick += (s, e) => { setPointTimer.Stop(); pendingSetPoint?.Execute(null); };
            PublishCommandListOnce();
            DefineHistogramPlot();
            ConfigureLoopTimeForBurstTimer();
        }

        /// <summary>
        /// Unhooking the tick handler stops this instance's timer from calling back into it.
        /// </summary>
        public void Dispose()
        {
            timer.Stop();
            timer.Tick -= SendBurstCMD;
            timer = null; // wichtig, damit GC aufräumen kann
        }

        public void PublishCommandListOnce()
        {
            // Asks once for the energy calibration factor; its reply sets LaserCalFactor.
            SingleCommandList.Add(ShowOn.SuppressSending, CmdSourceViewModel.FPS_BURST_SETUP_VM, null!, Cmdl.GetCmd(eCMD.GET_PECALIBRATIONFACTOR)!);
            SingleCommandPublisher?.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
            // Cleared after publishing so the next sender starts with an empty queue.
            SingleCommandList.ClearAll();
        }

        /// <summary>
        /// Builds the initial empty chart; its frequency and category axes show only until the
        /// first history, when UpdateHistogram clears all axes and adds its own.
        /// </summary>
        private void DefineHistogramPlot()
        {
            PulseHistogramModel = new PlotModel { Title = "", PlotAreaBackground = OxyColors.White, TitleFont = "Arial" };

            this.rectangleBarSeries = new RectangleBarSeries
            {
                FillColor = CYMENEXSecondaryBlue,
                StrokeColor = OxyColors.White,
                StrokeThickness = 1,
                LabelFormatString = "{0}",
                TrackerFormatString = "{4:0.00} : {6:0.00}"
            };
            PulseHistogramModel.Series.Add(this.rectangleBarSeries);

            PulseHistogramModel.Axes.Add(new LinearAxis
            {
                Position = AxisPosition.Left,
                MinimumPadding = 0,
                AbsoluteMinimum = 0,
                Title = "frequency"
            });
            PulseHistogramModel.Axes.Add(new CategoryAxis
            {
                Position = AxisPosition.Bottom,
                Title = "Pulseenergy"
            });
        }

        string[] numberStrings;
        float[] PulseEnergies;

        /// <summary>
        /// Splits on spaces and commas and skips empty pieces, so "1200, 1180 1190" gives three
        /// values. A piece that fails to parse stays 0 in the array. In counts mode a value is only
        /// rounded to three places; otherwise it is first multiplied by LaserCalFactor, e.g. 1200 ×
        /// 0.05 = 60 µJ. A blank string returns early and keeps the previous array.
        /// </summary>
        void ExtractPulseEnergies(string pulseEnergies)
        {

            if (string.IsNullOrWhiteSpace(pulseEnergies))
                return;

            numberStrings = pulseEnergies.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            PulseEnergies = new float[numberStrings.Length];
            for (int i = 0; i < numberStrings.Length; i++)
            {
                if (float.TryParse(numberStrings[i], NumberStyles.Float, CultureInfo.InvariantCulture, out var v))
                {
                    PulseEnergies[i] = (_isCounts ? (float)Math.Round(v, 3) : (float)Math.Round(v * LaserCalFactor, 3));
                }
            }

            // Both steps change bound state and the plot, so they run on the UI thread; the
            // statistics come first because the histogram reads the new mean and relative error.
            DispatcherHelper.ExecuteOnUIThread(() =>
            {
                UpdateStatistics();
                UpdateHistogram();
            });

        }
        /// <summary>
        /// Each value/band pair feeds GetDebouncedValue: axis maximum, first-pulse label height and
        /// mean label height.
        /// </summary>
        private float _yAxisTolerance;
        private float _yAxisMaxOld;
        private float _firstPulseTolerance;
        private float _firstPulseOld;


        /// <summary>
        /// Written by SetupAxes and then read by AddAnnotations for the lowest first-pulse label
        /// height, so the axes must be set up first.
        /// </summary>
        private float _yAxisMax = 0;
        private float _meanAnnotationTolerance;
        private float _mean2cnd2EndAnnotationOld;
        /// <summary>
        /// Width of the band as a fraction of the held value: 10 %.
        /// </summary>
        const float _graphTolerance = 0.1f;


        private float GetNewDebouncedY_AxisMax()
            => this.GetDebouncedValue(this.PulseEnergies.Max(), ref this._yAxisMaxOld, ref this._yAxisTolerance);

        private float GetNewDebouncedHeightFirstPulse()
            => this.GetDebouncedValue(this.PulseEnergies[0], ref this._firstPulseOld, ref this._firstPulseTolerance);

        private float GetNewDebouncedPositionAverage()
            => this.GetDebouncedValue(this.StatsData.PulsesMean2cnd2end, ref this._mean2cnd2EndAnnotationOld, ref this._meanAnnotationTolerance);

        /// <summary>
        /// Holds a value until a new one leaves a ±10 % band around it, so axes and labels do not
        /// jitter. Example: held 100 with band 10; 105 keeps 100; 115 replaces it, and the band
        /// becomes 11.5. The held value is returned in both cases.
        /// </summary>
        private float GetDebouncedValue(float currentValue, ref float oldValue, ref float tolerance)
        {
            // Zero marks an unset pair; a held value of 0 is therefore replaced by whatever value
            // comes next.
            if (oldValue != 0)
            {
                // If the current value is out of tolerance, update the old value
                if (currentValue > oldValue + tolerance || currentValue < oldValue - tolerance)
                {
                    oldValue = currentValue;
                }

                // Update the tolerance
                tolerance = oldValue * _graphTolerance; // Adjust this value as needed
            }
            else
            {
                // Initialize the old result and tolerance
                oldValue = currentValue;
                tolerance = oldValue * _graphTolerance; // Adjust this value as needed
            }

            return oldValue;
        }
        int _iterationCount = 0;
        int _pulseCounts = 0;
        bool _burstBusy = false;
        bool _emissionOn = false;


        /// <summary>
        /// Axes, series and labels are rebuilt from scratch for each history, in this order: axes
        /// (sets _yAxisMax), bars, labels (read _yAxisMax and clear the old ones), then the mean
        /// line.
        /// </summary>
        void UpdateHistogram()
        {
            if (PulseEnergies == null || PulseEnergies.Length == 0)
            {
                // An empty array removes the series but leaves the axes and labels from the
                // previous draw.
                ResetHistogram();
                return;
            }

            // Clear existing potenttial series
            rectangleBarSeries.Items.Clear(); 
            PulseHistogramModel.Series.Clear();
            PulseHistogramModel.Axes.Clear();

            // Add new bar series
            SetupAxes();
            AddBarSeries();
            AddAnnotations();
            AddMeanLine();

            // Refresh the plot
            PulseHistogramModel.InvalidatePlot(true);

        }

        private void ResetHistogram()
        {
            // Clear existing potenttial series
            PulseHistogramModel.Series.Clear();

            // Refresh the plot
            PulseHistogramModel.InvalidatePlot(true);
        }
        /// <summary>
        /// Each bar is 0.4 wide and centred on its pulse number, leaving 0.6 between bars.
        /// </summary>
        const double barwidth = 0.2f;
        /// <summary>
        /// The first pulse sits at x = 1; pulse i (zero-based) sits at i + 1.
        /// </summary>
        const int firstBarPosition = 1;

        /// <summary>
        /// Lines × font size × line height; a negative count gives 0. Example: 3 lines at size 12
        /// give 43.2.
        /// </summary>
        public static double EstimateTextHeightPxFromLines(int lineCount, double fontSize, double lineHeightFactor = 1.2)
              => Math.Max(0, lineCount) * fontSize * lineHeightFactor;


        /// <summary>
        /// Also reused as a factor of 1.1 that lifts the labels 10 % above the value they mark.
        /// </summary>
        const float xAxisUpperMargin = 1.1f;
        const float xAxisLowerMargin = 0.1f;
        /// <summary>
        /// The y axis ends 20 % above the debounced largest pulse.
        /// </summary>
        const float yAxisMargin = 0.2f;


        /// <summary>
        /// For N pulses, x runs from −0.1 to N + 2.1, leaving room to the right of the last bar at
        /// x = N. Example: 12 pulses give xAxisEnd 13 and major step 5; 9 pulses give 10 and step
        /// 1.
        /// </summary>
        void SetupAxes()
        {
            double xAxisStart = 0;
            double xAxisEnd = PulseEnergies.Length + 1;

            // Example: a largest pulse of 50 with nothing held yet gives 50 × 1.2 = 60; a later
            // maximum of 53 stays within 50 ± 5, so the axis stays at 60.
            _yAxisMax = (GetNewDebouncedY_AxisMax() * (1 + yAxisMargin)); // Sets lower and Upper margin


            //// Add new X-Axis
            var xAxis = new LinearAxis
            {
                Position = AxisPosition.Bottom,
                Minimum = (xAxisStart - xAxisLowerMargin),
                Maximum = (xAxisEnd + xAxisUpperMargin),
                MajorStep = ( xAxisEnd <=10 ? 1: 5), // Hauptgitterlinien
                MinorStep = 1, // Unterteilungen
                Title = "Pulses"
            };
            PulseHistogramModel.Axes.Add(xAxis);

            var yAxis = new LinearAxis
            {
                Position = AxisPosition.Left,
                Minimum = 0,
                Maximum = _yAxisMax,
                Title = this.TitleYAxis
            };
            PulseHistogramModel.Axes.Add(yAxis);


            // The data margin set below takes effect with the redraw that UpdateHistogram requests
            // at its end.
            PulseHistogramModel.InvalidatePlot(true);
            // Estimate vertical space consumed by annotations (2 lines of text in this example)
            var lineCount = 2;
            // The headroom for a two-line label is 2 × 16 × 1.2 = 38.4 px, kept above the maximum
            // below.
            var textHeightPx = EstimateTextHeightPxFromLines(lineCount, this._graphFontSize, lineHeightFactor: 1.2);

            // The new axis has no scale until it is drawn, so the room for the annotation text is
            // given in pixels; the axis shows values up to there.
            yAxis.MaximumDataMargin = textHeightPx;
        }


        /// <summary>
        /// The first bar gets the darker blue when it differs from the mean of the others by more
        /// than 10 %: first 60 and mean 50 give 10 / 50 = 0.2, so it is marked; first 53 gives 0.06
        /// and keeps the normal fill. Only the first item sets its own colour; the rest use the
        /// series fill. Reads the mean that UpdateStatistics has just set.
        /// </summary>
        void AddBarSeries()
        {
            if (this.PulseEnergies.Length > 0 && this.PulseEnergies[0] > 0 && Math.Abs(this.PulseEnergies[0] - this.StatsData.PulsesMean2cnd2end) / this.StatsData.PulsesMean2cnd2end > 0.1f)
                firstPulseColor = CYMENEXPrimaryBlue;
            else
                firstPulseColor = CYMENEXSecondaryBlue;

            this.rectangleBarSeries.Items.Add(new RectangleBarItem
            {
                X0 = firstBarPosition - barwidth, // = 0,8
                Y0 = 0,
                X1 = firstBarPosition + barwidth, // = 1,2
                Y1 = this.PulseEnergies[0],
                Color = this.firstPulseColor
            });
            this.rectangleBarSeries.LabelFormatString ="";

            // Starts at index 1 because the first pulse was added above; pulse i is centred at i +
            // 1.
            for (int i = 1; i < this.PulseEnergies.Length; i++)
            {
                this.rectangleBarSeries.Items.Add(new RectangleBarItem
                {
                    X0 = (i + 1) - barwidth,
                    Y0 = 0,
                    X1 = (i + 1) + barwidth,
                    Y1 = this.PulseEnergies[i]
                });
                this.rectangleBarSeries.LabelFormatString = "";

            }


            // Added again because UpdateHistogram emptied the series list.
            PulseHistogramModel.Series.Add(this.rectangleBarSeries);
        }

        /// <summary>
        /// Horizontal line at the mean of pulses two to N, drawn from the second bar (x = 2) to the
        /// last (x = N); the first pulse is left out, just as it is left out of that mean.
        /// </summary>
        private void AddMeanLine()
        {
            double mean = this.StatsData.PulsesMean2cnd2end;
            double lineStartX = 2;          // Mittelpunkt des zweiten Balkens
            double lineEndX = PulseEnergies.Length; // Mittelpunkt des letzten Balkens


            // Linie vom Mittelpunkt des zweiten bis letzten Balkens
            var meanLine = new LineSeries
            {
                Color = Annotaioncolor_CYMENEX_DarkGreyHeaders,
                StrokeThickness = 2.5,
                LineStyle = LineStyle.Solid
            };

            // Hinzufügen der Datenpunkte zur Linie
            meanLine.Points.Add(new DataPoint(lineStartX, mean));
            meanLine.Points.Add(new DataPoint(lineEndX, mean));

            // Tooltip mit Wert anzeigen
            meanLine.TrackerFormatString = string.Format(
                "Mean 2cnd pulse to end: {0:F2} {1}",
                StatsData.PulsesMean2cnd2end, Unit);

            // Linie zur Zeichnung hinzufügen
            PulseHistogramModel.Series.Add(meanLine);
        }



        /// <summary>
        /// Keeps text readable over the bars: eight copies in the halo colour, each shifted one
        /// pixel in one of eight directions, then the text in the fill colour after them, nine
        /// labels per call. All share one anchor, so the outline moves with the text.
        /// </summary>
        void AddHaloText(PlotModel model, string text, DataPoint dataPos,
                          OxyColor halo, OxyColor fill,
                          System.Windows.FontWeight fontWeight,
                          double fontSize = 12, string font = "Arial",
                          HorizontalAlignment hAlign = HorizontalAlignment.Center,
                          VerticalAlignment vAlign = VerticalAlignment.Middle)
        {

            // Für jedes Offset (8 Richtungen)
            foreach (var off in new[] {
                new ScreenVector(-1,0), new ScreenVector(1,0), new ScreenVector(0,-1), new ScreenVector(0,1),
                new ScreenVector(-1,-1), new ScreenVector(1,1), new ScreenVector(-1,1), new ScreenVector(1,-1)
    })
            {
                model.Annotations.Add(new OxyPlot.Annotations.TextAnnotation
                {
                    Text = text,
                    TextPosition = dataPos,
                    Offset = new ScreenVector(off.X, off.Y), // korrektes Offset je Halo
                    TextHorizontalAlignment = hAlign,
                    TextVerticalAlignment = vAlign,
                    TextColor = halo,        // Halo-Farbe
                    Font = font,
                    FontSize = fontSize,
                    FontWeight = FontWeights.Bold,
                    Background = OxyColors.Undefined,
                    Stroke = OxyColors.Undefined,
                    Layer = OxyPlot.Annotations.AnnotationLayer.AboveSeries,
                    ClipByXAxis = true
                });
            }

            // Haupttext in der Füllfarbe
            model.Annotations.Add(new OxyPlot.Annotations.TextAnnotation
            {
                Text = text,
                TextPosition = dataPos,
                TextHorizontalAlignment = hAlign,
                TextVerticalAlignment = vAlign,
                TextColor = fill,         // Normale Farbe
                Font = font,
                FontSize = fontSize,
                FontWeight = FontWeights.Bold,
                Background = OxyColors.Undefined,
                Stroke = OxyColors.Undefined,
                Layer = OxyPlot.Annotations.AnnotationLayer.AboveSeries,
                ClipByXAxis = true
            });
        }


        /// <summary>
        /// Places two labels: mean and sigma at x = 0.75 × (N + 1), so N = 9 gives 7.5 and right
        /// alignment while N = 20 gives 15.75 and centring; and the first pulse with its relative
        /// error beside the first bar. Both heights come from debounced values lifted by 10 %, so
        /// the labels stay put while the values move by less than 10 %.
        /// </summary>
        void AddAnnotations()
        {
            double length = this.PulseEnergies.Length + 1;

            var yPos = GetNewDebouncedPositionAverage() * xAxisUpperMargin;
            var yFirst = GetNewDebouncedHeightFirstPulse() * xAxisUpperMargin;

            // Annotation für Mittelwert
            var meanAnnotation = new TextAnnotation
            {
                Text = string.Format("Average: {0:F2} {1}\nSigma: {2:F2} %", StatsData.PulsesMean2cnd2end, Unit, StatsData.RSD),
                TextPosition = new DataPoint(length / 2 + length / 4, yPos),  // Dynamische X- und Y-Postion
                TextHorizontalAlignment = length <= 10 ? HorizontalAlignment.Right : HorizontalAlignment.Center,
                TextVerticalAlignment = VerticalAlignment.Bottom,
                FontWeight = FontWeights.Bold,
                FontSize = this._graphFontSize,
                Background = OxyColors.Transparent,
                Stroke = OxyColors.Transparent,
                TextColor = Annotaioncolor_CYMENEX_DarkGreyHeaders,
                Padding = new OxyThickness(4)
            };

            //Pslacement of first energy annotation
            DataPoint firstEnergyAnchor = yFirst > (_yAxisMax / 10) ? new DataPoint(1, yFirst) : new DataPoint(1, _yAxisMax / 10);
            // The first-pulse label sits at x = 1 and never lower than a tenth of the y maximum:
            // with a maximum of 60, a height of 3.3 is raised to 6. It is centred for up to three
            // pulses and left-aligned beyond that.
            HorizontalAlignment placementHAlignment = length <= 4 ? HorizontalAlignment.Center : HorizontalAlignment.Left;
            VerticalAlignment placementVAlignment = VerticalAlignment.Middle;
            // The current culture is used, so the separators follow the user's locale, unlike the
            // invariant parsing of replies.
            CultureInfo cu = CultureInfo.CurrentCulture;

            // Energy is shown with two decimals and counts as whole numbers, chosen by the Unit
            // string.
            string firstPulse = Unit == "µJ" ? StatsData.FirstPulse.ToString("F2", cu) + " µJ" : StatsData.FirstPulse.ToString("F0", cu) + " cnts";

            string newAnotation = ("  First Pulse: " + firstPulse + "\n  relative Error: " + StatsData.FirstPulseRelFault.ToString("F2", cu) + " %");
            // Drops the previous nine halo labels and the mean label before the new ones are
            // added; without this they would pile up on every redraw.
            PulseHistogramModel.Annotations.Clear();
            AddHaloText(PulseHistogramModel, newAnotation, firstEnergyAnchor, OxyColors.White, OxyColors.Black, System.Windows.FontWeights.Bold, _graphFontSize, "Arial", placementHAlignment, placementVAlignment);
            PulseHistogramModel.Annotations.Add(meanAnnotation);
        }
        // --------------------
        // Statistik berechnen
        // --------------------


        void UpdateStatistics()
        {
            // Statistics cover pulses two to N, and the first pulse is compared with them. With
            // pulses 60, 48, 52: mean 50, relative error (60 − 50) / 50 × 100 = 20 %, variance (4
            // + 4) / 2 = 4, sigma 2, RSD 4 %.
            if (PulseEnergies != null)
            {
                int count = PulseEnergies.Count();

                // An empty history zeroes the means, sigma and counters and restarts the running
                // averages; FirstPulse and RSD keep their last values.
                if (count == 0)
                {
                    StatsData.PulsesMean2cnd2end = 0;
                    StatsData.PulsesMean2cnd2endCumulativeOverALl = 0;
                    StatsData.FirstPulseRelFault = 0;
                    StatsData.Sigma = 0;
                    StatsData.PulseCounts = 0;
                    StatsData.RangeDivMeanDivSigma = 0;
                    IterationCount = 0;
                    return;
                }


                // Incremented before use, so the first history divides by 1 and the running mean
                // starts at that value.
                IterationCount++;

                StatsData.FirstPulse = PulseEnergies[0];

                // A single pulse sets only FirstPulse; the other statistics keep their previous
                // values.
                if (count > 1)
                {
                    StatsData.PulsesMean2cnd2end = (float)Math.Round(PulseEnergies.Skip(1).Average(), decimals);
                    // Running mean M += (x − M) / n: with M = 50 after one burst and a new mean of
                    // 52, the second burst gives 50 + 2 / 2 = 51.
                    StatsData.PulsesMean2cnd2endCumulativeOverALl += (float)Math.Round((StatsData.PulsesMean2cnd2end - StatsData.PulsesMean2cnd2endCumulativeOverALl) / (IterationCount), decimals);
                    StatsData.FirstPulseMeanCumulativeOverAll += (float)Math.Round((StatsData.FirstPulse - StatsData.FirstPulseMeanCumulativeOverAll) / (IterationCount), decimals);
                    StatsData.FirstPulseRelFault = (float)Math.Round((StatsData.FirstPulse - StatsData.PulsesMean2cnd2end) / StatsData.PulsesMean2cnd2end * 100, decimals);

                    // Sigma (Standardabweichung) = √( ∑(xi - µ)² / N )
                    float variance = (float)Math.Round(PulseEnergies.Skip(1).Average(v => Math.Pow(v - StatsData.PulsesMean2cnd2end, 2)), decimals);
                    // Sigma is the root of the variance already rounded to two places.
                    StatsData.Sigma = (float)Math.Round(Math.Sqrt(variance), decimals);
                    StatsData.RSD = (float)Math.Round(StatsData.Sigma / StatsData.PulsesMean2cnd2end * 100, decimals);

                }
            }
        }

        void PauseOrResume(object obj)
        {
            IsPaused = !IsPaused;
        }
        private bool _isPaused;
        private bool _isCounts;
        /// <summary>
        /// The new unit applies from the next parsed history, which ExtractPulseEnergies scales or
        /// leaves as counts; the running means and their counter restart so values in two units are
        /// not averaged together.
        /// </summary>
        void SwitchCountsOrMJoule(object obj)
        {
            _isCounts = !_isCounts;

            if (_isCounts)
            {
                this.TitleYAxis = "Pulse Energy (cnts)";
                this.Unit = "cnts";
            }
            else
            {
                this.TitleYAxis = "Pulse Energy (µJ)";
                this.Unit = "µJ";
            }
            IterationCount = 0;
            StatsData.PulsesMean2cnd2endCumulativeOverALl = 0;
            StatsData.FirstPulseMeanCumulativeOverAll = 0;
        }

  
        /// <summary>
        /// Ticks every 0.2 s, half the default 400 ms loop, until LoopTime changes it.
        /// </summary>
        public void ConfigureLoopTimeForBurstTimer()
        {
            // Initialisiere und starte die Timer-Instanz
            timer = new System.Windows.Threading.DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(0.2);
            timer.Tick += SendBurstCMD;
            timer.Start();

        }

        /// <summary>
        /// Records whether the last action was a history read; it makes the burst trigger and the
        /// read alternate.
        /// </summary>
        bool _lastBurstProccessCompleted = false;

        /// <summary>
        /// With emission on and no burst busy, ticks alternate: history read (flag set), burst
        /// trigger (flag cleared), read again. After a trigger, ticks that see BurstBusy only ask
        /// for the event bits until it clears, and the next free tick reads that burst's history.
        /// With emission off, every tick asks only for the event bits. The very first free tick
        /// reads the history before any burst.
        /// </summary>
        void SendBurstCMD(object sender, EventArgs e)
        {
            if (!IsPaused)
            {
                if (this._lastBurstProccessCompleted == true && this.EmissionOn == true)
                {
                    this._lastBurstProccessCompleted = false;
                    SendBurstCommand();
                }
                else if (!BurstBusy && this.EmissionOn == true)
                {
                    SendGetPeHistory();
                    this._lastBurstProccessCompleted=true;
                }
                else
                    SendGetEventBits();
            }
        }

        /// <summary>
        /// Stops and restarts so the new interval counts from now; 401 gives a 200.5 ms tick.
        /// Before the timer exists the value is only stored.
        /// </summary>
        void UpdateTimerInterval()
        {
            if (timer is not null)
            {
                timer.Stop();
                timer.Interval = TimeSpan.FromMilliseconds(LoopTime / 2.0);
                timer.Start();
            }
        }
        void SendBurstCommand()
        {
            // Both requests go out in one published queue, with the status request ahead of the
            // trigger.
            SingleCommandList.Add(ShowOn.SuppressSending, CmdSourceViewModel.FPS_BURST_SETUP_VM, null!, Cmdl.SetCmdPar(eCMD.GET_EVENT_CONDITION_STATUS, "",""));
            SingleCommandList.Add(ShowOn.SuppressSending, CmdSourceViewModel.FPS_BURST_SETUP_VM, null!, Cmdl.SetCmdPar(eCMD.SET_BURST_PERFORM, "", ""));
            this.SingleCommandPublisher?.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
            SingleCommandList.ClearAll();
        }
        /// <summary>
        /// A spinner names its set point ("PumpCurrent" is the pump time); it is sent 500 ms after
        /// the last spin, as the dashboard does with its set points.
        /// </summary>
        private void SendSetPointDelayed(object name)
        {
            // Any name other than the three listed, including null, maps to the FPS delay.
            pendingSetPoint = name switch { "BurstCnts" => SendBurstCountsCommand, "RepRate" => SendRepRateCommand, "PumpCurrent" => SendPumptimeCommand, _ => SendFPSDelayCommand };
            // Restarting on every spin pushes the send back: spins at 0, 200 and 400 ms send once,
            // at 900 ms.
            setPointTimer.Stop();
            setPointTimer.Start();
        }
        void SendSetPoint(eCMD cmd, double value)
        {
            // The invariant culture keeps a dot as the decimal separator whatever the locale, so
            // 2.5 is sent as "2.5".
            SingleCommandList.Add(ShowOn.SuppressSending, CmdSourceViewModel.FPS_BURST_SETUP_VM, null!, Cmdl.SetCmdPar(cmd, value.ToString(CultureInfo.InvariantCulture), ""));
            this.SingleCommandPublisher?.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
            SingleCommandList.ClearAll();
        }
        void SendGetEventBits()
        {
            // Status request on its own; its reply refreshes BurstBusy and EmissionOn.
            SingleCommandList.Add(ShowOn.SuppressSending, CmdSourceViewModel.FPS_BURST_SETUP_VM, null!, Cmdl.SetCmdPar(eCMD.GET_EVENT_CONDITION_STATUS, "", ""));
            this.SingleCommandPublisher?.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
            SingleCommandList.ClearAll();
        }
        void SendGetPeHistory()
        {
            // Sent from the tick only when emission is on and no burst is busy.
            SingleCommandList.Add(ShowOn.SuppressSending, CmdSourceViewModel.FPS_BURST_SETUP_VM, null!, Cmdl.SetCmdPar(eCMD.GET_PE_HISTORY, "", ""));
            this.SingleCommandPublisher?.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
            SingleCommandList.ClearAll();
        }

        /// <summary>
        /// Returns the first signed decimal number in the text, parsed with en-US rules: "Value
        /// -3.5 uJ" gives −3.5. With no match the group is empty, TryParse fails and 0 is returned.
        /// </summary>
        private float ExtractFloatFromString(string StringContainingNumbers)
        {
            var numberRegex = new Regex(@"([-+]?[0-9]*\.?[0-9]+)");
            Match match = numberRegex.Match(StringContainingNumbers);
            float.TryParse(match.Groups[1].Value, NumberStyles.Float, new CultureInfo("en-US"), out float result);
            return result;
        }

        /// <summary>
        /// Keeps the leading run of digits and dots: "0.0512 uJ" becomes "0.0512". A reply that
        /// starts with a sign or a space is cut to an empty string, which then fails to parse; a
        /// reply made only of digits is returned whole.
        /// </summary>
        private string CutUnit(string response)
        {
            for (int i = 0; i < response.Length;i++)
            {
                if (!char.IsDigit(response[i]) && response[i] != '.')
                {
                    response = response.Substring(0, i);
                    break; // Zahl vorne: alles vor Leerzeichen ist die Zahl
                }
            }
            return response;

        }

        // -----------------------
        // Callback für empfangene Antworten
        // -----------------------
        private void UpdateFPSBurstCMD(object sender, ResponseDetails e)
        {
            // Replies are told apart by the request text they answer; any other request text falls
            // through and is ignored.
            string cmd = e.RequestCMD;

            if (cmd == "PENER:CALF?")
            {
                // If parsing fails, the factor stays as it was.
                if (float.TryParse(CutUnit(e.ResponseCMD!), NumberStyles.Float, CultureInfo.InvariantCulture, out float result))
                    this.LaserCalFactor = result;
                return;
            }

            if (cmd == "STAT:COND:EVEN?")
            {
                try
                {
                    uint eventRegister = 0;

                    // A reply that is not a plain unsigned integer throws here, and the empty
                    // catch then leaves the status flags as they were.
                    eventRegister = Convert.ToUInt32(e.ResponseCMD);

                    SystemStatus.SetCondEventBits(eventRegister);
                    // Read after SetCondEventBits, so the flags reflect the register just decoded.
                    this.BurstBusy = SystemStatus.lStatus.IsBurstBusy;
                    this.EmissionOn = SystemStatus.lStatus.IsEmission;
                }
                catch { }
                return;
            }

            if (cmd == "READ:PENER:HIST?")
            {
                // Stored even while paused; it is parsed only when running and non-empty, and a
                // null reply stops at the blank check in ExtractPulseEnergies.
                this.Pulsehistory = e.ResponseCMD;
                if(!this.IsPaused && this.Pulsehistory != "")
                    this.ExtractPulseEnergies(this.Pulsehistory!);
            }
        }
    }
}
