/*
 * Picks row styles for a firmware-update data grid. The style flips between RegularStyle and
 * AlternateStyle whenever a row belongs to a different device than the row above it. The last
 * style chosen is held in a static field that every instance shares, so the result depends on rows
 * being styled in order from the first.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    public class DataGridRowStyleSelector : StyleSelector
    {
        public static Style CurrentRowStyle;
        public Style RegularStyle { get; set; }
        public Style AlternateStyle { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            var itemsControl = ItemsControl.ItemsControlFromItemContainer(container);
            var itemCollection = ((DataGrid) itemsControl).Items;
            var itemIndex = itemCollection.IndexOf(item);

            // The first row resets the shared style, so each pass starts from Regular.
            if (itemIndex == 0)
            {
                CurrentRowStyle = RegularStyle;
                return RegularStyle;
            }

            var previousNode = (itemCollection[itemIndex - 1] as DeviceWithStatusForFirmwareUpdates).AssignedAndNotInDatabaseDeviceModelView
                as LinkNodeModelView;
            var currentNode = (item as DeviceWithStatusForFirmwareUpdates).AssignedAndNotInDatabaseDeviceModelView
                as LinkNodeModelView;

            // Rows whose device model view is not a LinkNodeModelView never count as the same
            // device, so they always flip.
            if (previousNode != null && currentNode != null && previousNode.DeviceModelView.Id == currentNode.DeviceModelView.Id)
            {
                CurrentRowStyle = CurrentRowStyle == RegularStyle ? RegularStyle : AlternateStyle;
                return CurrentRowStyle;
            }

            // Example: devices A, A, B give Regular, Regular, Alternate.
            CurrentRowStyle = CurrentRowStyle == RegularStyle ? AlternateStyle : RegularStyle;
            return CurrentRowStyle;
        }
    }
}
