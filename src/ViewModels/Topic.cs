namespace TellaRio.ViewModels
{
    /// <summary>
    /// Optionale Auswahl der Command-Ports aber auch generelle Experten-Einsetllungen
    /// </summary>
    public enum Topic : ushort
    {
        /// <summary>
        /// DO_NOTHING is 0 and therefore the default, so an unset Topic selects no action.
        /// </summary>
        DO_NOTHING,
        COMMANDS_ACTUALVIEWMODEL,
        SINGLE_COMMAND_QUE,
        COMMANDS_STATUS_LASERSPECIFIC
    }
}
