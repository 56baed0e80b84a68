/*
 * Adapts the assignable-object tree to timeclock programming. When a timeclock event is selected
 * in this view's UI context, it points PresetContainerModelView at the first preset container of
 * that event's programming, and it clears that container on deselection. In both cases this
 * happens before the base handler runs. It also removes timeclock events from the assignable
 * types, takes the sharing state from the selected preset, and supplies timeclock pop-up keys. A
 * TweaksSynced message re-runs the preset assignment update, but only while this view is active.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class TimeClockAssignableObjectTreeViewModel : AssignableObjectTreeViewModel
    {
        public TimeClockAssignableObjectTreeViewModel()
            : base()
        {

        }


        /// <summary>
        /// Subscribed in ConfigureEventSubscriptions; the IsCurrentViewActive check keeps a sync
        /// message from refreshing preset assignment in a view that is not showing.
        /// </summary>
        private void HandleTweaksSynced(UICommunicationEventArgs data)
        {
            if (IsCurrentViewActive())
            {
                UpdatePresetAssignmentForSelectedPreset();
            }
        }

        public override bool IsSharedSceneSupported
        {
            get
            {
                // Both conditions must hold: a product type for which IsQuantumOrMyRoomProduct is
                // true turns shared scenes off whatever CanSupportSharedScene says.
                return !GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct() && CanSupportSharedScene();
            }
        }

        /// <summary>
        /// The result depends only on the selected preset, not on the argument; with no preset
        /// selected it is PresetIsNotShared.
        /// </summary>
        protected override ModelViews.PresetModificationInfoType GetPresetModificationInfoType(AssignableObjectModelViewBase assignableObjectModelView)
        {
            if (this.SelectedPresetModelView != null && this.SelectedPresetModelView.IsShared)
            {
                return PresetModificationInfoType.PresetIsShared;
            }
            return PresetModificationInfoType.PresetIsNotShared;
        }

        protected override string GetKeyForShareScenePopUp()
        {
            return "ShareSceneInTimeClockKey";
        }

        protected override string GetKeyForNoSharedSceneAlertPopUp()
        {
            return "NoSharedSceneAlertInTimeClockKey";
        }

        protected override string GetKeyForUseSharedSceneViewPopUp()
        {
            return "UseSharedSceneViewInTimeClockKey";
        }

        public override QuantumResi.Programming.ProgramAction SupportedProgramAction
        {
            get { return QuantumResi.Programming.ProgramAction.ProgramTimeclocks; }
        }


        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // TweaksSynced is a QuantumResiUICommunicationType value cast to the shared
            // UICommunicationType so the base subscription helper accepts it.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(HandleTweaksSynced, (UICommunicationType)QuantumResiUICommunicationType.TweaksSynced);
        }

        protected override void OnObjectSelected(UIEventArgs eventArguments)
        {
            // Events from other UI contexts or with other data go straight to the base handler;
            // for timeclock events the container is updated before the base handler runs.
            if (eventArguments.UIContext == this.UIContext && eventArguments.Data is TimeClockEventModelView)
                OnTimeClockEventSelected(eventArguments);

            base.OnObjectSelected(eventArguments);
        }

        protected override void OnObjectDeSelected(UIEventArgs eventArguments)
        {
            if (eventArguments.UIContext == this.UIContext && eventArguments.Data is TimeClockEventModelView)
                OnTimeClockEventDeSelected(eventArguments);

            base.OnObjectDeSelected(eventArguments);
        }

        protected override string PresetContainerName
        {
            get { return this.UIContext.Name; }
        }

        public override ICollection<AssignObjectType> AssignableObjectTypeList
        {
            get
            {
                // Copies the base list, so removing TimeClockEvent leaves the collection returned
                // by the base untouched.
                List<AssignObjectType> assignableObjectList = new List<AssignObjectType>(base.AssignableObjectTypeList);
                assignableObjectList.Remove(AssignObjectType.TimeClockEvent);

                return assignableObjectList;
            }
        }

        private void OnTimeClockEventSelected(UIEventArgs args)
        {
            TimeClockEventModelView timeClockEventModelView = (TimeClockEventModelView)args.Data;

            SimpleConditionalProgrammingModelView conditionalProgramming =
                timeClockEventModelView.ProgrammingModelView as SimpleConditionalProgrammingModelView;

            // Conditional programming keeps its presets under its first conditional state, so the
            // container comes from element 0 of ConditionalStateModelViewCollection; other
            // programming uses its own first container, and SoftSwitchProgramming leaves the
            // container unchanged.
            if (conditionalProgramming != null)
            {
                // For conditional programming predicates in Timeclock
                this.PresetContainerModelView = conditionalProgramming.ConditionalStateModelViewCollection[0].
                                                    ProgrammingModelView.PresetContainerModelViewCollection[0];
            }
            else if (timeClockEventModelView.ProgrammingModelView.ObjectType != ObjectType.SoftSwitchProgramming)
            {
                this.PresetContainerModelView = timeClockEventModelView.ProgrammingModelView.PresetContainerModelViewCollection[0];
            }
        }

        private void OnTimeClockEventDeSelected(UIEventArgs args)
        {
            TimeClockEventModelView timeClockEventModelView = (TimeClockEventModelView)args.Data;

            // Matches OnTimeClockEventSelected, which never sets a container for
            // SoftSwitchProgramming.
            if (timeClockEventModelView.ProgrammingModelView.ObjectType != ObjectType.SoftSwitchProgramming)
            {
                this.PresetContainerModelView = null;
            }
        }
    }
}
