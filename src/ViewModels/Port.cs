/*
 * Describes port pins: Aport keeps status as strings plus a numeric PolBitPo2, while AportList
 * keeps every value, polarity included, as strings.
 */
namespace TellaRio.ViewModels
{
    public class Aport
    {
        public string Pin { get; set; }
        public string PullSts { get; set; }
        public string PinSts { get; set; }
        public string Description { get; set; }
        public uint PolBitPo2 { get; set; }

    }

    public class AportList
    {
        public string Pin;
        public string Description;
        public string PolBit;
        public string StsBit;
    }
}
