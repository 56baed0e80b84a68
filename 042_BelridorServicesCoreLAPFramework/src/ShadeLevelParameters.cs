/*
 * Parameter shapes for shade moves: level only, level plus tilt (inheriting DelayTime from the
 * level type), and tilt only.
 */
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
	public class ShadeLevelParameters
	{
		public double Level { get; set; }
		public string DelayTime { get; set; }
	}

	public class ShadeLevelWithTiltParameters : ShadeLevelParameters
	{
		public double Tilt { get; set; }
	}

	public class ShadeLevelWithTiltOnlyParameters
	{
		public double Tilt { get; set; }
		public string DelayTime { get; set; }
	}
}
