/*
 * Decides whether each power-flow arrow on a T-link node or junction is shown. Neighbours are
 * found by SortOrder as an index into the parent T-link's node collection, so SortOrder must match
 * the node's position there. A junction is judged against the first node of its first branch
 * T-link, which stands for what lies beneath it. The parameter names the arrow: 'upstream' and
 * 'downstream' for plain nodes, plus four ttap forms for junctions. Values that are not T-link
 * nodes, or nodes no longer in their parent's collection, get no arrow.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.ModelViews;

    /// <summary>
    /// This converter is used to hide the arrows on a link.
    /// It will hide them when there is not valid power flow possibility in a given direction
    /// OR if there is no device 'beneath' the junction.
    /// </summary>
    public class CheckDirectionOfPowerSupplyConverter : IMultiValueConverter
    {
        /// <summary>
        /// This method is called during the conversion.
        /// </summary>
        /// <param name="values">There will be one value (value[0]) which is the model view of the line node/junction for which the arrow should be hidden or shown</param>
        /// <param name="targetType">Not concerned with this</param>
        /// <param name="parameter">The checkDirection ConverterParameter.
        /// it will either have a value of 'upstream', 'downstream', 'upstreamttap', 'downstreamttap', 'upstreambelowttap' or 'downstreamabovettap'
        /// </param>
        /// <param name="culture">Not concerned with this</param>
        /// <returns>Visibility of the arrow given the model view</returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Starts visible; each failing check below collapses it.
            Visibility visibility = Visibility.Visible;
            TLinkNodeModelView tLinkNodeModelView = values[0] as TLinkNodeModelView;
            if (tLinkNodeModelView != null)
            {
                // A node with no T-link parent, or one not listed in that parent's collection,
                // shows no arrows, since its neighbours cannot be looked up.
                TLinkModelView parentTLinkModelView = tLinkNodeModelView.ParentModelView as TLinkModelView;

                // WHEN no TLinkModelView found then hide the arrows
                if (parentTLinkModelView == null || !parentTLinkModelView.TLinkNodeModelViewCollection.Contains(tLinkNodeModelView))
                {
                    visibility = Visibility.Collapsed;
                }
                else if (tLinkNodeModelView.TLinkNodeType == TLinkNodeType.Node)
                {
                    // A plain node needs a device whose power-supply output is assigned, and not
                    // to a device-specific plug-in supply; otherwise both arrows are hidden.
                    if (tLinkNodeModelView.DeviceModelView.PowerSupplyOutputAssignedTo == null || ((DeviceModelViewBase)tLinkNodeModelView.DeviceModelView.PowerSupplyOutputAssignedTo.ParentModelView).IsDeviceSpecificPluginPowerSupply)
                    {
                        visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        // Upstream compares with the next node, at SortOrder + 1. The last node
                        // has none: in a list of 5, SortOrder 4 collapses. Otherwise the arrow
                        // shows only if the next node has a supply powered from this one.
                        if (parameter.ToString() == "upstream")
                        {
                            if ((tLinkNodeModelView.SortOrder == (parentTLinkModelView.TLinkNodeModelViewCollection.Count - 1)) || (!parentTLinkModelView.TLinkNodeModelViewCollection[tLinkNodeModelView.SortOrder + 1].IsAnyPowerSupplyGivingPowerFrom(tLinkNodeModelView)))
                            {
                                visibility = Visibility.Collapsed;
                                return visibility;
                            }
                        }

                        // Downstream mirrors upstream using the previous node, and SortOrder 0 has
                        // none. Any parameter other than these two leaves a plain node's arrow
                        // visible.
                        if (parameter.ToString() == "downstream")
                        {
                            if ((tLinkNodeModelView.SortOrder == 0) || (!parentTLinkModelView.TLinkNodeModelViewCollection[tLinkNodeModelView.SortOrder - 1].IsAnyPowerSupplyGivingPowerFrom(tLinkNodeModelView)))
                            {
                                visibility = Visibility.Collapsed;
                            }
                        }
                    }
                }
                else if (tLinkNodeModelView.TLinkNodeType == TLinkNodeType.Junction && tLinkNodeModelView.TLinkModelViewCollection.Any() && tLinkNodeModelView.TLinkModelViewCollection[0].TLinkNodeModelViewCollection.Any())
                {
                    // The enclosing condition already ensured both collections are non-empty, so
                    // these [0] reads are in range.
                    var tPrimeTLinkNode = tLinkNodeModelView.TLinkModelViewCollection[0].TLinkNodeModelViewCollection[0];
                    // A branch node that supplies power itself passes. Any other needs a device
                    // with an assigned output that is not on a device-specific plug-in supply.
                    if (!tPrimeTLinkNode.IsPowerSupplyingDeviceTLinkNode())
                    {
                        if (tPrimeTLinkNode.DeviceModelView == null || tPrimeTLinkNode.DeviceModelView.PowerSupplyOutputAssignedTo == null || ((DeviceModelViewBase)tPrimeTLinkNode.DeviceModelView.PowerSupplyOutputAssignedTo.ParentModelView).IsDeviceSpecificPluginPowerSupply)
                        {
                            visibility = Visibility.Collapsed;
                            return visibility;
                        }
                    }

                    // The plain ttap forms test flow between the junction and the branch's first
                    // node, one per direction. The above/below forms test the junction's
                    // neighbours in its own T-link, as for plain nodes.
                    switch (parameter.ToString())
                    {
                        case "downstreamttap":
                            {
                                if (!tLinkNodeModelView.IsAnyPowerSupplyGivingPowerFrom(tPrimeTLinkNode))
                                {
                                    visibility = Visibility.Collapsed;
                                }

                                break;
                            }

                        case "upstreamttap":
                            {
                                if (!tPrimeTLinkNode.IsAnyPowerSupplyGivingPowerFrom(tLinkNodeModelView))
                                {
                                    visibility = Visibility.Collapsed;
                                }

                                break;
                            }

                        case "downstreamabovettap":
                            {
                                if ((tLinkNodeModelView.SortOrder == 0) || (!parentTLinkModelView.TLinkNodeModelViewCollection[tLinkNodeModelView.SortOrder - 1].IsAnyPowerSupplyGivingPowerFrom(tLinkNodeModelView)))
                                {
                                    visibility = Visibility.Collapsed;
                                }

                                break;
                            }

                        case "upstreambelowttap":
                            {
                                if ((tLinkNodeModelView.SortOrder == (parentTLinkModelView.TLinkNodeModelViewCollection.Count - 1)) || (!parentTLinkModelView.TLinkNodeModelViewCollection[tLinkNodeModelView.SortOrder + 1].IsAnyPowerSupplyGivingPowerFrom(tLinkNodeModelView)))
                                {
                                    visibility = Visibility.Collapsed;
                                }

                                break;
                            }

                        // Unknown parameters hide junction arrows, unlike plain nodes, which keep
                        // them.
                        default:
                            {
                                visibility = Visibility.Collapsed;
                                break;
                            }
                    }
                }
                else if (tLinkNodeModelView.TLinkNodeType == TLinkNodeType.Junction)
                {
                    // A junction with no branch T-link, or with an empty one, has nothing beneath
                    // it, so both arrows are hidden.
                    visibility = Visibility.Collapsed;
                }
            }
            else
            {
                // Anything that is not a T-link node, including UnsetValue while bindings resolve,
                // shows no arrow.
                visibility = Visibility.Collapsed;
            }

            return visibility;
        }

        /// <summary>
        /// This method is not supported.
        /// </summary>
        /// <param name="value">Not supported</param>
        /// <param name="targetTypes">Not supported</param>
        /// <param name="parameter">Not supported</param>
        /// <param name="culture">Not supported</param>
        /// <returns>Throws exception</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
