/*
 * Carries one set of power readings: total power, energy savings by strategy, maximum power,
 * maximum dimmable load and HVAC power. ReadFrom decodes a set from the protocol stream, and
 * WriteTo encodes it in exactly the same field order, so the two methods must change together.
 * GetValue lets callers fetch a single reading by runtime property number, returned boxed as an
 * object.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using System;

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    public class PowerAndEnergySavingsData
    {
        #region Private members

        private UInt32 totalPower;
        private EnergySavingsByStrategyMap energySavingsByStrategy;
        private UInt32 maxPower;
        private UInt32 maximmableLoad;
        private UInt32 hvacPower;
        #endregion

        #region constructors
        /// <summary>
        /// Values are stored as given, with no range or null checks; a null savings map is accepted
        /// here, but WriteTo calls a method on it.
        /// </summary>
        public PowerAndEnergySavingsData( UInt32 totalPower, 
            EnergySavingsByStrategyMap energySavingsByStrategy,
            UInt32 maxPower,
            UInt32 maximumDimmableLoad,
            UInt32 hvacPower )
        {
            this.totalPower = totalPower;
            this.energySavingsByStrategy = energySavingsByStrategy;
            this.maxPower = maxPower;
            this.maximmableLoad = maximumDimmableLoad;
            this.hvacPower = hvacPower;
        }

        #endregion

        #region Properties

        public UInt32 TotalPower
        {
            get { return this.totalPower; }
        }
        public EnergySavingsByStrategyMap EnergySavingsByStrategy
        {
            get { return this.energySavingsByStrategy; }
        }
        public UInt32 MaxPower
        {
            get { return this.maxPower; }
        }

        public UInt32 MaxDimmableLoad
        {
            get { return this.maximmableLoad; }
        }

        public UInt32 HVACPower
        {
            get { return this.hvacPower; }
        }
        #endregion

        public static PowerAndEnergySavingsData ReadFrom( GulliverProtocolReader reader )
        {
            // The read order is the wire layout: a 32-bit total, the savings map read by its own
            // ReadFrom, then maximum power, maximum dimmable load and HVAC power, mirroring
            // WriteTo field for field.
            UInt32 totalPower = reader.ReadUInt32();
            EnergySavingsByStrategyMap energySavings = EnergySavingsByStrategyMap.ReadFrom( reader );
            UInt32 maxPower = reader.ReadUInt32();
            UInt32 maxDimmableLoad = reader.ReadUInt32();
            UInt32 hvacPower = reader.ReadUInt32();
            return new PowerAndEnergySavingsData( totalPower, energySavings, maxPower, maxDimmableLoad,hvacPower );
        }

        public void WriteTo( GulliverProtocolWriter writer )
        {
            writer.Write( this.TotalPower );
            this.EnergySavingsByStrategy.WriteTo( writer );
            writer.Write( this.MaxPower );
            writer.Write(this.MaxDimmableLoad);
            writer.Write( this.HVACPower );
        }

        public object GetValue( RuntimePropertyNumberEnum propertyNumber )
        {

            switch ( propertyNumber )
            {

                case RuntimePropertyNumberEnum.MaxPower:
                    return this.MaxPower;

                // AreaPower is answered with the total power field; there is no separate area
                // value.
                case RuntimePropertyNumberEnum.AreaPower:
                    return this.TotalPower;

                case RuntimePropertyNumberEnum.EnergySavingsByStrategy:
                    return this.EnergySavingsByStrategy;

                case RuntimePropertyNumberEnum.MaxDimmableLoad:
                    return this.MaxDimmableLoad;

                case RuntimePropertyNumberEnum.HVACPower:
                    return this.HVACPower;

                // Any property number without a case above throws, so callers may pass only the
                // five numbers handled here.
                default:
                    throw new ArgumentException();

            }
        }
    }
}
