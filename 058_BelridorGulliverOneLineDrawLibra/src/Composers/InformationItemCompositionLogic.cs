/*
 * Chooses the single CAD block for non-device items such as wiring notes, legends, network blocks,
 * computers and reference tags. For most types the choice depends only on whether the page is D
 * size. Informational notes on D-size pages also depend on the project phase and on whether the
 * project contains a QS link. These items never have sub-components.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;

namespace Belridor.Gulliver.OneLineDrawLibrary.Composers
{
    internal class InformationItemCompositionLogic : DeviceCompositionLogic
    {
        /// <summary>
        /// Set once by the constructor and only read by GetBaseComponentName. Every size other than
        /// PageSizeType.D takes the second branch of each conditional below.
        /// </summary>
        private PageSizeType pageSize;

        public InformationItemCompositionLogic(IOneLineItem oneLineItem, PageSizeType pageSize)
            : base(oneLineItem)
        {
            this.pageSize = pageSize;
        }

        /// <summary>
        /// Maps the item type to a block name. Types with no case here, including any added to
        /// OneLineItemType later, return an empty string.
        /// </summary>
        protected override string GetBaseComponentName()
        {
            string componentName = string.Empty;

            switch (oneLineItem.OneLineItemType)
            {
                case OneLineItemType.WiringNotes:
                    componentName = (pageSize == PageSizeType.D) ? "WiringNotesDSize" : "WiringNotesASize";
                    break;

                case OneLineItemType.WireLegend:
                    componentName = "WireLegend";
                    break;

                case OneLineItemType.WireGauge:
                    componentName = "WireGauge";
                    break;

                case OneLineItemType.InformationalNote:
                    // A-size and other non-D pages always get the plain contractor note. D-size
                    // pages defer to GetComponentNameForNote, which reads global project state.
                    componentName = (pageSize == PageSizeType.D) ? GetComponentNameForNote() : "NoteToContractorASize";
                    break;

                case OneLineItemType.CSAheading:
                    componentName = "Note_To_Contractor_Heading";
                    break;

                case OneLineItemType.CSAsolutionbox:
                    componentName = "Note_To_Contractor_Athena";
                    break;

                case OneLineItemType.CSAquantumbox:
                    componentName = "Note_To_Contractor_Quantum";
                    break;

                case OneLineItemType.CSAfooter:
                    componentName = "Note_To_Contractor_Footer";
                    break;

                case OneLineItemType.NetworkOneLine:
                    componentName = (pageSize == PageSizeType.D) ? "NetworkWiringNotes" : "NetworkWiringNotesLSize";
                    break;

                case OneLineItemType.GulliverNetwork:
                    componentName = (pageSize == PageSizeType.D) ? "GulliverNetworkDSize" : "GulliverNetwork";
                    break;
                case OneLineItemType.AthenaNetwork:
                    componentName = "AthenaNetwork";
                    break;

                // Server blocks and Quantum towers share the same pair of blocks.
                case OneLineItemType.ServerBlock:
                case OneLineItemType.QuantumTower:
                    componentName = (pageSize == PageSizeType.D) ? "ServerDSize" : "Server";
                    break;

                case OneLineItemType.ServerWithDisplayBlock:
                    componentName = (pageSize == PageSizeType.D) ? "ServerWithDisplayDSize" : "ServerWithDisplay";
                    break;

                case OneLineItemType.DesktopBlock:
                    componentName = (pageSize == PageSizeType.D) ? "DesktopDSize" : "Desktop";
                    break;

                case OneLineItemType.LaptopBlock:
                    componentName = (pageSize == PageSizeType.D) ? "LaptopDSize" : "Laptop";
                    break;

                case OneLineItemType.GreenGlancePCAndDisplay:
                    componentName = (pageSize == PageSizeType.D) ? "GreenGlancePCAndDisplayDSize" : "GreenGlancePCAndDisplay";
                    break;

                case OneLineItemType.iPadBlock:
                    componentName = (pageSize == PageSizeType.D) ? "iPadDSize" : "iPad";
                    break;

                case OneLineItemType.ReferenceToBacNETBlock:
                    componentName = (pageSize == PageSizeType.D) ? "ReferenceToBacNETDSize" : "ReferenceToBacNET";
                    break;

                case OneLineItemType.PMSRefObject:
                    componentName = "PMSRef";
                    break;

                // All three QS link reference types draw the same block.
                case OneLineItemType.ReferenceToQSLinkForLn:
                case OneLineItemType.ReferenceToQSLinkForMn:
                case OneLineItemType.ReferenceToQSLinkForXn:
                    componentName = "DoorLockLicenseRef";
                    break;
                case OneLineItemType.HOTSOSReference:
                    componentName = "HotSosRef";
                    break;
            }
            return componentName;
        }

        /// <summary>
        /// Static because it reads only global state: the current project from Project.Fetch() and
        /// the QuantumLicenseManager singleton. The result is "NoteToContractorDSize" only when the
        /// phase is Submittal and the project contains a QS link. In every other case, including
        /// Submittal without a QS link, it is "LEDNotes".
        /// </summary>
        private static string GetComponentNameForNote()
        {
            return Project.Fetch().ProjectPhase == ProjectPhaseType.Submittal && QuantumLicenseManager.Instance.IsProjectContainsQSLink ? "NoteToContractorDSize" : "LEDNotes";
        }

        /// <summary>
        /// Information items are drawn as a single block, so the list is always empty.
        /// </summary>
        public override ReadOnlyCollection<ComponentLocation> GetSubComponents(IDxfPageModel model)
        {
            return new List<ComponentLocation>().AsReadOnly();
        }
    }
}
