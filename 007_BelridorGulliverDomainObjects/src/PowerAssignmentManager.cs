/*
 * Manages which devices on a link draw power from which power supply outputs, by walking the
 * sibling nodes of TLinks in SortOrder. GetNodesOnWhichPowerFlowsAndCanBeFlow is the central walk:
 * it steps from a supply toward higher or lower sort order and classifies each node with
 * GetNodePowerState. It descends into branch nodes, climbs out to the owning branch node, and
 * stops at nodes fed by another supply. The reachability, unpowering and nearby-supply queries are
 * built on that walk and on GetAllNearbyPowerSupply. After a move, RearrangePowerAfterMove drops
 * the moved device's old assignment, tries nearby supplies through RearrangeDeviceUsingPowerNode,
 * then unassigns devices each nearby supply can no longer reach. All state lives in the output
 * assignments of the domain objects, plus one static flag that gates every lower-order retry.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// POWER ASSIGNMENT MANAGER
    /// </summary>
    public static class PowerAssignmentManager
    {
        /// <summary>
        /// Shared, mutable, process-wide switch read in this class only by RearrangePowerAfterMove;
        /// when false, a device that cannot be powered from a supply in the higher sort order
        /// direction is not retried in the lower sort order direction.
        /// </summary>
        public static bool IsUpstreamPowerEnabledInDeviceRearrangement = true;

        /// <summary>
        /// Get list of all devices that are getting power from a power supply link node, atleast one time. Tracks within branch and outside branch both.
        /// </summary>
        /// <param name="powerSupplyTLinkNode">TLinkNode that represents power supply tlinknode</param>
        /// <returns>The devices within the link that are powered or can be powered by powerSupplyTLinkNode</returns>
        public static List<DomainDeviceBase> GetDevicesWithInLinkThatArePoweredAndCanBePoweredBy(this TLinkNode powerSupplyTLinkNode)
        {
            // Runs the walk in both directions and keeps device nodes only; each direction's walk
            // collects the starting supply node, so its device appears twice, which does not
            // affect the Contains checks made on this list here.
            return powerSupplyTLinkNode.GetLinkNodesWithInLinkThatArePoweredAndCanBePoweredBy(SearchDirection.Both).Where(node => node.TLinkNodeType == TLinkNodeType.Device).Select(node => node.Device).ToList();
        }

        /// <summary>
        /// Get list of all link nodes that are getting power from a power supply link node, atleast one time. Tracks both within a link and outside link as well.
        /// </summary>
        /// <param name="powerSupplyTLinkNode">The power supply t link node.</param>
        /// <param name="searchDirection">The search direction.</param>
        /// <returns>The link nodes within the link that are powered or can be powered by powerSupplyTLinkNode</returns>
        public static List<TLinkNode> GetLinkNodesWithInLinkThatArePoweredAndCanBePoweredBy(this TLinkNode powerSupplyTLinkNode, SearchDirection searchDirection = SearchDirection.Both)
        {
            // A node that is null, carries no device, or whose device model has no PowerSupplyInfo
            // is not a supply, so the result is an empty list rather than an exception.
            if(powerSupplyTLinkNode == null || powerSupplyTLinkNode.Device == null || powerSupplyTLinkNode.Device.ModelInfo.PowerSupplyInfo == null)
            {
                return new List<TLinkNode>();
            }

            List<TLinkNode> nodesThatCanBePowered = new List<TLinkNode>();

            // Downward selects the walk toward higher SortOrder (inHigherLinkOrderDirection true)
            // and Upward the walk toward lower SortOrder; the mask test lets a combined value run
            // both, and the two lists are simply concatenated. stopAtUnpower stays false, so each
            // walk also includes the first unpowered device it meets as a node that can be
            // powered.
            if ((searchDirection & SearchDirection.Downward) == SearchDirection.Downward)
            {
                nodesThatCanBePowered.AddRange(GetNodesOnWhichPowerFlowsAndCanBeFlow(powerSupplyTLinkNode, powerSupplyTLinkNode, true));
            }

            if ((searchDirection & SearchDirection.Upward) == SearchDirection.Upward)
            {
                nodesThatCanBePowered.AddRange(GetNodesOnWhichPowerFlowsAndCanBeFlow(powerSupplyTLinkNode, powerSupplyTLinkNode, false));
            }

            return nodesThatCanBePowered;
        }

        /// <summary>
        /// Determines whether [is any power supply giving power from] [the specified source t link nodes].
        /// </summary>
        /// <param name="sourceTLinkNodes">The source t link nodes.</param>
        /// <param name="destinationTLinkNodes">The destination t link nodes.</param>
        /// <returns>true if power in be given any of the power supply in sourceTLinkNodes to destinationTLinkNodes</returns>
        public static bool IsAnyPowerSupplyGivingPowerFrom(IEnumerable<TLinkNode> sourceTLinkNodes, IEnumerable<TLinkNode> destinationTLinkNodes)
        {
            // Tries every source/destination pair and returns true on the first pair where a
            // supply gathered on the source side already powers a device next to the destination
            // that lies outside the destination-side set; null inputs, or no such pair, give
            // false.
            if (sourceTLinkNodes != null && destinationTLinkNodes != null)
            {
                List<ILinkAssignable> sourcePowerDevices = new List<ILinkAssignable>();
                List<ILinkAssignable> destinationDevices = new List<ILinkAssignable>();
                List<ILinkAssignable> notPoweredMDevices = new List<ILinkAssignable>();
                DomainDeviceBase sourceDevice = null;
                DomainDeviceBase destinationDevice = null;

                foreach (TLinkNode sourceNode in sourceTLinkNodes)
                {
                    var sourceLink = sourceNode.GetAncestorObject(ObjectType.Link) as Link;
                    sourceDevice = sourceNode.TLinkNodeType == TLinkNodeType.Device ? sourceNode.Device : null;

                    foreach (TLinkNode destinationNode in destinationTLinkNodes)
                    {
                        // The three scratch lists are reused for every pair, so they must be
                        // emptied first or devices from an earlier pair would leak into this
                        // pair's intersection.
                        destinationDevices.Clear();
                        notPoweredMDevices.Clear();
                        sourcePowerDevices.Clear();

                        var destinationLink = destinationNode.GetAncestorObject(ObjectType.Link) as Link;
                        destinationDevice = destinationNode.TLinkNodeType == TLinkNodeType.Device ? destinationNode.Device : null;

                        // Pairs on different links are never considered; on the same link, two
                        // device nodes are compared only when one of them is a supply or both
                        // already draw from the same non-null output.
                        if (sourceLink == destinationLink
                            && (sourceDevice == null || destinationDevice == null || sourceDevice.IsPowerSupplyDevice() || destinationDevice.IsPowerSupplyDevice()
                                || (sourceDevice.PowerSupplyOutputAssignedTo != null && sourceDevice.PowerSupplyOutputAssignedTo == destinationDevice.PowerSupplyOutputAssignedTo)))
                        {
                            if (sourceNode.BelridorParent == destinationNode.BelridorParent)
                            {
                                // When the source comes first, the destination side is every
                                // device on the link outside the source's descendants on this
                                // TLink; otherwise it is the source's descendants. The supplies
                                // within that side form the source supply set.
                                if (sourceNode.SortOrder < destinationNode.SortOrder)
                                {
                                    destinationDevices.AddRange(sourceLink.DevicesOnLink.Except(((TLink)sourceNode.BelridorParent).GetDescendantDevicesOnLink(sourceNode, false)));
                                }
                                else
                                {
                                    destinationDevices.AddRange(((TLink)sourceNode.BelridorParent).GetDescendantDevicesOnLink(sourceNode));
                                }

                                sourcePowerDevices.AddRange(destinationDevices.Where(device => device.IsPowerSupplyDevice()).OfType<ILinkAssignable>());
                            }
                            else
                            {
                                // With different parents, a branch node is paired only with a node
                                // in that branch's first child TLink, and any other such pair is
                                // skipped with continue; when neither node is a branch node,
                                // sourcePowerDevices stays empty, so the check below cannot match.
                                if (sourceNode.TLinkNodeType == TLinkNodeType.Link)
                                {
                                    if (!sourceNode.ObservableChildTLinks[0].ObservableChildTLinkNodes.Contains(destinationNode))
                                    {
                                        continue;
                                    }

                                    // Supplies found among the destination's descendants in the
                                    // branch are removed from the source set. GetPowerSupplyDevice
                                    // yields null for an unpowered non-supply device, so the set
                                    // can hold null, which never matches an owner below.
                                    var chosenChildren = ((TLink)destinationNode.BelridorParent).GetDescendantDevicesOnLink(destinationNode);
                                    destinationDevices.AddRange(((TLink)sourceNode.BelridorParent).GetAllNeighbourDevices(sourceNode).Except(new List<DomainDeviceBase>() { destinationDevice }));
                                    sourcePowerDevices.AddRange(destinationDevices.OfType<DomainDeviceBase>().Select(device => GetPowerSupplyDevice(device)).Except(chosenChildren));
                                }
                                else if (destinationNode.TLinkNodeType == TLinkNodeType.Link)
                                {
                                    if (!destinationNode.ObservableChildTLinks[0].ObservableChildTLinkNodes.Contains(sourceNode))
                                    {
                                        continue;
                                    }

                                    // The source device alone is the destination side, and the
                                    // supplies among the source's descendants on its TLink are the
                                    // source supplies.
                                    destinationDevices.Add(sourceNode.Device);
                                    sourcePowerDevices.AddRange(((TLink)sourceNode.BelridorParent).GetDescendantDevicesOnLink(sourceNode).Where(device => device.IsPowerSupplyDevice()));
                                }
                            }

                            // Neighbours of the destination that are not in destinationDevices are
                            // mapped to the devices owning their assigned outputs; an element
                            // shared with sourcePowerDevices means a source-side supply feeds one
                            // of them.
                            notPoweredMDevices.AddRange(((TLink)destinationNode.BelridorParent).GetAllNeighbourDevices(destinationNode).Except(destinationDevices));
                            var sourcePowerSupplyAssignedTo = notPoweredMDevices.Where(device => device.PowerSupplyOutputAssignedTo != null && device.PowerSupplyOutputAssignedTo.BelridorParent != null).Select(device => device.PowerSupplyOutputAssignedTo.BelridorParent).OfType<DomainDeviceBase>();

                            if (sourcePowerDevices.Intersect(sourcePowerSupplyAssignedTo).Any())
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Unpowers all devices that are powered by powerSupplyTLinkNode from the node.in pointed direction. If power is not flowing in pointed direction,
        /// search for power link nodes will not be done.
        /// </summary>
        /// <param name="powerSupplyTLinkNode">The power supply t link node.</param>
        /// <param name="searchDirection">The search direction.</param>
        /// <param name="unpowerFromPowerSupplyTlink">if set to <c>true</c> [unpower from power supply tlink].</param>
        public static void UnpowerAllDevicesOfPowerSupply(
            TLinkNode powerSupplyTLinkNode,
            SearchDirection searchDirection,
            bool unpowerFromPowerSupplyTlink = false)
        {
            // Same guard as the reachability query: any node that is not a supply makes this a
            // no-op.
            if(powerSupplyTLinkNode == null || powerSupplyTLinkNode.Device == null || powerSupplyTLinkNode.Device.ModelInfo.PowerSupplyInfo == null)
            {
                return;
            }

            List<TLinkNode> nodesThatCanBePowered = new List<TLinkNode>();
            // Here stopAtUnpower is true, so each walk stops at the first unpowered node instead
            // of including it, and only nodes on the supply's current power path are collected.
            if ((searchDirection & SearchDirection.Downward) == SearchDirection.Downward)
            {
                nodesThatCanBePowered.AddRange(GetNodesOnWhichPowerFlowsAndCanBeFlow(powerSupplyTLinkNode, powerSupplyTLinkNode, true, true));
            }

            if ((searchDirection & SearchDirection.Upward) == SearchDirection.Upward)
            {
                nodesThatCanBePowered.AddRange(GetNodesOnWhichPowerFlowsAndCanBeFlow(powerSupplyTLinkNode, powerSupplyTLinkNode, false, true));
            }

            nodesThatCanBePowered.ForEach((node) =>
            {
                // Nodes inside a PowerSupplyTLink, and branch nodes that contain one, keep their
                // assignment unless unpowerFromPowerSupplyTlink is true;
                // UnpowerDeviceFromPowerSupply itself ignores branch nodes and unassigned devices.
                if (unpowerFromPowerSupplyTlink || (node.IsChildOfPowerSupplyTLink() == null && !node.ObservableChildTLinks.Any(childTLink => childTLink.ObjectType == ObjectType.PowerSupplyTLink)))
                {
                    UnpowerDeviceFromPowerSupply(node);
                }
            });
        }

        /// <summary>
        /// Rearranges the power after a device move is complete
        /// </summary>
        /// <param name="tLinkNode">The t link node.</param>
        public static void RearrangePowerAfterMove(TLinkNode tLinkNode)
        {
            // Only device nodes are handled; for a moved branch node every assignment stays as it
            // was.
            if (tLinkNode.TLinkNodeType == TLinkNodeType.Device)
            {
                if (tLinkNode.Device.ModelInfo.PowerSupplyInfo == null)
                {
                    // A device on a device-specific plugin output keeps that output; only the
                    // devices that the nearby supplies can no longer reach are cleaned up.
                    if (tLinkNode.Device.PowerSupplyOutputAssignedTo != null && tLinkNode.Device.PowerSupplyOutputAssignedTo.IsDeviceSpecificPluginPowerSupplyOutput)
                    {
                        GetAllNearbyPowerSupply(tLinkNode).ForEach(powerNode => UnpowerAllNotReachableDevicesFromPowerSupply(powerNode));
                    }
                    else
                    {
                        // The previous supply's node is reachable only through
                        // PowerSupplyOutputAssignedTo, so it must be read before the assignment is
                        // dropped; it is then tried first so the device can return to the supply
                        // it had.
                        TLinkNode nodeToVisitFirst = null;
                        if (tLinkNode.Device.PowerSupplyOutputAssignedTo != null)
                        {
                            nodeToVisitFirst = ((DomainDeviceBase)tLinkNode.Device.PowerSupplyOutputAssignedTo.BelridorParent).GetVisibleTLinkNodeForDevice();
                            UnpowerDeviceFromPowerSupply(tLinkNode);
                        }

                        // GetAllNearbyPowerSupply returns a Distinct over a list it has already
                        // filled, so the Contains, Except and ForEach below re-enumerate the same
                        // set even though assignments change in between. The device is now
                        // unassigned, so supplies come only from its neighbours.
                        var theClosestPowerNode = GetAllNearbyPowerSupply(tLinkNode);

                        if (nodeToVisitFirst != null && theClosestPowerNode.Contains(nodeToVisitFirst))
                        {
                            // The higher sort order direction is tried first; the lower one only
                            // runs when that fails and the static flag allows it.
                            if (!RearrangeDeviceUsingPowerNode(tLinkNode, nodeToVisitFirst, true) && IsUpstreamPowerEnabledInDeviceRearrangement)
                            {
                                RearrangeDeviceUsingPowerNode(tLinkNode, nodeToVisitFirst, false);
                            }
                        }

                        // Other nearby supplies are tried, excluding the previous one; when there
                        // was none, the Except of a null entry removes nothing.
                        // TryToGivePowerFromGivenDirection does nothing once the device has an
                        // output, so after an earlier success both calls are no-ops.
                        if (!TryToGivePowerFromGivenDirection(tLinkNode, theClosestPowerNode.Except(new List<TLinkNode>() { nodeToVisitFirst }), true) && IsUpstreamPowerEnabledInDeviceRearrangement)
                        {
                            TryToGivePowerFromGivenDirection(tLinkNode, theClosestPowerNode.Except(new List<TLinkNode>() { nodeToVisitFirst }), false);
                        }

                        // Each nearby supply then drops devices its walk no longer reaches; shade
                        // enclosure devices are kept because unpowerShades defaults to false.
                        theClosestPowerNode.ForEach(powerNode => UnpowerAllNotReachableDevicesFromPowerSupply(powerNode));
                    }
                }
                else if (tLinkNode.Device.ModelInfo.PowerSupplyInfo != null)
                {
                    // For a moved supply, every other nearby supply first drops devices it can no
                    // longer reach, shades included. The moved supply then drops its own chain
                    // toward higher sort order, stopping at the first unpowered node, before
                    // PowerAllDevicesFromPowerSupplyingDevice runs on it, so those releases happen
                    // before it powers again.
                    GetAllNearbyPowerSupply(tLinkNode).ForEach((powerNode) =>
                    {
                        if (powerNode != tLinkNode)
                        {
                            UnpowerAllNotReachableDevicesFromPowerSupply(powerNode, true);
                        }
                    });

                    UnpowerAllDevicesOfPowerSupply(tLinkNode, SearchDirection.Downward);
                    tLinkNode.PowerAllDevicesFromPowerSupplyingDevice();
                }
            }
        }

        /// <summary>
        /// Gets the nearest power supply node from given node.
        /// </summary>
        /// <param name="tLinkNode">The t link node.</param>
        /// <returns>The nearest power supply TLinknode</returns>
        public static TLinkNode GetNearestPowerSupplyNodeFromCurrentNode(TLinkNode tLinkNode)
        {
            // Walks toward lower SortOrder from the node itself, skipping branch nodes, and
            // resolves only the first device node found. The search ends there even when that
            // device has no supply, so the result can be null while a device further down has one;
            // a null input or no device before the start of the TLink also gives null.
            TLinkNode node = null;

            if (tLinkNode != null)
            {
                var link = tLinkNode.GetAncestorObject(ObjectType.Link) as Link;
                TLinkNode currentNode = tLinkNode;

                do
                {
                    if (currentNode.TLinkNodeType == TLinkNodeType.Device)
                    {
                        node = GetPowerSupplyFromDevice(currentNode.Device, link);
                        break;
                    }

                    currentNode = currentNode.GetNextLowerNode();
                } while (currentNode != null);
            }

            return node;
        }

        /// <summary>
        /// Gets all the nearby power TLinknodes.
        /// </summary>
        /// <param name="tLinkNode">The t link node.</param>
        /// <returns>The close power supply TLinknodes</returns>
        public static IEnumerable<TLinkNode> GetAllNearbyPowerSupply(TLinkNode tLinkNode)
        {
            List<TLinkNode> nodes = new List<TLinkNode>();

            if (tLinkNode != null)
            {
                var link = tLinkNode.GetAncestorObject(ObjectType.Link) as Link;
                // For a branch node, the first node of its first child TLink stands in for it; an
                // empty branch yields no device and so no supply of its own.
                var device = tLinkNode != null ? ((tLinkNode.TLinkNodeType == TLinkNodeType.Device) ? tLinkNode.Device : (tLinkNode.ObservableChildTLinks.Any() && tLinkNode.ObservableChildTLinks[0].ObservableChildTLinkNodes.Any() ? tLinkNode.ObservableChildTLinks[0].ObservableChildTLinkNodes[0].Device : null)) : null;

                if (device != null)
                {
                    var powerNode = GetPowerSupplyFromDevice(device, link);
                    if (powerNode != null)
                    {
                        nodes.Add(powerNode);
                    }
                }

                // The lower walk adds the supply of each next-lower node's representative device
                // and keeps going only across branch nodes, ending after the first device node.
                // When no representative is found, at the start of the TLink or at an empty
                // branch, the search recurses from the owning branch node, so supplies on the
                // enclosing TLink are included.
                TLinkNode currentNode = tLinkNode;
                do
                {
                    var nextLowerNode = currentNode.GetNextLowerNode();

                    var lowerDevice = nextLowerNode != null ? ((nextLowerNode.TLinkNodeType == TLinkNodeType.Device) ? nextLowerNode.Device : (nextLowerNode.ObservableChildTLinks[0].ObservableChildTLinkNodes.Count > 0 ? nextLowerNode.ObservableChildTLinks[0].ObservableChildTLinkNodes[0].Device : null)) : null;

                    if (lowerDevice != null)
                    {
                        var lowerPowerNode = GetPowerSupplyFromDevice(lowerDevice, link);

                        if (lowerPowerNode != null)
                        {
                            nodes.Add(lowerPowerNode);
                        }
                    }
                    else
                    {
                        var group = currentNode.BelridorParent.BelridorParent as TLinkNode;
                        if (group != null)
                        {
                            nodes.AddRange(GetAllNearbyPowerSupply(group));
                        }
                    }

                    currentNode = nextLowerNode;
                } while (currentNode != null && currentNode.TLinkNodeType == TLinkNodeType.Link);

                // The higher walk mirrors the lower one but never climbs to the enclosing TLink.
                // Example: children [PS(0), A(1), branch B(2), C(3)] starting from C give C's
                // supply, then B's representative's supply, then A's supply, and A being a device
                // ends the lower walk; the higher walk finds nothing above C.
                currentNode = tLinkNode;
                do
                {
                    var nextHigherNode = currentNode.GetNextHigherNode();

                    var higherDevice = nextHigherNode != null ? ((nextHigherNode.TLinkNodeType == TLinkNodeType.Device) ? nextHigherNode.Device : (nextHigherNode.ObservableChildTLinks[0].ObservableChildTLinkNodes.Count > 0 ? nextHigherNode.ObservableChildTLinks[0].ObservableChildTLinkNodes[0].Device : null)) : null;

                    if (higherDevice != null)
                    {
                        var higherPowerNode = GetPowerSupplyFromDevice(higherDevice, link);

                        if (higherPowerNode != null)
                        {
                            nodes.Add(higherPowerNode);
                        }
                    }

                    currentNode = nextHigherNode;
                } while (currentNode != null && currentNode.TLinkNodeType == TLinkNodeType.Link);
            }

            // A supply reached from several neighbours is listed once.
            return nodes.Distinct();
        }

        /// <summary>
        /// Unpowers all not reachable devices from power supply.
        /// </summary>
        /// <param name="powerSupplyTLinkNode">The power supply TLink node.</param>
        public static void UnpowerAllNotReachableDevicesFromPowerSupply(TLinkNode powerSupplyTLinkNode, bool unpowerShades = false)
        {
            // Same guard as the other supply queries: any node that is not a supply makes this a
            // no-op.
            if(powerSupplyTLinkNode == null || powerSupplyTLinkNode.Device == null || powerSupplyTLinkNode.Device.ModelInfo.PowerSupplyInfo == null)
            {
                return;
            }

            // Recomputed from the current layout, so it reflects the move; the walk does not stop
            // at unpowered nodes, so the first unpowered device in each direction also counts as
            // reachable.
            List<DomainDeviceBase> updatedDevicesThatCanTakePower = powerSupplyTLinkNode.GetDevicesWithInLinkThatArePoweredAndCanBePoweredBy();

            foreach (var powerSupplyOutput in GetPowerSupplyOutputs(powerSupplyTLinkNode))
            {
                // ToList takes a copy of the matches before any unassigning starts. Shade
                // enclosure devices are kept unless unpowerShades is true, and device-specific
                // plugin assignments outside a PowerSupplyTLink survive because
                // UnpowerDeviceFromPowerSupply skips them.
                powerSupplyOutput.ObservableAssignedPowerDrawnDevices.Where((DomainDeviceBase poweredDevice) => !updatedDevicesThatCanTakePower.Contains(poweredDevice) &&
                                                                        (unpowerShades ? true : !poweredDevice.IsShadeEnclosureDevice())).ToList()
                                                                         .ForEach((DomainDeviceBase device) => UnpowerDeviceFromPowerSupply(device.GetVisibleTLinkNodeForDevice()));
            }
        }

        /// <summary>
        /// Gets the power supply outputs.
        /// </summary>
        /// <param name="powerSupplyTLinkNode">The power supply TLink node.</param>
        /// <returns>The power supply outputs</returns>
        public static IEnumerable<PowerSupplyOutput> GetPowerSupplyOutputs(TLinkNode powerSupplyTLinkNode)
        {
            // The outputs come from one of three sources, checked in order. A node inside a
            // PowerSupplyTLink uses that TLink's single output; a processor uses the
            // AssociatedPowerSupplyOutput of the link's owner node; any other device lists its own
            // outputs by ascending OutputNumber. Null outputs are filtered out, and a node with no
            // device outside a PowerSupplyTLink gives an empty sequence.
            List<PowerSupplyOutput> powerOutputs = new List<PowerSupplyOutput>();
            var commonPowerSupply = powerSupplyTLinkNode.BelridorParent as PowerSupplyTLink;
            if (commonPowerSupply != null)
            {
                powerOutputs.Add(commonPowerSupply.PowerSupplyOutput);
            }
            else if (powerSupplyTLinkNode.Device != null)
            {
                if (powerSupplyTLinkNode.Device.IsProcessor)
                {
                    var link = powerSupplyTLinkNode.GetAncestorObject(ObjectType.Link) as Link;
                    powerOutputs.Add(link.GetOwnerLinkNode().AssociatedPowerSupplyOutput);
                }
                else
                {
                    powerOutputs.AddRange(powerSupplyTLinkNode.Device.ObservablePowerSupplyOutputs.OrderBy(powerSupplyOutputOfDevice => powerSupplyOutputOfDevice.OutputNumber));
                }
            }

            return powerOutputs.Where(pso => pso != null);
        }

        /// <summary>
        /// Does nothing and returns false when the device already has an output, which makes repeat
        /// calls in RearrangePowerAfterMove no-ops. In the higher direction, a success on a supply
        /// with no PowerSupplyTLink children also runs PowerAllDevicesFromPowerSupplyingDevice on
        /// that supply and ends the loop; otherwise the loop continues and the returned flag is the
        /// result for the last supply tried.
        /// </summary>
        private static bool TryToGivePowerFromGivenDirection(TLinkNode tLinkNode, IEnumerable<TLinkNode> powerSupplyTLinkNodes, bool inHigherLinkOrderDirection)
        {
            bool isOk = false;
            if (tLinkNode.Device.PowerSupplyOutputAssignedTo == null)
            {
                foreach (var powerNode in powerSupplyTLinkNodes)
                {
                    isOk = RearrangeDeviceUsingPowerNode(tLinkNode, powerNode, inHigherLinkOrderDirection);
                    if (isOk && inHigherLinkOrderDirection && !powerNode.ObservableChildTLinks.OfType<PowerSupplyTLink>().Any())
                    {
                        powerNode.PowerAllDevicesFromPowerSupplyingDevice();
                        break;
                    }
                }
            }

            return isOk;
        }

        private static bool RearrangeDeviceUsingPowerNode(TLinkNode tLinkNode, TLinkNode powerNode, bool inHigherLinkOrderDirection)
        {
            // A shade enclosure device is eligible wherever it sits; any other device only if the
            // non-stopping walk from the supply in this direction reaches its node.
            if ((tLinkNode.Device != null && tLinkNode.Device.IsShadeEnclosureDevice()) || powerNode.GetNodesOnWhichPowerFlowsAndCanBeFlow(powerNode, inHigherLinkOrderDirection).Contains(tLinkNode))
            {
                // First fit over the supply's outputs. An output qualifies when it belongs to the
                // PowerSupplyTLink the device sits in; an output outside any PowerSupplyTLink
                // qualifies when its owner shares an assigned link with the device or the output
                // already lists the device.
                var freePowerOutput = GetPowerSupplyOutputs(powerNode).FirstOrDefault((powerOutput) =>
                {
                    var temporaryPowerSupply = powerOutput.GetPowerSupplyTLink();
                    var ancestor = tLinkNode.GetAncestorObject(ObjectType.PowerSupplyTLink);
                    bool isInSameCommonPowerSupply = (temporaryPowerSupply != null && temporaryPowerSupply == ancestor);

                    return isInSameCommonPowerSupply ||
                        (temporaryPowerSupply == null &&
                            (((DomainDeviceBase)powerOutput.BelridorParent).GetLinksAssignedTo().Intersect(tLinkNode.Device.GetLinksAssignedTo()).Any() ||
                             powerOutput.ObservableAssignedPowerDrawnDevices.Contains(tLinkNode.Device)));
                });

                // A compatible shade enclosure takes over a plain output: every device currently
                // on it is unassigned first, iterating over a ToList copy of the assigned devices.
                if (freePowerOutput != null && freePowerOutput.GetPowerSupplyTLink() == null && tLinkNode.Device != null && tLinkNode.Device.IsShadeEnclosureDevice()
                    && tLinkNode.Device.IsDeviceCompatibleWithPowerSupply(freePowerOutput.BelridorParent as DomainDeviceBase))
                {
                    foreach (DomainDeviceBase assignedShade in freePowerOutput.ObservableAssignedPowerDrawnDevices.ToList())
                    {
                        freePowerOutput.UnassignPowerDrawnDevice(assignedShade);
                    }
                }

                var linkForShade = tLinkNode.BelridorParent as TLink;
                // CanDeviceSupplyPower checks capacity, a positive draw and compatibility, and
                // fails for a null output.
                if (CanDeviceSupplyPower(freePowerOutput, tLinkNode.Device))
                {
                    freePowerOutput.AssignPowerDrawnDevice(tLinkNode.Device);
                    return true;
                }
                else if (freePowerOutput != null && !linkForShade.GetDescendantDevicesOnLink(tLinkNode).Contains(freePowerOutput.BelridorParent))
                {
                    // SortOrder + 1 is used as an index into ObservableChildTLinkNodes, so the
                    // TLink's sort orders are expected to match list positions.
                    List<TLinkNode> allDevicesSharingPowerSupply = GetAllPowerDrawingDevicesofSamePowerSupplyOutputBelowCurrentNode(linkForShade, tLinkNode.SortOrder + 1, freePowerOutput);
                    if (allDevicesSharingPowerSupply.Count > 0)
                    {
                        // Example: with [D1, D2, D3] collected and room only after two releases,
                        // D3 is unassigned and the check fails, then D2 is unassigned and the
                        // check passes, so the device is assigned and D1 keeps its output. If
                        // capacity never suffices, every collected device is left unassigned and
                        // false is returned.
                        for (int index = allDevicesSharingPowerSupply.Count - 1; index >= 0; --index)
                        {
                            var poweredNode = allDevicesSharingPowerSupply[index];
                            if (poweredNode.Device.PowerSupplyOutputAssignedTo != null)
                            {
                                var commonPowerSupply = poweredNode.Device.PowerSupplyOutputAssignedTo.GetPowerSupplyTLink();
                                poweredNode.Device.PowerSupplyOutputAssignedTo.UnassignPowerDrawnDevice(poweredNode.Device);
                            }

                            if (CanDeviceSupplyPower(freePowerOutput, tLinkNode.Device) && freePowerOutput.IsRemainingPowerAvailableForDevice(tLinkNode.Device))
                            {
                                freePowerOutput.AssignPowerDrawnDevice(tLinkNode.Device);
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Scans the TLink from startIndex toward higher positions and collects non-supply device
        /// nodes assigned to powerSupplyOutput. A device node that does not match ends this TLink's
        /// scan; a branch node is entered at position 0 of its first child TLink, where a mismatch
        /// ends only that nested scan. Example: [X, D1(out), branch holding D2(out), D3(other)]
        /// scanned from 1 gives [D1, D2].
        /// </summary>
        private static List<TLinkNode> GetAllPowerDrawingDevicesofSamePowerSupplyOutputBelowCurrentNode(TLink tLinkToTraverse, int startIndex, PowerSupplyOutput powerSupplyOutput)
        {
            // Holds the child count, the exclusive upper bound of the scan.
            int sortOrderOfCurrent = tLinkToTraverse.ObservableChildTLinkNodes.Count;
            List<TLinkNode> allPowerSuppyingDevices = new List<TLinkNode>();

            for (int nodeIndex = startIndex; nodeIndex < sortOrderOfCurrent; ++nodeIndex)
            {
                var childNode = tLinkToTraverse.ObservableChildTLinkNodes[nodeIndex];
                if (childNode.TLinkNodeType == TLinkNodeType.Device
                  && childNode.Device.ModelInfo.PowerSupplyInfo == null
                  && childNode.Device.PowerSupplyOutputAssignedTo != null
                  && childNode.Device.PowerSupplyOutputAssignedTo == powerSupplyOutput)
                {
                    allPowerSuppyingDevices.Add(childNode);
                }
                else
                {
                    if (childNode.TLinkNodeType != TLinkNodeType.Link)
                    {
                        return allPowerSuppyingDevices;
                    }

                    allPowerSuppyingDevices.AddRange(GetAllPowerDrawingDevicesofSamePowerSupplyOutputBelowCurrentNode(childNode.GetChildTLinks()[0], 0, powerSupplyOutput));
                }
            }

            return allPowerSuppyingDevices;
        }

        /// <summary>
        /// True only when an output exists, has remaining capacity for the device, the device has a
        /// positive PowerDrawFromLink, and the device is compatible with the output's owner device;
        /// a device with zero draw is therefore never assigned by this class.
        /// </summary>
        internal static bool CanDeviceSupplyPower(PowerSupplyOutput powerSupplyOutput, DomainDeviceBase device)
        {
            return powerSupplyOutput != null
                && device != null
                && powerSupplyOutput.IsRemainingPowerAvailableForDevice(device)
                && device.PowerDrawFromLink > 0
                && device.IsDeviceCompatibleWithPowerSupply(powerSupplyOutput.BelridorParent as DomainDeviceBase);
        }

        /// <summary>
        /// Unassigns the device of the node from the power supply output it draws power from.
        /// </summary>
        /// <param name="tLinkNode"></param>
        private static void UnpowerDeviceFromPowerSupply(TLinkNode tLinkNode)
        {
            // Null nodes, branch nodes and unassigned devices are ignored.
            if (tLinkNode != null && tLinkNode.TLinkNodeType == TLinkNodeType.Device && tLinkNode.Device.PowerSupplyOutputAssignedTo != null)
            {
                // Device-specific plugin outputs are left in place unless the node sits inside a
                // PowerSupplyTLink; every other output is released.
                if (!tLinkNode.Device.PowerSupplyOutputAssignedTo.IsDeviceSpecificPluginPowerSupplyOutput || tLinkNode.IsChildOfPowerSupplyTLink() != null)
                {
                    tLinkNode.Device.PowerSupplyOutputAssignedTo.UnassignPowerDrawnDevice(tLinkNode.Device);
                }
            }
        }

        /// <summary>
        /// The assignment is checked first, so a supply device that itself draws from another
        /// output resolves to that other supply's node. An unassigned supply resolves to its own
        /// node and an unassigned non-supply device to null; the node is looked up within the given
        /// link.
        /// </summary>
        private static TLinkNode GetPowerSupplyFromDevice(DomainDeviceBase device, Link link)
        {
            TLinkNode powerNode = null;
            if (device != null)
            {
                if (device.PowerSupplyOutputAssignedTo != null)
                {
                    powerNode = ((DomainDeviceBase)device.PowerSupplyOutputAssignedTo.BelridorParent).GetVisibleTLinkNodeForDevice(link);
                }
                else if (device.ModelInfo.PowerSupplyInfo != null)
                {
                    powerNode = device.GetVisibleTLinkNodeForDevice(link);
                }
            }

            return powerNode;
        }

        /// <summary>
        /// Gets the nodes on which power flows.
        /// </summary>
        /// <param name="tlinkNode">The tlink node.</param>
        /// <param name="powerSupplyTLinkNode">The power supply t link node.</param>
        /// <param name="inHigherLinkOrderDirection">if set to <c>true</c> [in higher link order direction].</param>
        /// <returns>Nodes on which power flows</returns>
        private static IEnumerable<TLinkNode> GetNodesOnWhichPowerFlow(
            this TLinkNode tlinkNode,
            TLinkNode powerSupplyTLinkNode,
            bool inHigherLinkOrderDirection)
        {
            // Variant of the walk that stops at unpowered nodes, so it follows only the existing
            // power path.
            return GetNodesOnWhichPowerFlowsAndCanBeFlow(tlinkNode, powerSupplyTLinkNode, inHigherLinkOrderDirection, true);
        }

        private static List<TLinkNode> GetNodesOnWhichPowerFlowsAndCanBeFlow(
            this TLinkNode tlinkNode,
            TLinkNode powerSupplyTLinkNode,
            bool inHigherLinkOrderDirection,
            bool stopAtUnpower = false)
        {
            // Each step classifies the current node for the selected supply device, then decides
            // whether to collect it, descend into it and keep walking.
            List<TLinkNode> nodesThatCanBePowered = new List<TLinkNode>();

            if (tlinkNode != null)
            {
                var currentNode = tlinkNode;

                do
                {
                    bool shouldContinue = true;

                    var nodePowerState = currentNode.GetNodePowerState(powerSupplyTLinkNode.Device);
                    switch (nodePowerState)
                    {
                        // Unpowered and same-source nodes are collected unless stopAtUnpower
                        // rejects an unpowered one. A branch node is entered at the first node of
                        // its first child TLink, walking higher, and never stops the sibling walk;
                        // a device stops it when unpowered. Example: walking higher over [PS,
                        // A(same), B(unpowered), C(same)] collects PS, A and B but never reaches
                        // C.
                        case NodePowerState.UnPowered:
                        case NodePowerState.PoweredBySameSource:
                            if (stopAtUnpower && nodePowerState == NodePowerState.UnPowered)
                            {
                                shouldContinue = false;
                            }
                            else
                            {
                                nodesThatCanBePowered.Add(currentNode);
                                if (currentNode.TLinkNodeType == TLinkNodeType.Link)
                                {
                                    // FirstOrDefault may yield null for an empty branch; the
                                    // recursive call then returns an empty list through the null
                                    // check at the top.
                                    var childNode = currentNode.GetChildTLinks().First().GetChildTLinkNodes().FirstOrDefault();
                                    nodesThatCanBePowered.AddRange(childNode.GetNodesOnWhichPowerFlowsAndCanBeFlow(powerSupplyTLinkNode, true, stopAtUnpower));
                                }
                                else
                                {
                                    shouldContinue = nodePowerState != NodePowerState.UnPowered;
                                }
                            }

                            break;
                        // Only the origin supply is collected and passed through, and each of its
                        // child TLinks is walked from its first node; any other supply ends the
                        // walk uncollected.
                        case NodePowerState.IsPowerSource:
                            shouldContinue = currentNode == powerSupplyTLinkNode;
                            if (shouldContinue)
                            {
                                nodesThatCanBePowered.Add(currentNode);

                                currentNode.GetChildTLinks().ForEach((childTLinkNode) =>
                                {
                                    var childNode = childTLinkNode.GetChildTLinkNodes().FirstOrDefault();
                                    if (childNode != null)
                                    {
                                        nodesThatCanBePowered.AddRange(childNode.GetNodesOnWhichPowerFlowsAndCanBeFlow(powerSupplyTLinkNode, true, stopAtUnpower));
                                    }
                                });
                            }

                            break;
                        // Nodes fed by another supply end the walk and are not collected. Unknown,
                        // which GetNodePowerState never returns, falls to default and keeps
                        // walking.
                        case NodePowerState.PoweredByOtherSource:
                            shouldContinue = false;
                            break;
                        default:
                            break;
                    }

                    var nextTLinkNode = shouldContinue ? (inHigherLinkOrderDirection ? currentNode.GetNextHigherNode() : currentNode.GetNextLowerNode()) : null;

                    // Reaching the start of a TLink while walking lower climbs to the owning
                    // branch node. Unless another supply feeds that node, the walk continues on
                    // the enclosing TLink from its neighbours in both directions, and the branch
                    // node is added only when that finds something; a missing neighbour yields
                    // nothing because of the null check at the top.
                    if (nextTLinkNode == null && !inHigherLinkOrderDirection && shouldContinue)
                    {
                        var grandParent = currentNode.BelridorParent.BelridorParent as TLinkNode;
                        if (grandParent != null)
                        {
                            nodePowerState = grandParent.GetNodePowerState(powerSupplyTLinkNode.Device);
                            if (nodePowerState != NodePowerState.PoweredByOtherSource)
                            {
                                List<TLinkNode> nodesOnGrandParentLink = new List<TLinkNode>();
                                nodesOnGrandParentLink.AddRange(grandParent.GetNextHigherNode().GetNodesOnWhichPowerFlowsAndCanBeFlow(powerSupplyTLinkNode, true, stopAtUnpower));
                                nodesOnGrandParentLink.AddRange(grandParent.GetNextLowerNode().GetNodesOnWhichPowerFlowsAndCanBeFlow(powerSupplyTLinkNode, false, stopAtUnpower));
                                if (nodesOnGrandParentLink.Any())
                                {
                                    nodesThatCanBePowered.Add(grandParent);
                                    nodesThatCanBePowered.AddRange(nodesOnGrandParentLink);
                                }
                            }
                        }
                    }


                    currentNode = nextTLinkNode;
                } while (currentNode != null);

                // Branch nodes at the end of the list, after which nothing was collected, are
                // trimmed; the first two entries are never removed because the loop stops at index
                // 1.
                for (int index = nodesThatCanBePowered.Count - 1; index > 1 && nodesThatCanBePowered[index].TLinkNodeType == TLinkNodeType.Link; --index)
                {
                    nodesThatCanBePowered.RemoveAt(index);
                }
            }

            return nodesThatCanBePowered;
        }

        /// <summary>
        /// Gets the state of the node power.
        /// </summary>
        /// <param name="tLinkNode">The t link node.</param>
        /// <param name="selectedPowerSupply">The selected power supply.</param>
        /// <returns>The state of power in node</returns>
        private static NodePowerState GetNodePowerState(this TLinkNode tLinkNode, DomainDeviceBase selectedPowerSupply)
        {
            // Unknown is only the initial value; every path below replaces it.
            NodePowerState powerState = NodePowerState.Unknown;

            // For a device node, any supply model counts as a source, whichever supply was
            // selected; otherwise the owner of the assigned output decides between same and other
            // source.
            if (tLinkNode.TLinkNodeType == TLinkNodeType.Device)
            {
                if (tLinkNode.Device.ModelInfo.PowerSupplyInfo != null)
                {
                    powerState = NodePowerState.IsPowerSource;
                }
                else if (tLinkNode.Device.PowerSupplyOutputAssignedTo == null)
                {
                    powerState = NodePowerState.UnPowered;
                }
                else if (tLinkNode.Device.PowerSupplyOutputAssignedTo.BelridorParent == selectedPowerSupply)
                {
                    powerState = NodePowerState.PoweredBySameSource;
                }
                else
                {
                    powerState = NodePowerState.PoweredByOtherSource;
                }
            }
            else
            {
                // A branch node takes its state from a supply whose power crosses it. The ancestor
                // devices, the descendant devices on the same TLink and the devices of its first
                // child TLink are compared in the pairs ancestor/descendant, ancestor/child and
                // descendant/child. The first supply found linking a pair decides the state, and
                // none found means unpowered.
                TLink tlinkToProcess = (TLink)tLinkNode.BelridorParent;
                List<DomainDeviceBase> allDevicesInAncestorLink = tlinkToProcess.GetAncestorDevicesOnLink(tLinkNode, false).ToList();
                List<DomainDeviceBase> allDevicesInDescendantLink = tlinkToProcess.GetDescendantDevicesOnLink(tLinkNode, false).ToList();

                TLink firstChildLink = tLinkNode.GetChildTLinks().First();
                List<DomainDeviceBase> allDevicesInGrandChildLink;
                // An empty first child TLink contributes no devices, so only the
                // ancestor/descendant pair can find a supply.
                if (firstChildLink.ObservableChildTLinkNodes.Any())
                {
                    allDevicesInGrandChildLink = firstChildLink.GetDescendantDevicesOnLink(firstChildLink.ObservableChildTLinkNodes.First()).ToList();
                }
                else
                {
                    allDevicesInGrandChildLink = new List<DomainDeviceBase>();
                }

                DomainDeviceBase sourcePowerSupply = GetPowerSupplyInBetween(allDevicesInAncestorLink, allDevicesInDescendantLink);
                if (sourcePowerSupply == null)
                {
                    sourcePowerSupply = GetPowerSupplyInBetween(allDevicesInAncestorLink, allDevicesInGrandChildLink);
                }

                if (sourcePowerSupply == null)
                {
                    sourcePowerSupply = GetPowerSupplyInBetween(allDevicesInDescendantLink, allDevicesInGrandChildLink);
                }

                if (sourcePowerSupply == null)
                {
                    powerState = NodePowerState.UnPowered;
                }
                else if (sourcePowerSupply == selectedPowerSupply)
                {
                    powerState = NodePowerState.PoweredBySameSource;
                }
                else
                {
                    powerState = NodePowerState.PoweredByOtherSource;
                }
            }

            return powerState;
        }

        /// <summary>
        /// Looks for a device in one group whose assigned output is owned by, or shared with, a
        /// device of the other group, searching sourceDevices first and then destinationDevices. It
        /// returns the owner of the matched device's output, or null when either list is empty or
        /// nothing links them. Example: an ancestor device A on an output of supply P, with P among
        /// the descendants, returns P.
        /// </summary>
        private static DomainDeviceBase GetPowerSupplyInBetween(List<DomainDeviceBase> sourceDevices, List<DomainDeviceBase> destinationDevices)
        {
            DomainDeviceBase sourceObject = null;

            if (sourceDevices.Any() && destinationDevices.Any())
            {
                sourceObject = sourceDevices.Distinct().FirstOrDefault(sourceDevice => sourceDevice.PowerSupplyOutputAssignedTo != null &&
                                                                                       destinationDevices.Any(destinationDevice => destinationDevice == sourceDevice.PowerSupplyOutputAssignedTo.BelridorParent || destinationDevice.PowerSupplyOutputAssignedTo == sourceDevice.PowerSupplyOutputAssignedTo));

                if (sourceObject == null)
                {
                    sourceObject = destinationDevices.Distinct().FirstOrDefault(destinationDevice => destinationDevice.PowerSupplyOutputAssignedTo != null &&
                                                                                                     sourceDevices.Any(sourceDevice => sourceDevice == destinationDevice.PowerSupplyOutputAssignedTo.BelridorParent || sourceDevice.PowerSupplyOutputAssignedTo == destinationDevice.PowerSupplyOutputAssignedTo));
                }
            }

            if (sourceObject == null)
            {
                return null;
            }

            return (DomainDeviceBase)sourceObject.PowerSupplyOutputAssignedTo.BelridorParent;
        }

        /// <summary>
        /// Gets the next higher node.
        /// </summary>
        /// <param name="tLinkNode">The t link node.</param>
        /// <returns>Next higher TlinkNode</returns>
        private static TLinkNode GetNextHigherNode(this TLinkNode tLinkNode)
        {
            // FirstOrDefault without sorting relies on ObservableChildTLinkNodes being in
            // ascending SortOrder; otherwise the first larger SortOrder found need not be the next
            // one. The result is null for the last node.
            return (tLinkNode.BelridorParent as TLink).ObservableChildTLinkNodes.FirstOrDefault(item => item.SortOrder > tLinkNode.SortOrder);
        }

        /// <summary>
        /// Gets the next lower node.
        /// </summary>
        /// <param name="tLinkNode">The t link node.</param>
        /// <returns>Next Lower TLinkNode</returns>
        private static TLinkNode GetNextLowerNode(this TLinkNode tLinkNode)
        {
            // Sorts explicitly, so it returns the node with the largest SortOrder below this one
            // whatever the list order; the result is null for the first node.
            return (tLinkNode.BelridorParent as TLink).ObservableChildTLinkNodes.OrderByDescending(ln => ln.SortOrder).FirstOrDefault(item => item.SortOrder < tLinkNode.SortOrder);
        }

        /// <summary>
        /// Gets the device itself if it is a power supply, otherwise the owner of the power supply output it is assigned to.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        private static DomainDeviceBase GetPowerSupplyDevice(DomainDeviceBase device)
        {
            // Returns null for a non-supply device with no assigned output.
            if (device.IsPowerSupplyDevice())
            {
                return device;
            }
            else if (device.PowerSupplyOutputAssignedTo != null)
            {
                return device.PowerSupplyOutputAssignedTo.BelridorParent as DomainDeviceBase;
            }

            return null;
        }

        /// <summary>
        /// Classification of a node relative to one selected supply device, produced by
        /// GetNodePowerState and consumed by the walk.
        /// </summary>
        private enum NodePowerState
        {
            Unknown,
            UnPowered,
            IsPowerSource,
            PoweredBySameSource,
            PoweredByOtherSource
        }
    }
}
