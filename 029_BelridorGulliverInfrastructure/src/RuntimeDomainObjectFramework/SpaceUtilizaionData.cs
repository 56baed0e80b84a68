/*
 * Value type that pairs an optional utilized-space figure with a statistical weight. It is read
 * from and written to the protocol stream as a Single followed by a 16-bit integer.
 */
namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    using Infrastructure.CommunicationFramework.Protocol;
    using System;

    public struct SpaceUtilizaionData
    {
        public SpaceUtilizaionData(float? utilizedSpace, ushort statisticalWeight)
        {
            this.utilizedSpace = utilizedSpace;
            this.statisticalWeight = statisticalWeight;
        }

        public float? UtilizedSpace
        {
            get
            {
                return utilizedSpace;
            }
            set
            {
                if (utilizedSpace != value)
                {
                    utilizedSpace = value;
                }
            }
        }

        public ushort StatisticalWeight
        {
            get
            {
                return statisticalWeight;
            }
            set
            {
                if (statisticalWeight != value)
                {
                    statisticalWeight = value;
                }
            }
        }

        public override bool Equals(object obj)
        {
            if (obj is SpaceUtilizaionData)
            {
                SpaceUtilizaionData spaceUtilizaionData = (SpaceUtilizaionData)obj;
                // Nullable comparison: two null UtilizedSpace values are equal, while null and 0
                // are not.
                return spaceUtilizaionData.UtilizedSpace == UtilizedSpace && spaceUtilizaionData.StatisticalWeight == StatisticalWeight;
            }
            else
            {
                return false;
            }
        }

        public static SpaceUtilizaionData ReadFrom(GulliverProtocolReader reader)
        {
            // The value read is always a number, so UtilizedSpace is never null after ReadFrom.
            float? utilizedSpaceValue = reader.ReadSingle();
            // The signed 16 bits are cast to ushort. Outside a checked context the bit pattern is
            // kept, so a stored -1 comes back as 65535, which matches the ushort that WriteTo
            // writes.
            ushort statisticalWeightValue = (ushort)reader.ReadInt16();
            return new SpaceUtilizaionData(utilizedSpaceValue, statisticalWeightValue);
        }

        public void WriteTo(GulliverProtocolWriter writer)
        {
            // Convert.ToSingle turns a null UtilizedSpace into 0, so null does not survive the
            // stream and is read back as 0.
            writer.Write(Convert.ToSingle(this.UtilizedSpace));
            writer.Write(this.StatisticalWeight);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        private float? utilizedSpace;
        private ushort statisticalWeight;
    }
}
