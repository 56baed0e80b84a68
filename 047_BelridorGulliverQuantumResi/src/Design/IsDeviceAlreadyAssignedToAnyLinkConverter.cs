/*
 * Decides whether a device or link node row already has a link assignment, returning true, false
 * or null. values[0] is the device or LinkNodeModelView, and values[1] is the link in context. For
 * a device, EvaluateDevice first rules out the unassigned cases, then
 * IsValidStandaloneOrQuantumDevice applies product-type bypasses and checks whether the device's
 * responsible link node is on the given link. A link node only reports whether LinkAssignedTo is
 * set.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design;

/// <summary>
/// Binds the assigned to link state of a device that is a ModelView item to the device
/// </summary>
public class IsDeviceAlreadyAssignedToAnyLinkConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        //Values can be null, initially
        if (IsInvalidInput(values))
        {
            // Returning early on null or UnsetValue keeps the hard cast of values[1] below from
            // meeting UnsetValue.
            return false;
        }

        var device = values[0] as DeviceModelViewBase;

        if (device != null)
        {
            // The direct cast throws if values[1] is any type other than a LinkModelView.
            return EvaluateDevice(device, (LinkModelView)values[1]);
        }
        else
        {
            var nodeDevice = values[0] as LinkNodeModelView;
            if (nodeDevice != null)
            {
                return nodeDevice.LinkAssignedTo != null;
            }
        }

        // An item that is neither a device nor a link node gets null, the same value
        // EvaluateDevice gives for an undetermined device.
        return null;
    }

    private static bool IsInvalidInput(object[] values)
    {
        return values[0] == null || values[0] == DependencyProperty.UnsetValue || values[1] == null || values[1] == DependencyProperty.UnsetValue;
    }

    /// <summary>
    /// Returns false when the device has no assignment, true when it is assigned and accepted for
    /// this link or product, and null otherwise. For example, a device whose link node sits on
    /// another link, in a product without a bypass, gives null rather than false.
    /// </summary>
    private object EvaluateDevice(DeviceModelViewBase device, LinkModelView linkModelView)
    {
        // If it's a powersupply output device then it must be assigned to a link
        if (device.DeviceFamilyType == DeviceFamily.PowerSupply)
        {
            if (!device.IsAssignedToLink)
            {
                return false;
            }
        }
        else
        {
            // Example: a device with 2 outputs and 0 power supply link associations is treated as
            // unassigned, even if IsAssignedToLink is true.
            bool noOutputAndNotAssigned = device.PowerSupplyOutputModelViewCollection.Count == 0 && !device.IsAssignedToLink;
            bool outputButNotAssigned = device.PowerSupplyOutputModelViewCollection.Count != 0 && device.PowerSupplyLinkAssociationModelViewCollection.Count == 0;

            if (noOutputAndNotAssigned || outputButNotAssigned)
            {
                return false;
            }
        }

        // A power supply family device reaches this point only with IsAssignedToLink true. Other
        // devices reach it through a direct assignment or through an association.
        if (device.IsAssignedToLink || device.PowerSupplyLinkAssociationModelViewCollection.Count != 0)
        {
            if (IsValidStandaloneOrQuantumDevice(device, linkModelView))
            {
                return true;
            }
        }

        // Assigned, but not confirmed for this link, so the state is left undetermined.
        return null;
    }

    /// <summary>
    /// Quantum, StandAlone and MyRoom products accept any assigned device, and QuantumResi accepts
    /// DIN rail power supply enclosures. Otherwise the device must be directly assigned, with its
    /// responsible link node on linkModelView. A device assigned only through a power supply
    /// association therefore fails the final test.
    /// </summary>
    private static bool IsValidStandaloneOrQuantumDevice(DeviceModelViewBase device, LinkModelView linkModelView)
    {
        var product = GulliverConfiguration.Instance.ProductType;

        #region ByPass the conditions checking for Standalone & HWQS product type devices

        // Note: Standalone & HWQS product types DON'T have responsibilities of additional devices
        // DimmerMaster & HWQS is located in a GC enclosure that also contains LVOO & LVLD DIN devices and those also need to bypass  the additional checking
        // DimmerMaster will always have IsAssignedToLink being true so the subsequent check will fail (refer to Defect 12944)
        // return true out right because linkCompatibility will consider this
        if (product.IsQuantumOrStandAloneOrMyRoomProduct())
        {
            return true;
        }
        #endregion

        #region Checking for RadioRa3 product type

        // The null-conditional comparison with true sends a device that has no enclosure info on
        // to the link check below.
        if (product.IsQuantumResiProduct())
        {
            //Check if the device is a HWQSDINRail
            if (device.EnclosureDeviceInfo?.EnclosureDeviceType.IsDinRailPowerSupply() == true)
            {
                return true;
            }
        }

        #endregion

        // A null responsible link node compares unequal to linkModelView, which is non-null after
        // the input check, so such a device gets false.
        if (device.IsAssignedToLink &&
            device.LinkNodeResponsibleForLinkAssignment?.LinkAssignedTo == linkModelView)
        {
            return true;
        }

        return false;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
    {
        return new object[] { Binding.DoNothing };
    }
}
