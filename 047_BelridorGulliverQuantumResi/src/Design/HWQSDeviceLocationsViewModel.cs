/*
 * Specialises the device-locations view model with fixed answers: the auto-create-load preference
 * key, a Pico filter test, shared time types, and flags for box numbers, wattage summaries,
 * editable input names and ganging across faceplate systems. When a device is ganged onto an
 * existing control station, FetchModelCorrespondingToFaceplateStyle decides whether the
 * faceplate-style counterpart model can be used. It returns null when the mix is not allowed.
 * AskUserOnGangingOfDifferentFaceplates asks a yes/no question whose wording depends on whether
 * the opening types or the faceplate systems differ. Zone assignment is a no-op here.
 */
using System.Collections.ObjectModel;
using System.Text;
using System.Linq;
using System.Windows.Controls;
using System.Windows;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.QuantumResi.Programming.TimeClock;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class HWQSDeviceLocationsViewModel : DeviceLocationsViewModel
    {
        /// <summary>
        /// Returns the preference name for selecting Automatically create load
        /// </summary>
        /// <returns></returns>
        protected override string GetPreferenceNameForAutoCreateLoadEnabled()
        {
            // This string is the preference key that the base class reads to decide whether loads
            // are created automatically.
            return "AutoCreateLoads";
        }

        protected override bool IsModelForPicoFilterInfo(ModelInfoObjectBase model)
        {
            // The `is` test also accepts types derived from PicoFilterInfo.
            if (model is PicoFilterInfo)
            {
                return true;
            }
            return false;
        }

        static public ObservableCollection<BelridorTime> TimeTypes
        {
            get
            {
                // Hands back the collection from TimeClockCalendarUtility, so every instance sees
                // the same time types.
                return TimeClockCalendarUtility.TimeTypes;
            }
        }

        public override bool SupportsBoxNumber
        {
            get
            {
                return true;
            }
        }

        public override bool SupportsWattageSummary { get { return true; } }
        //This property is used in app.xaml to show or hide InputNames pane in weband field use
        public override bool IsInputNameEditable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Always true here, so the ganging check in FetchModelCorrespondingToFaceplateStyle always
        /// goes on past its first condition.
        /// </summary>
        public override bool CanDifferentFaceplateSystemDevicesGang
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns the source's FaceplateStyleCounterPartInfo only when the target already holds
        /// devices and the two faceplate systems are New and Classic in either order. Otherwise it
        /// returns null. Example: a New source with opening type A on a Classic target whose button
        /// kit style is also A, neither side EngravableFlat and the source not a HybridPico, keeps
        /// the counterpart.
        /// </summary>
        protected override ModelInfo FetchModelCorrespondingToFaceplateStyle(ControlStationDeviceInfo sourceControlStationDeviceInfo,
            ControlStationModelView targetControlStationModelView)
        {
            ModelInfo modelToUse = null;
            if (this.CanDifferentFaceplateSystemDevicesGang)
            {
                // An empty station has no existing faceplate to reconcile with, so the result
                // stays null.
                if (targetControlStationModelView.DeviceModelViewCollection.Count > 0)
                {
                    //Ganging a different Faceplate System Devices
                    if (sourceControlStationDeviceInfo.FaceplateSystemInfo != null && targetControlStationModelView.FaceplateSystemInfo != null)
                    {
                        //New faceplate system addition to Classic Devices or Classic faceplate Adition to New Faceplate Systems
                        if ((sourceControlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.New
                                        && targetControlStationModelView.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.Classic)
                                        || (sourceControlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.Classic
                                        && targetControlStationModelView.FaceplateSystemInfo.FaceplateSystem == FaceplateSystem.New))
                        {
                            // The counterpart is the starting choice, and the two checks below can
                            // only clear it.
                            modelToUse = sourceControlStationDeviceInfo.FaceplateStyleCounterPartInfo;
                            //if source device is not a Pico, if target has Picos or with buttonKitStyle as EngravableFlat and opening type is invalid for source device, don't gang
                            if ((sourceControlStationDeviceInfo.OpeningType != targetControlStationModelView.ButtonKitStyle
                                && sourceControlStationDeviceInfo.OpeningStyleCounterPartInfo == null
                                && (sourceControlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.Pico))
                                && targetControlStationModelView.DeviceModelViewCollection.Any(device => device.ControlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.HybridPico && device.ControlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.Pico))
                            {
                                // Example: a non-Pico source with opening A, a target button kit
                                // style of B, no opening-style counterpart, and one keypad already
                                // on the target gives null. A target holding only Pico or
                                // HybridPico devices keeps the counterpart.
                                modelToUse = null;
                            }
                            // This check runs whatever the previous one decided. EngravableFlat on
                            // either side, or a HybridPico source, always clears the counterpart.
                            if (sourceControlStationDeviceInfo.OpeningType == OpeningType.EngravableFlat || targetControlStationModelView.ButtonKitStyle == OpeningType.EngravableFlat || sourceControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.HybridPico) // Bug 18201 Can't gang in Weblink23 with only a Pico in FaceplateFlat, set counterPart to null.
                            {
                                modelToUse = null;
                            }
                        }
                    }
                }
            }
            return modelToUse;
        }

        /// <summary>
        /// The target must hold at least one device, because the first device's opening type is
        /// read by index. The comparison is against that device's opening type, not against the
        /// station's ButtonKitStyle. Both prompts use the error icon.
        /// </summary>
        protected override CustomDialogResults AskUserOnGangingOfDifferentFaceplates(ControlStationDeviceInfo sourceControlStationDeviceInfo,
            ControlStationModelView targetControlStationModelView)
        {
            CustomDialogResults result;
            if (sourceControlStationDeviceInfo.OpeningType != targetControlStationModelView.DeviceModelViewCollection[0].ControlStationDeviceInfo.OpeningType)
            {
                result = this.MessageDialogService.ShowYesNo
                    (languageManager.GetString(I18NStringKey.STRING_DEVICELOCATIONSVIEWMODEL_DIFFERENTOPENINGTYPEFROMINPUT,
                        BelridorEnum.GetValueString(sourceControlStationDeviceInfo.OpeningType),
                        BelridorEnum.GetValueString(targetControlStationModelView.DeviceModelViewCollection[0].ControlStationDeviceInfo.OpeningType)),
                    CustomDialogIcons.Error);
            }
            else
            {
                // When the opening types match, the mismatch is reported as a faceplate-system
                // difference. Both FaceplateSystemInfo values must then be non-null.
                result = this.MessageDialogService.ShowYesNo
                    (languageManager.GetString(I18NStringKey.STRING_DEVICELOCATIONSVIEWMODEL_DIFFERENTFACEPLATESYSTEMSFROMINPUT,
                    BelridorEnum.GetValueString(sourceControlStationDeviceInfo.FaceplateSystemInfo.FaceplateSystem),
                    BelridorEnum.GetValueString(targetControlStationModelView.FaceplateSystemInfo.FaceplateSystem)),
                    CustomDialogIcons.Error);
            }
            return result;
        }

        protected override void AssignZone(object parameter)
        {
            //not required for WL-23
        }
    }
}
