/*
 * Chooses the drawing block name for a smart lamp or fixture that connects to a link. Checks run
 * in order and the first match wins. Listed device classes use their appearance value, specific
 * fixture types use fixed names, some fixtures use product- or load-dependent driver blocks, and
 * everything else is named after its product or device type. An emergency suffix is then appended
 * for products passing IsQuantumOrStandAloneOrMyRoomProduct.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.OneLineDrawLibrary.Composers
{
    internal class CCXConnectableCompositionLogic : CompositionLogic
    {
        private const string A20 = "A20";
        private const string DThree = "DThree";
        private const string EmergencySuffix = "_EM";
        private const string OrvisDriverStandalone = "OrvisDriverStandalone";
        private const string OrvisDriverSingle = "OrvisDriverSingle";
        private const string OrvisDriverMulti = "OrvisDriverMulti";

        public CCXConnectableCompositionLogic(IOneLineItem oneLineItem)
            : base(oneLineItem)
        {
        }

        protected override string GetBaseComponentName()
        {
            string componentName;
            var smartLamp = oneLineItem.GetObjectOfType<IOneLineCCXConnectable>();            

            // The four listed device classes use ModelAppearanceValue as the block name only when
            // it is non-null; with a null value they fall through to the product-type checks.
            if (smartLamp.DeviceType != null && (smartLamp.DeviceType == Belridor.Gulliver.Infrastructure.DomainObjectFramework.DeviceClass.ControlyteGen1 ||
                                                 smartLamp.DeviceType == Belridor.Gulliver.Infrastructure.DomainObjectFramework.DeviceClass.ControlyteGen2 ||
                                                 smartLamp.DeviceType == Belridor.Gulliver.Infrastructure.DomainObjectFramework.DeviceClass.ControlyteBluetoothGen1 ||
                                                 smartLamp.DeviceType == Belridor.Gulliver.Infrastructure.DomainObjectFramework.DeviceClass.ControlyteBluetoothGen2)&& smartLamp.ModelAppearanceValue != null)
            {
                componentName = smartLamp.ModelAppearanceValue;
            }
            else if (smartLamp.ProductType == SmartLampFixtureType.A20 || smartLamp.ProductType == SmartLampFixtureType.CustomPointSource)
            {
                componentName = A20;
            }
            else if (smartLamp.ProductType == SmartLampFixtureType.LightSource || smartLamp.ProductType == SmartLampFixtureType.RobinBulb)
            {
                componentName = DThree;
            }
            else if (smartLamp.ProductType == SmartLampFixtureType.OmnikeetRGBWW && GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
            {
                // The model number becomes the block name only under
                // IsQuantumOrStandAloneOrMyRoomProduct; for other products this fixture type
                // reaches the final branch and uses ProductType.Name.
                componentName = smartLamp.ModelNumber;
            }
            else if (smartLamp.ProductType == SmartLampFixtureType.OrlunaFloorWash)
            {
                // A floor wash with assigned load details draws the single driver block, and one
                // without them draws the standalone block.
                if (smartLamp.AssignedLoadDetails != null)
                {
                    componentName = OrvisDriverSingle;
                }
                else
                {
                    componentName = OrvisDriverStandalone;
                }
            }
            else if (smartLamp.ProductType == SmartLampFixtureType.OrlunaFixture)
            {
                // This fixture type draws the single driver in a standalone product and the multi
                // driver otherwise.
                if (GulliverConfiguration.Instance.ProductType.IsStandAloneProduct())
                {
                    componentName = OrvisDriverSingle;
                }
                else
                {
                    componentName = OrvisDriverMulti;
                }
            }
            else
            {
                // A None product type names the block after the device type, and anything else
                // after the product type's Name; either falls back to an empty string when null.
                componentName = smartLamp.ProductType == SmartLampFixtureType.None ? smartLamp.DeviceType?.ToString() ?? string.Empty : smartLamp.ProductType?.Name ?? string.Empty;
            }
            // The suffix is added after every branch, so an emergency A20 in a qualifying product
            // gives "A20_EM", and an empty name gives just "_EM".
            if (smartLamp.IsEmergency && GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
                componentName = componentName + EmergencySuffix;

            return componentName;
        }
    }
}
