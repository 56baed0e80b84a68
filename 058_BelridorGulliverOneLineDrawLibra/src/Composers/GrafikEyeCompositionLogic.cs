/*
 * Supplies the drawing pieces for a GRAFIK Eye unit. GetBaseComponentName picks the main block,
 * which is a dedicated QS time clock block or else the base class's default. GetSubComponents
 * collects child symbols in a fixed order: one shade-button block per shade group, an optional RF
 * symbol, the QS link taps from the base class, and finally an input power block. Every piece is
 * placed by AddComponent at an insertion point that comes from a constant in this class or in
 * OneLineDrawingConstants.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;

namespace Belridor.Gulliver.OneLineDrawLibrary.Composers
{
    internal class GrafikEyeCompositionLogic : DeviceCompositionLogic
    {
        /// <summary>
        /// Fixed insertion offsets for the RF symbol and the shade-button row, used as they stand
        /// by AddRF and AddShadeGroups.
        /// </summary>
        private const double RFInsertionPointX = 0.8138;
        private const double RFInsertionPointY = 0.5899;
        private const double FirstShadeGroupInsertionPointX = 0.0342;
        private const double ShadeGroupInsertionPointY = 0.2707;
        private const double ShadeGroupInsertionPointXDelta = 0.125;
        private const string QSTIMECLOCKBLOCK = "QSTIMECLOCKBLOCK";

        public GrafikEyeCompositionLogic(IOneLineItem oneLineItem) : base(oneLineItem)
        {
        }

        protected override string GetBaseComponentName()
        {
            var ge = oneLineItem.GetObjectOfType<IOneLineGrafikEye>();
            return ge.IsQSTimeClock ? QSTIMECLOCKBLOCK : base.GetBaseComponentName();
        }

        /// <summary>
        /// The list order here is the order the pieces are returned in. The input power block is
        /// always added last and is present for every unit, whatever its options.
        /// </summary>
        public override ReadOnlyCollection<ComponentLocation> GetSubComponents(IDxfPageModel model)
        {
            IOneLineGrafikEye grafikEye = oneLineItem.GetObjectOfType<IOneLineGrafikEye>();
            List<ComponentLocation> compLocations = new();
            AddShadeGroups(grafikEye, compLocations, model);
            AddRF(grafikEye, compLocations, model);
            AddQsLink(grafikEye, compLocations, model);

            string componentName = string.Empty;

            // Emergency mode only changes which power block is named. The insertion point is the
            // same for both blocks.
            if (grafikEye.IsEmergencyMode)
            {
                componentName = "InputPowerBlockNormalEmergencyForGrafikEye";
            }
            else
            {
                componentName = "InputPowerBlockForGrafikEye";
            }

            ComponentLocation subComponent = AddComponent(model, componentName, OneLineDrawingConstants.InputVoltageInsertionPoint);
            compLocations.Add(subComponent);

            return compLocations.AsReadOnly();
        }

        /// <summary>
        /// Adds nothing when HasRF is false. Otherwise it adds exactly one RF symbol.
        /// </summary>
        private void AddRF(IOneLineGrafikEye grafikEye, IList<ComponentLocation> list, IDxfPageModel model)
        {
            if (grafikEye.HasRF)
            {
                string componentName = "ChildRF";
                Point insertionPoint = new()
                {
                    X = RFInsertionPointX,
                    Y = RFInsertionPointY,
                };
                ComponentLocation location = AddComponent(model, componentName, insertionPoint);
                list.Add(location);
            }
        }

        /// <summary>
        /// Places the shade-button blocks left to right at a fixed Y, stepping X by
        /// ShadeGroupInsertionPointXDelta. For example, the third group (i = 2) sits at X = 0.0342
        /// + 2 × 0.125 = 0.2842. A count of zero or less adds no blocks.
        /// </summary>
        private void AddShadeGroups(IOneLineGrafikEye grafikEye, IList<ComponentLocation> list, IDxfPageModel model)
        {
            string componentName = "ChildShadeButtons";
            for (int i = 0; i < grafikEye.NumberOfShadeGroups; i++)
            {
                Point insertionPoint = new()
                {
                    X = FirstShadeGroupInsertionPointX + i * ShadeGroupInsertionPointXDelta,
                    Y = ShadeGroupInsertionPointY,
                };
                ComponentLocation location = AddComponent(model, componentName, insertionPoint);
                list.Add(location);
            }
        }
    }
}
