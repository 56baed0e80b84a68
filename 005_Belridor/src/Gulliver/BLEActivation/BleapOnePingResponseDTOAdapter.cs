/*
 * Answers the tool's ping at "/server/status/ping" by sending the version held in the version
 * field. It also supplies a validator that is built from that same Version object, so the version
 * it sends and the version it checks always match. It needs no domain objects and ignores replies.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.BLEActivation
{
    public class BleapOnePingResponseDTOAdapter : DOToDTOAdapterBase
    {
        private Version version = new Version(1, 109);
        public BleapOnePingResponseDTOAdapter() : base(MessageBodyType.OnePingResponse, "/server/status/ping")
        {
        }

        protected override IBleapObjectDTO GetBody(IEnumerable<Infrastructure.DomainObjectFramework.IDomainObject> domainObjects)
        {
            BleapOnePingResponseDTO ping = new BleapOnePingResponseDTO();
            ping.PingResponse = new BleapPingResponse();
            // Version(1, 109).ToString() gives "1.109". Parsing with the invariant culture turns
            // it into 1.109f, whatever the machine's locale.
            ping.PingResponse.LEAPVersion = float.Parse(version.ToString(), CultureInfo.InvariantCulture);
            return ping;
        }

        public override void UpdateDomainObjectFromBleapResponse(BleapResponseDTO bleapResponse)
        {

        }

        public override IEnumerable<IBleapDataValidator> GetDataValidators()
        {
            return new List<IBleapDataValidator>()
            {
                new BleapVersionDataValidator(this.version),
            };
        }
    }
}
