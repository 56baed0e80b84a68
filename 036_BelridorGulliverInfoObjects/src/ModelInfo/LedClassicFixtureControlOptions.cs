/*
 * Lists the control options for LED classic fixtures as a type-safe enum. Each option pairs an ID
 * and code with the LoadType a fixture gets when it uses that option. Some entries are limited to
 * certain product types through ValidProductTypes, and Values asks TypeSafeEnum for the options of
 * the current product on every read. FromCode and FromID search whatever that call returns.
 */
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using System;
using System.Linq;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    [I18NName(I18NStringKey.Controls)]
    public class LedClassicFixtureControlOptions : LedClassicFixtureDimension
    {
        private LoadType fixtureLoadType;

        LedClassicFixtureControlOptions(int id, string code, LoadType loadType)
            : base(id, code)
        {
            this.fixtureLoadType = loadType;
        }

        /// <summary>
        /// Unlike the chassis finishes, this is not cached, so the result follows the current
        /// product each time. FromCode and FromID rebuild the array on every call.
        /// </summary>
        public static LedClassicFixtureControlOptions[] Values
        {
            get
            {
                return TypeSafeEnum.GetValuesForCurrentProduct<LedClassicFixtureControlOptions>().ToArray();
            }
        }

        /// <summary>
        /// The receiving instance is not used; the result is simply the control option of the
        /// fixture passed in.
        /// </summary>
        public LedClassicFixtureControlOptions GetValue(LedClassicFixtureInfo ledFixture)
        {
            return ledFixture.ControlOption;
        }

        /// <summary>
        /// NonDim, Ecosystem and Pulse have no ValidProductTypes attribute.
        /// </summary>
        [I18NInformation(I18NStringKey.NonDim)]
        public static LedClassicFixtureControlOptions NonDim = new LedClassicFixtureControlOptions(1, "N", LoadType.HiVoltageNonBelridorDriver);

        /// <summary>
        /// TwoWire and TwoWireQuantum share ID 2 and code "2" and differ only in product types and
        /// load type. If Values ever contained both, FromID(2) and FromCode("2") would throw from
        /// SingleOrDefault. The same applies to the two three-wire entries with ID 3 and code "3".
        /// </summary>
        [I18NInformation(I18NStringKey.TwoWire)]
        [ValidProductTypes(ProductTypes = new[] { ProductType.RadioRA2, ProductType.HWQSRadioRA2 })]
        public static LedClassicFixtureControlOptions TwoWire = new LedClassicFixtureControlOptions(2, "2", LoadType.HWQSNumRadioRA2);

        [I18NInformation(I18NStringKey.TwoWire)]
        [ValidProductTypes(ProductTypes = new[] { ProductType.QsPlatformSingleApplianceController, ProductType.QsPlatformSingleSpaController, ProductType.Quantum })]
        public static LedClassicFixtureControlOptions TwoWireQuantum = new LedClassicFixtureControlOptions(2, "2", LoadType.HWQS0toX10V);

        [I18NInformation(I18NStringKey.ThreeWire)]
        [ValidProductTypes(ProductTypes = new[] { ProductType.RadioRA2, ProductType.HWQSRadioRA2 })]
        public static LedClassicFixtureControlOptions ThreeWire = new LedClassicFixtureControlOptions(3, "3", LoadType.HWQSNumRadioRA2PiLo);

        [I18NInformation(I18NStringKey.ThreeWire)]
        [ValidProductTypes(ProductTypes = new[] { ProductType.QsPlatformSingleApplianceController, ProductType.QsPlatformSingleSpaController, ProductType.Quantum })]
        public static LedClassicFixtureControlOptions ThreeWireQuantum = new LedClassicFixtureControlOptions(3, "3", LoadType.HWQSFlettioNoPowerPack);

        [I18NInformation(I18NStringKey.Ecosystem)]
        public static LedClassicFixtureControlOptions Ecosystem = new LedClassicFixtureControlOptions(4, "E", LoadType.HWQSEcosystem);

        [I18NInformation(I18NStringKey.Pulse)]
        public static LedClassicFixtureControlOptions Pulse = new LedClassicFixtureControlOptions(5, "P", LoadType.Pulse);

        /// <summary>
        /// The match is exact and case-sensitive, and the method returns null when no option
        /// available for the current product has the code.
        /// </summary>
        public static LedClassicFixtureControlOptions FromCode(string code)
        {
            return Values.SingleOrDefault<LedClassicFixtureControlOptions>(p => p.Code.Equals(code));
        }

        public static LedClassicFixtureControlOptions FromID(int id)
        {
            return Values.SingleOrDefault<LedClassicFixtureControlOptions>(p => p.ID.Equals(id));
        }

        public LoadType LoadType
        {
            get { return this.fixtureLoadType; }
        }

        public override LedClassicFixtureDimensionType GetDimensionType()
        {
            return LedClassicFixtureDimensionType.ControlOption;
        }
    }
}
