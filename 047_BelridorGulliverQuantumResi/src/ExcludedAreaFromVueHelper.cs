/*
 * Decides whether an object, or the item the current floor-plan stamping tool would place, is
 * controllable, and asks the user how to proceed through a warning dialog. Controllability is
 * judged recursively. Groups, control stations and enclosures count when any member counts.
 * Fixtures and switch legs go by their load type, and devices by whether they are lockable.
 * Whether the dialog appears is governed by a static flag shared by every caller for the life of
 * the process.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.QuantumResi.FloorPlan;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Linq;

namespace Belridor.Gulliver.QuantumResi
{
    public static class ExcludedAreaFromVueHelper
    {
        /// <summary>
        /// Nothing in this class sets this flag back to true, so once the user picks
        /// ContinueDontShowAgain or CancelDontShowAgain, every later GetUserResponse returns true without
        /// showing the dialog.
        /// </summary>
        private static bool canShowConfirmationMessage = true;

        private static readonly IBelridorI18NReaderInstance languageManager = BelridorI18NReader.GetReader().GetInstance();

        private static IMessageDialogService MessageDialogService => Singleton<ServiceLocator>.Instance.GetMessageDialogService();

        /// <summary>
        /// The result is true by default, including when no dialog is shown, and only
        /// CancelDontShowAgain and CancelShowAgain give false. For example, if the user picks
        /// CancelShowAgain on the first call, the
        /// result is false and the flag stays true, so the dialog appears again next time. If the
        /// user picks CancelDontShowAgain, this call returns false and every later call returns true.
        /// </summary>
        public static bool GetUserResponse()
        {
            bool result = true;

            if (canShowConfirmationMessage)
            {
                ContinueCancelShowAgainResult userResponse = MessageDialogService.ShowCustomContinueCancelShowAgainMessageBox(
                  languageManager.GetString(I18NStringKey.Smart_PRODUCT_NAME_VUE_ENGRAVING_MANAGER_PopupWarning, I18NManager.CurrentCulture),
                  languageManager.GetString(I18NStringKey.Smart_PRODUCT_WARN_FIXTURES_EXCLUDEDFROM_VUE_INSPEC, I18NManager.CurrentCulture),
                  languageManager.GetString(I18NStringKey.IDS_BUTTON_CONTINUE, I18NManager.CurrentCulture),
                  languageManager.GetString(I18NStringKey.Smart_PRODUCT_LABEL_MIGRATE_VUE_TO_INSPEC, I18NManager.CurrentCulture),
                  CustomDialogIcons.Warning,
                  CustomDialogProminentButton.Right
                  );

                switch (userResponse)
                {
                    case ContinueCancelShowAgainResult.ContinueDontShowAgain:
                        canShowConfirmationMessage = false;
                        result = true;
                        break;
                    case ContinueCancelShowAgainResult.Cancel:
                        result = true;
                        break;
                    case ContinueCancelShowAgainResult.CancelDontShowAgain:
                        canShowConfirmationMessage = false;
                        result = false;
                        break;
                    case ContinueCancelShowAgainResult.CancelShowAgain:
                        result = false;
                        break;
                }
            }

            return result;
        }

        public static bool IsLoadTypeControllable(LoadType loadType)
        {
            return loadType.IsRemoteAssignableLightingLoadType();
        }

        /// <summary>
        /// A null ModelInfo gives false. Otherwise the model counts when it has control station
        /// device info that is lockable as a ControlStationDevice, or enclosure device info that is
        /// lockable as an EnclosureDevice; the extra false argument is passed only for the
        /// enclosure check.
        /// </summary>
        public static bool IsDeviceControllable(ModelInfo modelInfo)
        {
            return modelInfo is not null && ((modelInfo.ControlStationDeviceInfo is not null && modelInfo.IsDeviceLockable(ObjectType.ControlStationDevice, true)) ||
                (modelInfo.EnclosureDeviceInfo is not null && modelInfo.IsDeviceLockable(ObjectType.EnclosureDevice, false)));
        }

        /// <summary>
        /// Dispatches on ObjectType and recurses through containers. For example, a ControlStation
        /// counts if any of its devices is lockable, and a FixtureAssignment counts only when its
        /// parent is a SwitchLeg whose load type passes IsLoadTypeControllable. A DiagramLink
        /// always counts. Unlisted types never count, and neither do groups, stations or enclosures
        /// with no members.
        /// </summary>
        public static bool IsControllableDeviceOrFixture(DomainObjectBase domainObjectBase)
        {
            switch (domainObjectBase.ObjectType)
            {
                case ObjectType.Fixture:
                    return IsLoadTypeControllable(((Fixture)domainObjectBase).LoadType);
                case ObjectType.FixtureGroup:
                    return ((FixtureGroup)domainObjectBase).GetAssignedFixtures().Any(fixture => IsControllableDeviceOrFixture(fixture));
                case ObjectType.SwitchLeg:
                    return IsLoadTypeControllable(((SwitchLeg)domainObjectBase).LoadType);
                case ObjectType.FixtureAssignment:
                    return ((FixtureAssignment)domainObjectBase).BelridorParent is SwitchLeg && IsControllableDeviceOrFixture(((FixtureAssignment)domainObjectBase).BelridorParent);
                case ObjectType.SwitchLegGroup:
                    return ((SwitchLegGroup)domainObjectBase).GetAssociatedSwitchLegs().Any(swl => IsControllableDeviceOrFixture(swl));
                case ObjectType.ControlStationDevice:
                    return ((ControlStationDevice)domainObjectBase).IsLockable();
                case ObjectType.EnclosureDevice:
                    return ((EnclosureDevice)domainObjectBase).IsLockable();
                case ObjectType.ControlStation:
                    return ((ControlStation)domainObjectBase).ObservableControlStationDevices.Any(csd => IsControllableDeviceOrFixture(csd));
                case ObjectType.Enclosure:
                    return ((Enclosure)domainObjectBase).ObservableEnclosureDevices.Any(encDev => IsControllableDeviceOrFixture(encDev));
                case ObjectType.DiagramLink:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The smart-light (placed load) tool gives true regardless of selection. The fixture tool and the
        /// device template tool give true only when the selected fixture or template passes the
        /// checks above, and any other handler gives false.
        /// </summary>
        public static bool CheckIfControllableDeviceBeingStamped()
        {
            HandlerType selectedHandlerType = FloorPlanViewCommonData.GetInstance().SelectedHandlerType;
            return (selectedHandlerType is HandlerType.SmartLight) ||
                (selectedHandlerType is HandlerType.Fixture && FloorPlanViewCommonData.GetInstance().SelectedFixture is not null && ExcludedAreaFromVueHelper.IsControllableDeviceOrFixture(FloorPlanViewCommonData.GetInstance().SelectedFixture)) ||
                (selectedHandlerType is HandlerType.Device && FloorPlanViewCommonData.GetInstance().SelectedTemplate is not null && ExcludedAreaFromVueHelper.IsDeviceControllable(FloorPlanViewCommonData.GetInstance().SelectedTemplate.ModelInfo));
        }
    }
}
