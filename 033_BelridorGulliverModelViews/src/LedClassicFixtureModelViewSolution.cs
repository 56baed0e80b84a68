/*
 * Bundles fixture info, finish colour combination and voltage into one value that
 * LedClassicFixtureModelView produces and consumes, so a picker can compare and choose whole
 * configurations. Equality is by value across all three parts.
 */
using Belridor.Gulliver.Infrastructure;
using ModelInfo = Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ModelViews
{
	/// <summary>
	/// This holds the combination of LedClassicFixtureInfo, FixtureColorCombination, and VoltageTypes
	/// which are all necessary to fully configure a LedClassicFixtureModelView.
	/// </summary>
	public class LedClassicFixtureModelViewSolution
	{
		/// <summary>
		/// The LedClassicFixtureMode for this solution.
		/// </summary>
		public ModelInfo.LedClassicFixtureInfo LedClassicFixtureInfo { get; set; }

		/// <summary>
		/// Combination of LedClassic ModelyInfo, Chassis and Shell Finish color.
		/// </summary>
        public ModelInfo.FixtureColorCombination ColorCombination { get; set; }

		/// <summary>
		/// Voltage for this solution.
		/// </summary>
		public VoltageTypes VoltageType { get; set; }

		/// <summary>
		/// Constructs a LedClassicFixtureModelViewSolution using the provided values.
		/// </summary>
		/// <param name="ledClassicFixtureInfo">Fixture Model for this solution.</param>
		/// <param name="colorCombination">Color combination for this solution.</param>
		/// <param name="voltageTypes">Voltage for this solution.</param>
		public LedClassicFixtureModelViewSolution(ModelInfo.LedClassicFixtureInfo ledClassicFixtureInfo,
			ModelInfo.FixtureColorCombination colorCombination,
			VoltageTypes voltageTypes)
		{
			// The constructor stores the three arguments as given, without null checks, and the
			// properties stay settable afterwards.
			LedClassicFixtureInfo = ledClassicFixtureInfo;
            ColorCombination = colorCombination;
			VoltageType = voltageTypes;
		}

		/// <summary>
		/// Returns true if the provided object is Equals to this instance. False otherwise.
		/// </summary>
		/// <param name="obj">Object to compare to this instance.</param>
		/// <returns>True if obj is Equals to this instance. False otherwise.</returns>
		public override bool Equals(object obj)
		{
			// Starts as false so that null, or an object of another type, compares unequal without
			// further checks.
			bool rtn = false;

			LedClassicFixtureModelViewSolution ledClassicFixtureMVSolution = obj as LedClassicFixtureModelViewSolution;
			if (ledClassicFixtureMVSolution != null)
			{
				// All three parts must match, each by its own Equals. For example, two solutions
				// with the same info and voltage but different finish combinations are not equal.
				rtn = (this.LedClassicFixtureInfo.Equals(ledClassicFixtureMVSolution.LedClassicFixtureInfo) &&
					this.ColorCombination.Equals(ledClassicFixtureMVSolution.ColorCombination) &&
					this.VoltageType.Equals(ledClassicFixtureMVSolution.VoltageType));
			}

			return rtn;
		}

		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		/// <returns>The hash code for this instance.</returns>
		public override int GetHashCode()
		{
			return System.HashCode.Combine(LedClassicFixtureInfo, ColorCombination, VoltageType);
		}
	}
}
