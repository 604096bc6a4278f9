/*
 * Unsigned compile-time constants giving default setpoint, maximum and current-limit values.
 */
namespace TellaRio.ViewModels
{
    class Ranger_DefaultValues
    {
        public const uint PowerRegulatorSetpoint = 125;

        public const uint PowerRegulatorMaxValue = 200;

        public const uint DiodeMaxCurrent = 6;

    }
}
