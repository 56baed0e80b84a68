/*
 * Chooses the processor a newly added device should be wired to, and gives processors short "P<n>"
 * labels. GetAutoAssignedProcessor ranks the non-deleted processors by how close they are to the
 * device's area. It takes the first one that owns a link the device can join with enough free
 * addresses, using the link types, family and product from FetchCompatibleLinksForDevice that
 * IsDeviceCompatibleWithLink checks. Each successful choice is kept in LastUsedProcessor and
 * reused when nothing fits. Labels stay cached per processor until ClearLabelCache or CleanUp
 * empties the cache, so it must be cleared when processors change or earlier labels keep being
 * returned.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using DeviceProduct = Belridor.Gulliver.Infrastructure.DomainObjectFramework.DeviceProduct;
using DeviceFamily = Belridor.Gulliver.Infrastructure.DomainObjectFramework.DeviceFamily;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Responsible for keeping track of the last assigned Processor across multiple auto-assignment operations
    /// </summary>
    /// <remarks>
    /// All the logic of auto-assignment and label retrieval for Processors is handled in this class
    /// </remarks>
    public class AutoLinkAssigmentManager : IAutoLinkAssigmentManager
    {
        /// <summary>
        /// Label cache keyed by processor, filled lazily by GetProcessorLabel and emptied only by
        /// ClearLabelCache.
        /// </summary>
        private readonly Dictionary<Processor, string> processorLabels = new Dictionary<Processor, string>();

        /// <summary>
        /// To Ensure this object is obtained from Project.AutoLinkAssignmentManager
        /// NO Constructor Injection to mitigate accidental creation
        /// </summary>
        internal AutoLinkAssigmentManager()
        {
        }

        /// <inheritdoc/>
        public Processor LastUsedProcessor { get; private set; }

        /// <inheritdoc/>
        public void ClearLabelCache()
        {
            processorLabels.Clear();
        }

        /// <inheritdoc/>
        public string GetProcessorLabel(Processor processor)
        {
            string processorLabel = string.Empty;
            if (processorLabels.ContainsKey(processor))
            {
                processorLabel = processorLabels[processor];
            }
            else
            {
                // Only the first processor system is used, and First throws if the project has
                // none. This numbering has no IsDeleted filter, unlike GetAutoAssignedProcessor.
                var processorSystem = Project.Fetch().AllProcessorSystems.First();
                var availableProcessors = processorSystem.GetAssignedProcessors().OrderBy(proc => proc.Id).ToArray();
                // The label is the 1-based position in Id order. For processors with Ids 3, 7 and
                // 9, Id 7 sits at index 1 and gets "P2". A processor not in the list gets index -1
                // and so "P0".
                processorLabel = $"P{(Array.IndexOf(availableProcessors, processor) + 1)}";
                processorLabels.Add(processor, processorLabel);
                
            }

            return processorLabel;
        }

        /// <inheritdoc/>
        public Processor GetAutoAssignedProcessor(Area area, ObjectType objectType, ModelInfo deviceModel = null, int numberOfFreeAddressRequired = 1)
        {
            Processor processorToAssign = null;
            var processorSystem = Project.Fetch().AllProcessorSystems.FirstOrDefault();
            // Lazy query that is re-run each time it is enumerated below (Count, First, Any and
            // the ordering step).
            IEnumerable<Processor> assignedProcessors = processorSystem?.GetAssignedProcessors().Where(proc => !proc.IsDeleted) ?? Enumerable.Empty<Processor>();

            // With exactly one processor, it is returned without checking link types or free
            // addresses.
            if (assignedProcessors.Count() == 1)
            {
                //Only one process is there in the project. Return that.
                processorToAssign = assignedProcessors.First();
            }
            else
            {
                processorToAssign = GetListOfProcessorsInOrder(area, assignedProcessors)
                    .FirstOrDefault((Processor processor) => IsDeviceCompatibleWithLink(processor, objectType, deviceModel, numberOfFreeAddressRequired));
            }

            if (processorToAssign == null)
            {
                // When no processor fits, the last successful choice is reused, seeded with the
                // first processor on the first call. Null comes back only if nothing was chosen
                // before and there are no processors.
                if (LastUsedProcessor == null && assignedProcessors.Any())
                {
                    LastUsedProcessor = assignedProcessors.First();
                }

                processorToAssign = LastUsedProcessor;
            }
            else
            {
                LastUsedProcessor = processorToAssign;
            }

            return processorToAssign;
        }

        /// <inheritdoc/>
        public void CleanUp()
        {
            ClearLabelCache();
        }

        /// <summary>
        /// Returns true when the device has no compatible link types, for example a null model that
        /// is not a legacy smart lamp. Otherwise the processor must own a link of a listed type
        /// with at least numberOfFreeAddressRequired free addresses, so a link with 0 free fails a
        /// request for 1.
        /// </summary>
        private bool IsDeviceCompatibleWithLink(Processor processor, ObjectType objectType, ModelInfo deviceModel, int numberOfFreeAddressRequired)
        {
            var isCompatible = true;
            var (compatibleLinkTypes, deviceFamily, deviceProductType) = FetchCompatibleLinksForDevice(objectType, deviceModel);
            if (compatibleLinkTypes.Any())
            {
                isCompatible = processor.GetOwnerLinks()
                    .Any((Link link) =>
                        compatibleLinkTypes.Contains(link.LinkInfo.LinkType) && 
                        !(link.GetNumberOfFreeAddressesOnLink(deviceFamily, deviceProductType) < numberOfFreeAddressRequired));
            }

            return isCompatible;
        }

        /// <summary>
        /// Legacy smart lamps accept only I_Link_Plus and keep default family and product. For a
        /// model, the types come from its non-owner link nodes. Family and product come from
        /// ControlStationDeviceInfo when present, else EnclosureDeviceInfo, and stay default when
        /// no types are listed.
        /// </summary>
        private (List<LinkType> compatibleLinkTypes, DeviceFamily deviceFamily, DeviceProduct deviceProductType) FetchCompatibleLinksForDevice(ObjectType objectType, ModelInfo deviceModel)
        {
            var compatibleLinkTypes = new List<LinkType>();
            DeviceFamily deviceFamily = default(DeviceFamily);
            DeviceProduct deviceProductType = default(DeviceProduct);

            if (objectType == ObjectType.SmartLamp)
            {
                compatibleLinkTypes.Add(LinkType.I_Link_Plus);
            }
            else if (deviceModel != null)
            {

                compatibleLinkTypes = deviceModel.LinkNodeInfoList
                .Where((LinkNodeInfo ln) => !ln.IsLinkOwner)
                .SelectMany((LinkNodeInfo ln) => ln.LinkInfoList)
                .Select((LinkInfo lni) => lni.LinkType)
                .Distinct()
                .ToList();

                if (compatibleLinkTypes.Any())
                {
                    deviceFamily = deviceModel.ControlStationDeviceInfo != null ?
                                   deviceModel.ControlStationDeviceInfo.DeviceFamilyType :
                                   deviceModel.EnclosureDeviceInfo.DeviceFamilyType;

                    deviceProductType = deviceModel.ControlStationDeviceInfo != null ?
                                        deviceModel.ControlStationDeviceInfo.DeviceProductType :
                                        deviceModel.EnclosureDeviceInfo.DeviceProductType;
                }
            }

            return (compatibleLinkTypes, deviceFamily, deviceProductType);
        }

        /// <summary>
        /// Orders processors as: those linked to the area, then those whose DefaultParentFloor
        /// equals the area's, then all the rest. Each later group skips processors already listed.
        /// A null area keeps the input order. Example: P1..P4, area linked to P3, floor shared with
        /// P1, gives P3, P1, P2, P4.
        /// </summary>
        private IEnumerable<Processor> GetListOfProcessorsInOrder(Area area, IEnumerable<Processor> allProcessors)
        {
            var processors = new List<Processor>();
            if (area != null)
            {
                var processorsAssignedOnParentArea = area.GetLinkedAssignedProcessors();
                processors.AddRange(processorsAssignedOnParentArea);

                var processorOnParentFloor = allProcessors
                    .Where((processor) => processor.DefaultParentFloor != null &&
                                          processor.DefaultParentFloor == area.DefaultParentFloor)
                    .Except(processors);
                processors.AddRange(processorOnParentFloor);
            }

            var remainingProcessors = allProcessors.Except(processors);
            processors.AddRange(remainingProcessors);

            return processors;
        }

    }
}
