/*
 * Contract for types that expose two read-only icon strings, icon and VectorIcon.
 */
namespace TellaRio.Interfaces
{
    public interface IHasIcon
    {
        string icon { get; }
        string VectorIcon { get; }
    }
}
