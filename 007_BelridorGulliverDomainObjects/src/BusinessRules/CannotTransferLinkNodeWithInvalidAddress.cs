/*
 * Post-validation check on LinkNode objects that returns a hard-fail ValidationError, or null when
 * the node is acceptable. It applies only to Quantum products and to DALI link nodes that have no
 * address on the link and now sit under a LumaPlusBridge enclosure device. The error text names
 * both that bridge and the device the node came from.
 */
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// To Not allow transfer of LinkNode devices, If previously assigned DALI Links as Input, but has invalid Addressing.
    /// Device cannot be migrate on to the new link.
    /// </summary>
    internal class CannotTransferLinkNodeWithInvalidAddress : PostValidationBusinessRuleBase
    {
        #region Constructor

        /// <summary>
        /// Fixed to the LinkNode type with HardFail severity and its own message key, so Create
        /// takes no arguments.
        /// </summary>
        private CannotTransferLinkNodeWithInvalidAddress()
            : base(typeof(LinkNode), true, I18NStringKey.CannotTransferLinkNodesToValidDaliBPS, BusinessRuleSeverity.HardFail)
        {
        }
        #endregion
        #region public

        /// <summary>
        /// Creates an instance of corresponding business rule.
        /// </summary>
        /// <returns></returns>
        public static CannotTransferLinkNodeWithInvalidAddress Create()
        {
            return new CannotTransferLinkNodeWithInvalidAddress();
        }
        #endregion

        #region protected
        /// <summary>
        /// Validation of business rule to determine if the TLinks swap.
        /// </summary>
        /// <param name="target">The target of the command.</param>
        protected override ValidationError ValidateRule(IDomainObject target)
        {
            LinkNode linkNode = target as LinkNode;
            if (GulliverConfiguration.Instance.ProductType.IsQuantumProduct() && linkNode is not null && linkNode.LinkType == LinkType.Dali)
            {
                // A node that has an address passes; only unaddressed nodes go on to the parent
                // check.
                if (linkNode.AddressOnLink is null)
                {
                    if (linkNode.BelridorParent is EnclosureDevice device && device.EnclosureDeviceType == EnclosureDeviceType.LumaPlusBridge) //Throw error condition, when user is transferring Invalid addressed DALI node to Virtual / IPBPS3 bridges.
                    {
                        // The source is the owner link node of the link this node is assigned to.
                        // Its parent's path without the root area and its own name are joined by a
                        // backslash: a parent at Floor1\Room2 and a node named Bus1 give
                        // Floor1\Room2\Bus1.
                        LinkNode? linkNode1 = linkNode.LinkAssignedTo.GetOwnerLinkNode();
                        string? srcDevice = $"{(linkNode1.BelridorParent as ProjectDomainObjectBase).Path.FullPathWithoutRootArea}\\{linkNode1.Name}";
                        // errorMessage and severity come from the base, as set in the constructor.
                        return new ValidationError(BelridorI18NReader.GetReader().GetInstance().GetExceptionString(I18NStringKey.CannotTransferLinkNodesToValidDaliBPS_Reason, device.DisplayPathWithoutRootArea, srcDevice), errorMessage, severity);
                    }
                }
            }
            // Null means no error for this node.
            return null;
        }
        #endregion
    }

}
