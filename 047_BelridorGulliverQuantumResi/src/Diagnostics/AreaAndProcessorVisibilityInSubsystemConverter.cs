/*
 * Multi-binding converter that decides whether a diagnostics tree item is shown for the selected
 * processor system. The converter parameter chooses between a device-verification tree and a
 * ballast tree. With two values, the tree item and the ProcessorSystemModelView, areas, enclosures
 * and processors are shown when a processor of that system passes ShowProcessNode; link nodes are
 * shown when they suit device verification but not LEAP. With a single value, the item is taken as
 * a link node and judged only for the ballast tree. The result is a boxed bool.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    public class AreaAndProcessorVisibilityInSubsystemConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        /// <summary>
        /// Converts the value based on the selection from links treeview.
        /// </summary>
        /// <param name="values">Selected Link would be the first element and the Subsystem would be the second element.</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool canShow = false;
            bool isBallastTree = false;
            // A null parameter means the device-verification tree.
            if (parameter != null)
            {
                // Accepts a bool or a string such as "True"; a string that is not a boolean makes
                // Convert.ToBoolean throw FormatException.
                isBallastTree = System.Convert.ToBoolean(parameter);
            }
            if (values.Count() == 2 &&
                values[0] != DependencyProperty.UnsetValue && values[1] != DependencyProperty.UnsetValue)
            {
                ProcessorSystemModelView processorSystem = values[1] as ProcessorSystemModelView;
                if (processorSystem != null)
                {
                    if (values[0] is AreaModelView)
                    {
                        // Same downward search through leaf areas and enclosures as the LEAP
                        // converter, with ShowProcessNode in place of the LEAP link test.
                        if (((AreaModelView)values[0]).GetAllLeafAreas(true).Any((areaModelView) =>
                            areaModelView.EnclosureModelViewCollection.Any((enclosureModelView) =>
                                enclosureModelView.CanEnclosureHaveProcessors &&
                                enclosureModelView.ProcessorModelViewCollection.Any((processorModelView) =>
                                    processorModelView.AssignedProcessorSystemModelView == processorSystem &&
                                    ShowProcessNode(processorModelView, isBallastTree)))
                            ))
                        {
                            canShow = true;
                        }
                    }
                    else if (values[0] is ProcessorModelView)
                    {
                        ProcessorModelView processorModelView = (ProcessorModelView)values[0];
                        // The processor must belong to the system's own collection and must also
                        // have a link that fits the current tree.
                        if (processorSystem.ProcessorModelViewCollection.Contains(processorModelView)
                            && ShowProcessNode(processorModelView, isBallastTree))
                        {
                            canShow = true;
                        }
                    }
                    else if (values[0] is EnclosureModelView)
                    {
                        EnclosureModelView enclosureModelView = (EnclosureModelView)values[0];
                        if (enclosureModelView.CanEnclosureHaveProcessors &&
                                enclosureModelView.ProcessorModelViewCollection.Any((processorModelView) =>
                                    processorModelView.AssignedProcessorSystemModelView == processorSystem && ShowProcessNode(processorModelView, isBallastTree)))
                        {
                            canShow = true;
                        }
                    }
                    else if (values[0] is LinkNodeModelView)
                    {
                        LinkNodeModelView linkModelView = (LinkNodeModelView)values[0];
                        // In this branch link nodes never show in the ballast tree; in the other
                        // tree a LEAP link is hidden, so links that the LEAP converter shows are
                        // left out here.
                        if (!isBallastTree && LinkTypeExtensionMethods.IsApplicableForVerifyDevices(linkModelView.LinkType) && !linkModelView.IsLinkNodeSupportsLEAP())
                            canShow = true;
                    }
                }
            }
            else if (values.Count() == 1 &&
                values[0] != DependencyProperty.UnsetValue)
            {
                // The single value is cast straight to LinkNodeModelView, and outside the ballast
                // tree it always gives false.
                LinkNodeModelView linkModelView = (LinkNodeModelView)values[0];
                if (isBallastTree)
                {
                    // Example: a Ballast_Lightwave link with one device whose enclosure device
                    // type is ballast controlling is shown; with no such device it is shown only
                    // if IsLinkTypeBallast holds for its link type. Ecosystem links are always
                    // shown here.
                    if ((linkModelView.LinkType == LinkType.EcoSystem) || (linkModelView.LinkType == LinkType.Ecosystem_HighCapacity) ||
                            (((linkModelView.LinkType == LinkType.Ballast_Lightwave) || (linkModelView.LinkType == LinkType.Ballast_Lightwave_HighCapacity)) && linkModelView.DeviceNodesOnAssignedLink.Select(n => n.DeviceModelView as DeviceModelViewBase)
                                .Count(p => p?.EnclosureDeviceInfo != null && EnclosureDeviceTypeExtensionMethods.IsBallastControllingDevice(p.EnclosureDeviceInfo.EnclosureDeviceType)) > 0) || linkModelView.LinkType.IsLinkTypeBallast())
                    {
                        canShow = true;

                    }
                }
            }
            return canShow;
        }

        /// <summary>
        /// In the ballast tree, true if any link is Ecosystem, Ecosystem high capacity, or a
        /// Lightwave ballast link with a ballast-controlling device; unlike the single-link case,
        /// IsLinkTypeBallast is not checked. Otherwise, true if any link has
        /// IsApplicableForVerifyDevices set.
        /// </summary>
        private bool ShowProcessNode(ProcessorModelView processorModelView, bool isBallastTree)
        {
            bool canShow = false;
            if (isBallastTree)
            {
                canShow = processorModelView.LinkNodeModelViewCollection.Any((linkModelView) => ((linkModelView.LinkType == LinkType.EcoSystem) || (linkModelView.LinkType == LinkType.Ecosystem_HighCapacity) ||
                    (((linkModelView.LinkType == LinkType.Ballast_Lightwave) || (linkModelView.LinkType == LinkType.Ballast_Lightwave_HighCapacity)) && linkModelView.DeviceNodesOnAssignedLink.Select(n => n.DeviceModelView as DeviceModelViewBase).Count(p => p?.EnclosureDeviceInfo != null && EnclosureDeviceTypeExtensionMethods.IsBallastControllingDevice(p.EnclosureDeviceInfo.EnclosureDeviceType)) > 0)));
            }
            else
            {
                canShow = processorModelView.LinkNodeModelViewCollection.Any((linkModelView) => linkModelView.IsApplicableForVerifyDevices);
            }
            return canShow;
        }

        /// <summary>
        /// Not required
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetTypes"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Conversion is one way only; writing back through the binding throws
            // NotSupportedException.
            throw new NotSupportedException();
        }

        #endregion


    }
}
