/*
 * Tracks time changes to one automatic sunrise/sunset show step between the saved project and
 * values reported by the live system, then checks them, writes them back and builds a report line.
 * For an updated step, the constructor records the current offset, time settings, event type and
 * step number as both old and new values. MergeValueTweak then overwrites the new values from
 * synced properties. ValidateState rebuilds the time settings from the new event type and signed
 * offset before checking them. SyncState applies the result through a command, and
 * PrepareDataForReports formats the old and new times.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using RuntimeString = Belridor.Gulliver.Infrastructure.I18N.I18NStringKey;
using AstronomicUtilities = Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;
using Microsoft.Extensions.Logging;
using ObjectType = Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType;

namespace Belridor.Gulliver.ProjectSyncManager
{
    [BelridorLogging]
    public class NaturalShowStepMockObject : MockObject
    {
        /// <summary>
        /// Filled on first call to GetUnderlyingDomainObject. SyncState reads this field directly,
        /// and only the constructor's Updated branch calls the getter, which is the same condition
        /// SyncState checks.
        /// </summary>
        private NaturalShowStep underlyingDomainObject;
        /// <summary>
        /// Keeps the offset's sign, while TimeOffset below holds only its magnitude. Both start
        /// from the stored offset, negative here when the stored time is before its event.
        /// </summary>
        public TweakedProperty SignedTimeOffset { get; private set; }
        public TweakedProperty TimeOffset { get; private set; }
        public TweakedProperty AstronomicEventType { get; private set; }
        public TweakedProperty TimeSettings { get; private set; }
        public TweakedProperty StepNumber { get; private set; }

        internal override IEnumerable<ObjectType> ParentObjectTypeList
        {
            get { return new[] { ObjectType.NaturalShow }; }
        }

        public NaturalShowStepMockObject(
            uint objectId, ObjectType objectType,
            uint parentId, ObjectType parentObjectType)
            : base(objectId, objectType, parentId, parentObjectType)
        {
            object timeOffset = null;
            object signedTimeOffset = null;
            object astroEvent = null;
            object timeSettings = null;
            object stepNumber = null;
            // For any other tweak type every value stays null, so old and new are both null.
            if (TweakType == TweakType.Updated)
            {
                NaturalShowStep underlyingNaturalShowStep = GetUnderlyingDomainObject() as NaturalShowStep;
                timeOffset = underlyingNaturalShowStep.TimeOffset;
                signedTimeOffset = underlyingNaturalShowStep.TimeSettings.IsBeforeEvent() ? -underlyingNaturalShowStep.TimeOffset : underlyingNaturalShowStep.TimeOffset;
                timeSettings = underlyingNaturalShowStep.TimeSettings;
                // The event type is read out of the stored time settings rather than from a
                // separate step property.
                astroEvent = underlyingNaturalShowStep.TimeSettings.AstronomicEventType;
                stepNumber = underlyingNaturalShowStep.StepNumber;
            }
            TimeOffset = new TweakedProperty(TweakType, timeOffset, timeOffset);
            AstronomicEventType = new TweakedProperty(TweakType, astroEvent, astroEvent);
            TimeSettings = new TweakedProperty(TweakType, timeSettings, timeSettings);
            SignedTimeOffset = new TweakedProperty(TweakType, signedTimeOffset, signedTimeOffset);
            StepNumber = new TweakedProperty(TweakType, stepNumber, stepNumber);
        }

        internal override void AddChildInternal(ObjectType childType, TweakedProperty childValue)
        {
        }

        internal override DomainObjectBase GetParentDomainObjectForTreeType(MockObjectTreeType treeType)
        {
            // Uses the parent id's old value for every tree type.
            return NaturalShow.Fetch((uint)ParentId.OldValue);
        }

        internal override ProjectDomainObjectBase GetUnderlyingDomainObject()
        {
            if (underlyingDomainObject == null)
            {
                underlyingDomainObject = NaturalShowStep.Fetch(Id);
            }
            return underlyingDomainObject;
        }

        internal override void ValidateState()
        {
            // Must run before both checks, since they read TimeSettings.NewValue. It is assigned
            // directly rather than through SetPropertyInternal. Unboxing a null new value to int
            // throws, so both inputs must already hold values.
            TimeSettings.NewValue = BelridorTime.GetBelridorTime((AstronomicUtilities.AstronomicEventType)AstronomicEventType.NewValue, (int)SignedTimeOffset.NewValue);
            // The && short-circuits, so if the offset fails, the event check and its failure log
            // are skipped.
            IsValid = IsOffsetForTimeTypeValid() && IsAstronomicEventTypeValidForStep();
        }

        internal override void MergeValueTweak(SyncedObject syncObject)
        {
            switch (syncObject.PropertyNumber)
            {
                case ConfigurationPropertyNumberEnum.SignedTimeOffset:
                    {
                        // Example: an updated value of -30 gives SignedTimeOffset -30 and
                        // TimeOffset 30. The value must be a boxed int. Property numbers other
                        // than these two are ignored.
                        SetPropertyInternal(SignedTimeOffset, (int)syncObject.UpdatedValue);
                        SetPropertyInternal(TimeOffset, Math.Abs((int)syncObject.UpdatedValue));
                    }
                    break;
                case ConfigurationPropertyNumberEnum.AstronomicEventType:
                    {
                        SetPropertyInternal(AstronomicEventType, (AstronomicUtilities.AstronomicEventType)syncObject.UpdatedValue);
                    }
                    break;
            }
        }

        internal override void SyncState()
        {
            if (TweakType == TweakType.Updated)
            {
                try
                {
                    // Passes the unsigned offset; the event type travels inside the time settings.
                    // A failure is logged and not rethrown.
                    new SetTimePropertiesCommand(underlyingDomainObject, (int)TimeOffset.NewValue, (BelridorTime)TimeSettings.NewValue).Execute();
                }
                catch (Exception exception)
                {
                    NaturalShowMockObject.LogFailure(
                        $"error while syncing step Id:{Id} new Time:{TimeSettings.NewValue}, Offset:{TimeOffset.NewValue}");
                    Log.LogError(exception);
                }
            }
        }

        internal override ReportInformation PrepareDataForReports()
        {
            I18NStringKey changeStringKey;
            // On day/night products every step number other than DaytimeStep is labelled as night
            // mode.
            if (GulliverConfiguration.Instance.ProductType.SupportsDayNightNaturalShowMode())
            {
                ReportDetails.DisplayName = ((BasicNaturalShowStepNumber)StepNumber.NewValue == BasicNaturalShowStepNumber.DaytimeStep) ? 
                    BelridorEnum.GetValueString(DayNightModeSettingsType.Day) : 
                    BelridorEnum.GetValueString(DayNightModeSettingsType.Night);
                changeStringKey = RuntimeString.DayNightShowStepChangedNotification;
            }
            else
            {
                ReportDetails.DisplayName = BelridorEnum.GetValueString((BasicNaturalShowStepNumber)StepNumber.NewValue);
                changeStringKey = RuntimeString.ShowStepChangedNotification;
            }
            // Old values come from the constructor snapshot, so these casts need an Updated tweak,
            // whose values are not null.
            int oldOffset = (int)TimeOffset.OldValue;
            int newOffset = (int)TimeOffset.NewValue;
            BelridorTime oldTime = (BelridorTime)TimeSettings.OldValue;
            BelridorTime newTime = (BelridorTime)TimeSettings.NewValue;
            string changeBefore = oldTime.GetTimeString(oldOffset);
            string changeAfter = newTime.GetTimeString(newOffset);
            string changedText = BelridorI18NReader.GetReader().GetInstance()
                .GetString(changeStringKey, changeBefore, changeAfter);
            ReportDetails.AddPropertyDetails(TweakType, changedText);
            return ReportDetails;
        }

        internal bool IsDayNightModeStep()
        {
            BasicNaturalShowStepNumber currentStepNumber = (BasicNaturalShowStepNumber)StepNumber.NewValue;
            // True only for the daytime and night-time step numbers.
            return currentStepNumber == BasicNaturalShowStepNumber.DaytimeStep || 
                                                currentStepNumber == BasicNaturalShowStepNumber.NightTimeStep;
        }

        private bool IsAstronomicEventTypeValidForStep()
        {
            BelridorTime newTimeSetting = (BelridorTime)TimeSettings.NewValue;
            bool isValidStepType = true;
            // Fixed-time settings skip the event check. Otherwise ramp-up steps must use Sunrise
            // and ramp-down steps must use Sunset, and a step that is neither is invalid.
            if (newTimeSetting != BelridorTime.FixedTime)
            {
                BasicNaturalShowStepNumber currentStepNumber = (BasicNaturalShowStepNumber)StepNumber.NewValue;
                isValidStepType = (currentStepNumber.IsRampUp() && (int)newTimeSetting.AstronomicEventType == (int)AstronomicUtilities.AstronomicEventType.Sunrise) ||
                                  (currentStepNumber.IsRampDown() && (int)newTimeSetting.AstronomicEventType == (int)AstronomicUtilities.AstronomicEventType.Sunset);
            }
            if (!isValidStepType)
            {
                NaturalShowMockObject.LogFailure($"step Id:{Id},{StepNumber.NewValue} has invalid time type- {TimeSettings.NewValue}");
            }
            return isValidStepType;
        }

        private bool IsOffsetForTimeTypeValid()
        {
            // Checks the unsigned magnitude in TimeOffset, not the signed offset, against the new
            // time settings.
            bool isValidOffset = OffsetRangeValidationRule.IsOffsetForTimeTypeValid((BelridorTime)TimeSettings.NewValue, (int)TimeOffset.NewValue,
                1439, 720);
            if (!isValidOffset)
            {
                NaturalShowMockObject.LogFailure($"step Id:{Id} has invalid offset- {TimeOffset.NewValue}");
            }
            return isValidOffset;
        }

        private static ILogger<NaturalShowStepMockObject> Log => BelridorLogging<NaturalShowStepMockObject>.Log;
    }
}
