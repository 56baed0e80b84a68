/*
 * Holds the row and column headers that label the riser grid; it is a root view with no parent,
 * and each header pairs a numeric id with its display text.
 */
using System.Collections.Generic;
namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public class RiserGridViewData : RiserViewData
    {
        public RiserGridViewData()
            : base(RiserViewType.GridView, null)
        {
            // Both lists start empty, so a grid with no headers can be enumerated without a null
            // check.
            RowHeaders = new List<RiserGridHeader>();
            ColumnHeaders = new List<RiserGridHeader>();
        }
        public IReadOnlyCollection<RiserGridHeader> RowHeaders { get; set; }
        public IReadOnlyCollection<RiserGridHeader> ColumnHeaders { get; set; }

    }

    /// <summary>
    /// Once constructed, a header's id and text cannot change from outside the class.
    /// </summary>
    public class RiserGridHeader
    {
        public uint Id { get; private set; }
        public string Header { get; private set; }

        public RiserGridHeader(uint id, string header)
        {
            Header = header;
            Id = id;
        }


    }
}
