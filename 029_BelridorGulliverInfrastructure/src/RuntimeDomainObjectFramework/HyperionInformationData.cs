/*
 * Value type that bundles the future shade mode, the future shade level, a countdown and a logging
 * flag. The four-argument constructor sets the flag explicitly, and the three-argument one sets it
 * to true. A default instance has the flag false. Equality compares all four members.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
	/// <summary>
	/// This structure gives the Hyperion Shade information and the hyperion Mode information per zone to be sent to the client
	/// once the data changes on the Processor.
	/// </summary>
	public struct HyperionInformationData
	{
		/// <summary>
		/// Chaining to this() zero-initializes every backing field before the auto-properties are
		/// assigned.
		/// </summary>
		public HyperionInformationData(LevelValuesForHyperionMode hyperionMode, ShadeLevel shadeLevel, int count) : this()
		{
			this.FutureHyperionMode = hyperionMode;
			this.FutureShadeLevel = shadeLevel;
			this.Countdown = count;
			this.IsValidToLog = true;
		}
		/// <summary>
		/// Use this overload to create a value that is marked not to log.
		/// </summary>
		public HyperionInformationData(LevelValuesForHyperionMode hyperionMode, ShadeLevel shadeLevel, int count, bool isValidToLog)
			: this()
		{
			this.FutureHyperionMode = hyperionMode;
			this.FutureShadeLevel = shadeLevel;
			this.Countdown = count;
			this.IsValidToLog = isValidToLog;
		}
		/// <summary>
		/// Gets or sets the future hyperion mode
		/// </summary>
		public LevelValuesForHyperionMode FutureHyperionMode
		{
			get;
			set;
		}
		/// <summary>
		/// Gets or Sets the Shade Level
		/// </summary>
		public ShadeLevel FutureShadeLevel
		{
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the countdown for the Hyperion Information
		/// </summary>
		public int Countdown
		{
			get;
			set;
		}
		/// <summary>
		/// Gets or sets the flag to denote if attenuator should be logged for the hyperion information
		/// </summary>
		public bool IsValidToLog
		{
			get;
			set;
		}
		#region Overrides
		/// <summary>
		/// Overrides
		/// </summary>
		/// <param name="obj"></param>
		public override bool Equals(object obj)
		{
			if (obj is HyperionInformationData)
			{
				HyperionInformationData id = (HyperionInformationData)obj;
				// IsValidToLog is part of the comparison, so two otherwise identical values differ
				// when only one of them is marked to log.
				return (id.FutureHyperionMode == this.FutureHyperionMode && id.FutureShadeLevel == this.FutureShadeLevel && id.Countdown == this.Countdown && id.IsValidToLog==this.IsValidToLog);
			}
			else
				return false;
		}
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		#endregion Overrides
	}
}
