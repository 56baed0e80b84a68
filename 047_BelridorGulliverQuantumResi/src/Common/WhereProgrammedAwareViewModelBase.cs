/*
 * Gives screen view models a shared command that opens a modeless window showing where an item is
 * programmed, and a helper that decides whether lock and unlock options are shown.
 * ConfigureCommands builds the command; its can-execute test depends only on the configured
 * product type, and running it publishes the chosen item on the event messenger before showing the
 * window. CanDisplayLockOptions combines zone lock support, the programmed assignment and the
 * current programming action, and returns null to hide the options.
 */
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Programming; 
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public abstract class WhereProgrammedAwareViewModelBase : ViewModelBase
    {
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Created after the base commands are configured; both delegates are virtual so
            // subclasses can change what opens and when.
            this.OpenWhereProgrammedWindowCommand = new DelegateCommand<object>(executeMethod: this.OpenWhereProgrammedWindow, canExecuteMethod: this.CanOpenWhereProgrammedWindow);
        }

        /// <summary>
        /// Scene button open event occurs from several pages like load control view, group scene view, template view etc
        /// </summary>
        public ICommand OpenWhereProgrammedWindowCommand
        {
            get;
            private set;
        }

        protected virtual void OpenWhereProgrammedWindow(object parameter)
        {
            var instance = parameter as DomainObjectModelViewBase;
            // A null parameter, or one that is not a domain object model view, does nothing.
            if (instance != null)
            {
                AssignableObjectModelViewBase assignable = instance as AssignableObjectModelViewBase;
                PresetModelView presetModelView = instance as PresetModelView;
                // A preset assignment always opens the window, while assignables and presets open
                // it only when programmed or applied on programming; unprogrammed ones get an
                // error message, and any other domain object type is ignored silently.
                if ((assignable != null && assignable.IsProgrammed) ||
                    (presetModelView != null && presetModelView.IsAppliedOnProgramming) ||
                    instance is PresetAssignmentModelView)
                {
                    var dialogHandle = this.PrepareDialog(key: "WhereProgrammedView");
                    // Published after the dialog is prepared and before it is shown, carrying the
                    // selected item tagged with the WhereProgrammed context.
                    EventMessenger.PublishEvent<WhereProgrammedObjectSelectionEvent<DomainObjectModelViewBase>, UIEventArgs<DomainObjectModelViewBase>>(
                        args: new UIEventArgs<DomainObjectModelViewBase>(uiContext: QuantumResiUIContext.WhereProgrammed, data: instance));
                    this.ShowViewAsModelessDialog(handle: dialogHandle, title: languageManager.GetString(stringKey: I18NStringKey.GulliverStrings_WindowTitle_WhereProgrammedAssignableObject));
                }
                else if (assignable != null || presetModelView != null)
                {
                    //Display notification when where programmed window launched when assignable object and preset assignment is not programmed
                    MessageDialogService.ShowError(message: languageManager.GetString(stringKey: I18NStringKey.GulliverStrings_Warning_NotProgrammedWhereProgKeypad));
                }
            }
        }

        protected virtual bool CanOpenWhereProgrammedWindow(object parameter)
        {
            // Ignores the parameter, so the command is enabled or disabled for every item alike,
            // by product type.
            return this.IsWhereProgrammedCommandAllowed;
        }

        /// <summary>
        /// Gets a value indicating whether Where programmed command allowed on current product.
        /// </summary>
        public virtual bool IsWhereProgrammedCommandAllowed
        {
            get
            {
                return GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomOrHWQSOrRadioRa3();
            }
        }

        /// <summary>
        /// Can Display/Hide the Lock/Unlock options.
        /// </summary>
        /// <param name="assignableObjectModelView"></param>
        /// <param name="programmedAssignment"></param>
        /// <param name="selectedProgramAction"></param>
        /// <returns></returns>
        protected static bool? CanDisplayLockOptions(AssignableObjectModelViewBase assignableObjectModelView, PresetAssignmentModelView programmedAssignment, ProgramAction selectedProgramAction)
        {
            var displayConfigurations = true;
            // Zones are gathered once and read by whichever product branch applies.
            var zones = AssignableObjectHelper.GetAllLockSupportedZonesForTheSelectedNode(assignableObjectModelView: assignableObjectModelView);
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProductOrRadioRa3())
            {
                // In this product group options show when any zone supports local lock control, or
                // when the programmed assignment is itself a lock/unlock command; a null
                // assignment makes that second test false.
                displayConfigurations = (zones != null && zones.Any(zone => zone.DoesSupportLocalLockControl)) || programmedAssignment?.AssignmentCommandType == AssignmentCommandType.LockUnlock;
            }
            else
            {
                // In other products a dimmer's local load always hides the options; null zones
                // count as valid, but an empty list hides them, e.g. no assignment and zero zones:
                // null != true is true, Any on empty is false, so null is returned.
                displayConfigurations = programmedAssignment?.IsDimmerLocalLoad != true && (zones?.Any(zone => zone.IsLockUnlockProgrammingValid) ?? true);
            }

            // These three programming actions hide lock options whatever the zones show.
            if ((selectedProgramAction == ProgramAction.DefineLoadShed
                || selectedProgramAction == ProgramAction.DefineAreaScenes
                || selectedProgramAction == ProgramAction.DefineVacationMode)
                || displayConfigurations == false)
            {
                return null;
            }

            // When shown, the result is the project-wide all-options setting, so callers get true
            // or false rather than null.
            return ProjectModelView.GetInstance.IsAllOptionsDisplayed;
        }
    }
}
