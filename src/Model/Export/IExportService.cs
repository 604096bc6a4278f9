namespace TellaRio.Model.Export
{
    /// <summary>
    /// Implementiert die Datenausfuehrung. Hier wird entschieden, in welches export Format und in welches Ziel exportiert wird.
    /// </summary>
    public interface IExportService
    {
        /// <summary>
        /// Start der Datenausgabe.
        /// </summary>
        /// <param name="request">Gibt das Datenformat und die Quelle an.</param>
        void Export(ExportRequest request);
    }
}
