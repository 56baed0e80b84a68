/*
 * Before an assignment, checks the 256-zone and shade limit for H48Q96-family links, and applies
 * only when the product type is Quantum Resi or RadioRa 3. ValidateRule reads the link node being
 * assigned from the target and the destination Link from the command's parameters. It then
 * branches on the link node's type. For CI and Q16 secondary links, CanLinkAssignDevice finds the
 * matching enclosure device already on the destination link and checks its master link. For master
 * links, the zones already on the destination link are added to the zones of the node's own
 * enclosure device, and the sum is compared with the limit. Any other link type passes.
 */
using System;
using System.Linq;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// PreValidation  BusinessRule to check for the constraint regarding Max 256 Shades/Zones per H48Q96 Link, H48QS96CI Link and Q16secondaryLink
    /// </summary>
    internal class Max256ZonesShadesOnH48Q96Link : PreValidationBusinessRuleBase
    {
        /// <summary>
        /// Max count of zones which can be assigned to an H48Q96 link
        /// </summary>
        private const uint MaxCountOfZonesShadesOnH48Q96Link = 256;

        /// <summary>
        /// Initializes a new instance of the <see cref="Max256ZonesShadesOnH48Q96Link" /> class.
        /// </summary>
        /// <param name="commandType">Type of command to be checked against</param>
        /// <param name="domainObjectType">Domain object type that this business rule should monitor for changes and validate</param>        
        /// <param name="errorMessageStringKey">The key to the error message to be returned if this business rule is invalid</param>
        private Max256ZonesShadesOnH48Q96Link(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Gives failures of this rule their own error code.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.VeractH48Or96ZoneLinked;
        }
        /// <summary>
        /// Factory method that creates an instance of the <see cref="Max256ZonesShadesOnH48Q96Link" /> class.
        /// </summary>
        /// <param name="commandType">Type of command to be checked against</param>
        /// <param name="domainObjectType">Type of the Object to be checked against</param>
        /// <param name="errorMessageStringKey">The message to be emitted if the check fails</param>
        /// <returns>An instance of the Max256ZonesShadesOnH48Q96Link class</returns>
        internal static Max256ZonesShadesOnH48Q96Link Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            return new Max256ZonesShadesOnH48Q96Link(commandType, domainObjectType, errorMessageStringKey);
        }
        /// <summary>
        /// This rule checks for maximum zones/Shades per H48Q96 link device. The maximum allowed is 256.
        /// Also checks for Max 256 Shades/Zones per H48QS96CI Link and Q16secondaryLink
        /// </summary>
        /// <param name="command">Command to be checked against</param>
        /// <param name="target">domain object that is connected to the command</param>
        /// <returns>True if the command is not Assignment or Delete or target is H48Q96 link device with less than 256 Zones. Else, False </returns>
        protected override bool ValidateRule(ICommand command, IDomainObject target)
        {
            bool isSuccess = true;
            // For all other product types, the rule always passes.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
            {
                LinkNode linkTarget;
                linkTarget = target as LinkNode;
                // The command's parameters are expected to be an object array whose second element
                // is the destination Link.
                Link linkOnWhichDeviceToAssign = ((object[])command.CommandParameters)[1] as Link;

                if (linkTarget.LinkType == LinkType.H48Q96CILink)
                {
                    isSuccess = CanLinkAssignDevice(linkOnWhichDeviceToAssign, EnclosureDeviceType.H48QS96CIDevice);
                }
                else if (linkTarget.LinkType == LinkType.Q16SecondaryLink)
                {
                    isSuccess = CanLinkAssignDevice(linkOnWhichDeviceToAssign, EnclosureDeviceType.Q16SecondaryBox);
                }
                else if (linkTarget.LinkType == LinkType.Master)
                {
                    // Zones already on the destination link are added to the zones the moving
                    // device brings. For example, 200 plus 57 is 257, which fails, while 200 plus
                    // 56 is 256, which passes.
                    int zonesACountAssignedToLink = linkOnWhichDeviceToAssign.GetAssignedZones().Count;
                    // The enclosure device that owns the link node is the one whose zones would
                    // join the link.
                    EnclosureDevice linkSWController = (linkTarget.BelridorParent as EnclosureDevice);
                    int linkSWControllerZonesCountMaster = linkSWController.GetAssignedZones().Count;
                    if ((zonesACountAssignedToLink + linkSWControllerZonesCountMaster) > MaxCountOfZonesShadesOnH48Q96Link)
                    {
                        isSuccess = false;
                    }
                }
            }
            return isSuccess;
        }
        /// <summary>
        /// Checks whether more zones can be assigned to the link or not 
        /// </summary>
        /// <param name="linkOnWhichDeviceToAssign">link on which the device need to assigned</param>
        /// <param name="enclosureDeviceType">the device type whether its H48Q96CI or Q16 secondary</param>
        /// <returns>returns whether zones can be assigned or not for device</returns>
        private static bool CanLinkAssignDevice(Link linkOnWhichDeviceToAssign, EnclosureDeviceType enclosureDeviceType)
        {
            Boolean isSuccess = true;
            // A destination link with no assigned link nodes always accepts the device.
            if (linkOnWhichDeviceToAssign.ObservableAssignedLinkNodes.Count > 0)
            {
                // Takes the first enclosure device of the requested type on the destination link,
                // then that device's master link node.
                LinkNode? linkNode = (linkOnWhichDeviceToAssign.ObservableAssignedLinkNodes.FirstOrDefault(p => p.BelridorParent is EnclosureDevice && (p.BelridorParent as EnclosureDevice).ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == enclosureDeviceType)?.BelridorParent as EnclosureDevice)?.ChildLinkNodes.FirstOrDefault(ln => ln.LinkType == LinkType.Master);
                // The comparison is greater than or equal here, so a master link that already
                // holds exactly 256 zones is full and blocks the assignment. A master node with no
                // assigned link passes.
                if (linkNode?.LinkAssignedTo != null && linkNode.LinkAssignedTo.GetAssignedZones().Count >= MaxCountOfZonesShadesOnH48Q96Link)
                {
                    isSuccess = false;
                }
            }
            return isSuccess;
        }
    }
}
