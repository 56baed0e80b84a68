/*
 * Zone request by xid for TestHighEndTrim, with a body built entirely by the base.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class VerifyHighEndZoneRequest : ZoneLeapCommandRequestBase
    {
        public VerifyHighEndZoneRequest(string zoneXid)
            : base(zoneXid, LeapCommandTypes.TestHighEndTrim)
        {
        }
    }
}
