/*
 * Decides whether a device or smart lamp row may be assigned to the link in values[1], with rules
 * that depend on the configured product type. Shades are checked by
 * LinkAssignableDeviceFilterHelper, and other devices in other products by their link node's type
 * compatibility. In StandAlone, Quantum, MyRoom and QuantumResi products, a device's existing
 * assignment and first power supply association must already point at this link. Smart lamps are
 * judged through their link node, and unset or null bindings and any other row type give false.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design;

public class IsDeviceCompatibleToLinkConverter : IMultiValueConverter
{
    #region IMultiValueConverter Members

    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        if(values[0] == DependencyProperty.UnsetValue || values[0] == null)
        {
            return false;
        }
        // Both casts are attempted, but the device branch is tested first, so an object matching
        // both follows the device rules.
        DeviceModelViewBase deviceMV = values[0] as DeviceModelViewBase;
        SmartLampModelView smartLampMV = values[0] as SmartLampModelView;

        if(values[1] == DependencyProperty.UnsetValue || values[1] == null)
        {
            return false;
        }
        // After the null and unset checks, a value that is not a LinkModelView makes this cast
        // throw.
        LinkModelView linkMV = (LinkModelView)values[1];
        LinkType linkType = linkMV.LinkType;

        bool isStandAlone = GulliverConfiguration.Instance.ProductType == ProductType.StandaloneQS;
        bool isQuantumOrMyRoom = GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct();
        #region " StandAlone || Quantum || MyRoom "

        if (deviceMV != null)
        {
            // StandAlone skips the shade and link-node checks and goes straight to the assignment
            // checks below.
            if (!isStandAlone)
            {
                #region " Shade "

                if (deviceMV.DeviceClassType.IsDeviceClassForQSShade())
                {
                    return LinkAssignableDeviceFilterHelper.IsDeviceLinkCompatibleShade(deviceMV, linkType);
                }

                #endregion " Shade "
                #region " Other Devices "

                // This case is for Ethernet links, in which case we just need to check the node level link compatibility
                if (deviceMV.LinkNodeResponsibleForLinkAssignment != null && !isQuantumOrMyRoom)
                {
                    // Reached only in products other than StandAlone, Quantum and MyRoom when the
                    // device has a responsible link node; link type compatibility alone decides
                    // the result.
                    return deviceMV.LinkNodeResponsibleForLinkAssignment.IsCompatibleWithLinkType(linkType);
                }
                #endregion " Other Devices "
            }

            // A device that did not return above and whose product matches none of these falls
            // through to false at the end.
            if (isStandAlone || isQuantumOrMyRoom || GulliverConfiguration.Instance.ProductType.IsQuantumResiProduct())
            {
                #region " Quantum " 

                // In Quantum or MyRoom products any device is compatible with an HWQS link, which
                // skips the assignment checks.
                if (linkType == LinkType.HWQS && isQuantumOrMyRoom)
                {
                    return true;

                }

                // Check if a device is assigned to a link (this will happen for PowerSupply type devices,
                // LVDinRails, HWQSDinRails, and GC DimmerMasters [HWQS] [WQS]
                if (deviceMV.IsAssignedToLink && !EthernetModelView.IsAssignedOnEthernet(deviceMV) 
                    && deviceMV.LinkNodeResponsibleForLinkAssignment != null
                    && deviceMV.LinkNodeResponsibleForLinkAssignment.LinkAssignedTo != linkMV)
                {
                    // Devices assigned on Ethernet skip this test, so only a non-Ethernet
                    // assignment to another link rules the device out.
                    return false;
                }

                // For power supplies and LV DIN rails, the association needs to being to the right link
                if (deviceMV.PowerSupplyLinkAssociationModelViewCollection.Count != 0 &&
                       deviceMV.PowerSupplyLinkAssociationModelViewCollection[0].LinkAssignedTo != linkMV)
                {
                    // Only the first association is compared against linkMV.
                    return false;
                }

                // Reached by a device with no assignment, or by one whose assignment and first
                // association both match linkMV.
                return true;

                #endregion
            }

            #endregion
        }
        else if (smartLampMV != null)
        {
            #region " Standalone || Quantum || MyRoom "

            // In StandAlone, Quantum and MyRoom, a lamp fits when its link node is unassigned or
            // already on this link; other products test the node's link type instead.
            if (isStandAlone || isQuantumOrMyRoom)
            {
                #region " Standalone || Quantum || MyRoom "
                return ((LinkNodeModelView)smartLampMV.LinkNodeModelView).LinkAssignedTo == null || ((LinkNodeModelView)smartLampMV.LinkNodeModelView).LinkAssignedTo == linkMV;


            }
            #endregion
            #region " Other Devices "
            return ((LinkNodeModelView)smartLampMV.LinkNodeModelView).IsCompatibleWithLinkType(linkType);
            #endregion

            #endregion
        }
        return false;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
    {
        // Returns one DoNothing per bound source, so nothing is written back.
        return new object[] { Binding.DoNothing, Binding.DoNothing, Binding.DoNothing};
    }
    #endregion IMultiValueConverter Members
}
