/*
 * Catalogs how a fixture is dimmed or controlled. Which methods are offered depends on supply
 * voltage: Values takes the available voltages and collects every control method that
 * ControlMethodInfo pairs with one of them. FromCode and FromID search all four entries regardless
 * of voltage.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    [I18NName(2170)]
    public class LedFixtureControlMethodType : LedFixtureDimension
    {
        #region I18Nized Member Variables

        [I18NInformation(20985)]
        public static LedFixtureControlMethodType ThreeWire = new LedFixtureControlMethodType(1, "3");

        [I18NInformation(20986)]
        public static LedFixtureControlMethodType ForwardPhase = new LedFixtureControlMethodType(2, "F");

        [I18NInformation(21447)]
        public static LedFixtureControlMethodType Ecosystem = new LedFixtureControlMethodType(3, "E");

        [I18NInformation(34521)]
        public static LedFixtureControlMethodType Homeworks_Digital_Controller = new LedFixtureControlMethodType(4, "H0");

        #endregion

        private LedFixtureControlMethodType(int id, string code)
            : base(id, code)
        {
        }

        /// <summary>
        /// Flattens every list in ControlMethodInfoListMap, keeps entries whose Voltage is in
        /// availableVoltages, and adds each method once in first-seen order. Example: entries (A,
        /// ThreeWire), (B, ThreeWire) and (A, ForwardPhase) with voltages [A] give [ThreeWire,
        /// ForwardPhase]. An empty list gives an empty array, and a null list throws once any entry
        /// is checked.
        /// </summary>
        public static LedFixtureControlMethodType[] Values(List<VoltageTypes> availableVoltages)
        {
            var available = new List<LedFixtureControlMethodType>();
            foreach (var controlMethod in from lst in ControlMethodInfo.ControlMethodInfoListMap.Values
                                          from controlMethod in lst
                                          select controlMethod)
            {
                if (!availableVoltages.Contains(controlMethod.Voltage)) continue;
                // The same method may appear under several voltages or lists, and this check keeps
                // it only once.
                if (!available.Contains(controlMethod.ControlMethod))
                {
                    available.Add(controlMethod.ControlMethod);
                }
            }
            return available.ToArray();
        }

        private static LedFixtureControlMethodType[] AllValues
        {
            get { return TypeSafeEnum.GetValues<LedFixtureControlMethodType>().ToArray(); }
        }

        public LedFixtureControlMethodType GetValue(ILedFixture ledFixture)
        {
            // Ignores this entry and reads the fixture's own ControlMethod, so every instance
            // gives the same result for a given fixture.
            return ledFixture.ControlMethod;
        }

        public static LedFixtureControlMethodType FromCode(string code)
        {
            return AllValues.SingleOrDefault(p => p.Code.Equals(code));
        }

        public static LedFixtureControlMethodType FromID(int id)
        {
            return AllValues.SingleOrDefault(p => p.ID.Equals(id));
        }

        public override bool Matches(ILedFixture ledFixture)
        {
            return ledFixture.ControlMethod == this;
        }

        public override LedFixtureDimensionType GetDimensionType()
        {
            return LedFixtureDimensionType.ControlMethod;
        }
    }
}
