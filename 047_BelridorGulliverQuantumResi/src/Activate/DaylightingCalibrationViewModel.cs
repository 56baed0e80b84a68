/*
 * Backs one page of the daylighting calibration wizard. It reacts to selection events to track an
 * area and a daylighting region, and rebuilds the gain-group list whenever the region changes.
 * From the region's gain groups and their daylightable loads it derives light-level bounds, copies
 * live zone light levels into the groups, and switches runtime monitoring on and off through each
 * group's controller. It reports navigation state to the wizard through published events and
 * writes fade and delay-to-off times to the area's runtime object, pausing after each write.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;

#nullable disable
namespace Belridor.Gulliver.QuantumResi.Activate
{
    public class DaylightingCalibrationViewModel : ViewModelBase
    {
        /// <summary>
        /// Set only through the property so that LastGainGroup and GainCollection follow each
        /// change.
        /// </summary>
        private DaylightingRegionModelView selectedDaylightingRegion;
        private bool showChangeLink;
        private string warningMessage = string.Empty;
        /// <summary>
        /// Both navigation flags start false, so the wizard blocks movement until a page enables
        /// it.
        /// </summary>
        private bool canMoveNext = false;
        private bool canMoveBack = false;
        /// <summary>
        /// Null until UpdateGainGroupCollection first runs, which happens on a region change or on
        /// OnPageSelected.
        /// </summary>
        private ObservableCollection<GainGroupModelView> gainCollection;
        public DaylightingCalibrationViewModel()
        {
        }
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Every wizard subscription is filtered to the DaylightingCalibrationWizard context.
            // The selection subscription is not filtered here; OnObjectSelected sorts those events
            // by context instead.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(new Action<UICommunicationEventArgs>(OnDaylightCalibrationShowModalDialog), QuantumResiUICommunicationType.StartDaylightCalibration, (args) => args.UIContext == QuantumResiUIContext.DaylightingCalibrationWizard);
            this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnObjectSelected);
            // This page hears its own CanMoveBack and CanMoveNext notifications through this
            // subscription, since it publishes them with the same type and context.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(new Action<UICommunicationEventArgs>(OnDaylightingCalibrationPagePropertyChanged), QuantumResiUICommunicationType.DaylightingCalibrationWizardPagePropertyChanged, (args) => args.UIContext == QuantumResiUIContext.DaylightingCalibrationWizard);
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(new Action<UICommunicationEventArgs>(OnDaylightCalibrationWizardFinish), QuantumResiUICommunicationType.WizardFinished, (args) => args.UIContext == QuantumResiUIContext.DaylightingCalibrationWizard);
        }

        public bool IsAnyDaylightableUnAssigned
        {
            get
            {
                // True when at least one daylightable descendant load of the selected region
                // is not assigned on a controller. It is false when all are, or when no region is
                // selected, because the null-conditional then yields null.
                var foundDimmer = SelectedDaylightingRegion?
                    .DescendantDimmedAndSwitchedLoads
                    .OfType<IDaylightableModelView>()
                    .FirstOrDefault(x => !x.IsAssignedOnController());

                if (foundDimmer != null)
                {
                    return true;
                }
                return false;
            }
        }

        public virtual bool ShowChangeLink
        {
            get => showChangeLink;
            set
            {
                showChangeLink = value;
                OnPropertyChanged(nameof(ShowChangeLink));
            }
        }
        public DaylightingRegionModelView SelectedDaylightingRegion
        {
            get
            {
                return selectedDaylightingRegion;
            }
            set
            {
                // The equality guard skips the notifications and the collection rebuild when the
                // same region is selected again.
                if (selectedDaylightingRegion != value)
                {
                    selectedDaylightingRegion = value;
                    selectedDaylightingRegion = value;
                    OnPropertyChanged(nameof(SelectedDaylightingRegion));
                    OnPropertyChanged(nameof(LastGainGroup));
                    UpdateGainGroupCollection();
                }
            }
        }

        public ObservableCollection<GainGroupModelView> GainCollection => gainCollection;

        public bool CanMoveBack
        {
            get
            {
                return canMoveBack;
            }
            set
            {
                // The event goes out only on a real change, so setting the same value twice does
                // not re-notify the wizard. The property name travels as the event payload.
                if (canMoveBack != value)
                {
                    canMoveBack = value;
                    // inform wizard
                    var eventArguments = new UICommunicationEventArgs(QuantumResiUIContext.DaylightingCalibrationWizard, QuantumResiUICommunicationType.DaylightingCalibrationWizardPagePropertyChanged, "CanMoveBack");
                    EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArguments);
                }
            }
        }

        public bool CanMoveNext
        {
            get
            {
                return canMoveNext;
            }
            set
            {
                if (canMoveNext != value)
                {
                    canMoveNext = value;
                    // inform wizard
                    var eventArguments = new UICommunicationEventArgs(QuantumResiUIContext.DaylightingCalibrationWizard, QuantumResiUICommunicationType.DaylightingCalibrationWizardPagePropertyChanged, "CanMoveNext");
                    EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArguments);
                }
            }
        }

        public AreaModelView SelectedArea { get; private set; }

        public string WarningMessage
        {
            get
            {
                return warningMessage;
            }
            set
            {
                warningMessage = value;
                OnPropertyChanged(nameof(WarningMessage));
            }
        }

        /// <summary>
        /// This is the last gain group that has at least one assigned daylightable. It is null with
        /// no region, and also null when no group has any assigned load.
        /// </summary>
        public GainGroupModelView LastGainGroup => SelectedDaylightingRegion?.GainGroupModelViewCollection.LastOrDefault(gainGroup => gainGroup.AssignedDaylightableModelViewCollection.Count > 0);

        /// <summary>
        /// Falls back to 0 when no region is selected.
        /// </summary>
        public uint LOff => this.LastGainGroup?.WorkPlaneLightLevelOff ?? 0;

        public DaylightingSetPointLevelAssignment SetPointLevelAssignment
        {
            get
            {
                DaylightingSetPointLevelAssignment assignment = null;
                // Requires SelectedArea to be set. It returns the first assignment whose set point
                // is the area's active target, or null when none matches.
                foreach(DaylightingSetPointLevelAssignment l in SelectedArea.Area.GetChildDaylightingSetPointLevelAssignments())
                {
                    if(l.SetPointDefinition == SelectedArea.Area.ActiveTargetSetPoint)
                    {
                        assignment = l;
                        break;
                    }
                }
                return assignment;
            }
        }

        public uint MaxHighEnd
        {
            get
            {
                // Starts at 0, so the result is 0 when no region is selected or no group has
                // loads. For example, groups with HighEnd {80, 95} and {90} give 95.
                uint max = 0;
                if (SelectedDaylightingRegion != null)
                {
                    foreach (var gg in SelectedDaylightingRegion.GainGroupModelViewCollection)
                    {
                        // Safety: avoid throwing when a gain group has no daylightables to compute Min/Max
                        if (GetDaylightablesForGainGroup(gg).Any())
                        {
                            var tmax = GetDaylightablesForGainGroup(gg).Max(load => load.HighEnd);
                            if (max < tmax)
                            {
                                max = tmax;
                            }
                        }
                    }
                }

                return max;
            }
        }

        public uint MinLowEnd
        {
            get
            {
                // uint.MaxValue acts as a "nothing seen" marker and is mapped to 0 on return. For
                // example, groups with LowEnd {10, 5} and {20} give 5.
                uint min = uint.MaxValue;
                if (SelectedDaylightingRegion != null)
                {
                    foreach (var gg in SelectedDaylightingRegion.GainGroupModelViewCollection)
                    {
                        // Safety: avoid throwing when a gain group has no daylightables to compute Min/Max
                        if (GetDaylightablesForGainGroup(gg).Any())
                        {
                            var tmin = GetDaylightablesForGainGroup(gg).Min(load => load.LowEnd);
                            if (min > tmin)
                            {
                                min = tmin;
                            }
                        }
                    }
                }

                return min == uint.MaxValue ? 0 : min;
            }
        }

        private void OnObjectSelected(UIEventArgs args)
        {
            // Areas count only from the calibration tree view and regions only from the details
            // view. Any other context or data type is ignored.
            if (args.UIContext == QuantumResiUIContext.DaylightingCalibrationTreeView
                && args.Data is AreaModelView)
            {
                OnSelectedAreaChanged(args);
            }
            else if (args.UIContext == QuantumResiUIContext.DaylightingCalibrationDetailsView
                && args.Data is DaylightingRegionModelView)
            {
                OnDaylightRegionSelected(args);
            }
        }

        private void OnSelectedAreaChanged(UIEventArgs args)
        {
            SelectedArea = args.Data as AreaModelView;
        }

        protected void SubscribeRTDOPropChange()
        {
            // Needs a selected region. Per gain group, only the first zonable load that has a
            // controller is activated. Pair each call with UnSubscribeRTDOPropChange on the same
            // region so that every activation is undone.
            foreach (var gg in SelectedDaylightingRegion.GainGroupModelViewCollection)
            {
                var zonable = GetDaylightablesForGainGroup(gg)
                    .OfType<IZonableModelView>()
                    .FirstOrDefault(static zonable => zonable.ZonableControllerModelView != null);

                zonable?.ZonableControllerModelView.ActivateRuntimeDO();

            }
        }

        protected void UnSubscribeRTDOPropChange()
        {
            foreach (var gg in SelectedDaylightingRegion.GainGroupModelViewCollection)
            {
                var zonable = GetDaylightablesForGainGroup(gg)
                    .OfType<IZonableModelView>()
                    .FirstOrDefault(static zonable => zonable.ZonableControllerModelView != null);

                zonable?.ZonableControllerModelView.DeactivateRuntimeDO();

            }
        }

        public void UpdateGainGroupLightLevels()
        {
            foreach (var gg in SelectedDaylightingRegion.GainGroupModelViewCollection)
            {
                // Takes the first load assigned on a controller. If that load is not an
                // IZonableModelView, the cast yields null and the group keeps its old LightLevel.
                var zonable = gg.AssignedDaylightableModelViewCollection
                    .FirstOrDefault(static load => load.IsAssignedOnController()) as IZonableModelView;

                if (zonable != null)
                {
                    gg.LightLevel = zonable.AssociatedZone.LightLevel;
                }
            }
        }

        public virtual bool OnBeforeMoveToNextPage()
        {
            // The base page always allows navigation; derived pages override these hooks to veto a
            // move.
            return true;
        }

        public virtual bool OnBeforeMoveToPreviousPage()
        {
            return true;
        }

        public virtual void OnWizardClosed()
        {
            // Going through the CanMoveNext setter means the wizard is told only if the flag was
            // true.
            WarningMessage = string.Empty;
            CanMoveNext = false;
        }

        protected virtual void OnDaylightRegionSelected(UIEventArgs eventArgument)
        {
            SelectedDaylightingRegion = eventArgument.Data as DaylightingRegionModelView;
        }

        /// <summary>
        /// This method is called when the current page is changed to this page by the wizard.
        /// USe this method to copy the properties of the previous page.
        /// </summary>
        public virtual void OnPageSelected()
        {
            // Re-raises the derived values, because their inputs may have changed while another
            // page was active.
            OnPropertyChanged(nameof(ShowChangeLink));
            OnPropertyChanged(nameof(LastGainGroup));
            OnPropertyChanged(nameof(MaxHighEnd));
            OnPropertyChanged(nameof(MinLowEnd));
            OnPropertyChanged(nameof(IsAnyDaylightableUnAssigned));
            UpdateGainGroupCollection();
        }

        /// <summary>
        /// The base class ignores these change hooks; derived pages supply the handling.
        /// </summary>
        public virtual void OnGainGroupPropertyChanged(PropertyChangeEventArgs eventArgument)
        {

        }

        public virtual void OnSelectedDaylightingRegionPropertyChanged(PropertyChangeEventArgs eventArgument)
        {
        }

        protected virtual void OnDaylightingCalibrationPagePropertyChanged(UICommunicationEventArgs eventArgument)
        {
        }

        protected virtual void OnDaylightCalibrationShowModalDialog(UICommunicationEventArgs eventArgument)
        {
            
        }

        protected virtual void OnDaylightCalibrationWizardFinish(UICommunicationEventArgs eventArgument)
        {
            
        }

        protected void SetAreaRuntimeDelayTimeToOff(DelayTimeToOffEnum delayTimeToOff)
        {
            // Requires SelectedArea. The write goes to the area's runtime object, and the calling
            // thread then blocks for the configured DelayBetweenCommands so that successive
            // commands are spaced apart.
            SelectedArea.AreaRuntimeDomainObject.DelayTimeToOff = delayTimeToOff;
            Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
        }

        protected void SetAreaRuntimeDaylightingFadeTime(FadeTime fadeTime)
        {
            SelectedArea.AreaRuntimeDomainObject.FadeTime = fadeTime;
            Thread.Sleep(GulliverConfiguration.Instance.DelayBetweenCommands);
        }

        /// <summary>
        /// Updates the collection of the gain group model view.
        /// Creates a new observable collection of type GainGroupModelView, adds all the existing gainGroup instances of the 
        /// collection of the currently selected day lighting region, assigns the gain group collection to the daylight GainCollection and raises the required property changed event.
        /// </summary>
        private void UpdateGainGroupCollection()
        {
            var collection = new List<GainGroupModelView>();
            if(SelectedDaylightingRegion is not null)
            {
                collection.AddRange(SelectedDaylightingRegion.GainGroupModelViewCollection.ToList());
            }
            // The collection is replaced rather than cleared, so anything holding the old instance
            // stops seeing updates. Bindings pick up the new one from the notification.
            gainCollection = new ObservableCollection<GainGroupModelView>(collection);
            OnPropertyChanged(nameof(GainCollection));
        }


        /// <summary>
        /// Gets the daylightables for input Gain Group. If there are no daylightables assigned to the provided gain group,
        /// an empty enumeration will be returned.
        /// </summary>
        /// <param name="gainGroup"></param>
        /// <returns></returns>
        private IEnumerable<IDaylightableModelView> GetDaylightablesForGainGroup(GainGroupModelView gainGroup)
        {
            return gainGroup.AssignedDaylightableModelViewCollection;
        }
    }
}
