/*
 * Orders rows of the diagnostics device table by one column. Each row is reduced to a single
 * comparable value chosen by the column identifier in the sort arguments. When both values are
 * present they go to UtilityFunctions.CompareObjects with the sort direction. A missing value is
 * placed by hand: before present values when ascending, after them when descending. The same
 * arguments object is read on every comparison, so the column and direction it holds at sort time
 * decide the order.
 */
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Collections;
using System.ComponentModel;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    /// <summary>
    /// Class to do the custom sorting for the diagnostics device table
    /// </summary>
    class QuantumDiagnosticsCustomSort : IComparer
    {
        #region Field

        /// <summary>
        /// Supplies both the column identifier that picks the compared value and the sort
        /// direction; it is kept as given and read again on every call to Compare.
        /// </summary>
        private DataGridCustomSortCellArgs cellArgs;

        #endregion

        #region Constructor

        public QuantumDiagnosticsCustomSort(DataGridCustomSortCellArgs cellArgs)
        {
            this.cellArgs = cellArgs;

        }

        #endregion

        #region Implementation of IComparer

        /// <summary>
        /// Custom sorting to the diagnostics device table parameters
        /// </summary>
        /// <param name="object1">DeviceWithStatusForFirmwareUpdates view model object</param>
        /// <param name="object2">DeviceWithStatusForFirmwareUpdates view model object</param>
        /// <returns>Comparison value of object1 and object2</returns>
        int IComparer.Compare(Object object1, Object object2)
        {
            // A null row stays null here and is treated the same as a row whose column has no
            // value.
            object actualObject1 = null;
            object actualObject2 = null;

            if (object1 != null)
            {
                actualObject1 = ActualObjectToCompare(object1);
            }
            if (object2 != null)
            {
                actualObject2 = ActualObjectToCompare(object2);
            }

            int comparer = 0;

            if (actualObject1 != null && actualObject2 != null)
            {
                // GetValueOrDefault turns a null direction into Ascending, the enum's zero value,
                // so the shared comparer always gets a direction; the null-handling branches below
                // get none.
                comparer = UtilityFunctions.CompareObjects(actualObject1, actualObject2, cellArgs.ListSortDirection.GetValueOrDefault());

                return comparer;
            }


            // When exactly one side is missing, ascending puts the missing row first (-1 when it
            // is object1) and descending puts it last; with no direction set the result stays 0
            // and the rows count as equal.
            if (actualObject1 == null && actualObject2 != null)
            {
                if (cellArgs.ListSortDirection == ListSortDirection.Ascending)
                {
                    comparer = -1;
                }
                else if (cellArgs.ListSortDirection == ListSortDirection.Descending)
                {
                    comparer = 1;
                }
            }
            else if (actualObject1 != null && actualObject2 == null)
            {
                if (cellArgs.ListSortDirection == ListSortDirection.Ascending)
                {
                    comparer = 1;
                }
                else if (cellArgs.ListSortDirection == ListSortDirection.Descending)
                {
                    comparer = -1;
                }
            }

            // This is reached with both values null, or with one null and no direction, and then
            // returns 0.
            return comparer;
        }

        #endregion

        #region Private method

        /// <summary>
        /// Converts the parameter for comparing
        /// </summary>
        /// <param name="parameter">The device row object</param>
        /// <returns>Parameter label value</returns>
        private object ActualObjectToCompare(object parameter)
        {
            // Every row is expected to be a DeviceWithStatusForFirmwareUpdates, because the
            // as-cast result is used without a null check; its
            // AssignedAndNotInDatabaseDeviceModelView is matched below against two view model
            // types, and any other type yields no value.
            DeviceWithStatusForFirmwareUpdates deviceWithUpdateModelView = parameter as DeviceWithStatusForFirmwareUpdates;
            ModelViewBase linkNodeModelView = deviceWithUpdateModelView.AssignedAndNotInDatabaseDeviceModelView; ;

            //Value to be compared
            object actualObject = null;

            // A column identifier not listed here leaves the value null for every row, so every
            // pair compares as 0.
            switch (cellArgs.ColumnIdentifier)
            {
                case "Type":
                    if (linkNodeModelView is LinkNodeModelView)
                    {
                        // For linked devices Type compares the string from GetValueString, so the
                        // order follows that text rather than the enum value.
                        actualObject = ((LinkNodeModelView)linkNodeModelView).DeviceModelView.LinkDeviceType.GetValueString();
                    }
                    else if (linkNodeModelView is DeviceNotInDatabaseModelView)
                    {
                        actualObject = ((DeviceNotInDatabaseModelView)linkNodeModelView).Type;
                    }
                    break;
                case "Description":
                    if (linkNodeModelView is LinkNodeModelView)
                    {
                        actualObject = ((LinkNodeModelView)linkNodeModelView).DeviceModelView.DisplayName;
                    }
                    else if (linkNodeModelView is DeviceNotInDatabaseModelView)
                    {
                        actualObject = ((DeviceNotInDatabaseModelView)linkNodeModelView).LinkNumberAndAddress;
                    }
                    break;
                case "DeviceResponseState":
                    if (linkNodeModelView is LinkNodeModelView)
                    {
                        actualObject = ((LinkNodeModelView)linkNodeModelView).DeviceModelView.DeviceResponseState;
                    }
                    else if (linkNodeModelView is DeviceNotInDatabaseModelView)
                    {
                        actualObject = ((DeviceNotInDatabaseModelView)linkNodeModelView).DeviceResponseState;
                    }
                    break;
                case "DeviceResponseStateWithoutBallasts":
                    if (linkNodeModelView is LinkNodeModelView)
                    {
                        actualObject = ((LinkNodeModelView)linkNodeModelView).DeviceModelView.DeviceResponseStateWithoutBallasts;
                    }
                    else if (linkNodeModelView is DeviceNotInDatabaseModelView)
                    {
                        // For a device not in the database this column reads the same
                        // DeviceResponseState as the column above.
                        actualObject = ((DeviceNotInDatabaseModelView)linkNodeModelView).DeviceResponseState;
                    }
                    break;
                // Only linked devices give a name and serial number here; other rows give null, so
                // they sort first when ascending and last when descending.
                case "DeviceName":
                    if (linkNodeModelView is LinkNodeModelView)
                    {
                        actualObject = ((LinkNodeModelView)linkNodeModelView).DeviceModelView.DeviceName;
                    }
                    break;
                case "SerialNumber":
                    if (linkNodeModelView is LinkNodeModelView)
                    {
                        actualObject = ((LinkNodeModelView)linkNodeModelView).DeviceModelView.SerialNumber;
                    }
                    break;
            }

            return actualObject;
        }

        #endregion
    }
}
