/*
 * Holds one read-only row of a panel's per-phase wattage summary: a phase label and the total
 * wattage used on that phase, both set once in the constructor.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Class for formatting wattage values for each phase within the panel
    /// </summary>
    public class PanelWattageSummaryData
    {
        string phase;

        /// <summary>
        /// gets phase string
        /// </summary>
        public string Phase
        {
            get { return this.phase; }
        }


        /// <summary>
        /// Unsigned, so a total can never be negative; the constructor stores whatever value is
        /// passed, with no range check.
        /// </summary>
        uint totalUtilizedWattage;

        /// <summary>
        /// gets total utilized wattage on each phase
        /// </summary>
        public uint TotalUtilizedWattage
        {
            get { return this.totalUtilizedWattage; }
        }


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="phase">Phase</param>
        /// <param name="totalWattage">total wattage on phase</param>
        public PanelWattageSummaryData(string phase, uint totalWattage)
        {
            this.phase = phase;
            totalUtilizedWattage = totalWattage;
        }
    }
}
