/*
 * Switches the main window's displayed view model by string key. Execute and ReInitViewModel look
 * the key up in a dictionary of show methods. Each show method records the key in SelectedViewKey,
 * creates its view model on first use, assigns it to MainWindowViewModel.SelectedViewModel and in
 * several cases calls PublishCommandQueues. View models are cached in fields, so returning to a
 * view reuses the same instance and its state. The dashboard choice depends on the laser class
 * read from the shared SystemStatus singleton, and Cleanup, also reachable through the "cleanUp"
 * key, disposes the cached view models and the main window view model.
 */
using System;
using System.Collections.Generic;
using TellaRio.Service;
using TellaRio.ViewModels;
using System.Windows.Input;
using static TellaRio.Commands.UpdateViewCommand;

namespace TellaRio.Commands
{
    public class UpdateViewCommand : ICommand
    {
        private readonly MainWindowViewModel viewModel;
        /// <summary>
        /// Maps view keys to their show methods. The default string comparer is ordinal and
        /// case-sensitive, so "Tools" matches nothing while "tools" does.
        /// </summary>
        private readonly Dictionary<string, Action> viewModelActions;
        /// <summary>
        /// Cached view models, null until the matching show method first creates one and then
        /// reused on every later visit to that view.
        /// </summary>
        private Ranger_DashboardViewModel _ranger_DashBoardViewModel;
        private ConnectionsViewModel _connectionsViewModel;
        private ServiceViewModel _serviceViewModel;
        private AlarmsViewModel _alarmViewModel;
        private MaintenanceViewModel _maintenanceViewModel;
        private ToolsViewModel _toolsViewModel;
        private Mastermind_DashboardViewModel _mastermind_DashBoardViewModel;
        /// <summary>
        /// One WindowService instance, created in the constructor and passed to both the tools view
        /// model and the mastermind dashboard view model.
        /// </summary>
        private WindowService windowService;
        /// <summary>
        /// Fetches the singleton on every access rather than keeping a copy in this command.
        /// </summary>
        public SystemStatus SystemStatus
        {
            get
            {
                return SingletonSystemStatus.GetSystemStatusInstance();
            }
        }
        /// <summary>
        /// Key of the last view shown, set only by the show methods; Cleanup leaves it unchanged.
        /// </summary>
        public string? SelectedViewKey { get; set; }

        public event EventHandler? CanExecuteChanged;

        /// <summary>
        /// Nested enum; the view switch compares against TellaRio.ViewModels.eLaserClass instead,
        /// not this one.
        /// </summary>
        public enum eLaserClass : uint
        {
            RANGER,
            ALL_LASER,
            UNKNOW,
            MASTERMIND,
            EONE,
        }

        public UpdateViewCommand(MainWindowViewModel viewModel)
        {
            windowService = new WindowService();
            this.viewModel = viewModel;
            this.viewModelActions = new Dictionary<string, Action>
            {
                { "alarms", ShowAlarmsView },
                { "connections", ShowConnectionsView },
                { "dashboard", ShowDashboardView },
                { "service", ShowServiceView },
                { "maintenance", ShowMaintenanceView },
                { "tools", ShowToolsView },
                { "cleanUp", Cleanup }
            };
        }

        /// <summary>
        /// Replays the last shown view. For example, after "service" was selected, this calls
        /// ShowServiceView again, which reuses the cached instance and republishes its command
        /// queues. It does nothing if no view has been shown yet or the key is unknown.
        /// </summary>
        public void ReInitViewModel()
        {
            if (SelectedViewKey == null)
                return;
            if (viewModelActions.TryGetValue(SelectedViewKey, out var action))
                action();
        }

        /// <summary>
        /// Disposes cached view models in a fixed order, but the fields keep their references
        /// afterwards. The alarms and tools view models are not touched here.
        /// </summary>
        public void Cleanup()
        {
            if (_ranger_DashBoardViewModel != null)
                _ranger_DashBoardViewModel.Dispose();
            //------------------Service STart-----------------
            if (_serviceViewModel != null)
                _serviceViewModel.Dispose();
            //------------------Maintenance STart-----------------
            if (_maintenanceViewModel != null)
            {
                // The maintenance view model's child view models are disposed one by one before
                // the parent itself is disposed.
                if (_maintenanceViewModel.UserServiceViewModel != null)
                    _maintenanceViewModel.UserServiceViewModel.Dispose();
                if (_maintenanceViewModel.Ranger_MultiShifterViewModel != null)
                    _maintenanceViewModel.Ranger_MultiShifterViewModel.Dispose();
                if (_maintenanceViewModel.Ranger_TwoSpotshifterViewModel != null)
                    _maintenanceViewModel.Ranger_TwoSpotshifterViewModel.Dispose();
                if (_maintenanceViewModel.ExplorerHP_TwoSpotshifterViewModel != null)
                    _maintenanceViewModel.ExplorerHP_TwoSpotshifterViewModel.Dispose();
                if (_maintenanceViewModel.ExplorerHP_MultiShifterViewModel != null)
                    _maintenanceViewModel.ExplorerHP_MultiShifterViewModel.Dispose();
                _maintenanceViewModel.Dispose();
            }

            //------------------Main View STart-----------------
            if (viewModel != null)
                viewModel.Dispose();
            //------------------Mastermind Dashboard View STart-----------------
            if (_mastermind_DashBoardViewModel !=null)
                _mastermind_DashBoardViewModel.Dispose();

            //------------------CONNECTION View STart-----------------
            if (_connectionsViewModel != null)
                _connectionsViewModel.Dispose();
        }

        public bool CanExecute(object? parameter)
        {
            return true;
        }

        /// <summary>
        /// Only a string parameter that matches a dictionary key triggers an action. A null
        /// parameter, a non-string parameter or an unknown key does nothing.
        /// </summary>
        public void Execute(object? parameter)
        {
           
            if (parameter is string viewKey &&
                viewModelActions.TryGetValue(viewKey, out var action))
            {
                action();
            }
        }

        /// <summary>
        /// Alarms only needs to be created and shown; no command queues are published.
        /// </summary>
        private void ShowAlarmsView()
        {
            SelectedViewKey = "alarms";
            if (_alarmViewModel == null)
                _alarmViewModel = new AlarmsViewModel();
            viewModel.SelectedViewModel = this._alarmViewModel;
        }

        private void ShowConnectionsView()
        {
            SelectedViewKey = "connections";
          
            // On the first visit the view is created around the main view model and shown without
            // publishing. On later visits it is shown again and republishes its queues only while
            // the laser class is known.
            if (_connectionsViewModel == null)
            {
                _connectionsViewModel = new ConnectionsViewModel(viewModel);
                viewModel.SelectedViewModel = this._connectionsViewModel;
            }

            else
            {
                viewModel.SelectedViewModel = this._connectionsViewModel;
                if(SystemStatus!.laserClass != TellaRio.ViewModels.eLaserClass.UNKNOW)
                    _connectionsViewModel.PublishCommandQueues();
            }

        }

        private void ShowDashboardView()
        {
            SelectedViewKey = "dashboard";
            // RANGER gets the ranger dashboard, and MASTERMIND, ALL_LASER and EONE share the
            // mastermind dashboard. UNKNOW matches no case, so SelectedViewKey becomes "dashboard"
            // while SelectedViewModel keeps whatever was shown before.
            switch (SystemStatus.GetLaserClass())
            {
                case TellaRio.ViewModels.eLaserClass.RANGER:
                    {
                        if (this._ranger_DashBoardViewModel == null)
                            _ranger_DashBoardViewModel = new Ranger_DashboardViewModel();
                        viewModel.SelectedViewModel = this._ranger_DashBoardViewModel;
                        this._ranger_DashBoardViewModel.PublishCommandQueues();
                        break;
                    }
                case TellaRio.ViewModels.eLaserClass.MASTERMIND:
                case TellaRio.ViewModels.eLaserClass.ALL_LASER:
                case TellaRio.ViewModels.eLaserClass.EONE:
                    {
                        if (_mastermind_DashBoardViewModel == null)
                            _mastermind_DashBoardViewModel = new Mastermind_DashboardViewModel(windowService!);
                        viewModel.SelectedViewModel = this._mastermind_DashBoardViewModel;
                        _mastermind_DashBoardViewModel.PublishCommandQueues();
                        break;
                    }
                  
            }
           
        }

        /// <summary>
        /// Service publishes its command queues on every visit, including the first.
        /// </summary>
        private void ShowServiceView()
        {
            SelectedViewKey = "service";
            if (_serviceViewModel == null)
                _serviceViewModel = new ServiceViewModel();
            viewModel.SelectedViewModel = this._serviceViewModel;
            _serviceViewModel.PublishCommandQueues();
        }
        /// <summary>
        /// Maintenance is handled like service: created once, then shown and republished on each
        /// visit.
        /// </summary>
        private void ShowMaintenanceView()
        {
            SelectedViewKey = "maintenance";
            if (_maintenanceViewModel == null)
                _maintenanceViewModel = new MaintenanceViewModel();
            viewModel.SelectedViewModel = this._maintenanceViewModel;
            _maintenanceViewModel.PublishCommandQueues();
        }
        /// <summary>
        /// Tools shares the window service and publishes nothing.
        /// </summary>
        private void ShowToolsView()
        {
            SelectedViewKey = "tools";
            if (_toolsViewModel == null)
                _toolsViewModel = new ToolsViewModel(windowService);
            viewModel.SelectedViewModel = this._toolsViewModel;
        }

    }
}
