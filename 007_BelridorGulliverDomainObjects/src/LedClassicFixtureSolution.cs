/*
 * Carries one picked fixture, with its colour combination and voltage, in public writable fields
 * that the primary constructor fills directly.
 */
using System.Data;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public class LedClassicFixtureSolution(LedClassicFixtureInfo ledClassicFixtureInfo, FixtureColorCombination colorCombination, VoltageTypes voltageTypes)
    {
        #region Properties

        public LedClassicFixtureInfo LedClassicFixtureInfo = ledClassicFixtureInfo;
 
        public FixtureColorCombination ColorCombination = colorCombination;

        public VoltageTypes VoltageType = voltageTypes;

        #endregion

        #region Constructor

        /// <summary>
        /// Builds the fixture info from a catalogue row through LedClassicFixtureInfo.Fetch, then
        /// passes all three values to the primary constructor.
        /// </summary>
        public LedClassicFixtureSolution(DataRow fixtureRow, FixtureColorCombination colorCombination, VoltageTypes voltageTypes) : this(LedClassicFixtureInfo.Fetch(fixtureRow), colorCombination, voltageTypes)
        {
        }

        #endregion
    }
}
