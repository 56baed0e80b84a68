/*
 * Sets the default order of the occupancy preset grid. Read-only default rows come first, and the
 * other rows follow in SortOrder order.
 */
using Belridor.Gulliver.ModelViews;
using System.Collections;
using System.Diagnostics.CodeAnalysis;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class DefaultOccupancyPresetAssignmentGridSort : IComparer
    {
        #region IComparer implementation

        public int Compare(object x, object y)
        {
            // Two read-only rows count as equal, so their relative order depends on the sort
            // routine.
            if (x is ReadOnlyOccupancyDefaultPresetAssignment && y is ReadOnlyOccupancyDefaultPresetAssignment)
            {
                return 0;
            }

            if (x is ReadOnlyOccupancyDefaultPresetAssignment)
            {
                return -1;
            }

            if (y is ReadOnlyOccupancyDefaultPresetAssignment)
            {
                return 1;
            }

            PresetAssignmentModelView modelX = x as PresetAssignmentModelView;
            PresetAssignmentModelView modelY = y as PresetAssignmentModelView;

            // For example, SortOrder 3 against 5 returns -2, which puts the 3 row first.
            return modelX.SortOrder - modelY.SortOrder;
        }
        #endregion IComparer implementation
    }
}
