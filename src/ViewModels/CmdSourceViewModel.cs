namespace TellaRio.ViewModels
{
    public enum CmdSourceViewModel : ushort
    {
        /// <summary>
        /// DO_NOTHING is 0 and therefore the default source for an unset value. The other members
        /// are numbered implicitly in this order, so new entries belong at the end to keep the
        /// existing values.
        /// </summary>
        DO_NOTHING,
        MAINWINDOW_VM, // global
        CONNECTIONS_VM, // Connect View
        DASHBOARD_VM, // Dashboard View
        TERMINAL_VM, // Terminal View
        MAINTENANCE_VM, // Maintenance View
        USER_SERVICE_VM, // Service View COMMNDOS
        SERVICE_VM, // Service View BASIC
        ALARMS_VM, // ALARMS-View
        RANGER_TWOSPOTSHIFTER_VM, // Ranger
        RANGER_MULTISPOTSHIFTER_VM, // Ranger
        EXPLORER_HP_TWOSPOTSHIFTER_VM, // ExpecerHP
        EXPLORER_HP_MULTISPOTSHIFTER_VM, // ExpecerHP
        KEYDIALOG_VM,
        PULSE_HISTOGRAM_VM,
        FPS_BURST_SETUP_VM,
        STATUSBITVIEWER_VM,
        ACCESS_LEVEL_DIALOG_VM
    }
}
