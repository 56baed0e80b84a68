/*
 * Builds the legend label that a diagram shows for a Link. The text starts with a path to the
 * link's controlling device, and its form depends on whether that device has a link to a
 * communications master. For controller models other than the three excluded hub and gateway
 * kinds, it adds a 1-based link number and a pair of counts: assigned controller devices and the
 * maximum allowed on the link. Localised pieces come from VisualIdManager in the report culture.
 * GetMaximumNumberOfBallasts supplies the maximum, preferring the owner model's per-loop ballast
 * limit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Converters
{
    /// <summary>
    /// Legend Associated Link ToDisplayName Converter.
    /// </summary>
    public class LegendAssociatedLinkToDisplayNameConverter : IValueConverter
    {
        /// <summary>
        /// Gets the Legend's name for the script to display in diagram.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Segments are appended in order and joined with PathProvider.Separator; a null or
            // unset value leaves the builder empty.
            var sb = new StringBuilder();

            if (value != DependencyProperty.UnsetValue && value != null)
            {
                // The value must be a Link, or the cast throws. The parent of the link's owner
                // node is taken as the controller device, and that parent must be a
                // DomainDeviceBase.
                Link associatedLink = (Link)value;
                LinkNode ownerLinkNode = associatedLink.GetOwnerLinkNode();
                DomainDeviceBase controllerDevice = (DomainDeviceBase)ownerLinkNode.BelridorParent;

                // Without a communications master link, the path is just the controller's own
                // display path without the root area.
                if (controllerDevice.LinkToCommunicationsMasterDevice != null)
                {
                    string communicationsMasterDevicePath = controllerDevice.LinkToCommunicationsMasterDevice.Name;
                    LinkNode linkNode = controllerDevice.LinkToCommunicationsMasterDevice.GetOwnerLinkNode();

                    // When the master link has an owner node, the path is built from that owner
                    // device. First comes the full path of its parent's parent, then the name of
                    // its parent.
                    if (linkNode != null)
                    {
                        var oblaniaDevice = (DomainDeviceBase)linkNode.BelridorParent;

                        sb.Append(((ProjectDomainObjectBase)oblaniaDevice.BelridorParent.BelridorParent).Path.FullPathWithoutRootArea);
                        sb.Append(PathProvider.Separator);
                        sb.Append(oblaniaDevice.BelridorParent.Name);
                        // Non-DBI links also get the text for string key 374 with the owner node's
                        // description, followed by the controller's display name. DBI links end at
                        // the parent's name.
                        if (!controllerDevice.LinkToCommunicationsMasterDevice.IsDbiLink)
                        {
                            sb.Append(PathProvider.Separator);
                            sb.Append(string.Format("{0} {1}", VisualIdManager.GetManager().GetString((I18NStringKey)374, ReportUtilities.ReportCultureInfo), linkNode.LinkNodeInfo.Description));
                            sb.Append(PathProvider.Separator);
                            sb.Append(controllerDevice.DisplayName);
                        }
                    }
                    else
                    {
                        // When the master link has no owner node, its own Name is followed by the
                        // controller's display name.
                        sb.Append(communicationsMasterDevicePath);
                        sb.Append(PathProvider.Separator);
                        sb.Append(controllerDevice.DisplayName);
                    }
                }
                else
                {
                    sb.Append(controllerDevice.DisplayPathWithoutRootArea);
                }

                // The excluded model kinds get only the path, with no link number or counts.
                if (!controllerDevice.ModelInfo.IsOblaniaHub() && !controllerDevice.ModelInfo.IsLimelightGateway() && !controllerDevice.ModelInfo.IsClearConnectTypeXHub())
                {
                    sb.Append(PathProvider.Separator);

                    List<LinkNode> linkNodes;

                    // In an Enclosure, owner nodes of the same link type are gathered from every
                    // device it contains, so numbering runs across the whole enclosure instead of
                    // one device.
                    Enclosure enclosure = controllerDevice.BelridorParent as Enclosure;
                    if (enclosure != null)
                    {
                        linkNodes = enclosure.GetEnclosureDevices()
                        .SelectMany(item => item.GetLinkNodes()
                          .Where(linkNode => linkNode.LinkNodeInfo.IsLinkOwner && linkNode.LinkAssignedTo.LinkInfo.LinkType == associatedLink.LinkInfo.LinkType))
                        .ToList();
                    }
                    else
                    {
                        linkNodes = controllerDevice.GetLinkNodes()
                        .Where(linkNode => linkNode.LinkNodeInfo.IsLinkOwner && linkNode.LinkAssignedTo.LinkInfo.LinkType == associatedLink.LinkInfo.LinkType).ToList();
                    }

                    // The link number is the 1-based position of the owner node in that list. For
                    // example, a third match shows 3, and a node not in the list shows 0, since
                    // IndexOf gives -1.
                    sb.Append(string.Format("{0} {1}", VisualIdManager.GetManager().GetString((I18NStringKey)10580, ReportUtilities.ReportCultureInfo), linkNodes.IndexOf(ownerLinkNode) + 1));

                    // This counts distinct controller devices among the zonables, not the zonables
                    // themselves. For example, five zonables served by two devices give 2.
                    int assignedZones = associatedLink.GetAssignedZonablesOnLink().GroupBy(z => z.GetControllerDevice()).Count();
                    var maximumDeviceBallast = GetMaximumNumberOfBallasts(associatedLink);

                    // String key 8664 formats the assigned count and the maximum, and keys 19720
                    // and 19721 wrap that text, after a leading space.
                    sb.Append(string.Format(" {0}{1}{2}", VisualIdManager.GetManager().GetString((I18NStringKey)19720, ReportUtilities.ReportCultureInfo), VisualIdManager.GetManager().GetString((I18NStringKey)8664, ReportUtilities.ReportCultureInfo, assignedZones, maximumDeviceBallast), VisualIdManager.GetManager().GetString((I18NStringKey)19721, ReportUtilities.ReportCultureInfo)));

                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns 0 if no max release ballast value. Otherwise, returns the number of releases on each circuit. 
        /// Eg For daliballast with dimming value 1 to 1, there is no max release ballast value and hence returns 0.
        /// If daliballst with dimming value 1 to 1-3 and has 8 releases on each circuit, it returns 8.
        /// </summary>
        /// <param name="link">The link.</param>
        /// <returns>The maximum number of ballasts on the link.</returns>
        private uint GetMaximumNumberOfBallasts(Link link)
        {                        
            uint maxNumberOfDevicesOnLink = 0;
            // The owner node of the link is looked up again here, independent of the caller.
            LinkNode ownerLinkNode = link.GetOwnerLinkNode();

            if (ownerLinkNode != null)
            {
                // The owner model's per-loop ballast limit is taken first, cast to uint.
                maxNumberOfDevicesOnLink = (uint)((DomainDeviceBase)ownerLinkNode.BelridorParent).ModelInfo.GetMaximumNumberOfBallastsOnEachLoop();
            }

            // After max release, no. of daliballast > 0, return.
            if (maxNumberOfDevicesOnLink > 0)
            {
                // A positive model limit wins, for example 8 when the owner model reports 8.
                return maxNumberOfDevicesOnLink;
            } 
            // no max. release ballast
            else
            {
                // A limit of 0, or no owner node, falls back to the link's own maximum number of
                // link nodes.
                maxNumberOfDevicesOnLink = link.GetMaximumNumberOfLinkNodes();
            }

            return maxNumberOfDevicesOnLink;
        }

        /// <summary>
        /// ConvertBack (not implemented).
        /// </summary>
        /// <param name="value">Object value</param>
        /// <param name="targetType">Target type</param>
        /// <param name="parameter">Parameter</param>
        /// <param name="culture">Culture Info</param>
        /// <returns>not implemented exception</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only; converting back throws.
            throw new NotImplementedException();
        }
    }
}
