/*
 * Wraps a synced natural show as a mock object whose step mock objects are checked before the edit
 * is applied to the project. ValidateChildObjects validates each step, then runs the ordering,
 * time-type and midpoint checks over a map from step mock to step number. For any step number with
 * no mock, these checks read the stored domain step instead. When the product supports day/night
 * mode, every show of the project must also be in the sync with identical step times, and the
 * other shows are marked as already validated. ResetValidationState sorts the steps by number, and
 * the index-wise cross-show comparison relies on that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ProjectSyncManager
{
    [BelridorLogging]
    internal class NaturalShowMockObject : NamedMockObject
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        /// <summary>
        /// Cache of the stored show, filled on the first call to GetUnderlyingDomainObject;
        /// GetTimeAndOffsetFromMockOrDomainObject reads this field directly for steps that have no
        /// mock.
        /// </summary>
        private NaturalShow underlyingDomainObject;

        /// <summary>
        /// Filled through AddChildInternal and replaced by a sorted copy in ResetValidationState,
        /// so a reference to the old list does not see the new order.
        /// </summary>
        internal List<NaturalShowStepMockObject> ChildNaturalShowStepMockObjects { get; private set; }

        /// <summary>
        /// Compared across shows in SyncHasAllShowMockObjects and AllShowsHaveSameTimeProperties,
        /// where its NewValue is unboxed as uint.
        /// </summary>
        internal TweakedProperty NaturalShowtemplateId { get; }

        internal override IEnumerable<ObjectType> ParentObjectTypeList
        {
            // A new list is built on each read, so a caller may change it without affecting this
            // object.
            get
            {
                var parentTypeList = new List<ObjectType>
                {
                    ObjectType.Project
                };
                return parentTypeList;
            }
        }

        /// <summary>
        /// Set by another show's AllShowsHaveSameTimeProperties after it compared its steps with
        /// this show's; when true, ValidateChildObjects still validates the steps but skips this
        /// show's own checks.
        /// </summary>
        internal bool IsValidatedByOtherNaturalShowMockObject { get; set; }

        public NaturalShowMockObject(uint objectId, ObjectType objectType, uint parentId, ObjectType parentObjectType)
            : base(objectId, objectType, parentId, parentObjectType)
        {

            var underlyingDomainObjectNaturalShowTemplateId = underlyingDomainObject?.NaturalShowTemplateID ?? default;
            var underlyingDomainObjectName = underlyingDomainObject?.Name;
            Name = new TweakedProperty(TweakType, underlyingDomainObjectName, underlyingDomainObjectName);
            NaturalShowtemplateId = new TweakedProperty(TweakType, underlyingDomainObjectNaturalShowTemplateId,
                underlyingDomainObjectNaturalShowTemplateId);

            ChildNaturalShowStepMockObjects = new List<NaturalShowStepMockObject>();
        }

        internal override void AddChildInternal(ObjectType childType, TweakedProperty childValue)
        {
            // Children of any other type are ignored.
            if (childType == ObjectType.NaturalShowStep)
            {
                this.ChildNaturalShowStepMockObjects.Add(childValue.NewValue as NaturalShowStepMockObject);
            }
        }

        internal override DomainObjectBase GetParentDomainObjectForTreeType(MockObjectTreeType treeType)
        {
            // The project is fetched whatever tree type is passed, so GetParentProject always
            // receives it.
            return Project.Fetch();
        }

        internal override ProjectDomainObjectBase GetUnderlyingDomainObject()
        {
            // Fetched by Id on the first call only; later calls return the cached instance.
            return underlyingDomainObject ?? (underlyingDomainObject = NaturalShow.Fetch(Id));
        }

        internal override void ValidateChildObjects()
        {
            // Steps are validated on every path, including the short-circuit below, so their
            // IsValid is current before TrueForAll reads it.
            ChildNaturalShowStepMockObjects.ForEach(stepMO => stepMO.ValidateState());

            if (IsValidatedByOtherNaturalShowMockObject)
            {
                IsValid = true;
                return;
            }
            // If any step is invalid, IsValid is left unchanged here.
            if (ChildNaturalShowStepMockObjects.TrueForAll(step => step.IsValid))
            {
                // Keys are the step mocks and values their new step numbers; lookups by number go
                // through FirstOrDefault in GetTimeAndOffsetFromMockOrDomainObject.
                var newStepMOsWithNo =
                    ChildNaturalShowStepMockObjects.ToDictionary(stepTweak => stepTweak,
                        stepTweak => (BasicNaturalShowStepNumber)stepTweak.StepNumber.NewValue);
                // The && chain stops at the first failing check, so later checks and their log
                // entries run only when the earlier ones pass.
                IsValid = AreAllNaturalShowStepsInOrder(newStepMOsWithNo) &&
                    RampUpAndDownStepsHaveSameTimeType(newStepMOsWithNo) && AllMidStepValuesMatchCalculatedValue(newStepMOsWithNo);

                if (IsValid && GulliverConfiguration.Instance.ProductType.SupportsDayNightNaturalShowMode())
                {
                    // AllShowsHaveSameTimeProperties comes last, so other shows are marked as
                    // validated only after this show passed every earlier check.
                    IsValid = SyncHasAllShowMockObjects() && AreNewDayNightModeTimesValid(newStepMOsWithNo) && AllShowsHaveSameTimeProperties();
                }
            }
        }

        internal override void ResetValidationState()
        {
            base.ResetValidationState();
            ChildNaturalShowStepMockObjects.ForEach(step => step.ResetValidationState());
            // Sorted by the byte value of the new step number, so index i refers to the same step
            // in every show compared by AllShowsHaveSameTimeProperties.
            ChildNaturalShowStepMockObjects = ChildNaturalShowStepMockObjects.OrderBy(stepMO => (byte)stepMO.StepNumber.NewValue).ToList();
        }

        internal override bool AddMockObjectToTreeStructure(MockObjectTreeType currentTreeType)
        {

            // Only the natural show tree takes this object; for any other tree the current IsValid
            // is returned unchanged.
            if (currentTreeType == MockObjectTreeType.NaturalShow)
            {
                MockObjectTrees.AddNewTreeToCurrentHierarchy(currentTreeType, this);
                CurrentTreeType = MockObjectTreeType.NaturalShow;
                IsValid = true;
            }

            return IsValid;
        }

        internal override void SyncChildObjectsState()
        {
            // Only updated shows push their step state; added shows skip this.
            if (TweakType == TweakType.Updated)
            {
                // Business rule validation stays suspended while every step syncs and resumes when
                // the block is disposed.
                using (BusinessRuleManager.GetInstance().SuspendValidationsBlock())
                {
                    ChildNaturalShowStepMockObjects.ForEach(step => step.SyncState());
                }
            }
        }

        internal override ReportInformation PrepareDataForReports()
        {
            // In day/night mode the returned ReportDetails can be null; see
            // InitializeReportDataForDayNightMode.
            if (GulliverConfiguration.Instance.ProductType.SupportsDayNightNaturalShowMode())
            {
                InitializeReportDataForDayNightMode();
            }
            else
            {
                InitializeReportDataForNaturalShowProgramming();
            }

            return ReportDetails;
        }

        internal static void LogFailure(string message)
        {
            // The text goes in as the structured Message argument, so all failures of this sync
            // share one prefix.
            Log.LogError("Natural Show App Tweaks Sync | {Message}", message);
        }

        private bool AreAllNaturalShowStepsInOrder(Dictionary<NaturalShowStepMockObject, BasicNaturalShowStepNumber> newStepMOsWithNo)
        {
            var validationSuccessful = true;
            // Each non-mid step is compared with both neighbours, read from the mock or the stored
            // step, so an edited step is also checked against unchanged neighbours.
            foreach (var stepMOWithNo in newStepMOsWithNo.Where(stepMoWithNo => !stepMoWithNo.Value.IsMidStep()))
            {
                var currentStepConfigTime = (BelridorTime)stepMOWithNo.Key.TimeSettings.NewValue;
                var currentStepOffsetTime = (int)stepMOWithNo.Key.TimeOffset.NewValue;

                // Only steps after the first have a previous step to compare with.
                if (stepMOWithNo.Value > 0)
                {
                    var previousStep = stepMOWithNo.Value.GetPreviousStep();
                    var (prevStepConfigTime, prevStepOffsetTime, prevStepId) = GetTimeAndOffsetFromMockOrDomainObject(newStepMOsWithNo, previousStep);
                    // The later step is passed first; on the first out-of-order pair the loop logs
                    // and stops.
                    if (StepExecutionTimeShouldBeInOrder.AreStepExecutionTimesAreNotInOrder(currentStepConfigTime, currentStepOffsetTime, prevStepConfigTime, prevStepOffsetTime))
                    {
                        LogFailure($"step Id:{stepMOWithNo.Key.Id} ({currentStepConfigTime}, offset:{currentStepOffsetTime}) executes before step Id:{prevStepId} ({prevStepConfigTime}, offset:{prevStepOffsetTime})");
                        validationSuccessful = false;
                        break;
                    }
                }

                // Step6 is the last step, so only lower steps have a next step.
                if (stepMOWithNo.Value < BasicNaturalShowStepNumber.RampDownStopStepNumber)
                {
                    var nextStep = stepMOWithNo.Value.GetNextStep();
                    var (nextStepConfigTime, nextStepOffsetTime, nextStepId) = GetTimeAndOffsetFromMockOrDomainObject(newStepMOsWithNo, nextStep);
                    if (StepExecutionTimeShouldBeInOrder.AreStepExecutionTimesAreNotInOrder(nextStepConfigTime, nextStepOffsetTime, currentStepConfigTime, currentStepOffsetTime))
                    {
                        LogFailure($"step Id:{stepMOWithNo.Key.Id} ({currentStepConfigTime}, offset:{currentStepOffsetTime}) executes after step Id:{nextStepId} ({nextStepConfigTime}, offset:{nextStepOffsetTime})");
                        validationSuccessful = false;
                        break;
                    }
                }
            }
            return validationSuccessful;
        }

        private bool RampUpAndDownStepsHaveSameTimeType(Dictionary<NaturalShowStepMockObject, BasicNaturalShowStepNumber> newStepMOsWithNo)
        {
            var validationSuccessful = true;
            // A ramp is checked only when at least one of its steps is in the sync, and the
            // ramp-down check runs only if ramp-up passed.
            if (newStepMOsWithNo.Values.Any(step => step.IsRampUp()))
            {
                validationSuccessful = VerifyStepsHaveSameAndValidTimeType(newStepMOsWithNo, BasicNaturalShowStepNumberExtenstion.AllRampUpSteps);
            }
            if (validationSuccessful)
            {
                if (newStepMOsWithNo.Values.Any(step => step.IsRampDown()))
                {
                    validationSuccessful = VerifyStepsHaveSameAndValidTimeType(newStepMOsWithNo, BasicNaturalShowStepNumberExtenstion.AllRampDownSteps);
                }
            }
            return validationSuccessful;
        }

        private bool AllMidStepValuesMatchCalculatedValue(Dictionary<NaturalShowStepMockObject, BasicNaturalShowStepNumber> newStepMOsWithNo)
        {
            var validationSuccessful = true;
            // Ramp-up checks Step2 against Step1 and Step3; ramp-down checks Step5 against Step4
            // and Step6.
            if (newStepMOsWithNo.Values.Any(step => step.IsRampUp()))
            {
                validationSuccessful = DoesMidStepMatchCalculatedValue(newStepMOsWithNo, BasicNaturalShowStepNumber.RampUpStartStepNumber,
                    BasicNaturalShowStepNumber.RampUpMidStepNumber, BasicNaturalShowStepNumber.RampUpStopStepNumber);
            }
            if (validationSuccessful)
            {
                if (newStepMOsWithNo.Values.Any(step => step.IsRampDown()))
                {
                    validationSuccessful = DoesMidStepMatchCalculatedValue(newStepMOsWithNo, BasicNaturalShowStepNumber.RampDownStartStepNumber,
                        BasicNaturalShowStepNumber.RampDownMidStepNumber, BasicNaturalShowStepNumber.RampDownStopStepNumber);
                }
            }
            return validationSuccessful;
        }

        /// <summary>
        /// Prefers the sync's mock for the step number and falls back to the stored step. With
        /// useSignedOffset, a stored offset of 30 whose time IsBeforeEvent becomes -30, in line
        /// with the mock's SignedTimeOffset.
        /// </summary>
        private (BelridorTime, int, uint) GetTimeAndOffsetFromMockOrDomainObject(Dictionary<NaturalShowStepMockObject, BasicNaturalShowStepNumber> stepMOsWithNo, BasicNaturalShowStepNumber stepNumber, bool useSignedOffset = false)
        {
            // With no entry for this number, FirstOrDefault yields a default pair whose Key is
            // null, which selects the domain-object branch.
            var stepMO = stepMOsWithNo.FirstOrDefault(stepAndNo => stepAndNo.Value == stepNumber).Key;
            BelridorTime configTime;
            int offsetTime;
            uint id;
            if (stepMO == null)
            {
                // First throws if the stored show has no step with this number.
                var stepDO = underlyingDomainObject.ObservableNaturalShowSteps.First(stepDO => stepDO.StepNumber == (int)stepNumber);
                configTime = stepDO.TimeSettings;
                offsetTime = stepDO.TimeOffset;
                id = stepDO.Id;
                if (useSignedOffset && configTime.IsBeforeEvent()) offsetTime = offsetTime * (-1);
            }
            else
            {
                configTime = (BelridorTime)stepMO.TimeSettings.NewValue;
                offsetTime = useSignedOffset ? (int)stepMO.SignedTimeOffset.NewValue : (int)stepMO.TimeOffset.NewValue;
                id = stepMO.Id;
            }
            return (configTime, offsetTime, id);
        }

        private bool DoesMidStepMatchCalculatedValue(Dictionary<NaturalShowStepMockObject, BasicNaturalShowStepNumber> stepMOsWithNo, BasicNaturalShowStepNumber startStep, BasicNaturalShowStepNumber midStep, BasicNaturalShowStepNumber stopStep)
        {
            var validationSuccessful = true;
            var (_, startStepOffsetTime, _) = GetTimeAndOffsetFromMockOrDomainObject(stepMOsWithNo, startStep, true);
            var (_, midStepOffsetTime, midId) = GetTimeAndOffsetFromMockOrDomainObject(stepMOsWithNo, midStep, true);
            var (_, stopStepOffsetTime, _) = GetTimeAndOffsetFromMockOrDomainObject(stepMOsWithNo, stopStep, true);
            var midStepTimeScale = NaturalShowDefaultValueProvider.GetBasicNaturalShowStepTimeScale(midStep);
            // Offsets come in signed, so a before-event offset enters the calculation as negative.
            // Math.Round uses banker's rounding by default: a result of 12.5 becomes 12, so a mid
            // offset of 13 fails.
            var calculatedMidStepTime = (int)Math.Round(DomainObjectUtilities.GetNaturalShowMidStepTime(startStepOffsetTime, stopStepOffsetTime, midStepTimeScale));
            // An exact integer match is required, with no tolerance.
            if (midStepOffsetTime != calculatedMidStepTime)
            {
                LogFailure($"step Id:{midId} new {midStep} offset value- {midStepOffsetTime} didn't match calculated value- {calculatedMidStepTime}");
                validationSuccessful = false;
            }
            return validationSuccessful;
        }

        private bool VerifyStepsHaveSameAndValidTimeType(Dictionary<NaturalShowStepMockObject, BasicNaturalShowStepNumber> stepMOsWithNo, IEnumerable<BasicNaturalShowStepNumber> basicNaturalShowStepNumbers)
        {
            var validationSuccessful = true;
            // Every step of the ramp is compared with the first one's TimeStandard, and the loop
            // stops at the first mismatch.
            var (firstStepConfigTime, _, _) = GetTimeAndOffsetFromMockOrDomainObject(stepMOsWithNo, basicNaturalShowStepNumbers.First());
            foreach (var stepNumber in basicNaturalShowStepNumbers.Skip(1))
            {
                var (nextStepConfigTime, _, _) = GetTimeAndOffsetFromMockOrDomainObject(stepMOsWithNo, stepNumber);
                if (firstStepConfigTime.TimeStandard != nextStepConfigTime.TimeStandard)
                {
                    validationSuccessful = false;
                    break;
                }
            }
            if (!validationSuccessful)
            {
                LogFailure("step Ids: " + string.Join(',', stepMOsWithNo.Select(step => step.Key.Id)) +
                           " have different time standards");
            }

            return validationSuccessful;
        }

        private bool AreNewDayNightModeTimesValid(Dictionary<NaturalShowStepMockObject, BasicNaturalShowStepNumber> newStepMOsWithNo)
        {
            var validationSuccessful = true;

            // Intersect removes duplicates, so a step number counts once even if two mocks carry
            // it.
            var propagatedRampUpModeSteps = newStepMOsWithNo.Values.Intersect(BasicNaturalShowStepNumberExtenstion.AllRampUpSteps).Count();
            var propagatedRampDownModeSteps = newStepMOsWithNo.Values.Intersect(BasicNaturalShowStepNumberExtenstion.AllRampDownSteps).Count();

            // Each ramp must be either absent from the sync or complete; a partial ramp fails.
            if ((propagatedRampUpModeSteps > 0 && propagatedRampUpModeSteps != BasicNaturalShowStepNumberExtenstion.AllRampUpSteps.Count) ||
                (propagatedRampDownModeSteps > 0 && propagatedRampDownModeSteps != BasicNaturalShowStepNumberExtenstion.AllRampDownSteps.Count))
            {
                validationSuccessful = false;
            }

            // With the full ramp-up set, Step3 and Step4 times go to the day-time command, whose
            // ValidateExecute result decides validity.
            if (validationSuccessful && propagatedRampUpModeSteps == BasicNaturalShowStepNumberExtenstion.AllRampUpSteps.Count)
            {
                var (firstRampUpStepConfigTime, firstRampUpStepOffsetTime, _) = GetTimeAndOffsetFromMockOrDomainObject(newStepMOsWithNo, BasicNaturalShowStepNumber.RampUpStopStepNumber);
                var (secondRampUpStepConfigTime, secondRampUpStepOffsetTime, _) = GetTimeAndOffsetFromMockOrDomainObject(newStepMOsWithNo, BasicNaturalShowStepNumber.RampDownStartStepNumber);
                validationSuccessful = new SetDayTimeStepTimePropertiesCommand(GetUnderlyingDomainObject(), firstRampUpStepOffsetTime, firstRampUpStepConfigTime,
                    secondRampUpStepOffsetTime, secondRampUpStepConfigTime).ValidateExecute().IsValid;
            }

            // Runs only after the day-time check passed, with the Step6 and Step3 times as given.
            if (validationSuccessful && propagatedRampDownModeSteps == BasicNaturalShowStepNumberExtenstion.AllRampDownSteps.Count)
            {
                var (firstRampDownStepConfigTime, firstRampDownStepOffsetTime, _) = GetTimeAndOffsetFromMockOrDomainObject(newStepMOsWithNo, BasicNaturalShowStepNumber.RampDownStopStepNumber);
                var (secondRampDownStepConfigTime, secondRampDownStepOffsetTime, _) = GetTimeAndOffsetFromMockOrDomainObject(newStepMOsWithNo, BasicNaturalShowStepNumber.RampUpStopStepNumber);
                validationSuccessful = new SetNightTimeStepTimePropertiesCommand(GetUnderlyingDomainObject(), firstRampDownStepOffsetTime, firstRampDownStepConfigTime,
                    secondRampDownStepOffsetTime, secondRampDownStepConfigTime).ValidateExecute().IsValid;
            }

            return validationSuccessful;
        }

        private bool SyncHasAllShowMockObjects()
        {
            var syncHasAllShowsMO = true;
            // No need to do this check for add type tweaks as we only add new show mock objects when they are missing.
            if (TweakType == TweakType.Updated)
            {
                // Example: project templates {7, 8} and synced show mocks with template 7 only;
                // Except leaves 8, so the check fails. Duplicate template ids in the sync make no
                // difference.
                var projectTemplateIds = GetParentProject().ObservableNaturalShows.Select(showDO => showDO.NaturalShowTemplateID.Value);
                var tweakedTemplateIds = ProjectSyncManager.Instance.ProjectMockObjectsCollection.OfType<NaturalShowMockObject>()
                    .Select(showMO => (uint)showMO.NaturalShowtemplateId.NewValue);
                syncHasAllShowsMO = !projectTemplateIds.Except(tweakedTemplateIds).Any();
            }

            return syncHasAllShowsMO;
        }

        private bool AllShowsHaveSameTimeProperties()
        {
            var validationSuccessful = true;
            // This query is lazy and is re-evaluated on each Contains and each string.Join below.
            var allOtherShowTemplateIds = GetParentProject().ObservableNaturalShows.Select(showDO => showDO.NaturalShowTemplateID.Value)
                .Where(id => id != (uint)NaturalShowtemplateId.NewValue);
            var naturalShowMOs = ProjectSyncManager.Instance.ProjectMockObjectsCollection.OfType<NaturalShowMockObject>()
                .Where(naturalShowMO => allOtherShowTemplateIds.Contains((uint)naturalShowMO.NaturalShowtemplateId.NewValue));
            foreach (var naturalShowMO in naturalShowMOs)
            {
                // The step lists must be the same length before steps are compared by index.
                if (naturalShowMO.ChildNaturalShowStepMockObjects.Count != ChildNaturalShowStepMockObjects.Count)
                {
                    validationSuccessful = false;
                    LogFailure($"Natural shows with templates - {string.Join(',', allOtherShowTemplateIds)} and {NaturalShowtemplateId.NewValue} don't have the same number of updated steps");
                    break;
                }

                // The other show's steps are validated before their new values are read.
                naturalShowMO.ChildNaturalShowStepMockObjects.ForEach(stepMo => stepMo.ValidateState());

                for (var step = 0; step < naturalShowMO.ChildNaturalShowStepMockObjects.Count; step++)
                {
                    // Equals compares boxed values, so types must match as well: a boxed int never
                    // equals a boxed long with the same number.
                    if (!naturalShowMO.ChildNaturalShowStepMockObjects[step].TimeOffset.NewValue
                            .Equals(ChildNaturalShowStepMockObjects[step].TimeOffset.NewValue) ||
                        !naturalShowMO.ChildNaturalShowStepMockObjects[step].TimeSettings.NewValue
                            .Equals(ChildNaturalShowStepMockObjects[step].TimeSettings.NewValue))
                    {
                        LogFailure($"Natural shows with templates - {string.Join(',', allOtherShowTemplateIds)} and {NaturalShowtemplateId.NewValue} don't have the same number of updated steps");
                        validationSuccessful = false;
                        break;
                    }
                }

                // validationSuccessful is not reset per show, so after one failed comparison every
                // later show is also marked false.
                naturalShowMO.IsValidatedByOtherNaturalShowMockObject = validationSuccessful;
            }
            return validationSuccessful;
        }

        private void InitializeReportDataForDayNightMode()
        {
            // Always need one report data, even for version upgrades. Else everything is off with Word and Excel reports
            if (!NaturalShowtemplateId.NewValue.Equals(201u))
            {
                ReportDetails = null;
                return;
            }
            // Only steps for which IsDayNightModeStep returns true are added to the report.
            foreach (var stepMO in ChildNaturalShowStepMockObjects.Where(stepMO => stepMO.IsDayNightModeStep()))
            {
                ReportDetails.AddChildReportDetails(TweakType, stepMO.PrepareDataForReports());
            }
        }
        private void InitializeReportDataForNaturalShowProgramming()
        {
            // The display name comes from the Name tweak; a NewValue that is not a string gives
            // null.
            ReportDetails.DisplayName = Name.NewValue as string;
            foreach (var stepMO in ChildNaturalShowStepMockObjects)
            {
                // Mid steps are left out, as in the ordering check.
                if (!((BasicNaturalShowStepNumber)stepMO.StepNumber.NewValue).IsMidStep())
                {
                    ReportDetails.AddChildReportDetails(TweakType, stepMO.PrepareDataForReports());
                }
            }
        }

        private Project GetParentProject()
        {
            // The as cast yields null if the parent is not a Project.
            return GetParentDomainObjectForTreeType(CurrentTreeType) as Project;
        }
    }
}
