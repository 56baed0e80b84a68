/*
 * Edits the backbox, transformer-plug and air-sensor options of the selected control-station
 * device and asks the user before changes that would unassign a partition sensor, a glass
 * faceplate or zones. Backbox lookups take a device explicitly, and the parameterless overloads
 * apply them to SelectedCSD. Adding or removing a backbox on one device is applied to every device
 * of the same ControlStation and enables the apply-to-all action. ApplyToAllSeeTouches then copies
 * the selected device's backbox to HomeworksQS keypads in every leaf area and disables that action
 * again. The warning methods return true when the caller may go on with the change.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ColorFinish = Belridor.Gulliver.InfoObjects.ModelInfo.ColorFinish;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class PropertiesViewModel : ViewModelBase
    {
        /// <summary>
        /// Keeps only the backbox entries of the device's filtered optional models, so the list is
        /// empty when the device offers no backbox.
        /// </summary>
        private static List<AvailableOptionalModelInfo> GetBackboxModelsFromAvailableOptions(ControlStationDeviceModelView controlStationDeviceModelView)
        {
            return controlStationDeviceModelView.AvailableOptionalModelInfoListFiltered.Where(modelInfo => modelInfo.AvailableOptionalModelType.IsBackBox()).ToList();
        }

        private List<AvailableOptionalModelInfo> GetBackboxModelsFromAvailableOptions()
        {
            return GetBackboxModelsFromAvailableOptions(SelectedCSD);
        }

        /// <summary>
        /// Returns null both when the device offers no backbox and when none of its added options
        /// matches an offered backbox id. Otherwise it returns the first match.
        /// </summary>
        private AvailableOptionModelView GetBackboxModelFromAddedOptions(ControlStationDeviceModelView controlStationDeviceModelView)
        {
            AvailableOptionModelView backboxModelForDevice = null;
            List<AvailableOptionalModelInfo> availableBackboxModels = GetBackboxModelsFromAvailableOptions(controlStationDeviceModelView);
            if (availableBackboxModels.Count > 0)
            {
                backboxModelForDevice = controlStationDeviceModelView.AvailableOptionModelViewCollection.FirstOrDefault(availableOption =>
                        availableBackboxModels.Any(availableOptionModelInfo => availableOptionModelInfo.AvailableOptionalModelInfoId == availableOption.AvailableOptionalModelInfo.Id));
            }

            return backboxModelForDevice;
        }

        private AvailableOptionModelView GetBackboxModelFromAddedOptions()
        {
            return GetBackboxModelFromAddedOptions(SelectedCSD);
        }

        /// <summary>
        /// Both lookups return the first match in the project's filtered transformer plugs, or null
        /// when none matches.
        /// </summary>
        private TransformerPlugModelDetail GetModelDetailsBasedOnTransformerType(Belridor.Gulliver.InfoObjects.ModelInfo.TransformerType plugType)
        {
            return ProjectModelView.GetInstance.FilteredTransformerPlugs.FirstOrDefault(transformerPlug => transformerPlug.TransformerType == plugType);
        }

        private TransformerPlugModelDetail GetModelDetailsBasedOnModelId(uint modelId)
        {
            return ProjectModelView.GetInstance.FilteredTransformerPlugs.FirstOrDefault(transformerPlug => transformerPlug.TransformerPlugModel.Id == modelId);
        }

        private void IncludeOrExcludeTranformerForInternationalDevice(TransformerPlugModelDetail transformerPlugDetail)
        {
            // Any added option at all, not only a transformer plug, sends this to the exclude
            // branch.
            if (SelectedCSD.AvailableOptionModelViewCollection.Count > 0)
            {
                SelectedCSD.ExcludeTransformerPlug(transformerPlugDetail.TransformerPlugModel);
            }
            else
            {
                SelectedCSD.IncludeTransformerPlug(transformerPlugDetail.TransformerPlugModel);
                // TransformerPlug is set only when including, so excluding leaves its previous
                // value in place.
                TransformerPlug = transformerPlugDetail;
            }
            RaisePropertyChangedEvent("IncludeTransformer");
        }

        private void AddRemoveBackbox(object parameter)
        {
            // Toggles on the selected device: if it already has a backbox, the backbox is removed
            // from every device of its control station.
            if (GetBackboxModelFromAddedOptions() != null)
            {
                foreach (ControlStationDeviceModelView controlStationDeviceModelView in ControlStation.DeviceModelViewCollection)
                {
                    var backboxModelView = GetBackboxModelFromAddedOptions(controlStationDeviceModelView);
                    backboxModelView?.Delete();
                }
            }
            else
            {
                AvailableOptionalModelInfo availableOptionalInfo = null;
                // The parameter may be the optional info itself, an index into the selected
                // device's full optional list, or a ModelInfo whose first backbox entry is used.
                // An index outside the list, or any other type, leaves the info null, so nothing
                // is added.
                if (parameter is AvailableOptionalModelInfo)
                {
                    availableOptionalInfo = parameter as AvailableOptionalModelInfo;
                }
                else if (parameter is int)
                {
                    var device = SelectedDevice as DeviceModelViewBase;
                    int itemId = (int)parameter;
                    if (device != null && itemId >= 0 && itemId < device.ModelInfo.AvailableOptionalModelInfoList.Count)
                    {
                        availableOptionalInfo = device.ModelInfo.AvailableOptionalModelInfoList[itemId];
                    }
                }
                else if (parameter is ModelInfo model)
                {
                    availableOptionalInfo = (parameter as ModelInfo).AvailableOptionalModelInfoList.FirstOrDefault(x => x.AvailableOptionalModelType.IsBackBox());
                }

                if (availableOptionalInfo != null)
                {
                    foreach (ControlStationDeviceModelView controlStationDeviceModelView in ControlStation.DeviceModelViewCollection)
                    {
                        var backboxModelView = GetBackboxModelFromAddedOptions(controlStationDeviceModelView);
                        // Devices without a backbox get a new one, and devices that already have
                        // one have its model replaced, so the whole station ends up on the same
                        // backbox model.
                        if (backboxModelView == null)
                        {
                            controlStationDeviceModelView.AddNewBackBox(ModelInfoController.GetController().GetModelInfo(availableOptionalInfo.AvailableOptionalModelInfoId));
                        }
                        else
                        {
                            backboxModelView.AvailableOptionalModelInfo = ModelInfoController.GetController().GetModelInfo(availableOptionalInfo.AvailableOptionalModelInfoId);
                        }
                    }
                }
            }
            
            // Any toggle enables the apply-to-all action, which ApplyToAllSeeTouches disables
            // after it runs.
            ApplicationViewModel.Instance.EnableApplyBackboxToAllSeeTouches = true;

            RaisePropertyChangedEvent("UseBackbox");
        }

        private void AddAndAssignAirTemperatureSensor(object parameter)
        {
            // Only the first device of the control station is read, so the station must hold at
            // least one device.
            ControlStationDevice controlStationDevice = ControlStation.DeviceModelViewCollection[0].GetDevice() as ControlStationDevice;
            if (!controlStationDevice.IsAirTemperatureSensorIncludedInPalladiomThermostat)
            {
                // Toggles: the sensor is added when the thermostat lacks it and deleted otherwise.
                controlStationDevice.AddAndAssignAirTemperatureSensor();
            }
            else
            {
                (((DeviceModelViewBase)(object)ControlStation.DeviceModelViewCollection[0].LinkNodeModelViewCollection[1].LinkAssignedTo.AssignedDeviceNodes[0].DeviceModelView).SensorConnectionModelViewCollection[0].SensorModelViewCollection[0]).Delete();
            }
            // The property-changed event is raised on both branches so a bound check box follows
            // the new state.
            RaisePropertyChangedEvent("IsAirTemperatureSensorIncluded");
        }

        private void ApplyToAllSeeTouches(object parameter)
        {
            List<DeviceModelViewBase> allHWQSInternationalEuroKeypads = GetAllHWQSInternationalEuroKeypads();
            AvailableOptionModelView selectedBackboxboxModel = GetBackboxModelFromAddedOptions();

            // The device type is logged as null when SelectedCSD has none.
            LogBulkChangeAnalytics(SelectedCSD.DeviceType?.ToString());

            foreach (DeviceModelViewBase deviceModelViewBase in allHWQSInternationalEuroKeypads)
            {
                ControlStationDeviceModelView controlStationDeviceModelView = deviceModelViewBase as ControlStationDeviceModelView;
                var backboxboxModelForDevice = GetBackboxModelFromAddedOptions(controlStationDeviceModelView);

                if (backboxboxModelForDevice != null && (selectedBackboxboxModel == null ||
                    backboxboxModelForDevice.AvailableOptionalModelInfo.Id != selectedBackboxboxModel.AvailableOptionalModelInfo.Id))
                {
                    backboxboxModelForDevice.Delete();
                    backboxboxModelForDevice = null;
                }

                // The selected backbox model is added only to devices left without a backbox at
                // this point, and nothing is added when the selected device has no backbox.
                if (selectedBackboxboxModel != null && backboxboxModelForDevice == null)
                {
                    controlStationDeviceModelView.AddNewBackBox(selectedBackboxboxModel.AvailableOptionalModelInfo);
                }
            }
            ApplicationViewModel.Instance.EnableApplyBackboxToAllSeeTouches = false;
        }

        private List<DeviceModelViewBase> GetAllHWQSInternationalEuroKeypads()
        {
            // Areas are gathered from the root's leaf areas plus the leaf areas under its non-leaf
            // areas, and Union removes any area reached both ways.
            AreaModelView root = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
            // Devices are kept when they have control-station info, are not the selected device
            // and have HomeworksQS as their first family category. A device with an empty family
            // list throws here.
            return root.AreaModelViewCollection
                .Where(p => p.IsLeaf)
                .Union(root.AreaModelViewCollection.Where(p => !p.IsLeaf).SelectMany(p => p.ChildLeafAreaModelViewList))
                .SelectMany(p => p.ControlStationModelViewCollection)
                .SelectMany(q => q.DeviceModelViewCollection)
                .Where(device =>device.ControlStationDeviceInfo != null &&
                device as ControlStationDeviceModelView != SelectedCSD && (device.ModelInfo.FamilyCategoryInfoList[0].FamilyType == FamilyType.HomeworksQS)).ToList();
        }

        private bool WarnAboutUnAssignmentOfPartitionSensorAndChangeOfFaceplate()
        {
            // When a keypad model is chosen for a device with an assigned partition sensor, the
            // user's answer alone decides, and the glass-faceplate check is skipped.
            if (SelectedModel is KeypadFilterInfo && SelectedCSD.IsPartitionSensorAssigned)
            {
                return MessageDialogService.ShowOkCancel(languageManager.GetString(I18NStringKey.GENERIC_WARNING),
                    UIFramework.WpfCore.Services.CustomDialogIcons.Warning, languageManager.GetString(I18NStringKey.TEXT_CHANGE)) == UIFramework.WpfCore.Services.CustomDialogResults.OK;
            }
            // A non-glass finish passes without a prompt, while a glass finish asks the user
            // whether to go on.
            return SelectedCSD.ColorFinish != ColorFinish.Glass || WarnUserOnPropertyChange((I18NStringKey)WarningMessageOnChangingGlassFaceplate, I18NStringKey.TEXT_CHANGE);
        }

        private bool WarnAboutUnAssignmentOfPartitionSensor()
        {
            // The dialog appears only for a keypad model on a 2B keypad linked by radio frequency
            // with an assigned partition sensor. A device with no link to the communications
            // master compares as null, which is not RadioFrequency, so it passes without a prompt.
            return SelectedModel is not KeypadFilterInfo ||
                        SelectedCSD.LinkToCommunicationsMasterDevice?.LinkInfo.LinkType != LinkType.RadioFrequency ||
                        !SelectedCSD.Is2BKeypad || !SelectedCSD.IsPartitionSensorAssigned || MessageDialogService.ShowOkCancel(
                        languageManager.GetString(I18NStringKey.GENERIC_WARNING), UIFramework.WpfCore.Services.CustomDialogIcons.Warning, languageManager.GetString(I18NStringKey.TEXT_CHANGE))
                        == UIFramework.WpfCore.Services.CustomDialogResults.OK;
        }

        /// <summary>
        /// Checks the last zonesToReduce zone controls, counting back from index zonesCount - 1.
        /// For example, zonesCount 6 and zonesToReduce 2 check indices 5 and 4. zonesCount must not
        /// exceed the collection's size, and zonesToReduce must not exceed zonesCount.
        /// </summary>
        private bool AskForUnAssignDeleteZones(DeviceModelViewBase deviceModelViewBase, int zonesCount, int zonesToReduce)
        {
            bool canProceed = true;
            bool zoneIsAssigned = false;
            List<ZoneControlUIModelView> zoneControlViewList = new List<ZoneControlUIModelView>();
            for (int i=0; i < zonesToReduce; i++)
            {
                if (deviceModelViewBase.ZoneControlUIModelViewCollection[zonesCount - i - 1].AssignedZone != null)
                {
                    zoneIsAssigned = true;
                    zoneControlViewList.Add(deviceModelViewBase.ZoneControlUIModelViewCollection[zonesCount - i - 1]);
                }
            }

            // When none of those zones is assigned, the method returns true without a prompt.
            if (zoneIsAssigned)
            {
                UIFramework.WpfCore.Services.TriStateDialogResult result = MessageDialogService.ShowTriStateMessageBoxWithGrayButton(
                    languageManager.GetString(I18NStringKey.TEXT_UNASSIGN_CHANGE_ZONE_MODULES),                
                    languageManager.GetString(I18NStringKey.COMMON_WPF_BTN_UNASSIGN),
                    languageManager.GetString(I18NStringKey.COMMON_WPF_UNASSIGN_DELETE_MODULE_MESSAGE),
                       languageManager.GetString(I18NStringKey.COMMON_WPF_UNASSIGN_DELETE_MODULE_DIALOGMESSAGE),
                    languageManager.GetString(I18NStringKey.COMMON_WPF_BTN_FORGET_IT),
                    UIFramework.WpfCore.Services.CustomDialogIcons.Question);

                // Button1 unassigns the collected zones and proceeds, and Button3 (forget it) blocks the
                // change. Any other result proceeds without unassigning.
                if (result == UIFramework.WpfCore.Services.TriStateDialogResult.Button1)
                {
                    foreach (ZoneControlUIModelView zoneControlView in zoneControlViewList)
                    {
                        zoneControlView.UnassignZone(true);
                    }
                }
                if (result == UIFramework.WpfCore.Services.TriStateDialogResult.Button3)
                {
                    canProceed = false;
                }
            }

            return canProceed;
        }

        private void UpdateModels()
        {
            bool hasObsoleteModels = false;
            if (SelectedCSD != null)
            {
                // Cast throws if an entry in the model collection is not a FilterInfoBase.
                hasObsoleteModels = SelectedCSD.PropertiesModelView.ModelCollection.Cast<FilterInfoBase>().Any(model => model.ModelInfo.IsObsolete);
            }
            else if (SelectedSensor != null)
            {
                hasObsoleteModels = SelectedSensor.PropertiesModelView.ModelCollection.Cast<FilterInfoBase>().Any(model => model.ModelInfo.IsObsolete);
            }

            // Models are refreshed only when no obsolete model is listed, or when neither a device
            // nor a sensor is selected.
            if (!hasObsoleteModels)
            {
                UpdateModelsWithoutObsoleteCheck();
            }
        }

    }
}
