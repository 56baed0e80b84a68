/*
 * Deletes one component from a panel and then tidies what depended on it. Before deletion it
 * records whether the component is a Processor, and, for a power supply for a QS panel, the link
 * of its first power supply link association. After deletion, a processor triggers
 * UpdateAllCrossSheetReferences on the GraphicalEnclosure target. A recorded link may be deleted
 * when required and, if reversal is required, gets its direction set. Undo always throws.
 */
using System.Linq;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.TelsaTra;
namespace Belridor.Gulliver.DomainObjects.Commands
{
    /// <summary>
    /// Command that delete a device from panel.<br/>
    /// </summary>
    internal class DeleteDeviceFromPanelCommand : CommandBase
    {
        #region datamembers

        /// <summary>
        /// The component to delete. It must also be a ProjectDomainObjectBase, because ExecuteDo
        /// casts it to that type to call Delete.
        /// </summary>
        private readonly IPanelComponent panelComponent;
        #endregion
        #region constructors

        /// <summary>
        /// Constructor for DeleteDeviceFromPanelCommand command.<br/>
        /// </summary>
        /// <param name="target">The Panel object that implements IPanel interface.</param>
        /// <param name="panelComponent">The panel component to be deleted.</param>
        public DeleteDeviceFromPanelCommand(GraphicalEnclosure target, IPanelComponent panelComponent)
            : base(target)
        {
            // The target is the enclosure drawing, not the component, so the component is kept
            // separately.
            this.panelComponent = panelComponent;
        }

        #endregion
        #region overrides

        /// <summary><filedoc><summary>
        /// Base class override that must be implemented to do the actual processing.
        ///
        /// </summary></filedoc>
        protected override void ExecuteDo()
        {
            // Both facts are read before Delete so that the later steps do not need to query the
            // deleted component.
            bool isProcessor = panelComponent is Processor;
            bool isPowerSupplyPairedToQSIO = panelComponent.ComponentModelInfo.IsPowerSupplyForQSPanel();
            Link linkAssociatedWithPowerSupply = null;
            if (isPowerSupplyPairedToQSIO)
            {
                // A hard cast to EnclosureDevice, so a component that reports a QS panel power
                // supply model must be an EnclosureDevice. Only the first association is used;
                // with none, the link stays null.
                PowerSupplyLinkAssociation powerSupplyAssociation = ((EnclosureDevice)panelComponent).ObservablePowerSupplyLinkAssociations.FirstOrDefault();
                if (powerSupplyAssociation != null)
                {
                    linkAssociatedWithPowerSupply = powerSupplyAssociation.LinkAssignedTo;
                }
            }
            ((ProjectDomainObjectBase)panelComponent).Delete();
            // Cross-sheet references are refreshed only when a processor was removed; other
            // components leave them as they are.
            if (isProcessor)
            {
                ((GraphicalEnclosure)Target).UpdateAllCrossSheetReferences();
            }
            if (linkAssociatedWithPowerSupply != null)
            {
                // Handed to the link itself, which decides whether deletion is needed now that the
                // power supply is gone.
                linkAssociatedWithPowerSupply.DeleteLinkIfRequired();
            }

            // Tested again after DeleteLinkIfRequired, passing the link to its own
            // IsLinkReversalRequired.
            if (linkAssociatedWithPowerSupply != null && linkAssociatedWithPowerSupply.IsLinkReversalRequired(linkAssociatedWithPowerSupply))
            {
                linkAssociatedWithPowerSupply.SetLinkDirection();
            }
        }

        /// <summary><filedoc><summary>
        /// Base class override for undoing the do.
        ///
        /// </summary></filedoc>
        protected override void UndoDo()
        {
            // Undo always throws, so the removal is final for this command.
            throw new BelridorException(I18NStringKey.ERR_EXCEPTION_UNDO);
        }

        /// <summary>
        /// Name of the command
        /// </summary>
        /// <returns></returns>
        protected override string GetName()
        {
            return "DeleteDeviceFromPanelCommand";
        }

        public override object[] CommandParameters
        {
            // Returns a single element, a dictionary with one "PanelComponent" entry. The target
            // is not included, unlike the commands that list Target first.
            get { var parameters = new Dictionary<string, object> { {"PanelComponent", panelComponent} }; return new object[] { parameters }; }
        }

        #endregion
   }
}
