using System;
using System.Collections.Generic;
using System.Globalization;
using System.Timers;
using TellaRio.Mediator.Mediator;
using TellaRio.Mediator.Subscriber;
using static TellaRio.Model.Common.DataStructures;

namespace TellaRio.ViewModels
{
    /// <summary>
    /// Sends the edits of the settings grids. An edit is held for 100 ms and a newer edit within
    /// that time replaces it, so spinning a value sends only the last one. The row's Name picks the
    /// set command; like the view models, the get command is queued ahead of it and both are
    /// tagged with the view model that shows the reply. The buffer is shared by all view models;
    /// it works between the first Acquire and the last Release. It names no WPF type.
    /// </summary>
    public class SendDelayedCommandHelper
    {
        private const double BufferTimeMs = 100;

        /// <summary>
        /// For each row name: the get command that reads the value back and the set command.
        /// "Housing" is the fan regulator's set temperature, as on the service page.
        /// </summary>
        private static readonly Dictionary<string, (eCMD, eCMD)> commandMappings = new Dictionary<string, (eCMD, eCMD)>
        {
            { ETrackParameter.PulseEnergy, (eCMD.GET_CONFIG_ETRACK_PENER, eCMD.SET_CONFIG_ETRACK_PENER) },
            { ETrackParameter.Charac, (eCMD.GET_CONFIG_ETRACK_CHAR, eCMD.SET_CONFIG_ETRACK_CHAR) },
            { ETrackParameter.Pumptime_Max, (eCMD.GET_CONFIG_ETRACK_PTIME_MAX, eCMD.SET_CONFIG_ETRACK_PTIME_MAX) },
            { ETrackParameter.Setpoint_APort, (eCMD.GET_CONFIG_ETRACK_APORT, eCMD.SET_CONFIG_ETRACK_APORT) },
            { EPulseParameter.Pumptime, (eCMD.GET_EPULSE_PUMPTIME, eCMD.SET_EPULSE_PUMPTIME) },
            { EPulseParameter.LowDiodeCurrentLv, (eCMD.GET_EPULSE_SET_LOW_DIODE_CURR, eCMD.SET_EPULSE_SET_LOW_DIODE_CURR) },
            { EPulseParameter.QSWPowerLv, (eCMD.GET_EPULSE2_RF_level2, eCMD.SET_EPULSE2_RF_level2) },
            { EPulseParameter.NoLeak, (eCMD.GET_EPULSE2_NO_LEAK, eCMD.SET_EPULSE2_NO_LEAK) },
            { BurstAndFPSParameter.BurstPulses, (eCMD.GET_BURST_CNTS, eCMD.SET_BURST_CNTS) },
            { BurstAndFPSParameter.FirstPulseDelay, (eCMD.GET_FPS_DELAY, eCMD.SET_FPS_DELAY) },
            { BurstAndFPSParameter.F_FPS, (eCMD.GET_FAST_FPS, eCMD.SET_FAST_FPS) },
            { BurstAndFPSParameter.CrystalRelaxationtime, (eCMD.GET_RELAXATIONTIME_FPS, eCMD.SET_RELAXATIONTIME_FPS) },
            { BurstAndFPSParameter.SynchOverBurst, (eCMD.GET_BURST_SYNCH, eCMD.SET_BURST_SYNCH) },
            { QSW_Parameter.QSWTimingDelay, (eCMD.GET_QSW_TIMING_DELAY, eCMD.SET_QSW_TIMING_DELAY) },
            { CurrentPRFParameter.DiodeCurrent, (eCMD.GET_LAST_COMMANDED_DIODE1_CURRENT, eCMD.SET_DIODE1_CURRENT_AMPS) },
            { CurrentPRFParameter.PRF, (eCMD.GET_QSW_PRF, eCMD.SET_QSW_PRF) },
            { FanParameter.FanMode, (eCMD.GET_FAN_OPERATION_MODE, eCMD.SET_FAN_OPERATION_MODE) },
            { FanParameter.FanSetTemperature, (eCMD.GET_FAN_TEMP_SETPOINT, eCMD.SET_FAN_TEMP_SETPOINT) },
            { FanParameter.FanSetVoltage, (eCMD.GET_FAN_OPERATION_VOLTAGE, eCMD.SET_FAN_OPERATION_VOLTAGE) },
            { AutoOnParameter.AutoOnFeature, (eCMD.GET_AUTO_ON, eCMD.SET_AUTO_ON) },
            { SystemTemperatureParameter.SHG, (eCMD.GET_LAST_COMMANDED_SHG_COUNTS, eCMD.SET_SHG_TEMP_COUNTS) },
            { SystemTemperatureParameter.THG, (eCMD.GET_LAST_COMMANDED_THG_COUNTS, eCMD.SET_TEMP_THG_COUNTS) },
            { SystemTemperatureParameter.Diode, (eCMD.GET_LAST_COMMANDED_DIODE1_TEMP, eCMD.SET_DIOD1_TEMP_CELSIUS) },
            { SystemTemperatureParameter.Housing, (eCMD.GET_FAN_TEMP_SETPOINT, eCMD.SET_FAN_TEMP_SETPOINT) },
        };

        /// <summary>
        /// Stands for "nothing pending": its Name is null, so the dashboard's name checks on
        /// polled replies let them through.
        /// </summary>
        private static readonly ConfigLaserParameterDataItem NoBufferedCommand = new ConfigLaserParameterDataItem();

        private static readonly object bufferLock = new object();
        private static StdTimer bufferTimer;
        private static int acquireCount;
        private static double bufferedValue;
        private static CmdSourceViewModel bufferedSource;
        private static readonly CommandQue SingleCommandList = new CommandQue();
        private static readonly Subscriber3 SingleCommandPublisher = new Subscriber3(SingeltonMediator.GetMediator());

        /// <summary>
        /// The row whose edit waits to be sent. Polled replies for this row are skipped so they
        /// do not overwrite the user's entry.
        /// </summary>
        public static ConfigLaserParameterDataItem ActualBufferedCommand { get; private set; } = NoBufferedCommand;

        private static CMD_List Cmdl => SingletonCmdList.GetCmdListInstance();

        public void Acquire()
        {
            lock (bufferLock)
            {
                if (acquireCount++ == 0)
                {
                    bufferTimer = new StdTimer();
                    bufferTimer.setElapsedEvent(SendBufferedCommand);
                }
            }
        }

        /// <summary>
        /// The last Release drops an edit that is still waiting.
        /// </summary>
        public void Release()
        {
            lock (bufferLock)
            {
                if (--acquireCount == 0)
                {
                    bufferTimer.Stop();
                    bufferTimer.Dispose();
                    bufferTimer = null;
                    ActualBufferedCommand = NoBufferedCommand;
                }
            }
        }

        public void OnValueChanged(ConfigLaserParameterDataItem item, double value, CmdSourceViewModel source)
        {
            lock (bufferLock)
            {
                ActualBufferedCommand = item;
                bufferedValue = value;
                bufferedSource = source;
                // Start restarts the countdown of a pending edit.
                bufferTimer.Start(BufferTimeMs);
            }
        }

        /// <summary>
        /// The value is rounded to the row's decimal places, which also drops the tiny offset the
        /// views add on Enter. Rows named by a pin number are analog port polarities. A name
        /// without a command sends nothing.
        /// </summary>
        private static void SendBufferedCommand(object source, ElapsedEventArgs e)
        {
            lock (bufferLock)
            {
                // StdTimer repeats until stopped.
                bufferTimer?.Stop();
                ConfigLaserParameterDataItem item = ActualBufferedCommand;
                ActualBufferedCommand = NoBufferedCommand;
                if (item == NoBufferedCommand)
                    return;

                string parameter = Math.Round(bufferedValue, item.ActualValueTypeAndDecimalPlaces.Item2).ToString(CultureInfo.InvariantCulture);
                if (int.TryParse(item.Name, out _))
                {
                    SingleCommandList.Add(ShowOn.ALL_PAGES, bufferedSource, null, Cmdl.GetCmd(eCMD.GET_APORT_POLARITY_PIN), item.Name);
                    SingleCommandList.Add(ShowOn.ALL_PAGES, bufferedSource, null, Cmdl.SetCmdPar(eCMD.SET_APORT_POLARITY_PIN, item.Name, parameter));
                }
                else if (item.Name == ETrackParameter.Reset_Regulator)
                {
                    // The reset takes no value; its own reply is handled by the dashboard.
                    SingleCommandList.Add(ShowOn.ALL_PAGES, bufferedSource, null, Cmdl.GetCmd(eCMD.SET_ETRACK_RESET));
                }
                else if (commandMappings.TryGetValue(item.Name, out var commands))
                {
                    SingleCommandList.Add(ShowOn.ALL_PAGES, bufferedSource, null, Cmdl.GetCmd(commands.Item1));
                    SingleCommandList.Add(ShowOn.ALL_PAGES, bufferedSource, null, Cmdl.SetCmdPar(commands.Item2, parameter));
                }
                else
                    return;

                SingleCommandPublisher.PublishCommandQue(SingleCommandList, Topic.SINGLE_COMMAND_QUE);
                SingleCommandList.ClearAll();
            }
        }
    }
}
