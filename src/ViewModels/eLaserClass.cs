/*
 * Laser classes stored as uint, numbered in declared order; UNKNOW is 0 and therefore the default.
 */
namespace TellaRio.ViewModels
{
    public enum eLaserClass : uint
    {
        UNKNOW,
        RANGER, 
        ALL_LASER,
        MASTERMIND,
        EONE,
        HP,
        XP,
        EXP,
        HARRIER,
        CATAMARAN
    }
}
