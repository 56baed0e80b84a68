/*
 * Shows a row's link dropdown only when the device's parent is an LV DIN rail panel enclosure and
 * the device's link equals the combo box's link. The selected root area must also have more than
 * one HWQS/QS link. Missing or mistyped inputs collapse the dropdown.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;

namespace Belridor.Gulliver.QuantumResi.Design;

public class LinkAssignmentLinkDropdownVisibilityConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter,
        System.Globalization.CultureInfo culture)
    {
        var deviceModelView = values[0] as DeviceModelViewBase;
        var linkForDevice = values[1] as LinkModelView;
        var linkForComboBox = values[2] as LinkModelView;

        // Example: a root area with a single HWQS/QS link yields Collapsed. That root area comes
        // from ApplicationViewModel.Instance rather than a binding input, so changing it alone
        // does not re-run the converter.
        if (deviceModelView == null || linkForDevice == null || linkForComboBox == null
           || ApplicationViewModel.Instance.SelectedRootAreaParentModelView.LinkModelViewCollection.Count(lMVC =>
               lMVC.LinkType.IsHWQSQSLink()) <= 1)
        {
            return Visibility.Collapsed;
        }

        // A parent that is not an EnclosureModelView gives null here, which leads to Collapsed.
        var deviceAreaOrEnclosure = deviceModelView.ParentModelView as EnclosureModelView;

        if (deviceAreaOrEnclosure != null && deviceAreaOrEnclosure.IsLVDinRailPanel &&
            linkForDevice == linkForComboBox)
        {
            return Visibility.Visible;
        }
        return Visibility.Collapsed;

    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
