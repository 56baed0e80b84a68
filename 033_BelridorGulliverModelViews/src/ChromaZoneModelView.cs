/*
 * Presents a colour-tunable zone whose loads are emitters, deriving most of its state from those
 * emitters and the ChromaZone domain object. Activation, processor responsiveness, the controlling
 * processor and daylight-sensor compatibility are computed on each read from the emitters in
 * AssociatedZonableModelViewCollection. They therefore follow assignments and removals. Warm-dim
 * properties pass through to the domain object, and GetDefaultWarmDimCurveID falls back to the
 * default curve. Preset changes are pushed over LEAP only in real-time mode when the zone is
 * activated and reachable. FindSupportedWarmDimCurves intersects the curves of several zones.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.ModelViews.ModelViews;

namespace Belridor.Gulliver.ModelViews
{
    public class ChromaZoneModelView : ZoneModelView
    {
        #region Properties

        /// <summary>
        /// Emitters offered for assignment. An emitter removed from the zone's associated
        /// collection is also dropped from this list.
        /// </summary>
        private ObservableCollection<EmitterModelView> assignableEmitterModelViewCollection;

        public override bool IsLockUnlockProgrammingValid
        {
            // The lock/unlock and security-mode flags come straight from the ChromaZone domain
            // object.
            get { return (Zone as ChromaZone).IsLockUnlockProgrammingValid; }
        }

        public override bool CanApplySecurityModeProgramming
        {
            get { return (Zone as ChromaZone).CanApplySecurityModeProgramming; }
        }

        public override bool IsActivated
        {
            get
            {
                // One activated controlling device is enough; a zone with no emitters reports
                // false.
                foreach (var emitter in GetAssignedEmitterModelViews())
                {
                    if (emitter.IsControllingDeviceActivated)
                        return true;
                }
                return false;
            }
        }

        //check the processor response status should be responding
        public override bool IsProcessorResponding
        {
            get
            {
                foreach (var emitter in GetAssignedEmitterModelViews())
                {
                    // An emitter counts only when its whole chain is present (controller, device,
                    // link and controlling processor) and that processor is Responding. One such
                    // emitter makes the zone respond.
                    if (emitter.EmitterControllerModelView != null
                        && emitter.EmitterControllerModelView.DeviceModelView != null
                        && emitter.EmitterControllerModelView.DeviceModelView.LinkToCommunicationsMasterDevice != null
                        && emitter.EmitterControllerModelView.DeviceModelView.ControllingProcessor != null
                        && emitter.EmitterControllerModelView.DeviceModelView.ControllingProcessor.ResponseReceived == DeviceResponseStateEnum.Responding)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public ProcessorModelView ControllingProcessorModelView
        {
            get
            {
                ProcessorModelView processorModelView = null;
                // Taken from the first assigned emitter's smart lamp; null when the zone has no
                // emitters.
                if (GetAssignedEmitterModelViews().Any())
                {
                    processorModelView = GetAssignedEmitterModelViews().First().SmartLampModelView.ControllingProcessor;
                }

                return processorModelView;
            }
        }

        public override bool HaveIncompatibleDaylightSensorLoad
        {
            // True exactly when no emitter is assigned.
            get
            {
                //Sensors aren't allowed on Link RF for Chroma
                return !GetAssignedEmitterModelViews().Any();
            }
        }

        /// <summary>
        /// High and low end values are never editable for this zone type.
        /// </summary>
        public override bool IsHighEndLowEndEditable => false;

        public ObservableCollection<EmitterModelView> AssignableEmitterModelViewCollection
        {
            get
            {
                return assignableEmitterModelViewCollection;
            }
            set
            {
                assignableEmitterModelViewCollection = value;
                OnPropertyChanged("AssignableEmitterModelViewCollection");
            }
        }

        public IEnumerable<DimCurve> AvailableWarmDimCurves
        {
            get
            {
                // Each warm-dim property casts DomainObject to ChromaZone on every read, so it
                // reflects the current domain state.
                return ((ChromaZone)DomainObject).AvailableWarmDimCurves.AsEnumerable();
            }
        }

        //Asociated SmartLampFixture
        public SmartLampFixtureType AssociatedSmartLampFixtureType
        {
            get
            {
                return ((ChromaZone)DomainObject).GetAssociatedSmartLampInfo().FixtureProductType;
            }
        }

        public DimCurveDefinitionInfo DefaultWarmDimCurveInfo
        {
            get
            {
                return ((ChromaZone)DomainObject).DefaultWarmDimCurveInfo;
            }
        }

        public IEnumerable<DimCurveDefinitionInfo> AvailableWarmDimCurveInfos
        {
            get
            {
                return ((ChromaZone)DomainObject).AvailableWarmDimCurveInfos.AsEnumerable();
            }
        }

        public bool IsWarmDimSupported
        {
            get
            {
                return ((ChromaZone)DomainObject).IsWarmDimSupported;
            }
        }
        #endregion

        public int GetDefaultWarmDimCurveID(int? warmDimCurveID)
        {
            if (!(DomainObject as ChromaZone).IsWarmDimCurveIdValid(warmDimCurveID))
            {
                // An id the domain rejects is replaced by the default curve id. For example, an
                // unsupported id 9 returns DefaultWarmDimCurveInfo.Id cast to int, while a
                // supported id is returned unchanged.
                warmDimCurveID = (int)DefaultWarmDimCurveInfo.Id;
            }
            return warmDimCurveID.Value;
        }

        /// <summary>
        /// For refreshing ControllingProcessor as ControllingProcessorModelView is composite property
        /// </summary>
        public void RefreshControllingProcessor()
        {
            // ControllingProcessorModelView is computed from the emitters and raises no
            // notification of its own, so callers raise it here after the emitters change.
            OnPropertyChanged("ControllingProcessorModelView");
        }

        public override void UpdateLevelInRealTime(AssignmentCommandType assignmentCommandType, PresetAssignmentModelView presetAssignmentModelView)
        {
            // Only preset and alternate-preset commands are pushed; other command types send
            // nothing from here.
            if (assignmentCommandType == AssignmentCommandType.Preset
                || assignmentCommandType == AssignmentCommandType.AlternatePreset)
            {
                UpdateProgrammingInRealTime(presetAssignmentModelView);
            }
        }
        
        public void UpdateProgrammingInRealTime(PresetAssignmentModelView presetAssignmentModelView)
        {
            if (ProjectModelView.GetInstance.IsRealTimeModeEnabled)
            {
                // The status is reset to NotResponding first and raised to Responding only when
                // the zone is activated and the processor check passes. With real-time mode off,
                // the status is left as it was.
                CurrentRealTimeStatus = RealTimeStatus.NotResponding;

                if (IsActivated && CheckIfProcessorResponding())
                {
                    CurrentRealTimeStatus = RealTimeStatus.Responding;
                    UpdateLoadInRealTimeViaLeap.UpdateLevelInRealTimeForChromaZonePreset(this, presetAssignmentModelView);
                }
            }
        }

        /// <summary>
        /// provides the assigned emitters in the zone.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<EmitterModelView> GetAssignedEmitterModelViews()
        {
            // A lazy filter over the associated zonables that is re-run on every enumeration, so
            // each caller sees the current membership.
            return AssociatedZonableModelViewCollection.OfType<EmitterModelView>();
        }

        public override IEnumerable<IDaylightableModelView> GetAssignedDaylightableModelViews()
        {
            return GetAssignedEmitterModelViews().Where(emitter => emitter.SupportsDaylighting());
        }

        protected override void AssociatedZonableModelViewCollection_CollectionChanged(object sender,
            NotifyCollectionChangedEventArgs e)
        {
            // Base handling runs first. On a removal, only the first removed item is examined, and
            // if it is an emitter it leaves the assignable list too.
            base.AssociatedZonableModelViewCollection_CollectionChanged(sender, e);
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                var emitter = e.OldItems[0] as EmitterModelView;
                if (emitter != null && AssignableEmitterModelViewCollection != null)
                {
                    AssignableEmitterModelViewCollection.Remove(emitter);
                }
            }
        }

        public static IEnumerable<DimCurve> FindSupportedWarmDimCurves(List<ChromaZoneModelView> chromaZoneModelViews)
        {
            List<List<DimCurve>> dimCurves;
            // Zones that support warm dim and have a preset assignment are preferred. Only when
            // none has an assignment are all warm-dim zones used.
            var numberOfEmitterAssociated = chromaZoneModelViews.Where(chromaZone => chromaZone.IsWarmDimSupported && chromaZone.AssociatedPresetAssignmentModelView != null).ToList();
            if (numberOfEmitterAssociated.Any())
            {
                dimCurves = numberOfEmitterAssociated.Select(chroma => chroma.AvailableWarmDimCurves.ToList()).ToList();
            }
            else
            {
                dimCurves = chromaZoneModelViews
                    .Where(chromaZone => chromaZone.IsWarmDimSupported)
                    .Select(chroma => chroma.AvailableWarmDimCurves.ToList())
                    .ToList();
            }
            // The result is the curves common to every chosen zone: {A, B, C} and {B, C, D} give
            // {B, C}. Intersect is deferred and uses DimCurve's equality. With no qualifying zone,
            // null is returned rather than an empty sequence; with a single zone, its list is
            // returned as is.
            IEnumerable<DimCurve> result = dimCurves.FirstOrDefault();
            for (int i = 1; i < dimCurves.Count; i++)
            {
                result = result.Intersect(dimCurves[i]);
            }

            return result;
        }
    }
}
