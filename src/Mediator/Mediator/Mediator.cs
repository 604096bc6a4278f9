/*
 * Routes responses and command queues to registered subscribers, keyed either by the view model a
 * command came from (CmdSourceViewModel) or by a command-list Topic. Each key has its own list.
 * Subscribe and SubscribeCMDList append to the matching list, and Publish and PublishCMDList call
 * Handle on every entry of it, in registration order and on the caller's thread. All callers reach
 * the same ConcreteMediator through SingeltonMediator.GetMediator, so the lists are process-wide
 * state. Nothing removes a subscriber, so each registered object stays referenced and keeps
 * receiving messages.
 */
using static TellaRio.Model.Common.DataStructures;
using TellaRio.ViewModels;
using System;
using System.Collections.Generic;

namespace TellaRio.Mediator.Mediator
{
    /// <summary>
    /// The lists are plain List instances enumerated without locking, so subscribing and publishing
    /// must not overlap across threads.
    /// </summary>
    internal class ConcreteMediator : IMediator
    {

        /// <summary>
        /// There is one subscriber list per CmdSourceViewModel value; a new view model value needs
        /// a list here and a matching case in both Publish and Subscribe.
        /// </summary>
        private List<ISubscriber> MainViewSubscribers = new List<ISubscriber>();
        private List<ISubscriber> ConnectionViewSubscribers = new List<ISubscriber>();
        private List<ISubscriber> DashboardViewSubscribers = new List<ISubscriber>();
        private List<ISubscriber> TerminalViewSubscribers = new List<ISubscriber>();
        private List<ISubscriber> MaintenaceViewSubscribers = new List<ISubscriber>();
        private List<ISubscriber> ServiceViewSubscribers = new List<ISubscriber>();
        private List<ISubscriber> UserServiceViewSubscribers = new List<ISubscriber>();
        private List<ISubscriber> OperationalBitsViewSubscribers = new List<ISubscriber>();
        private List<ISubscriber> AlarmsViewSubscribers = new List<ISubscriber>();
        private List<ISubscriber> Ranger_TwoSpotShifterViewSubscribers = new List<ISubscriber>();
        private List<ISubscriber> Ranger_MultiSpotShifterViewSubscribers = new List<ISubscriber>();
        private List<ISubscriber> ExplorerHP_TwoSpotShifterViewSubscribers = new List<ISubscriber>();
        private List<ISubscriber> ExplorerHP_MultiSpotShifterViewSubscribers = new List<ISubscriber>();
        private List<ISubscriber> KeyDialogViewSubscribers = new List<ISubscriber>();
        private List<ISubscriber> PulseHistogramViewSubscribers = new List<ISubscriber>();
        private List<ISubscriber> FPSBurstViewSubscribers = new List<ISubscriber>();
        private List<ISubscriber> StatusBitViewerSubscribers = new List<ISubscriber>();
        private List<ISubscriber> AccessLevelDialViewSubscribers = new List<ISubscriber>();

        /// <summary>
        /// These are the lists for the three command-queue Topics, filled by SubscribeCMDList and
        /// read by PublishCMDList.
        /// </summary>
        private List<ISubscriber> ActualCommandlist = new List<ISubscriber>();
        private List<ISubscriber> LaserspecificStatusCommandlist = new List<ISubscriber>();
        private List<ISubscriber> SingleCommandlist = new List<ISubscriber>();

       /// <summary>
       /// Only subscribers registered under the same CmdSourceViewModel receive the response. A
       /// value with no case here is dropped without error, and an empty list means no one is
       /// notified.
       /// </summary>
       public  void Publish(ResponseDetails responseDetails, CmdSourceViewModel cmdSourceViewModel)
        {
            switch (cmdSourceViewModel)
            {
                // For example, a response published with DASHBOARD_VM reaches only objects that
                // called Subscribe with DASHBOARD_VM, not those registered under MAINWINDOW_VM.
                case CmdSourceViewModel.MAINWINDOW_VM:
                    // If a subscriber's Handle calls Subscribe for this same view model, the list
                    // changes mid-enumeration and foreach throws InvalidOperationException.
                    foreach (var item in MainViewSubscribers)
                    {
                        item.Handle(responseDetails);
                    }
                    break;
                case CmdSourceViewModel.CONNECTIONS_VM:
                    foreach (var item in ConnectionViewSubscribers)
                    {
                        item.Handle(responseDetails);
                    }
                    break;
                case CmdSourceViewModel.DASHBOARD_VM:
                    foreach (var item in DashboardViewSubscribers)
                    {
                        item.Handle(responseDetails);
                    }
                    break;
                case CmdSourceViewModel.TERMINAL_VM:
                    foreach (var item in TerminalViewSubscribers)
                    {
                        item.Handle(responseDetails);
                    }
                    break;
                case CmdSourceViewModel.MAINTENANCE_VM:
                    foreach (var item in MaintenaceViewSubscribers)
                    {
                        item.Handle(responseDetails);
                    }
                    break;
                case CmdSourceViewModel.SERVICE_VM:
                    foreach (var item in ServiceViewSubscribers)
                    {
                        item.Handle(responseDetails);
                    }
                    break;
                case CmdSourceViewModel.USER_SERVICE_VM:
                    foreach (var item in UserServiceViewSubscribers)
                    {
                        item.Handle(responseDetails);
                    }
                    break;
                case CmdSourceViewModel.ALARMS_VM:
                    foreach (var item in AlarmsViewSubscribers)
                    {
                        item.Handle(responseDetails);
                    }
                    break;
                case CmdSourceViewModel.RANGER_TWOSPOTSHIFTER_VM:
                    foreach (var item in Ranger_TwoSpotShifterViewSubscribers)
                    {
                        item.Handle(responseDetails);
                    }
                    break;
                case CmdSourceViewModel.RANGER_MULTISPOTSHIFTER_VM:
                    foreach (var item in Ranger_MultiSpotShifterViewSubscribers)
                    {
                        item.Handle(responseDetails);
                    }
                    break;
                case CmdSourceViewModel.EXPLORER_HP_TWOSPOTSHIFTER_VM:
                    foreach (var item in ExplorerHP_TwoSpotShifterViewSubscribers)
                    {
                        item.Handle(responseDetails);
                    }
                    break;
                case CmdSourceViewModel.EXPLORER_HP_MULTISPOTSHIFTER_VM:
                    foreach (var item in ExplorerHP_MultiSpotShifterViewSubscribers)
                    {
                        item.Handle(responseDetails);
                    }
                    break;
                
                case CmdSourceViewModel.KEYDIALOG_VM:
                    foreach (var item in KeyDialogViewSubscribers)
                    {
                        item.Handle(responseDetails);
                    }
                    break;
                case CmdSourceViewModel.PULSE_HISTOGRAM_VM:
                    foreach (var item in PulseHistogramViewSubscribers)
                    {
                        item.Handle(responseDetails);
                    }
                    break;
                case CmdSourceViewModel.FPS_BURST_SETUP_VM:
                    foreach (var item in FPSBurstViewSubscribers)
                    {
                        item.Handle(responseDetails);
                    }
                    break;
                case CmdSourceViewModel.STATUSBITVIEWER_VM:
                    foreach (var item in StatusBitViewerSubscribers)
                    {
                        item.Handle(responseDetails);
                    }
                    break;
                case CmdSourceViewModel.ACCESS_LEVEL_DIALOG_VM:
                    foreach (var item in AccessLevelDialViewSubscribers)
                    {
                        item.Handle(responseDetails);
                    }
                    break;
            }
        }
        /// <summary>
        /// Sends a command queue to the subscribers of one Topic; a topic with no case here is
        /// ignored.
        /// </summary>
        public void PublishCMDList(CommandQue CMDQue, Topic topic)
        {
            switch (topic)
            {
                case Topic.COMMANDS_ACTUALVIEWMODEL:
                    foreach (var item in ActualCommandlist)
                    {
                        item.Handle(CMDQue);
                    }
                    break;
                case Topic.COMMANDS_STATUS_LASERSPECIFIC:
                    foreach (var item in LaserspecificStatusCommandlist)
                    {
                        item.Handle(CMDQue);
                    }
                    break;
                case Topic.SINGLE_COMMAND_QUE:
                    foreach (var item in SingleCommandlist)
                    {
                        // Unlike the other topics, subscribers here are called as Handle(CMDQue,
                        // true).
                        item.Handle(CMDQue,true);
                    }
                    break;
            }
        }


        /// <summary>
        /// A topic with no case here is ignored rather than rejected, unlike Subscribe, which
        /// throws.
        /// </summary>
        public void SubscribeCMDList(ISubscriber subscriber, Topic topic)
        {
            switch (topic)
            {
                case Topic.COMMANDS_ACTUALVIEWMODEL:
                    // List.Add does not check for duplicates, so subscribing the same object twice
                    // makes it handle each queue twice.
                    ActualCommandlist.Add(subscriber);
                    return;
                case Topic.COMMANDS_STATUS_LASERSPECIFIC:
                    LaserspecificStatusCommandlist.Add(subscriber);
                    return;
                case Topic.SINGLE_COMMAND_QUE:
                    // Subscribers added here are later called with the extra true argument in
                    // PublishCMDList.
                    SingleCommandlist.Add(subscriber);
                    return;
            }
        }
        /// <summary>
        /// Adds the subscriber to the subscriber list of the given view model.
        /// </summary>
        /// <param name="subscriber"></param>
        /// <param name="cmdSourceViewModel"></param>
        /// <exception cref="ArgumentNullException"></exception>
        public void Subscribe(ISubscriber subscriber, CmdSourceViewModel cmdSourceViewModel)
        {
            // The same object may be added more than once and is then called once per
            // registration.
            switch (cmdSourceViewModel) {
                // Each case appends to the list that the same case in Publish reads; the two
                // switches must name the same lists, or a subscriber is registered where no
                // publish reaches it.
                case CmdSourceViewModel.MAINWINDOW_VM:
                    MainViewSubscribers.Add(subscriber);
                    return;
                case CmdSourceViewModel.CONNECTIONS_VM:
                    ConnectionViewSubscribers.Add(subscriber);
                    return;
                case CmdSourceViewModel.DASHBOARD_VM:
                    DashboardViewSubscribers.Add(subscriber);
                    return;
                case CmdSourceViewModel.TERMINAL_VM:
                    TerminalViewSubscribers.Add(subscriber);
                    return;
                case CmdSourceViewModel.MAINTENANCE_VM:
                    MaintenaceViewSubscribers.Add(subscriber);
                    return;
                case CmdSourceViewModel.SERVICE_VM:
                    ServiceViewSubscribers.Add(subscriber);
                    return;
                case CmdSourceViewModel.USER_SERVICE_VM:
                    UserServiceViewSubscribers.Add(subscriber);
                    return;
                case CmdSourceViewModel.ALARMS_VM:
                    AlarmsViewSubscribers.Add(subscriber);
                    return;
                case CmdSourceViewModel.RANGER_TWOSPOTSHIFTER_VM:
                    Ranger_TwoSpotShifterViewSubscribers.Add(subscriber);
                    return;
                case CmdSourceViewModel.RANGER_MULTISPOTSHIFTER_VM:
                    Ranger_MultiSpotShifterViewSubscribers.Add(subscriber);
                    return;
                case CmdSourceViewModel.EXPLORER_HP_TWOSPOTSHIFTER_VM:
                    ExplorerHP_TwoSpotShifterViewSubscribers.Add(subscriber);
                    return;
                case CmdSourceViewModel.EXPLORER_HP_MULTISPOTSHIFTER_VM:
                    ExplorerHP_MultiSpotShifterViewSubscribers.Add(subscriber);

                    return;
             
                case CmdSourceViewModel.KEYDIALOG_VM:
                    KeyDialogViewSubscribers.Add(subscriber);
                    return;
                case CmdSourceViewModel.PULSE_HISTOGRAM_VM:
                    PulseHistogramViewSubscribers.Add(subscriber);
                    return;
                case CmdSourceViewModel.FPS_BURST_SETUP_VM:
                    FPSBurstViewSubscribers.Add(subscriber);
                    return;
                case CmdSourceViewModel.STATUSBITVIEWER_VM:
                    StatusBitViewerSubscribers.Add(subscriber);
                    return;
                case CmdSourceViewModel.ACCESS_LEVEL_DIALOG_VM:
                    AccessLevelDialViewSubscribers.Add(subscriber);
                    return;
                // Reaching default means the value has no list here, so the subscriber would never
                // be notified; throwing reports that at registration time instead.
                default:
                    throw new ArgumentNullException(nameof(cmdSourceViewModel));
            }
        }
    }
    /// <summary>
    /// A sealed singelton class for Mediator Pattern 
    /// </summary>
    public sealed class SingeltonMediator
    {
        /// <summary>
        /// Holds the shared instance, created on the first GetMediator call and kept for the life
        /// of the process.
        /// </summary>
        private static IMediator _instance;
        /// <summary>
        /// The private constructor stops anyone from creating the holder class itself; only its
        /// static accessor is used.
        /// </summary>
        private SingeltonMediator() { }
        /// <summary>
        /// Returns the shared mediator and creates it on the first call; every later call returns
        /// that same object, so subscribers and publishers anywhere meet in the same lists.
        /// </summary>
        internal static IMediator GetMediator()
        {
            if (_instance == null)
            {
                _instance = new ConcreteMediator();
            }
            return _instance;
        }

    }

}
