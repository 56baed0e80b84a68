/*
 * Fault status and fault type of a climate device, decoded from two consecutive bytes of the
 * protocol stream. A default instance has both enums at their zero value.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.HVAC;
using System;

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    [Serializable]
    public struct HVACFaultStatusInfo
    {
        private HVACFaultTypeEnum faultType;

        private HVACFaultStatusEnum faultStatus;
        
        /// <summary>
        /// Reads two bytes from the reader, leaving it positioned after them.
        /// </summary>
        public HVACFaultStatusInfo(GulliverProtocolReader reader)
        {
            // The status comes first in the stream and the type second. Swapping these reads would
            // put each value in the wrong field.
            faultStatus = (HVACFaultStatusEnum)reader.ReadByte();
            faultType = (HVACFaultTypeEnum)reader.ReadByte();
        }
        
        public HVACFaultTypeEnum FaultType
        {
            get
            {
                return this.faultType;
            }
        }

        public HVACFaultStatusEnum FaultStatus
        {
            get
            {
                return this.faultStatus;
            }
        }
    }
}
