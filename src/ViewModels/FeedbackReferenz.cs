/*
 * Three feedback references numbered 0 to 2 in declared order, SetBootParset being the default.
 */
namespace TellaRio.ViewModels
{
    public enum FeedbackReferenz
    {
        SetBootParset,
        StoreParset,
        SetLoadParset
    }
}
