/*
 * Top of the report tree: one numbered page holding its floors, each of which points back here
 * through ParentPage.
 */
using System.Collections.Generic;


namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection.PoEReportData
{
    /// <summary>
    /// PageNumber is a ushort, so page numbers range from 0 to 65535.
    /// </summary>
    public interface IPoEPageData : IPoEViewData
    {
        /// <summary>
        /// represents page number of PoE connection report
        /// </summary>
        ushort PageNumber { get; }

        /// <summary>
        /// represents child floors assigned
        /// </summary>
        IEnumerable<IPoEFloorData> Floors { get; }
    }
}
