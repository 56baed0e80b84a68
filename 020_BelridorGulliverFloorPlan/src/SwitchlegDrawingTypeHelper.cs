/*
 * Classifies fixtures and fixture groups for floor-plan drawing. It gives each a switchleg drawing
 * type (Smart, NonSmart, HVAC or Mixed) and the name and image of the network icon shown on a
 * fixture. Icon names are passed as resource keys to XAMLIconProvider, which builds the
 * CanvasImage.
 */
using System.Linq;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.FloorPlan.Drawing;

namespace Belridor.Gulliver.FloorPlan
{
    /// <summary>
    /// Helper class for Lighting system
    /// </summary>
    public static class SwitchlegDrawingTypeHelper
    {
        public const string OblaniaMeshNetwork = "OblaniaMeshNetwork";
        public const string OblaniaLinearNetwork = "OblaniaLinearNetwork";
        public const string OblaniaLegacyNetwork = "OblaniaLegacyNetwork";
        /// <summary>
        /// True for the two drawing types that are not drawn as smart or mixed.
        /// </summary>
        public static bool IsNonSmartOrHVAC(this SwitchlegDrawingType drawingType)
        {
            return drawingType == SwitchlegDrawingType.NonSmart || drawingType == SwitchlegDrawingType.HVAC;
        }

        public static SwitchlegDrawingType GetSwitchlegDrawingType(Fixture fixture)
        {
            SwitchlegDrawingType resultValue = SwitchlegDrawingType.Smart;
            // HVAC is tested first, so an HVAC load is drawn as HVAC even when a smart flag is
            // set. The initial Smart value is always overwritten.
            if(fixture.LoadType.IsHvac())
            {
                resultValue = SwitchlegDrawingType.HVAC;
            }
            else if (fixture.IsSmartLoadFixture || fixture.IsBelridorSmartLoadFixture || fixture.LoadType.IsLegacyKNET())
            {
                resultValue = SwitchlegDrawingType.Smart;
            }
            else
            {
                resultValue = SwitchlegDrawingType.NonSmart;
            }
            return resultValue;
        }

        public static SwitchlegDrawingType GetSwitchlegDrawingType(FixtureGroup fixtureGroup)
        {
            // Requires at least one fixture, since First throws on an empty sequence. The first
            // fixture's flag is the reference: smart, smart, non-smart gives Mixed, and all
            // non-smart gives NonSmart. Only IsSmartLoadFixture is compared, so groups are never
            // reported as HVAC.
            bool isSmart = fixtureGroup.ObservableAssignedFixtures.First().IsSmartLoadFixture;
            bool isMixed = fixtureGroup.ObservableAssignedFixtures.Any(fx => fx.IsSmartLoadFixture != isSmart);
            SwitchlegDrawingType resultValue = isMixed ? SwitchlegDrawingType.Mixed : (isSmart ? SwitchlegDrawingType.Smart : SwitchlegDrawingType.NonSmart);
            return resultValue;
        }

        internal static string GetSystemTypeIconName(Fixture fixture)
        {
            string iconName = null;
            // The order of checks decides the icon. Linear or smart-lamp fixtures are handled
            // first, and a LightBarSlim there that is not a Belridor smart load gets no icon and
            // returns null.
            if (fixture.IsOblaniaLinearOrSmartLampFixture)
            {
                if (fixture.IsBelridorSmartLoadFixture)
                {
                    iconName = OblaniaMeshNetwork;
                }
                else if(fixture.FixtureProductType != SmartLampFixtureType.LightBarSlim)
                {
                    iconName = OblaniaLinearNetwork;
                }
            }
            else if (fixture.FixtureControllerModelInfo?.IsClearConnectTypeXDevice() == true)
            {
                iconName = OblaniaMeshNetwork;
            }
            else if (fixture.LoadType.IsLegacyKNET())
            {
                iconName = OblaniaLegacyNetwork;
            }

            return iconName;
        }

        internal static CanvasImage GetSystemTypeIconImage(Fixture fixture)
        {
            string iconName = GetSystemTypeIconName(fixture);

            // A null or blank name yields null, so the fixture is drawn without a network icon.
            if (!string.IsNullOrWhiteSpace(iconName))
            {
                return GetCanvasImage(iconName);
            }

            return null;

        }

        internal static CanvasImage GetOblaniaSystemTypeIconImage()
        {
            return GetCanvasImage(OblaniaMeshNetwork);
        }

        internal static CanvasImage GetSystemTypeIconImage(string iconName)
        {
            return GetCanvasImage(iconName);
        }

        private static CanvasImage GetCanvasImage(string iconName)
        {
            // A new provider is created on every call.
            XAMLIconProvider provider = new XAMLIconProvider();
            return provider.GetCanvasImage(new ControlStaticImageParam(iconName));
        }

    }
}
