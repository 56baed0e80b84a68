/*
 * Orders preset assignments for the device programming grid. Assignments on a dimmer's local load
 * always sort ahead of all others, and the rest follow ascending SortOrder. Objects that are not
 * PresetAssignmentModelView compare as equal to anything.
 */
using System.Collections;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Provides custom sorting algorithm for sorting the Preset Assignment applied grid.
    /// </summary>
    public class DefaultDevicePresetAssignmentGridSort : IComparer
    {
        #region IComparer Members

        /// <summary>
        /// Custom sorting algorithm to sort the Preset Assignment Collection.
        /// </summary>
        /// <param name="x">first item to be compared.</param>
        /// <param name="y">second item to be compared.</param>
        /// <returns>a number that represents the relationship between the comparands.</returns>
        public int Compare(object x, object y)
        {
            PresetAssignmentModelView presetAssignmentXmv = x as PresetAssignmentModelView;
            PresetAssignmentModelView presetAssignmentYmv = y as PresetAssignmentModelView;

            if (presetAssignmentXmv != null && presetAssignmentYmv != null)
            {
                // If exactly one side is a local load, that side goes first. Two local loads
                // compare as equal, and their SortOrder is not consulted.
                if (presetAssignmentXmv.IsDimmerLocalLoad || presetAssignmentYmv.IsDimmerLocalLoad)
                {
                    if (presetAssignmentXmv.IsDimmerLocalLoad && presetAssignmentYmv.IsDimmerLocalLoad)
                    {
                        return 0;
                    }
                    if (presetAssignmentXmv.IsDimmerLocalLoad)
                    {
                        return -1;
                    }
                    if (presetAssignmentYmv.IsDimmerLocalLoad)
                    {
                        return 1;
                    }
                }

                // A negative result puts x first. For SortOrder 3 and 5 the result is -2, so x
                // sorts ahead of y.
                return presetAssignmentXmv.SortOrder - presetAssignmentYmv.SortOrder;
            }
            else
            {
                return 0;
            }
        }

        #endregion
    }
}
