/*
 * Builds the link node section of an activation file, and writes claim data from an imported file
 * back onto cached link nodes. GetBody passes the PegasusLink node objects through
 * BleapExportFilter and maps each one to a BleapLinkNode using GetBleapLinkNodeDTO and
 * GetPegasusProperties. UpdateDomainObjectFromBleapResponse works the other way. For each node in
 * the response, it finds the cached PegasusLinkNode by the GUID in the node's href. It then copies
 * back only the claimer, the claim time and the IPv6 address.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.BLEActivation
{
    [BelridorLogging]
    public class LinkNodeDOToBleapLinkNodesDTOAdapter : DOToDTOAdapterBase
    {
        public LinkNodeDOToBleapLinkNodesDTOAdapter() :
            base(MessageBodyType.MultipleLinkNodeDefinition, "/linknodes")
        {
        }

        protected override IBleapObjectDTO GetBody(IEnumerable<IDomainObject> domainObjects)
        {
            var bleapLinkNodeDTO = new BleapLinkNodeCollection()
            {
                LinkNodes = BleapExportFilter.GetFilteredLinkNodes(domainObjects.OfType<PegasusLinkNode>()).Select(linkNode => GetBleapLinkNodeDTO(linkNode))
            };
            // LinkNodes is a lazy Select, so Any() maps at most the first filtered node. An empty
            // result returns null rather than an empty collection.
            return bleapLinkNodeDTO.LinkNodes.Any() ? bleapLinkNodeDTO : null;
        }

        public override void UpdateDomainObjectFromBleapResponse(BleapResponseDTO bleapResponse)
        {
            // The cast sits outside the per-node try, so a body of any other type throws to the
            // caller.
            var bleapLinkNodeCollection = (BleapLinkNodeCollection)bleapResponse.Body;
            PegasusLinkNode cachedLinkNode = null;

            bleapLinkNodeCollection.LinkNodes.ForEach(bleapLinkNode =>
            {
                try
                {
                    // The lookup gives null when no cached object has that GUID or when the object
                    // is not a PegasusLinkNode. Such nodes are skipped without logging.
                    cachedLinkNode = BLEAPGeneratorHelper.GetDomainObject(ObjectType.PegasusLinkNode, BLEAPGeneratorHelper.GetGuidFromPath(bleapLinkNode.href)) as PegasusLinkNode;
                    if (cachedLinkNode != null)
                    {
                        UpdateLinkNode(cachedLinkNode, bleapLinkNode);
                    }
                }
                catch (PreValidationException prevalException)
                {
                    Log.LogError("Error occurred while updating Pegasus Link Node with GUID - {LinkNodeGuid} from imported BLE actication file - {ErrorMessage}", cachedLinkNode.Guid, prevalException.Message);
                }
                catch (Exception ex)
                {
                    // Any other failure, such as a claimer GUID that cannot be parsed, is logged.
                    // The loop then goes on with the next node, so one bad entry does not stop the
                    // import.
                    Log.LogError(ex, "Error occurred while updating Pegasus Link Nodes from imported BLE actication file - {ErrorMessage}", ex.Message);
                }
            });
        }

        private void UpdateLinkNode(PegasusLinkNode cachedLinkNode, BleapLinkNode bleapLinkNode)
        {
            // we will update claimer, claimedtime and IPv6 address only
            var claimedTime = bleapLinkNode.PegasusProperties.UpdateRecord.UpdateTimestamp;
            // The fields are set one at a time, so a failure in a later step leaves the earlier
            // assignments on the cached node.
            cachedLinkNode.ClaimerGUID = Guid.Parse(bleapLinkNode.PegasusProperties.UpdateRecord.UpdaterGUID);
            // Only whole seconds are kept: a claim time of 10:15:42.750 comes back as
            // 10:15:42.000. The Utc text of ClaimedTime is not read.
            cachedLinkNode.UpdateClaimedTime(new DateTime(claimedTime.Year, claimedTime.Month, claimedTime.Day, claimedTime.Hour, claimedTime.Minute, claimedTime.Second, 0));
            cachedLinkNode.IPv6Address = bleapLinkNode.PegasusProperties.BLEAPIPv6Address;
        }

        private BleapLinkNode GetBleapLinkNodeDTO(PegasusLinkNode linkNode)
        {
            var bleapLinkNode = new BleapLinkNode();

            // The node's own href carries its GUID, and on import GetGuidFromPath takes that GUID
            // back out to find the cached node.
            bleapLinkNode.href = BLEAPGeneratorHelper.GetFormattedPath(linkNode.Guid.ToString());
            bleapLinkNode.BleapLinkNodeType = linkNode.LinkType.ToString();
            bleapLinkNode.Parent = new BleapBelridorParentDTO();
            bleapLinkNode.Parent.href = BLEAPGeneratorHelper.GetFormattedPath((linkNode.BelridorParent as IGloballyUniquelyIdentifiable).Guid.ToString());
            bleapLinkNode.PegasusProperties = GetPegasusProperties(linkNode);
            bleapLinkNode.BleapLink = new BleapBelridorParentDTO();
            bleapLinkNode.BleapLink.href = BLEAPGeneratorHelper.GetFormattedPath((linkNode.LinkAssignedTo as IGloballyUniquelyIdentifiable).Guid.ToString());

            return bleapLinkNode;
        }

        private PegasusProperties GetPegasusProperties(PegasusLinkNode linkNode)
        {
            var pegasusProperties = new PegasusProperties()
            {
                BLEAPIPv6Address = linkNode.IPv6Address,
                UpdateRecord = new UpdateRecord()
            };

            pegasusProperties.UpdateRecord.UpdaterGUID = linkNode.ClaimerGUID.ToString();
            // ClaimedTime keeps the date and the whole seconds of the node's claim time.
            pegasusProperties.UpdateRecord.UpdateTimestamp = new ClaimedTime(linkNode.ClaimedTime);

            return pegasusProperties;
        }

        private static ILogger<LinkNodeDOToBleapLinkNodesDTOAdapter> Log
        {
            get { return BelridorLogging<LinkNodeDOToBleapLinkNodesDTOAdapter>.Log; }
        }
    }
}
