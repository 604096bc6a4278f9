namespace TellaRio.ViewModels
{
    /// <summary>
    /// Default: 0 Low_Active
    /// 1 High Activ
    /// </summary>
    public enum ePolarity : uint // only for apport
    {
        /// <summary>
        /// Values are set explicitly, so reordering members does not change them. Because
        /// Low_Active is 0, default(ePolarity) is Low_Active.
        /// </summary>
        Low_Active = 0, // default
        High_Active = 1
    }
}
