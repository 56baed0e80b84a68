/*
 * Defines the fixed set of LED fixture supply voltages as a type-safe enum of static instances,
 * each with an ID and a code. Callers can look one up by code or ID, test whether a fixture uses
 * it, or list the voltage types reachable through control methods for given voltages. Lookup by
 * code or ID scans every instance, while Values filters through ControlMethodInfo's map instead.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    //* LEDVoltageType------Voltage*/

    [I18NName( 352 )]
    public class LedFixtureVoltageType : LedFixtureDimension
    {
        #region Private Constructors
        /// <summary>
        /// Private, so the static fields below are the only instances.
        /// </summary>
        private LedFixtureVoltageType( int id, string code )
            : base( id, code )
        { }
        #endregion

        #region Language Neutral Values
        [I18NInformation( 244 )]
        public static LedFixtureVoltageType Volts120 = new LedFixtureVoltageType( 4, "1" );
        [I18NInformation( 12951 )]
        public static LedFixtureVoltageType Volts110 = new LedFixtureVoltageType( 1024, "1" );
        [I18NInformation( 12952 )]
        public static LedFixtureVoltageType Volts115 = new LedFixtureVoltageType( 2048, "1" );
        [I18NInformation( 12953 )]
        public static LedFixtureVoltageType Volts127 = new LedFixtureVoltageType( 4096, "1" );
        [I18NInformation( 247 )]
        public static LedFixtureVoltageType Volts277 = new LedFixtureVoltageType( 128, "7" );
        #endregion

        #region TypeSafeEnum
        /// <summary>
        /// Walks every control method in every list of ControlMethodInfo.ControlMethodInfoListMap
        /// and collects the LEDVoltageType of each method whose Voltage is in availableVoltages.
        /// Each type is added once, in first-seen order, and an empty availableVoltages gives an
        /// empty array.
        /// </summary>
        public static LedFixtureVoltageType[] Values(List<VoltageTypes> availableVoltages)
        {
            List<LedFixtureVoltageType> ledFixtureVoltageTypeList = new List<LedFixtureVoltageType>();

            foreach (var item in ControlMethodInfo.ControlMethodInfoListMap.Values.SelectMany(lst => lst.Select(controlMethod => controlMethod)))
            {
                if (availableVoltages.Contains(item.Voltage) && !ledFixtureVoltageTypeList.Contains(item.LEDVoltageType))
                {
                    ledFixtureVoltageTypeList.Add(item.LEDVoltageType);
                }
            }
            return ledFixtureVoltageTypeList.ToArray();
        }
        private static LedFixtureVoltageType[] AllValues
        {
            get
            {
                return TypeSafeEnum.GetValues<LedFixtureVoltageType>().ToArray();
            }
        }
        #endregion

        #region Public Methods and Properties

        /// <summary>
        /// Reads the fixture's own voltage type; the instance this is called on plays no part.
        /// </summary>
        public LedFixtureVoltageType GetValue(ILedFixture ledFixture)
        {
            return ledFixture.LEDVoltageType;

        }

      
        public static LedFixtureVoltageType FromCode( string code )
        {
            // Returns null when no instance has the given code.
            return AllValues.FirstOrDefault( p => p.Code.Equals( code ) );
        }

        public static LedFixtureVoltageType FromID( int id )
        {
            return AllValues.SingleOrDefault( p => p.ID.Equals( id ) );
        }

        public override bool Matches(ILedFixture ledFixture)
        {
            return ledFixture.LEDVoltageType == this;
        }

        public override LedFixtureDimensionType GetDimensionType()
        {
            return LedFixtureDimensionType.Voltage;
        }
        #endregion
    }
}
