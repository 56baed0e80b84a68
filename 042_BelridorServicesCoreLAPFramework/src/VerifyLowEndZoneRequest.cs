/*
 * Zone request by xid for TestLowEndTrim, with a body built entirely by the base.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public class VerifyLowEndZoneRequest : ZoneLeapCommandRequestBase
    {
        public VerifyLowEndZoneRequest(string zoneXid)
            : base(zoneXid, LeapCommandTypes.TestLowEndTrim)
        {
        }
    }
}
