/*
 * Orders rows of the shade schedule grid for a custom column sort. cellArgs supplies the column
 * identifier and the sort direction. Compare picks a value from each shade with
 * ActualObjectToCompare and compares the two values in that direction. Null values go first when
 * ascending and last when descending. A shade with no shade group goes before one that has a
 * shade group, and two shades without one tie.
 */
using System.Collections;
using System.ComponentModel;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Pseudo-comparer class for the shade schedule to get it sorted properly
    /// </summary>
    class ShadeScheduleCustomSort : IComparer
    {
        /// <summary>
        /// The cell setting arguments (general info, no cell-specific details)
        /// </summary>
        DataGridCustomSortCellArgs cellArgs;

        /// <summary>
        /// Constructor, for setting the fields
        /// </summary>
        /// <param name="cellArgs">The former cell arguments</param>
        public ShadeScheduleCustomSort(DataGridCustomSortCellArgs cellArgs)
        {
            // Held for the comparer's lifetime: the column and direction stay fixed for a whole
            // sort pass.
            this.cellArgs = cellArgs;
        }

        /// <summary>
        /// Elementary comparer for how we match up the prospectively-equivalent objects
        /// </summary>
        /// <param name="object1">First object to compare</param>
        /// <param name="object2">Second object to compare</param>
        /// <returns>Integer suggesting ordering hierarchy</returns>
        int IComparer.Compare(object object1, object object2)
        {
            // Every row must be a ShadeZoneModelView, or these casts throw InvalidCastException.
            ShadeZoneModelView shade1 = (ShadeZoneModelView) object1;
            ShadeZoneModelView shade2 = (ShadeZoneModelView) object2;

            if(shade1 == shade2)
                return 0;

            // Both shades need a group because several columns read ShadeGroupAssignedTo.
            // Otherwise a shade without a group ranks first, and two shades without one tie.
            if(shade1.ShadeGroupAssignedTo != null && shade2.ShadeGroupAssignedTo != null)
            {
                object thing1 = ActualObjectToCompare(object1);
                object thing2 = ActualObjectToCompare(object2);

                int temp = 0;

                // Example, ascending: values null and "B" give -1, so the null row comes first;
                // descending gives 1. Two null values stay at 0. When the direction is unset,
                // GetValueOrDefault gives Ascending here, but the null branches leave temp at 0.
                if(thing1 != null && thing2 != null)
                    temp = UtilityFunctions.CompareObjects(thing1, thing2, cellArgs.ListSortDirection.GetValueOrDefault());
                else if(thing1 == null && thing2 != null)
                {
                    if(cellArgs.ListSortDirection == ListSortDirection.Ascending)
                        temp = -1;
                    else if(cellArgs.ListSortDirection == ListSortDirection.Descending)
                        temp = 1;
                }
                else if(thing1 != null && thing2 == null)
                {
                    if(cellArgs.ListSortDirection == ListSortDirection.Ascending)
                        temp = 1;
                    else if(cellArgs.ListSortDirection == ListSortDirection.Descending)
                        temp = -1;
                }

                return temp;
            }

            if(shade1.ShadeGroupAssignedTo == null && shade2.ShadeGroupAssignedTo == null)
                return 0;

            return shade1.ShadeGroupAssignedTo == null ? -1 : 1;
        }

        /// <summary>
        /// Pulling out the property from the object passed in for comparison
        /// </summary>
        /// <param name="parameter">Current comparison object</param>
        /// <returns>Actual object to match</returns>
        private object ActualObjectToCompare(object parameter)
        {
            object retVal = null;
            ShadeZoneModelView shade = (ShadeZoneModelView) parameter;

            // A shade that is not a shade load type yields null for every column, so it sorts with
            // the empty values.
            if(shade.LoadType.IsShadeLoadType())
            {
                // An unknown column identifier leaves retVal null, which makes every row tie or
                // sort as empty.
                switch(cellArgs.ColumnIdentifier)
                {
                    case "ShadeName":
                        retVal = shade.Name;
                        break;

                    case "ShadeType":
                        retVal = shade.ShadeGroupAssignedTo.ShadeType;
                        break;

                    case "ShadeGroupNumber":
                        retVal = shade.ShadeGroupAssignedTo.ShadeGroupNumber;
                        break;

                    case "ShadeGroupName":
                        retVal = shade.ShadeGroupAssignedTo.Name;
                        break;

                    case "ShadeCommunicationType":
                        // Assumes the assigned fixture is a ShadeFixtureModelView. Otherwise the
                        // as-cast gives null and reading ShadeCommunicationType throws.
                        retVal = (shade.AssignedFixtureModelView as ShadeFixtureModelView).ShadeCommunicationType;
                        break;

                    case "PowerSupplyDeviceName":
                        // Each link in this chain must be non-null for every shade, or the sort
                        // throws NullReferenceException.
                        retVal = 
                            shade.AssociatedShadeSwitchLeg.SwitchLegControllerAssignedTo.DeviceModelView.PowerSupplyOutputAssignedTo.PowerSupplyDevice.DeviceName;

                        break;
                }
            }

            return retVal;
        }
    }
}
