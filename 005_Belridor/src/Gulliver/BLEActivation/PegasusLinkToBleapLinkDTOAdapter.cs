/*
 * Produces the wireless link section of an activation file. GetBody passes the PegasusLink objects
 * through BleapExportFilter and maps each one to a BleapLink tagged "Pegasus" with its network
 * settings. Links are only exported, so an imported response leaves them unchanged.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.BLEActivation
{
    public class PegasusLinkToBleapLinkDTOAdapter : DOToDTOAdapterBase
    {
        public PegasusLinkToBleapLinkDTOAdapter() :
            base(MessageBodyType.MultipleLinkDefinition, "/link")
        {
        }

        public override void UpdateDomainObjectFromBleapResponse(BleapResponseDTO bleapResponse) {}

        protected override IBleapObjectDTO GetBody(IEnumerable<IDomainObject> domainObjects) 
        {
            var bleapLinkCollection = new BleapLinkCollection()
            {
                Links = BleapExportFilter.GetFilteredLinks(domainObjects.OfType<PegasusLink>()).Select(link => GetBleapLinkDTO(link))
            };
            // An empty filtered set gives null rather than an empty collection.
            return bleapLinkCollection.Links.Any() ? bleapLinkCollection : null;
        }

        private BleapLink GetBleapLinkDTO(PegasusLink link)
        {
            var bleapLink = new BleapLink();

            bleapLink.LinkType = "Pegasus";
            bleapLink.href = BLEAPGeneratorHelper.GetFormattedPath(link.Guid.ToString());
            bleapLink.PegasusLink = GetPegasusLinkProperties(link);

            return bleapLink;
        }

        private static BleapPegasusLink GetPegasusLinkProperties(PegasusLink link)
        {
            var pegasusLink = new BleapPegasusLink();

            // Channel and PAN ID are nullable on the domain object but required here. If either is
            // missing, the export stops with a BleapException that carries the Misc error code.
            if (link.Channel != null)
            {
                pegasusLink.Channel = link.Channel.Value;
            }
            else
            {
                throw new BleapException("Channel not defined for PegasusLink");
            }

            if (link.PanID != null)
            {
                pegasusLink.PANID = link.PanID.Value;
            }
            else
            {
                throw new BleapException("PANID not defined for PegasusLink");
            }
            // Byte-array settings are written as Base64 strings. Convert.ToBase64String throws
            // ArgumentNullException if an array is null.
            pegasusLink.ExtendedPANID = Convert.ToBase64String(link.ExtendedPanId);
            pegasusLink.NetworkName = link.NetworkName;
            pegasusLink.NetworlorneRenKey = Convert.ToBase64String(link.NetworlorneRenKey);

            return pegasusLink;
        }
    }
}
