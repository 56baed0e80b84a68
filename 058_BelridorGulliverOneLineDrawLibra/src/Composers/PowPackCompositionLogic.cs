/*
 * Builds the symbol for a standalone power pack and the parts placed on it. GetBaseComponentName
 * returns the model appearance value, adding Emergency only for emergency devices of the
 * GRAFIK4EyeAndPowPakBox type. GetSubComponents returns no parts for that type. For every other
 * type, CalculateSubComponents adds three kinds of part in order: an input power block, then a
 * reference text when the link is wireless, then an RF or Kiwi part. Each part goes through
 * AddComponent at an offset that depends on the item type.
 */
using Belridor.Gulliver.DomainObjects.OneLine;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.OneLineDrawLibrary.Interfaces;
using Belridor.Gulliver.OneLineDrawLibrary.Renderer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace Belridor.Gulliver.OneLineDrawLibrary.Composers
{
    internal class PowPackCompositionLogic : CompositionLogic
    {

        #region Constants

        private const string RefText = "Ref Text";
        private const string ChildRf = "ChildRF";
        private const string RFReceiveOnly = "RF Receive Only";

        #endregion

        #region Private Members

        Point inputVoltageInsertionPoint = new Point(-0.61, 1.538);

        #endregion

        #region Constructor

        public PowPackCompositionLogic(IOneLineItem oneLineItem) : base(oneLineItem)
        {
        }

        #endregion

        #region Protected Methods

        protected override string GetBaseComponentName()
        {
            IOneLineStandalonePowerPack powPackDevice = oneLineItem.GetObjectOfType<IOneLineStandalonePowerPack>();
            string modelName = powPackDevice.ModelAppearanceValue;
            // Both conditions must hold; an emergency device of any other item type keeps its
            // plain model name.
            if (powPackDevice.IsEmergencyMode && oneLineItem.OneLineItemType == OneLineItemType.GRAFIK4EyeAndPowPakBox)
            {
                modelName += "Emergency";
            }
            return modelName;
        }

        public override ReadOnlyCollection<ComponentLocation> GetSubComponents(IDxfPageModel model)
        {
            IOneLineStandalonePowerPack powPackDevice = oneLineItem.GetObjectOfType<IOneLineStandalonePowerPack>();
            List<ComponentLocation> list = new List<ComponentLocation>();
            // GRAFIK4EyeAndPowPakBox items get an empty read-only list, so they carry no input
            // block, reference text or RF part.
            if (powPackDevice.OneLineItemType != OneLineItemType.GRAFIK4EyeAndPowPakBox)
            {
                CalculateSubComponents(model, powPackDevice, list);
            }
            return list.AsReadOnly();
        }

        #endregion

        #region Private Members

        private void CalculateSubComponents(IDxfPageModel model, IOneLineStandalonePowerPack powPackDevice, List<ComponentLocation> list)
        {
            // Emergency mode selects the normal/emergency input block symbol in place of the plain
            // one.
            string inputVoltage = string.Empty;
            if (powPackDevice.IsEmergencyMode)
            {
                inputVoltage = "InputPowerBlocNormalEmergency";
            }
            else
            {
                inputVoltage = "InputPowerBlock";
            }

            Point inputVoltageInsertionPoint;
            Point refTextInsertionPoint;

            // Integrated control pow packs and inline dimmers each have their own input block and
            // reference text offsets. All other items share one text offset and choose the input
            // offset by model.
            if (powPackDevice.OneLineItemType == OneLineItemType.ViveIntegratedControlPowPakBox)
            {
                inputVoltageInsertionPoint = OneLineDrawingConstants.InputVoltageInsertionPointForIntegratedControlPowPack;
                refTextInsertionPoint = new Point(0.55, 0.2);
            }
            else if (powPackDevice.OneLineItemType == OneLineItemType.ViveInlineDimmer)
            {
                inputVoltageInsertionPoint = OneLineDrawingConstants.InputVoltageInsertionPointForViveInlineDimmer;
                refTextInsertionPoint = new Point(1.4685, 0.2251);
            }
            else
            {
                // ModelAppearanceValue must match a member name of ModelAppearanceType.PowPak
                // here, because Enum.Parse throws otherwise. The two phase-control models get
                // their own input block position.
                inputVoltageInsertionPoint = IsPowPakPhaseControl((ModelAppearanceType.PowPak)Enum.Parse(typeof(ModelAppearanceType.PowPak), powPackDevice.ModelAppearanceValue))
                    ? OneLineDrawingConstants.InputVoltageInsertionPointForPowPakPhaseControl : OneLineDrawingConstants.InputVoltageInsertionPointForPowPack;
                refTextInsertionPoint = new Point(0.67, 0.3);
            }

            // The input block is always the first part in the list, whatever the link type.
            ComponentLocation component = AddComponent(model, inputVoltage, inputVoltageInsertionPoint);
            list.Add(component);

            if (powPackDevice.Link.LinkType.IsWirelessLinkConnection())
            {
                // Reference text is added only when HiddenRFSensorCount is zero or
                // OneLineUtils.IsWirelessSensorsVisibleInReport returns true. For example, with
                // two hidden sensors and that check false, no text is added.
                if (powPackDevice.HiddenRFSensorCount == 0 ||
                    OneLineUtils.IsWirelessSensorsVisibleInReport())
                {
                    component = AddComponent(model, RefText, refTextInsertionPoint);
                    list.Add(component); 
                }
            }

            #region Kiwi

            // Integrated control boxes add a Kiwi occupancy or vacancy part at the origin, and
            // only for the two circadian Kiwi models. Other models of that type add nothing here.
            if (powPackDevice.OneLineItemType == OneLineItemType.ViveIntegratedControlPowPakBox)
            {
                if (powPackDevice.ModelAppearanceValue == ModelAppearanceType.PowPak.ViveIntegratedControlPowPakBoxCircadianKiwiOccupancy.ToString())
                {
                    component = AddComponent(model, "KiwiOccupancy", new Point(0, 0));
                    list.Add(component);
                }
                else if (powPackDevice.ModelAppearanceValue == ModelAppearanceType.PowPak.ViveIntegratedControlPowPakBoxCircadianKiwiVacancy.ToString())
                {
                    component = AddComponent(model, "KiwiVacancy", new Point(0, 0));
                    list.Add(component);
                }
            }
            else
            {
                // Every other item always gets exactly one RF part: ChildRF when IsVivePowPack is
                // set, otherwise RF Receive Only, each placed at its shared insertion point from
                // OneLineDrawingConstants.
                if (powPackDevice.IsVivePowPack)
                {
                    component = AddComponent(model, ChildRf, OneLineDrawingConstants.DualRFSquigglyPowPackInsertionPoint);
                    list.Add(component);
                }
                else
                {
                    component = AddComponent(model, RFReceiveOnly, OneLineDrawingConstants.RFSquigglyReceivePowPackInsertionPoint);
                    list.Add(component);
                } 
            } 

            #endregion
        }

        /// <summary>
        /// Check if the powPak is a phase control powpak.
        /// </summary>
        /// <returns>true if the powpak is phase control powpak, else false</returns>
        private static bool IsPowPakPhaseControl(ModelAppearanceType.PowPak powPak)
        {
            // Only the three-channel and six-channel phase-control values count; every other
            // PowPak value returns false.
            return powPak == ModelAppearanceType.PowPak.ThreeChannelPowPakBoxPhaseControl ||
                    powPak == ModelAppearanceType.PowPak.SixChannelPowPakBoxPhaseControl;
        }

        #endregion
    }
}
