/*
 * Part of the enclosure layout screen model that asks the user to confirm model changes, sensor
 * replacements and link removals. A change of the enclosure's device model goes through a confirm
 * dialog. Cancelling writes the old model back. Confirming walks the new model's switch-leg
 * controllers and unassigns each non-CCO output the new model cannot load, then applies the new
 * model. Other helpers ask yes/no or OK/cancel questions about sensors and links, and check
 * whether a sensor or ballast sensor is already assigned.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using static Belridor.Gulliver.DomainObjects.LoadInterfaceCalculator;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class EquipmentLocationsViewModel : DomainDeviceViewModelBase
    {
        /// <summary>
        /// Resolves the shared logger on each access instead of holding it in a field.
        /// </summary>
        private static ILogger<EquipmentLocationsViewModel> Log
        {
            get
            {
                return BelridorLogging<EquipmentLocationsViewModel>.Log;
            }
        }
        /// <summary>
        /// The three expansion flags start true, so every section begins expanded.
        /// </summary>
        private bool isExpanded = true;
        private bool isTopExpanded = true;
        private bool isLeftExpanded = true;
        /// <summary>
        /// Fixed, read-only set of four voltage types for the ELV module; it is built once per
        /// instance and never changed.
        /// </summary>
        private ReadOnlyCollection<VoltageTypes> SupportedVoltagesForELVModule = new List<VoltageTypes>
        {
            VoltageTypes.Voltage_0_10V_SingleChannel, VoltageTypes.Voltage_0_10V_DualChannelSeriesConnected, VoltageTypes.Phase_Cut_Reverse, VoltageTypes.Phase_Cut_Forward
        }.AsReadOnly();
        private List<EnclosureAssignment> selectedAssignments = new List<EnclosureAssignment>();

        public EquipmentLocationsViewModel()
        {
        }

        /// <summary>
        /// Acts only on "SelectedModel" changes and shows the event's own message text. Both old
        /// and new values are cast to ModelInfo.
        /// </summary>
        private void SelectedModelChangingEventHander(object sender, Infrastructure.DomainObjectFramework.BelridorPropertyChangingEventArgs e)
        {
            if (e.PropertyName == "SelectedModel")
            {
                var result = this.MessageDialogService.ShowOkCancel(e.Message, CustomDialogIcons.Information);

                var oldModelInfo = (ModelInfo)e.OldValue;
                var newModelInfo = (ModelInfo)e.NewValue;

                // Cancel writes the old model back to the first device's properties and returns
                // before any output is unassigned.
                if (result == CustomDialogResults.Cancel)
                {
                    //Cancel -> revert to old model
                    this.SelectedEnclosureModelView.DeviceModelViewCollection[0].PropertiesModelView.SelectedModel = oldModelInfo;
                    return;
                }

                // Sorting by first output number processes the controllers in ascending output
                // order.
                var switchLegControllerInfoList = newModelInfo.SwitchLegControllerInfoList.OrderBy(p => p.OutputNumberOfFirstSwitchLegController).ToList();

                if (switchLegControllerInfoList.Any())
                {
                    var deviceParameters = this.SelectedEnclosureDeviceModelView.DeviceParameters;

                    foreach (var switchLegControllerInfo in switchLegControllerInfoList)
                    {
                        // The loop runs over the controller's outputs, from the first output number
                        // for NumberOfSwitchLegControllers outputs.
                        for (uint output = switchLegControllerInfo.OutputNumberOfFirstSwitchLegController; output < switchLegControllerInfo.OutputNumberOfFirstSwitchLegController + switchLegControllerInfo.NumberOfSwitchLegControllers; ++output)
                        {
                            // Outputs with no device properties entry are skipped; their
                            // assignments are left alone.
                            if (deviceParameters.DeviceProperties.ContainsKey((ushort)output))
                            {
                                var assignedSwitchLeg = this.SelectedEnclosureDeviceModelView.SwitchLegControllerModelViewCollection.FirstOrDefault(swlc => swlc.OutputNumber == output);

                                // Switch legs with a CCO load type are never unassigned here.
                                if (!assignedSwitchLeg.AssignedSwitchLeg.LoadType.IsCCOLoadType())
                                {
                                    // Tests whether this controller can drive the output's stored
                                    // properties at the device's breaker size.
                                    bool loadingForSwitchLeg = LoadInterfaceCalculator.WillSwitchLegControllerInfoControlLoad(switchLegControllerInfo, deviceParameters.DeviceProperties[(ushort)output], 0, false, deviceParameters.BreakerSizeType);

                                    if (!loadingForSwitchLeg)
                                    {
                                        assignedSwitchLeg.UnassignSwitchLeg();
                                    }
                                }
                            }
                        }

                    }
                }
                // The new model is applied whether or not it has switch-leg controllers.
                this.selectedEnclosureDeviceModelView.ChangeModelInfo(newModelInfo);
            }
        }

        /// <summary>
        /// Returns true only for a Yes answer. The message names the sensor type by its enum value
        /// string.
        /// </summary>
        private bool AskUserToReplacePreAssignedSensor(SensorTypes sensorTypes)
        {
            bool decisionConfirmed = false;
            string informationMessage = string.Empty;

            informationMessage = languageManager.GetString(I18NStringKey.I18NSTRING_DC_SENSOR_AS_ALREADY_ASSIGNED, BelridorEnum.GetValueString(sensorTypes));

            if (this.MessageDialogService.ShowYesNo(informationMessage, CustomDialogIcons.Information, null, true) == CustomDialogResults.Yes)
            {
                decisionConfirmed = true;
            }

            return decisionConfirmed;
        }

        /// <summary>
        /// Checks the first device in the enclosure. The message depends on the link type: a
        /// my-room-link notice, or a notice naming the current system that must be disconnected.
        /// </summary>
        private bool AskBeforeDeviceUnassignmentFromStandaloneAndMyRoomLink()
        {
            bool decisionConfirmed = false;
            DeviceModelViewBase device = this.SelectedEnclosureModelView.DeviceModelViewCollection[0];
            var links = device.LinkToCommunicationsMasterDevice;

            var informationMessage = (links.LinkType.IsMyRoomLink()) ? BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.I18NSTRING_SUCH_DEVICE_IS_ASSIGNED_TO_MY_ROOM_LINK) : BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.I18NSTRING_SUCH_DEVICE_MUST_DISCONNECT_FROM_SYSTEM, DomainObjectUtilities.CurrentSystemName);

            // On OK the responsible link node is unassigned before true is returned; on Cancel
            // nothing changes and false is returned.
            if (this.MessageDialogService.ShowOkCancel(informationMessage, CustomDialogIcons.Information) == CustomDialogResults.OK)
            {
                links.UnassignLinkNode(device.LinkNodeResponsibleForLinkAssignment, true);
                decisionConfirmed = true;
            }
            return decisionConfirmed;
        }

        /// <summary>
        /// Compares each associated sensor by reference with the given sensor. Associations with no
        /// sensor are skipped.
        /// </summary>
        private bool CheckIfSensorAlreadyAssignedToDevice(DeviceModelViewBase device, SensorModelView sensorModelView)
        {
            foreach (var assodcation in device.DeviceSensorAssociationModelViewCollection)
            {
                if (assodcation.AssociatedSensor != null && assodcation.AssociatedSensor == sensorModelView) { return true; }
            }
            return false;
        }

        private bool CheckIfBallastSensorAlreadyAssignedToLink(IContextAware cutObject)
        {
            // Requires the selected accessor to be a BallastInputAccessor; the cast throws
            // otherwise. Only photo sensors on its link are gathered.
            ReadOnlyCollection<SensorModelView> assignedSensorsOnLink = ((BallastInputAccessor)this.SelectedEnclosureModelView.SelectedAccessor).AssociatedLink.GetAssignedSensorsOnLink(SensorTypes.PhotoSensor);
            var result = false;
            // A single sensor matches if it is on the link. A group matches only when it is a
            // child of a ceiling device and any child sensor is on the link. Any other object
            // gives false.
            if (cutObject is SensorModelView)
            {
                result = assignedSensorsOnLink.Contains((SensorModelView)cutObject);
            }
            else if (cutObject is SensorGroupModelView && ((SensorGroupModelView)cutObject).IsSensorChildOfCeilingDevice)
            {
                result = ((SensorGroupModelView)cutObject).ChildSensors.Any(sensor => assignedSensorsOnLink.Contains(sensor));
            }
            return result;
        }
    }
}
