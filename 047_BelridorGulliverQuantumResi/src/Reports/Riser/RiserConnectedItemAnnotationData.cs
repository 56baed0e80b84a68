/*
 * Builds connection annotation data for riser diagrams, from either an actual connection or a bare
 * connection type. For each one it works out the label text, the border colour, the CAD layer and
 * the wire-type block name, which the visual provider then draws. Instances are created only by
 * the two static factory methods. Link types and connection types that are not mapped get an empty
 * block name, which makes the visual provider draw nothing for them.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.QuantumResi.Reports.Riser;
using System;
using System.Text;
using System.Windows.Media;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    /// <summary>
    /// Annotation data to be rendered in the UI and on dxf, 
    /// when the annotation type is ConnectedItem.
    /// </summary>
    public class RiserConnectedItemAnnotationData : RiserAnnotationData
    {
        private const string qsLinkTypeBlockName = "WireTypeBlock QSLink";
        private const string powerPanelLinkTypeBlockName = "WireTypeBlock PanelLink";
        private const string oblaniaNetLinkTypeBlockName = "WireTypeBlock OblaniaNet";
        private const string ccxLinkTypeBlockName = "WireTypeBlock CCX";
        private const string etherNetTypeBlockName = "NETWORK_CABLE_NOTE";
        /// <summary>
        /// Private, so GetAnnotationData is the only way to create instances.
        /// </summary>
        private RiserConnectedItemAnnotationData(AnnotationType annotationType, string displayText, System.Nullable<System.Windows.Media.Color> color, string layerName, string resourceName, Belridor.Gulliver.FloorPlan.Configuration.FontConfiguration fontConfiguration)
            : base(annotationType, displayText, color, layerName, resourceName, fontConfiguration)
        {

        }

        /// <summary>
        /// Returns null for any connection that is not a Link. The configuration and its Border
        /// must not be null here, since both are read without checks.
        /// </summary>
        public static RiserAnnotationData GetAnnotationData(IConnection connection, RiserPanelViewConfiguration configuration)
        {
            RiserConnectedItemAnnotationData riserAnnotationData = null;

            if (connection is Link)
            {
                var link = connection as Link;
                // An owned link is labelled by its link number, and an unowned one by its name.
                string linkNumber = link.LinkInfo.LinkHasOwner ? link.GetLinkNumber() : link.Name;
                if (link.LinkInfo.LinkType.IsPegasusOrOblania())
                {
                    var lpm = (connection.ConnectionOwner as ProjectDomainObjectBase).BelridorParent;
                    // Pegasus or Oblania links replace the number with a leading space plus the
                    // grandparent name and parent name joined by a backslash, taken from the
                    // owner's parent chain.
                    linkNumber = string.Format(" {0}\\{1}", lpm.BelridorParent.Name, lpm.Name);
                }
                else
                {
                    // Other links become the number or name followed by ": " and the link type's
                    // value string.
                    linkNumber = linkNumber + ": " + BelridorEnum.GetValueString(link.LinkInfo.LinkType);
                }

                riserAnnotationData = new RiserConnectedItemAnnotationData(
                    AnnotationType.Connection,
                    linkNumber,
                    configuration.Border.BorderColor,
                    RiserStyleFactory.GetLayerName(link.LinkInfo.LinkType.GetLinkConnectionType()),
                    GetDxfBlockNameForLinkType(link.LinkInfo.LinkType),
                    configuration.Font);
            }

            return riserAnnotationData;
        }

        /// <summary>
        /// Unlike the Link overload, this one accepts a null configuration.
        /// </summary>
        public static RiserAnnotationData GetAnnotationData(ConnectionType connectionType, RiserPanelViewConfiguration configuration = null)
        {
            Belridor.Gulliver.FloorPlan.Configuration.FontConfiguration fontConfiguration = null;
            // Without a configuration, the border is black and there is no font. A configuration
            // without a Border gives a null colour instead of black.
            System.Nullable<System.Windows.Media.Color> borderColor = System.Windows.Media.Colors.Black;
            if (configuration != null)
            {
                fontConfiguration = configuration.Font;
                if (configuration.Border != null)
                {
                    borderColor = configuration.Border.BorderColor;
                }
                else
                {
                    borderColor = null;
                }
            }

            var riserAnnotationData = new RiserConnectedItemAnnotationData(
                           AnnotationType.Connection,
                           GetDisplayText(connectionType),
                           borderColor,
                           RiserStyleFactory.GetLayerName(connectionType),
                           GetAnnotationBlockName(connectionType),
                           fontConfiguration);

            return riserAnnotationData;
        }

        /// <summary>
        /// Only network types and the OblaniaNet link get text, both in the report culture; every
        /// other type gets an empty label.
        /// </summary>
        private static string GetDisplayText(ConnectionType connectionType)
        {
            string dispalyText = string.Empty;
            if (connectionType is NetworkConnectionType)
            {
                dispalyText = VisualIdManager.GetManager().GetString(I18NStringKey.R_GO_ROOM_ETHERNET_EXPLORER_TREE_NAME,  DomainObjects.Reports.ReportUtilities.ReportCultureInfo);
            }
            else if(connectionType is LinkConnection && ((LinkConnection)connectionType).LinkType == LinkType.OblaniaNet)
            {
                dispalyText = BelridorEnum.GetValueString(((LinkConnection)connectionType).LinkType, DomainObjects.Reports.ReportUtilities.ReportCultureInfo);
            }

            return dispalyText;
        }

        /// <summary>
        /// Several long-haul and inter-processor link types share the QS link block. Link types not
        /// listed here return an empty name.
        /// </summary>
        private static string GetDxfBlockNameForLinkType(LinkType linkType)
        {
            string dxfBlockName = "";
            switch (linkType)
            {
                case LinkType.QuantumLongHaul:
                case LinkType.QsLinkLongHaul:
                case LinkType.QSLink:
                case LinkType.HomeWorksLinkBetweenLPMs:
                case LinkType.LinkForPegasusEthernetWaypoint:
                    dxfBlockName = qsLinkTypeBlockName;
                    break;
                case LinkType.PowerPanel:
                case LinkType.PowerPanelLongHaul:
                    dxfBlockName = powerPanelLinkTypeBlockName;
                    break;
                case LinkType.OblaniaNet:
                    dxfBlockName = oblaniaNetLinkTypeBlockName;
                    break;
                case LinkType.CcxLink:
                    dxfBlockName = ccxLinkTypeBlockName;
                    break;
            }
            return dxfBlockName;
        }

        /// <summary>
        /// Network types map to the network cable note block. Link connections defer to the
        /// link-type table, and anything else is empty.
        /// </summary>
        private static string GetAnnotationBlockName(ConnectionType connectionType)
        {
            if (connectionType is LinkConnection)
            {
                return GetDxfBlockNameForLinkType((connectionType as LinkConnection).LinkType);
            }
            else if (connectionType is NetworkConnectionType)
            {
                return etherNetTypeBlockName;
            }

            return string.Empty;
        }
    }
}
