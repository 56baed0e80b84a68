/*
 * Builds the suffix shown after a load output's name, naming the controller output, card position
 * or link continuation that drives it. Convert resolves a switch leg or emitter to its controller
 * and hands it to one of two handlers. Both handlers end in GetPostFixForDevice when the device
 * sits in an enclosure; that method branches on the enclosure device type and passes GP card, QS
 * interface and RPM numbering to helpers. Every suffix starts with PathProvider.Separator followed
 * by localized text, and an empty string means no suffix. The converter only reads the model views
 * and keeps no state between calls.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;

using Belridor.Gulliver.DomainObjects;


using Belridor.Gulliver.InfoObjects.ModelInfo;


namespace Belridor.Gulliver.QuantumResi.Design.Loads
{
    public class OutputNumberPostFixConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object postFixText = string.Empty;
            // Unset input, and any value that matches no case below, yields an empty string rather
            // than UnsetValue, so the binding shows nothing.
            if (value != DependencyProperty.UnsetValue)
            {
                switch (value)
                {
                    // The when guards stop a switch leg or emitter with no controller from
                    // reaching the handlers, which dereference the controller directly; such items
                    // get an empty suffix.
                    case SwitchLegModelView switchLeg when switchLeg.SwitchLegControllerAssignedTo is not null:
                        postFixText = HandleSwitchLegController(switchLeg.SwitchLegControllerAssignedTo);
                        break;
                    case EmitterModelView emitter when emitter.EmitterControllerModelView is not null:
                        postFixText = HandleEmitterController(emitter.EmitterControllerModelView);
                        break;
                    case SwitchLegControllerModelView switchLegController:
                        postFixText = HandleSwitchLegController(switchLegController);
                        break;
                    case EmitterControllerModelView emitterController:
                        postFixText = HandleEmitterController(emitterController);
                        break;
                }
            }

            return postFixText;
        }

        /// <summary>
        /// Only an emitter controller whose parent is a DeviceModelViewBase in an enclosure gets a suffix. The zone
        /// comes from the controller's assigned emitter, and no output number is passed, so the
        /// default of 0 applies.
        /// </summary>
        private string HandleEmitterController(EmitterControllerModelView emitterController)
        {
            string postFixText = string.Empty;
            if (emitterController.ParentModelView is DeviceModelViewBase emitterControllerParentModelView && emitterControllerParentModelView.ModelInfo.EnclosureDeviceInfo != null)
            {
                postFixText = GetPostFixForDevice(emitterControllerParentModelView, emitterController.AssignedEmitterModelView.AssociatedZone);
            }

            return postFixText;
        }

        /// <summary>
        /// Devices in an enclosure get the full device-specific suffix. A standalone device with
        /// more than one switch leg controller shows its output number, for example separator, the
        /// controller tab text and 2. A standalone device with a single controller gets no suffix,
        /// since there is nothing to tell apart.
        /// </summary>
        private string HandleSwitchLegController(SwitchLegControllerModelView switchLegControllerModelView)
        {
            string postFixText = string.Empty;
            if (switchLegControllerModelView.DeviceModelView.ModelInfo.EnclosureDeviceInfo != null)
            {
                postFixText = GetPostFixForDevice(switchLegControllerModelView.DeviceModelView, switchLegControllerModelView.AssociatedZone, switchLegControllerModelView.OutputNumber);
            }
            else if (switchLegControllerModelView.DeviceModelView.SwitchLegControllerModelViewCollection.Count > 1)
            {
                postFixText = PathProvider.Separator + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.QuantumDesigner_ControllerTab) + " " + switchLegControllerModelView.OutputNumber.ToString();
            }

            return postFixText;
        }

        /// <summary>
        /// Picks the numbering rule from the device's enclosure device type, so callers must ensure
        /// EnclosureDeviceInfo is set. controllerOutputNumber is used only by the card, RPM and
        /// default branches.
        /// </summary>
        private string GetPostFixForDevice(DeviceModelViewBase deviceModelView, ZoneModelView associatedZone, uint controllerOutputNumber = 0)
        {
            string postFixString = string.Empty;
            switch (deviceModelView.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType)
            {
                case EnclosureDeviceType.QsLink:
                case EnclosureDeviceType.DynaLinkCard:
                    // For link cards the suffix depends on who owns the link on the first link
                    // node. If that node is not assigned to a link, or the link has no owner, no
                    // suffix is produced.
                    var systemController = deviceModelView.LinkNodeModelViewCollection[0].LinkAssignedTo?.OwnerLinkNode;
                    if (systemController is not null)
                    {
                        var systemControllerDeviceModelView = systemController.DeviceModelView as DeviceModelViewBase;
                        // Under a DynaLink link controller, the number shown is the output of the
                        // switch leg controller assigned to the zone's first zone control UI
                        // entry, not this device's own output.
                        if (systemControllerDeviceModelView?.DeviceType is ControlStationDeviceType sysControllerDeviceType && sysControllerDeviceType == ControlStationDeviceType.DynaLinkLinkController)
                        {
                            postFixString = PathProvider.Separator + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.QuantumDesigner_ControllerTab) + " " + associatedZone.AssociatedZoneControlUIModelViewCollection[0].AssignedSwitchLegControllerModelView.OutputNumber.ToString();
                        }
                        else
                        {
                            // The as-cast gives null when the owner device's type is not an
                            // EnclosureDeviceType. Such owners always get the continuation text;
                            // enclosure owners get it unless IsPostFixHidden lists them.
                            var enclosureDeviceType = systemControllerDeviceModelView?.DeviceType as EnclosureDeviceType?;
                            if (enclosureDeviceType == null || enclosureDeviceType != null && !IsPostFixHidden(enclosureDeviceType.Value))
                            {
                                // Numbers the owner link node among only the link-owning nodes of
                                // its device, starting at 1: if it is the second link owner,
                                // IndexOf returns 1 and the text gets 2.
                                int systemControllerLinkNodeIndex = systemController.DeviceModelView.LinkNodeModelViewCollection.Where(p => p.IsLinkOwner).ToList().IndexOf(systemController) + 1;
                                postFixString = PathProvider.Separator + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.QuantumDesigner_Continuation1_Text, systemControllerLinkNodeIndex);
                            }
                        }
                    }

                    break;
                case EnclosureDeviceType.GPCard:
                case EnclosureDeviceType.QSInterface:
                    // The cast is unconditional, so a device typed as GP card, QS interface or RPM
                    // must be an EnclosureDeviceModelView; otherwise an InvalidCastException is
                    // thrown.
                    var enclosureDeviceModelView = (EnclosureDeviceModelView)deviceModelView;
                    postFixString = GetPostFixForGPCardOrQSInterface(enclosureDeviceModelView, controllerOutputNumber);
                    break;
                case EnclosureDeviceType.Rpm:
                    var rpm = (EnclosureDeviceModelView)deviceModelView;
                    postFixString = GetPostFixForRPM(rpm, controllerOutputNumber);
                    break;
                default:
                    // Any other enclosure device type shows its controller output number directly.
                    postFixString = PathProvider.Separator + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.QuantumDesigner_ControllerTab) + " " + controllerOutputNumber.ToString();
                    break;
            }

            return postFixString;
        }

        /// <summary>
        /// Returning Binding.DoNothing means edits never write back to the source.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Binding.DoNothing;

        /// <summary>
        /// Owners of these enclosure types get no continuation suffix in the link-card branch.
        /// </summary>
        private bool IsPostFixHidden(EnclosureDeviceType enclosureDeviceType)
        {
            return enclosureDeviceType switch
            {
                EnclosureDeviceType.LegacyGPInterface or
                EnclosureDeviceType.LegacyLPInterface or
                EnclosureDeviceType.KitchenBus or
                EnclosureDeviceType.TopBox or
                EnclosureDeviceType.TopBoxTelneria or
                EnclosureDeviceType.TopBoxTelneriaLink or
                EnclosureDeviceType.DynaLinkInterface => true,
                _ => false,
            };
        }

        private string GetPostFixForGPCardOrQSInterface(EnclosureDeviceModelView enclosureDeviceModelView, uint controllerOutputNumber)
        {
            string result = string.Empty;
            if (enclosureDeviceModelView.EnclosureModelView.IsLegacyGPPanel || enclosureDeviceModelView.EnclosureModelView.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.MXEJB || enclosureDeviceModelView.EnclosureModelView.IsGenericPanel)
            {
                // For Legacy GP/LP Cabs, the postfix starts with 1...4 for the first device (HQSX-64ZC, HQSX-4FDLV etc.) and the switch legs are counted accordingly.
                uint switchOutputNumberWithoutDevicePosition = controllerOutputNumber;
                // Adds the switch leg count of every enclosure device at a lower position, so
                // numbering continues across devices. With output 2 on the third device and four
                // switch legs on each earlier one, the result is 2 + 4 + 4 = 10.
                foreach (var device in enclosureDeviceModelView.EnclosureModelView.DeviceModelViewCollection.OfType<EnclosureDeviceModelView>().Where(d => d.Position < enclosureDeviceModelView.Position))
                {
                    switchOutputNumberWithoutDevicePosition += (uint)device.SwitchLegControllerModelViewCollection.Count;
                }

                result = PathProvider.Separator + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.QuantumDesigner_ControllerTab) + " " + (switchOutputNumberWithoutDevicePosition).ToString();
            }
            else if (enclosureDeviceModelView.EnclosureModelView.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.MetalEnclosure)
            {
                // For P3/P4 we restart numbering at 1. QS Interface devices are neither reported nor considered in the numbering.
                uint gpCardPosition = enclosureDeviceModelView.Position;
                // The && chain short-circuits, so the EnclosureDeviceModelView cast runs only on
                // devices whose enclosure info says QSInterface.
                int precedingQsInterfaceCount = enclosureDeviceModelView.EnclosureModelView.DeviceModelViewCollection.Count(device => device.ModelInfo.EnclosureDeviceInfo != null &&
                                                                                                                                      device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QSInterface &&
                                                                                                                                      ((EnclosureDeviceModelView)device).Position < gpCardPosition);
                // uint minus int is computed as long, so the subtraction cannot wrap. A card at
                // position 3 with one QS interface before it shows 3 - 1 + 1 = 3.
                result = PathProvider.Separator + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.QuantumDesigner_ControllerTab) + " " + (gpCardPosition - precedingQsInterfaceCount + 1).ToString();
            }
            else
            {
                // For SENT all GP Cards and QS Interface devices are counted.
                result = PathProvider.Separator + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.QuantumDesigner_ControllerTab) + " " + enclosureDeviceModelView.Position.ToString();
            }

            return result;
        }

        private string GetPostFixForRPM(EnclosureDeviceModelView rpm, uint controllerOutputNumber)
        {
            var postFixText = string.Empty;
            // Each RPM position accounts for four switch legs: output 3 on the RPM at position 2
            // becomes (2 - 1) * 4 + 3 = 7.
            var switchLegNumber = ((rpm.Position - 1) * 4) + controllerOutputNumber;
            postFixText = PathProvider.Separator + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.QuantumDesigner_ControllerTab) + " " + switchLegNumber.ToString();
            return postFixText;
        }
    }
}
