/*
 * Groups compile-time numeric constants for a setpoint and its limits.
 */
using System;

namespace TellaRio.ViewModels
{
	class Mastermind_DefaultValues
	{
		/// <summary>
		/// The default of 40000 lies below PRF_MaxValue of 100000.
		/// </summary>
		public const UInt32 PRF_Setpoint = 40000;
		public const UInt32 PRF_MaxValue = 100000;
		public const UInt32 DiodeMaxCurrent = 6;

	}
}
