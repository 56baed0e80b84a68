/*
 * Replaces outdated control cards in a power panel with new interface devices while keeping which
 * switch leg each switch leg controller drives. For legacy GP panels,
 * AddQSInterfaceBasedOnContainedModelInfo removes interfaces with no switch legs, captures and
 * clears every controller's switch leg, swaps each GP card position for the panel's contained
 * model, then reassigns the captured legs by index. For other panels it adds one interface and
 * moves the RPM devices onto that interface's first serial link. AddQSInterfaceForSpecGradePanel
 * adds one interface per specification grade card, moves that card's GP cards onto it, and deletes
 * the card.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Microsoft.Extensions.Logging;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Stateless helper; every method works directly on the panel model view and domain objects
    /// passed in.
    /// </summary>
    [BelridorLogging]
    public static class LegacyPowerPanelUpgradeHelper
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// Adds dynamic interface to the contained device based on contained model info in panel.
        /// </summary>
        /// <param name="panel">panel or power pack </param>
        public static void AddQSInterfaceBasedOnContainedModelInfo(EnclosureModelView panel)
        {
            // Legacy GP panels swap GP cards in place by position; all other panels get a single
            // extra interface and keep their cards.
            if (panel.IsLegacyGPPanel)
            {
                // This must run before UnassignAllSwitchLegs, because it keeps only interfaces
                // that still have an assigned switch leg; after unassignment every interface would
                // look unused and be deleted.
                DeleteUnusedQSInterface(panel);
                var castedPanel = (Enclosure)panel.DomainObject;
                // The same sequence is enumerated again by AssignAllSwitchLegs after the cards are
                // replaced, and the captured lists are matched to it by index.
                IEnumerable<EnclosureDevice> enclosureDevices = castedPanel.ObservableEnclosureDevices;

                // Capture the assignments of all switchlegs currently assigned to a switchlegcontroller
                // and unassign them (gp cards will be removed & qs interface added in its place)
                var switchlegsAssignedToSwitchLegController = UnassignAllSwitchLegs(enclosureDevices);

                //Replace GP cards with QS interface(s)
                var numberOfGpCards = castedPanel.ObservableEnclosureDevices.Count(d => d.EnclosureDeviceType == EnclosureDeviceType.EqsGpCard4);
                // The loop count comes from the number of GP cards, and that count is also used as
                // an index into ContainedModelInfoList. Example: with two GP cards, entries 0 and
                // 1 fill positions 1 and 2.
                for (var i = 0; i < numberOfGpCards; i++)
                {
                    // A null entry or a null HeldModelInfo leaves the card at that position
                    // untouched.
                    var containedModelInfo = panel.ModelInfo.ContainedModelInfoList[i]?.HeldModelInfo;
                    // Device positions are 1-based, while the list index is 0-based.
                    int position = i + 1;
                    if (containedModelInfo is not null)
                    {
                        // If no device sits at this position, the method logs a warning and adds
                        // nothing, so the position stays empty.
                        if (panel.DeviceModelViewCollection.FirstOrDefault(d => (d as EnclosureDeviceModelView)?.Position == position) is null)
                            Log.LogWarning("LegacyPowerPanelInterfaceHelper | Device is null at position {Position} for legacy gp panel", position);
                        else
                        {
                            // The old device is deleted before the new one is added at the same
                            // position.
                            panel.DeviceModelViewCollection.FirstOrDefault(d => (d as EnclosureDeviceModelView)?.Position == position)?.Delete();

                            panel.AddNewDevice(containedModelInfo, position);
                        }
                    }
                }

                // Puts back the switch legs captured before the swap, pairing the i-th device with
                // the i-th captured list and each controller with its slot index.
                AssignAllSwitchLegs(enclosureDevices, switchlegsAssignedToSwitchLegController);
            }
            else
            {
                // Only the first contained model of interface type is used. If none exists,
                // nothing is added and the RPMs are not moved.
                var containedModelInfo = panel.ModelInfo.ContainedModelInfoList?.FirstOrDefault(x=>x.HeldModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.DgpInterface)?.HeldModelInfo;

                if (containedModelInfo is not null)
                {
                    panel.AddNewDevice(containedModelInfo);
                    // Runs after AddNewDevice so that GetFirstMIOrQSLinkOfQSInterface can find the
                    // new interface's link.
                    MoveRPMToLegacyPanelInterface(panel);
                }
            }
        }

        /// <summary>
        /// Adds dynamic interface to the contained device based on contained model info in panel.
        /// </summary>
        /// <param name="panel">panel or power pack </param>
        public static void AddQSInterfaceForSpecGradePanel(EnclosureModelView panel)
        {
            // The list is copied because each card is deleted inside the loop below.
            List<DeviceModelViewBase> specGradeCards = panel.DeviceModelViewCollection.Where(d => d.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.SpecificationGradeCard).ToList<DeviceModelViewBase>();

            var containedModelInfo = panel.ModelInfo.ContainedModelInfoList?.FirstOrDefault(x => x.HeldModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.DgpInterface)?.HeldModelInfo;

            if (containedModelInfo is not null)
            {
                // Example: a panel with two specification grade cards gets two new interfaces, one
                // per card.
                for (var i = 0; i < specGradeCards.Count; i++)
                {
                    DeviceModelViewBase specGradeCard = specGradeCards[i];
                    // Each card gets its own new interface, which receives only the GP cards
                    // linked to that card.
                    var legacyPanelInterface = panel.AddNewDevice(containedModelInfo);

                    // Moves the GP cards first, while the card and its link still exist to
                    // identify them.
                    MoveGPCardOfSPICardToLegacyPanelInterface(panel, specGradeCard, legacyPanelInterface);
                    specGradeCard.Delete();
                }
            }
        }

        /// <summary>
        /// Moves RPM of contained into Dynamic GP interface
        /// </summary>
        /// <param name="panel">Legacy GP Panel</param>
        public static void MoveRPMToLegacyPanelInterface(EnclosureModelView panel)
        {
            // This query is lazy, so it is evaluated inside AssignRPMOnQSInterface, before the
            // delete below.
            var rpms = panel.DeviceModelViewCollection.Where(d => d.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.SequentialControlUnitUniversal);

            AssignRPMOnQSInterface(panel, rpms);

            // Only the first device matching any of the three types is deleted.
            panel.DeviceModelViewCollection.FirstOrDefault(d => d.EnclosureDeviceInfo.EnclosureDeviceType is EnclosureDeviceType.TimeClockInterface or EnclosureDeviceType.MultiplexBlock or EnclosureDeviceType.SwitchLegDistribution )?.Delete();
        }

        /// <summary>
        /// Track all switch legs currently assigned in swicthlegcontrollers and then unassign
        /// </summary>
        /// <param name="enclosureDevices">Contained cards within a panel or power pack</param>
        /// <returns></returns>
        public static List<List<SwitchLeg>> UnassignAllSwitchLegs(this IEnumerable<EnclosureDevice> enclosureDevices)
        {
            // There is one inner list per device, in enumeration order, and one entry per
            // controller.
            var switchlegsAssignedToSwitchLegController = new List<List<SwitchLeg>>();

            //Figure out what switch legs are assigned to switch leg controllers as there can be SPI cards
            //assigned to other SLCs on the panel
            foreach (EnclosureDevice enDevice in enclosureDevices)
            {
                var switchLegs = new List<SwitchLeg>();
                foreach (SwitchLegController switchLegController in enDevice.GetSwitchLegControllers())
                {
                    SwitchLeg switchLeg = switchLegController.AssignedSwitchLeg;
                    if (switchLeg is not null)
                        switchLegController.UnassignSwitchLeg(switchLeg);
                    // A null is added for controllers that had no switch leg, so list indices stay
                    // aligned with the controller slots used by AssignAllSwitchLegs.
                    switchLegs.Add(switchLeg);
                }
                switchlegsAssignedToSwitchLegController.Add(switchLegs);
            }

            return switchlegsAssignedToSwitchLegController;
        }

        /// <summary>
        /// Assign all swicth leg controllers that were assigned to switch legs prior to this operation
        /// </summary>
        /// <param name="enclosureDevices">Contained cards within a panel or power pack</param>
        /// <param name="switchlegsAssignedToSwitchLegController">Enclosure device to switchleg controller mapping prior to this operation</param>
        public static void AssignAllSwitchLegs(this IEnumerable<EnclosureDevice> enclosureDevices, List<List<SwitchLeg>> switchlegsAssignedToSwitchLegController)
        {
            //Remember what switch legs were assigned to switchlegcontroller for cards that remained in panel
            for (var enclosureIndex = 0; enclosureIndex < enclosureDevices.Count(); enclosureIndex++)
            {
                 // Each captured list's length bounds the controller index. The device at that
                 // index must have at least as many controllers, or the indexer throws.
                 for (var switchLegIndex = 0; switchLegIndex < switchlegsAssignedToSwitchLegController[enclosureIndex].Count; switchLegIndex++)
                {
                    SwitchLeg switchLeg = switchlegsAssignedToSwitchLegController[enclosureIndex][switchLegIndex];
                    // Null entries mark controllers that were empty before and stay unassigned.
                    if (switchLeg is not null)
                    {
                        enclosureDevices.ElementAt(enclosureIndex).ObservableSwitchLegControllers[switchLegIndex].AssignSwitchLeg(switchLeg);
                    }
                }
            }
        }

        private static void DeleteUnusedQSInterface(EnclosureModelView panel)
        {
            // The query is copied to a list, so deleting interfaces does not change the sequence
            // being iterated.
            foreach (var qsInterface in panel.DeviceModelViewCollection.Where(d => d.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.DgpInterface).ToList())
            {
                //Delete the dynamic QS Interface if there are no switchlegs assigned to it
                if (qsInterface.SwitchLegControllerModelViewCollection.All(s => s.AssignedSwitchLeg == null))
                    qsInterface.Delete();
            }
        }

        private static LinkModelView GetFirstMIOrQSLinkOfQSInterface(EnclosureModelView panel)
        {
            LinkModelView firstLink = null;
            // Only the first interface device in the collection is considered.
            var qsInterface = panel.DeviceModelViewCollection.FirstOrDefault(d => d.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.DgpInterface);
            if (qsInterface is not null)
                firstLink = qsInterface.LinkNodeModelViewCollection.OrderBy(linkNode => linkNode.SortOrder).FirstOrDefault(x => x.LinkType is LinkType.MultiplexSerial or LinkType.QuiklookSerial)?.LinkAssignedTo;

            return firstLink;
        }

        private static void MoveGPCardOfSPICardToLegacyPanelInterface(EnclosureModelView panel, DeviceModelViewBase spiCard, DeviceModelViewBase interfaceForLegacyPanel)
        {
            var spiCardLink = spiCard.LinkNodeModelViewCollection.FirstOrDefault(ln => ln.LinkType == LinkType.SpcPair)?.LinkAssignedTo;

            // A GP card belongs to the specification grade card when both share the link assigned
            // to the card's SpcPair node.
            var gpCardsOfSPI = panel.DeviceModelViewCollection.Where(d => d.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.EqsGpCard4 && d.LinkNodeResponsibleForLinkAssignment.LinkAssignedTo == spiCardLink).ToList();

            var linkNode = interfaceForLegacyPanel.LinkNodeModelViewCollection.FirstOrDefault(ln => ln.LinkType == LinkType.SpcPair);

            // If the new interface has no SpcPair node, the GP cards are left where they are.
            if (linkNode is not null)
            {
                foreach (var gpCard in gpCardsOfSPI)
                {
                    // The card's first link node is detached from its current link, then the
                    // device is assigned to the interface's SpcPair link.
                    gpCard.LinkNodeResponsibleForLinkAssignment.LinkAssignedTo?.UnassignLinkNode(gpCard.LinkNodeModelViewCollection.FirstOrDefault(), true);
                    ((EnclosureDeviceModelView)gpCard).AssignDeviceToLink(linkNode.LinkAssignedTo, true);
                }
            }
        }

        private static void AssignRPMOnQSInterface(EnclosureModelView panel,IEnumerable<DeviceModelViewBase> rpms)
        {
            var firstLink = GetFirstMIOrQSLinkOfQSInterface(panel);

            foreach (var rpm in rpms)
            {
                // RPMs already on the target link are skipped, so running the move twice changes
                // nothing.
                if (rpm.LinkNodeResponsibleForLinkAssignment.LinkAssignedTo != firstLink)
                {
                    rpm.LinkNodeResponsibleForLinkAssignment.LinkAssignedTo?.UnassignLinkNode(rpm.LinkNodeModelViewCollection.FirstOrDefault(), true);

                    // assigning to first null link not supported by assign device link
                    if(firstLink is not null)
                    {
                        ((EnclosureDeviceModelView)rpm).AssignDeviceToLink(firstLink, true);
                        // The RPM's address on the link is set equal to its position in the
                        // enclosure. Example: an RPM in position 3 gets address 3.
                        rpm.LinkNodeResponsibleForLinkAssignment.AddressOnLink = ((EnclosureDeviceModelView)rpm).Position;
                    }

                }
            }
        }
    }
}
