using System;

namespace TellaRio.ViewModels
{
    /// <summary>
    /// Implicit values 0 to 3. Info is the default.
    /// </summary>
    public enum FeedbackType
    {
        Info, Warning, Error, Success
    }

    /// <summary>
    /// Stored as ushort. EVERYTIME is 0 and therefore the default; StartUp and Ranger are single bits
    /// so they combine, and the last names stand for the members they are set to.
    /// </summary>
    public enum ShowOn : ushort
    {
        EVERYTIME,
        TERMINAL,
        ERROR, //Status-Flasch
        APORT, //Flasch
        STATUS,
        SETTINGS,
        SERVICE,
        CMD_UNKNOWN,
        CONTROLLER,
        LASER_INTEGRATION,
        None,
        SuppressSending,
        ShowOnResponse,
        EventStatus_Control,
        StartUp = 0x4000,
        Ranger = 0x8000,
        ALL_PAGES = EVERYTIME,
        ALL = EVERYTIME,
        ShowOnAll = EVERYTIME,
        CONSOLE = TERMINAL,
        SERVICE_PAGE_ONLY = SERVICE,
        SHOW_ON_STATUS_BAR = STATUS,
        STATUS_BIT_VIEWER = STATUS,
        CONTENTPRODSETTINGS = SETTINGS
    }

    /// <summary>
    /// Implicit values 0 to 4. TAB_CHANGED is the default.
    /// </summary>
    public enum ReasonOfChange
    {
        TAB_CHANGED,  // Tabwechel tabSelectionChanges
        STATUS_CHANGED, // Laserstautswechsel (UnConnect, Conection, ...)
        RUN, // gewöhnlicher Aufruf
        STATUS_QUE, // Triggert, das ServiceViewModell stop_Thread() { lock(obj) { abfragen auf Status = true ...
        TAB_COMMANDS // Die Kommandos sind einer Testreihe. Daher kann der Thread nicht abgebrochen werden
        // Wechselt nur am Ende des kompletten Kommandos das Kommando
    }

    /// <summary>
    /// Bit flags, so states combine. For example, CONNECTED | EMISSION = 0x12. NONE is 0, so
    /// HasFlag(NONE) is always true; test for it with == NONE.
    /// </summary>
    [Flags]
    enum LaserStaus
    { 
        NONE = 0x00,
        UNCONNECTED = 0x01,
        CONNECTED = 0x02,
        ERRORS = 0x04,
        WARNINGS = 0x08,
        EMISSION = 0x10,
        EMISSION_UV = 0x20
    }
}
