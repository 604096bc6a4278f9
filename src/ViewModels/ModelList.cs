/*
 * Pairs a LaserClass name with an idn value, both held as public string fields.
 */
namespace TellaRio.ViewModels
{
    public class ModelList
    {
        public string LaserClass;
        public string idn;
    }
}
