/*
 * Phase column for an XP panel with a circuit breaker. It keeps all behaviour of
 * PanelSchedulePhaseAccessor except the cell style key.
 */
using Belridor.Gulliver.DomainObjects.Reports;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Column accessor for the phase, In case of XP Panel with circuit breaker.
    /// </summary>
    public class PanelSchedulePhaseAccessorForXPPanelWithCircuitBreaker : PanelSchedulePhaseAccessor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PanelSchedulePhaseAccessorForXPPanelWithCircuitBreaker" /> class.
        /// </summary>
        /// <param name="columnWidth">The column width.</param>
        public PanelSchedulePhaseAccessorForXPPanelWithCircuitBreaker(int columnWidth) : base(columnWidth) { }

        /// <summary>
        /// Gets or sets the style.
        /// </summary>
        public override string Style
        {
            get
            {
                // A fixed style key is returned for every cell, so the style resource must exist
                // under this name.
                return "PowerPanelPhaseCellStyle";
            }
        }
    }
}
