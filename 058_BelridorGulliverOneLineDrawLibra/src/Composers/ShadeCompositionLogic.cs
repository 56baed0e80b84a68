/*
 * Chooses the drawing block for a shade item and, for some wireless shades, adds a reference text
 * and an RF symbol beside it. GetBaseComponentName maps the shade's ShadeType to a block name. It
 * uses the wireless variant when the shade object is a OneLineWirelessShade. GetSubComponents
 * places the extra components on the page model at fixed positions. Both methods read the same
 * oneLineItem held by the base class and fetch the shade from it on each call, so they keep no
 * state between calls.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;

namespace Belridor.Gulliver.OneLineDrawLibrary.Composers
{
    internal class ShadeCompositionLogic : CompositionLogic
    {
        /// <summary>
        /// Block names returned by GetBaseComponentName. Each wired name has a wireless counterpart
        /// below, except ProjectionScreen and Alena, which have none.
        /// </summary>
        private const string RollerShade = "RollerShade";
        private const string SkylightShade = "SkylightShade";
        private const string BottomUpShade = "BottomUpShade";
        private const string Drape = "Drape";
        private const string KirbeVerticalDrapery = "KirbeVerticalDrapery";
        private const string ProjectionScreen = "ProjectionScreen";
        private const string RomanShade = "RomanShade";
        private const string VenetianBlinds = "VenetianBlinds";
        private const string Alena = "Alena";
        /// <summary>
        /// Names of the two sub-components that GetSubComponents adds for a wireless shade.
        /// </summary>
        private const string RefTextForWireless = "Ref Text";
        private const string RFSymbol = "QSMReceiveOnly";
        private const string RollerWirelessShade = "RollerWirelessShade";
        private const string SkylightWirelessShade = "SkylightWirelessShade";
        private const string BottomUpWirelessShade = "BottomUpWirelessShade";
        private const string BottomUpWirelessShadeForPowerPanel = "BottomUpWirelessShadeForPowerPanel";
        private const string DrapeWirelessShade = "DrapeWirelessShade";
        private const string KirbeVerticalDraperyWirelessShade = "KirbeVerticalDraperyWirelessShade";
        private const string RomanWirelessShade = "RomanWirelessShade";
        private const string VenetianBlindsWirelessShade = "VenetianBlindsWirelessShade";

        public ShadeCompositionLogic(IOneLineItem oneLineItem) : base(oneLineItem)
        {
        }

        protected override string GetBaseComponentName()
        {
            // Stays empty for ShadeType.NotReported, so that type yields an empty block name and
            // no drawing block.
            string blockName = string.Empty;
            var shade = oneLineItem.GetObjectOfType<IOneLineShade>();
            switch (shade.ShadeType)
            {
                // DecorativeDraperyShade shares the roller blocks with TensionRoller.
                case ShadeType.DecorativeDraperyShade:
                case ShadeType.TensionRoller:
                    blockName = IsWirelessShade() ? RollerWirelessShade : RollerShade;
                    break;
                case ShadeType.SkylightShade:
                    blockName = IsWirelessShade() ? SkylightWirelessShade : SkylightShade;
                    break;
                case ShadeType.BottomUpShade:
                    blockName = IsWirelessShade() ? BottomUpWirelessShade : BottomUpShade;
                    break;
                case ShadeType.InsulatedDrape:
                case ShadeType.CustomSizedInsulatedDrape:
                    blockName = IsWirelessShade() ? DrapeWirelessShade : Drape;
                    break;
                case ShadeType.KirbeShade:
                    blockName = IsWirelessShade() ? KirbeVerticalDraperyWirelessShade : KirbeVerticalDrapery;
                    break;
                // Projection screens and the two track types never switch to a wireless block,
                // even when the shade object is wireless.
                case ShadeType.ProjectionScreen:
                    blockName = ProjectionScreen;
                    break;
                case ShadeType.RomanShade:
                    blockName = IsWirelessShade() ? RomanWirelessShade : RomanShade;
                    break;
                case ShadeType.VenetianBlinds:
                    blockName = IsWirelessShade() ? VenetianBlindsWirelessShade : VenetianBlinds;
                    break;
                case ShadeType.Threewidetrackiss:
                case ShadeType.Twowidetrackiss:
                    blockName = Alena;
                    break;
                case ShadeType.NotReported:
                    break;
                default:
                    // Every type not listed lands here. The cellular power-panel check runs before
                    // the wireless test and ignores it. So a wired shade powered by a
                    // RelayPanelCellularPowerSupply panel still gets
                    // BottomUpWirelessShadeForPowerPanel. Otherwise the bottom-up blocks are
                    // chosen by IsWirelessShade.
                    blockName = IsWirelessShadeForCellularPowerSupplyPanel(shade) ? BottomUpWirelessShadeForPowerPanel : IsWirelessShade() ? BottomUpWirelessShade : BottomUpShade;
                    break;
            }
            return blockName;
        }

        public override System.Collections.ObjectModel.ReadOnlyCollection<ComponentLocation> GetSubComponents(IDxfPageModel model)
        {
            var location = new List<ComponentLocation>();
            // The as-cast yields null for a shade that is not a OneLineWirelessShade, so wired
            // shades get an empty collection.
            var wlShade = oneLineItem.GetObjectOfType<IOneLineShade>() as OneLineWirelessShade;

            // A null or empty ControllingProcessorAreaName skips both components, even for a
            // wireless shade.
            if (wlShade is not null && !string.IsNullOrEmpty(wlShade.ControllingProcessorAreaName))
            {
                // The reference text is added first, then the RF symbol, each at its own fixed
                // position from OneLineDrawingConstants.
                ComponentLocation refLoc = AddComponent(model, RefTextForWireless, OneLineDrawingConstants.WirelessShadeReferencePosition);
                location.Add(refLoc);
                refLoc = AddComponent(model, RFSymbol, OneLineDrawingConstants.RFReferenceForWirelessShade);
                location.Add(refLoc);
            }
            return location.AsReadOnly();
        }

        /// <summary>
        /// Re-fetches the shade on every call. Any shade class other than OneLineWirelessShade
        /// counts as wired.
        /// </summary>
        private bool IsWirelessShade()
        {
            return oneLineItem.GetObjectOfType<IOneLineShade>() is OneLineWirelessShade;
        }
        private bool IsWirelessShadeForCellularPowerSupplyPanel(IOneLineShade oneLineShade)
        {
            // A null PowerSupplyAssignedTo, or one that is not a OneLineShadePowerPanel, makes the
            // cast null and the method returns false.
            OneLineShadePowerPanel oneLineShadePowerPanel = oneLineShade.PowerSupplyAssignedTo as OneLineShadePowerPanel;
            return oneLineShadePowerPanel is not null && oneLineShadePowerPanel.EnclosureDeviceType == EnclosureDeviceType.RelayPanelCellularPowerSupply;
        }
    }
}
