/*
 * Computes a three-state answer to whether every link-compatible device in an area has been
 * assigned. It returns true when some devices are assigned and none are left, null for a mixed
 * state, and false otherwise. It walks the selected leaf area, or every leaf area under a parent,
 * and checks each device that passes the filter and each compatible smart lamp. For RadioRA2 and
 * Quantum or MyRoom products, the mixed state also needs some device to be on this very link.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.ModelViews;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class AreAllCompatibleDevicesAssignedConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The flags accumulate across all areas; as soon as the mixed state is confirmed the
            // scan returns null early.
            bool hasUnassignedCompatibleDevice = false;
            bool hasAssignedCompatibleDevice = false;
            bool isThisLinkAssignedToDevice = false;
            LinkAssignableItemType linkAssignableItemType;
            QSDeviceType qsDeviceType;

            // The product type is read from the global configuration on each call and changes how
            // assignment is counted below.
            bool isRA2Project = (GulliverConfiguration.Instance.ProductType == ProductType.RadioRA2);
            bool isQP = GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct();
            // A missing or non-area first value, or a missing link, gives false rather than an
            // exception.
            if (values[0] == DependencyProperty.UnsetValue || values[0] == null || !(values[0] is AreaModelView))
            {
                return false;
            }
            AreaModelView selectedArea = (AreaModelView)values[0];

            if (values[1] == DependencyProperty.UnsetValue || values[1] == null)
            {
                return false;
            }
            LinkModelView linkModelView = (LinkModelView)values[1];

            InfoObjects.ModelInfo.LinkType linkType = linkModelView.LinkType;

            if (values[2] == DependencyProperty.UnsetValue)
            {
                return false;
            }
            bool includeUnassignedDevicesInLinkParentArea = (bool)values[2];

            // Slots 3 and 4 fall back to All when they are unset.
            if (values[3] == DependencyProperty.UnsetValue)
            {
                linkAssignableItemType = LinkAssignableItemType.All;
            }
            else
            {
                linkAssignableItemType = (LinkAssignableItemType)values[3];
            }
            const QSDeviceType defaultDeviceType = QSDeviceType.All;
            if (values[4] == DependencyProperty.UnsetValue)
            {
                qsDeviceType = defaultDeviceType;
            }
            else
            {
                qsDeviceType = (QSDeviceType)values[4];
            }

            List<AreaModelView> allAreasToCheck;

            if (selectedArea.IsLeaf)
            {
                allAreasToCheck = new List<AreaModelView>();
                allAreasToCheck.Add(selectedArea);
            }
            else
            {
                allAreasToCheck = selectedArea.ChildLeafAreaModelViewList;
            }

            foreach (AreaModelView area in allAreasToCheck)
            {
                foreach (DeviceGroupModelViewBase deviceGroup in area.DeviceGroupModelViewCollection)
                {
                    foreach (DeviceModelViewBase device in deviceGroup.DeviceModelViewCollection)
                    {
                        if (LinkAssignableDeviceFilterHelper.DoesDevicePassFilter(device, includeUnassignedDevicesInLinkParentArea,
                                                                      linkAssignableItemType, qsDeviceType,
                                                                       linkModelView))
                        {
                            // A device is counted as on this link when its responsible link node's
                            // LinkAssignedTo equals the bound link under ==.
                            if (device.IsAssignedToLink)
                            {
                                hasAssignedCompatibleDevice = true;

                                if (device.LinkNodeResponsibleForLinkAssignment.LinkAssignedTo == linkModelView)
                                {
                                    isThisLinkAssignedToDevice = true;
                                }
                            }
                            else
                            {
                                // For RadioRA2, Quantum, MyRoom and Quantum Resi products, a
                                // device that is not on a link still counts as assigned if it has
                                // a power-supply link association; its first association decides
                                // whether it is on this link.
                                if (isRA2Project || isQP || GulliverConfiguration.Instance.ProductType.IsQuantumResiProduct())
                                {
                                    if (device.PowerSupplyLinkAssociationModelViewCollection.Count > 0)
                                    {
                                        hasAssignedCompatibleDevice = true;
                                        if (device.PowerSupplyLinkAssociationModelViewCollection[0].LinkAssignedTo == linkModelView)
                                        {
                                            isThisLinkAssignedToDevice = true;
                                        }
                                    }
                                    else
                                    {
                                        hasUnassignedCompatibleDevice = true;
                                    }
                                }
                                else
                                {
                                    hasUnassignedCompatibleDevice = true;
                                }
                            }
                            // For example, in a Quantum Resi project one assigned and one
                            // unassigned device return null at once; in a RadioRA2 project the
                            // same pair returns null only if some device seen so far is on this
                            // link, and otherwise the scan continues.
                            if ((hasAssignedCompatibleDevice && hasUnassignedCompatibleDevice) && (!(isRA2Project || isQP) || isThisLinkAssignedToDevice))
                            {
                                return null;
                            }
                        }
                    }
                }

                foreach (SmartLampModelView smartLampModelView in area.SmartLampModelViewCollection)
                {
                    // Smart lamps are checked by link-type compatibility, not by the device
                    // filter.
                    if (smartLampModelView.LinkNodeModelView.IsCompatibleWithLinkType(linkType))
                    {
                        if (smartLampModelView.LinkNodeModelView.LinkAssignedTo == null)
                        {
                            hasUnassignedCompatibleDevice = true;
                        }
                        else
                        {
                            // An assigned smart lamp counts only when
                            // includeUnassignedDevicesInLinkParentArea is true; otherwise it
                            // changes neither flag.
                            if (includeUnassignedDevicesInLinkParentArea)
                            {
                                hasAssignedCompatibleDevice = true;
                                if (smartLampModelView.LinkNodeModelView.LinkAssignedTo == linkModelView)
                                {
                                    isThisLinkAssignedToDevice = true;
                                }
                            }
                        }

                        if ((hasAssignedCompatibleDevice && hasUnassignedCompatibleDevice) && (!(isRA2Project || isQP) || isThisLinkAssignedToDevice))
                        {
                            return null;
                        }
                    }
                }
            }

            // Reached after the full scan; an area with no compatible devices gives false.
            if (hasAssignedCompatibleDevice && !hasUnassignedCompatibleDevice)
            {
                return true;
            }
            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Binding.DoNothing leaves the sources unchanged when the target pushes a value back.
            return new object[] { Binding.DoNothing };
        }
    }
}
