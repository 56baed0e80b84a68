/*
 * Models a daylight-following show as a project domain object that owns two lazily loaded child
 * lists: ramp steps and curve guides. Instances come from a shared cache, from a database reader,
 * or from a stored-procedure fetch by id, and are written back through WriteProperties. Public
 * mutators wrap work in commands, and those commands call back into the matching Internal methods.
 * When a ramp start or stop step changes time, OnChildStepTimePropertiesChange recomputes the
 * middle ramp step so it stays between them. Deletion clears content-template layer references
 * before the base deletion runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using System.Text.Json.Nodes;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// A show is a child of a Project: loading resolves the parent lazily through Project.Fetch,
    /// and deletion casts BelridorParent to Project.
    /// </summary>
    public class NaturalShow : ProjectDomainObjectBase
    {
        #region Constants

        /// <summary>
        /// Upper bound on the number of shows; nothing in this class checks it.
        /// </summary>
        public const byte MaxNumberOfNaturalShowsAllowedLimit = 10;

        #endregion

        #region Fields

        private bool isAdvancedShow;
        private bool doesAffectIntensity;
        private NaturalShowStepList childNaturalShowSteps;
        private NaturalShowCurveGuideList childNaturalShowCurveGuides;
        private BasicNaturalShowTemplate associatedNaturalShowTemplate;
        /// <summary>
        /// Kept separately from associatedNaturalShowTemplate because it is the value persisted as
        /// SelectedNaturalShowTemplateID.
        /// </summary>
        private uint? naturalShowTemplateID;
        #endregion

        #region Properties
        public bool IsAdvancedShow
        {
            get => isAdvancedShow;
            // The equality check skips SetProperty when the value is unchanged, so assigning the
            // same value raises no change and marks nothing dirty.
            set
            {
                if (isAdvancedShow != value)
                {
                    SetProperty(nameof(IsAdvancedShow), value);
                }
            }
        }

        public bool DoesAffectIntensity
        {
            get => doesAffectIntensity;
            set
            {
                if (doesAffectIntensity != value)
                {
                    SetProperty(nameof(DoesAffectIntensity), value);
                }
            }
        }

        /// <summary>
        /// The four ramp-step accessors return null when no step has that number; the time-setting
        /// methods below dereference them, so all four steps must exist before those methods run.
        /// </summary>
        public NaturalShowStep RampUpStartStep => ChildNaturalShowSteps.FirstOrDefault(step => step.StepNumber == (byte)BasicNaturalShowStepNumber.RampUpStartStepNumber);
        public NaturalShowStep RampUpStopStep => ChildNaturalShowSteps.FirstOrDefault(step => step.StepNumber == (byte)BasicNaturalShowStepNumber.RampUpStopStepNumber);
        public NaturalShowStep RampDownStartStep => ChildNaturalShowSteps.FirstOrDefault(step => step.StepNumber == (byte)BasicNaturalShowStepNumber.RampDownStartStepNumber);
        public NaturalShowStep RampDownStopStep => ChildNaturalShowSteps.FirstOrDefault(step => step.StepNumber == (byte)BasicNaturalShowStepNumber.RampDownStopStepNumber);

        public uint? NaturalShowTemplateID => naturalShowTemplateID;

        private NaturalShowStepList ChildNaturalShowSteps
        {
            // The list is built and fetched on first access, so reading any step property, or
            // loading a child, triggers the database fetch once per instance.
            get
            {
                if (childNaturalShowSteps == null)
                {
                    childNaturalShowSteps = new NaturalShowStepList(this, nameof(ChildNaturalShowSteps));
                    childNaturalShowSteps.Fetch();
                }
                return childNaturalShowSteps;
            }
        }

        public BelridorObservableReadOnlyCollection<NaturalShowStep> ObservableNaturalShowSteps => ChildNaturalShowSteps.GetObservableContents();

        private NaturalShowCurveGuideList ChildNaturalShowCurveGuides
        {
            // Same lazy build-and-fetch pattern as the step list, keyed by its own list name.
            get
            {
                if (childNaturalShowCurveGuides == null)
                {
                    childNaturalShowCurveGuides = new NaturalShowCurveGuideList(this, "ChildNaturalShowSCurveGuide");
                    childNaturalShowCurveGuides.Fetch();
                }
                return childNaturalShowCurveGuides;
            }
        }

        public BelridorObservableReadOnlyCollection<NaturalShowCurveGuide> ObservableNaturalShowCurveGuides => ChildNaturalShowCurveGuides.GetObservableContents();
        public BasicNaturalShowTemplate AssociatedNaturalShowTemplate => associatedNaturalShowTemplate;

        #endregion
        /// <summary>
        /// Registers business rules for the type once: a unique Name, plus day and night time-gap
        /// checks bound to the two time-setting commands, so these checks apply only when those
        /// commands run.
        /// </summary>
        static NaturalShow()
        {
            UniqueName.Create(typeof(NaturalShow), "Name", I18NStringKey.NaturalShow_RenameDialogRootContainer);
            ValidateTimeGapBetweenDayTimeModes.Create(typeof(NaturalShow), typeof(SetDayTimeStepTimePropertiesCommand), I18NStringKey.NaturalShow_InvalidTimeGapInDayTimeMode2);
            ValidateTimeGapBetweenNightTimeModes.Create(typeof(NaturalShow), typeof(SetNightTimeStepTimePropertiesCommand), I18NStringKey.NaturalShow_InvalidTimeGapInNightTimeMode2);
        }
        #region Constructors
        private NaturalShow()
        {
            // Used only by the fetch path; all other fields are filled afterwards by
            // InitializeFromDatabase.
            ObjectType = ObjectType.NaturalShow;
        }

        private NaturalShow(string name, ProjectDomainObjectBase belridorParent, uint? naturalShowTemplateId = null) : base(ObjectType.NaturalShow, name, belridorParent)
        {
            // The template must be resolved before DoesAffectIntensity is read from it. The
            // intensity flag goes through the public setter, so it follows the normal SetProperty
            // path rather than a raw field write.
            associatedNaturalShowTemplate = NaturalShowTemplateProvider.GetNaturalShowTemplate(naturalShowTemplateId);
            DoesAffectIntensity = associatedNaturalShowTemplate.AffectsIntensity;
            naturalShowTemplateID = naturalShowTemplateId;
        }

        #endregion

        #region Methods

        internal static NaturalShow Create(string name, ProjectDomainObjectBase belridorParent, uint? naturalShowTemplateId = null)
        {
            return new NaturalShow(name, belridorParent, naturalShowTemplateId);
        }

        /// <summary>
        /// Reads the id from the current reader row and hands the reader on, so a cache miss
        /// initializes from that row instead of running another query.
        /// </summary>
        internal static NaturalShow CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal((uint)reader.GetUInt32("NaturalShowID"), reader);
        }

        private static NaturalShow FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Ids pending deletion yield null even if the object is still cached.
            if (DeleteManager.IsContained(ObjectType.NaturalShow, id))
            {
                return null;
            }
            NaturalShow naturalShow = Cache.GetCache().Get(ObjectType.NaturalShow, id) as NaturalShow;
            // On a miss, a blank instance is filled either by a query (no reader) or from the
            // given row. InitializeFromDatabase adds the instance to the cache, so later fetches
            // of the same id return this instance.
            if (naturalShow == null)
            {
                naturalShow = new NaturalShow();
                if (reader == null)
                {
                    naturalShow.DBFetch(id);
                }
                else
                {
                    naturalShow.InitializeFromDatabase(reader);
                }
            }
            return DomainObjectBase.ValidateAndReturn(naturalShow);
        }

        internal static NaturalShow Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// If the procedure returns no row, the instance stays uninitialized and is not added to
        /// the cache.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_NaturalShow"))
            {
                provider.Add("@InpNaturalShowID", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }
        /// <summary>
        /// Walks every row of every result set. Each row goes through the cache check, so rows
        /// already cached are not re-initialized.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.StandardStrings_ArgumentNull, "reader");
            }

            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }

        /// <summary>
        /// Used while loading from storage. Unlike MoveChildInternal, LoadItem is used here instead
        /// of Add; any child type other than a step or a curve guide throws.
        /// </summary>
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.NaturalShowStep:
                    ChildNaturalShowSteps.LoadItem((NaturalShowStep)child);
                    break;
                case ObjectType.NaturalShowCurveGuide:
                    ChildNaturalShowCurveGuides.LoadItem((NaturalShowCurveGuide)child);
                    break;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.StandardStrings_InvalidChildType,child.ObjectType.ToString(), ObjectType.ToString());
            }
        }

        /// <summary>
        /// Appends a re-parented child to the list matching its type.
        /// </summary>
        internal override void MoveChildInternal(DomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.NaturalShowStep:
                    ChildNaturalShowSteps.Add((NaturalShowStep)child);
                    break;
                case ObjectType.NaturalShowCurveGuide:
                    ChildNaturalShowCurveGuides.Add((NaturalShowCurveGuide)child);
                    break;
               default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.StandardStrings_InvalidChildType, child.ObjectType.ToString(), ObjectType.ToString());
            }
        }

        /// <summary>
        /// Same as the overload above, but inserts at the given list index.
        /// </summary>
        internal override void MoveChildInternal(DomainObjectBase child, int index)
        {
            switch (child.ObjectType)
            {
                case ObjectType.NaturalShowStep:
                    ChildNaturalShowSteps.Insert(index, (NaturalShowStep)child);
                    break;
                case ObjectType.NaturalShowCurveGuide:
                    ChildNaturalShowCurveGuides.Insert(index, (NaturalShowCurveGuide)child);
                    break;

                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.StandardStrings_InvalidChildType, child.ObjectType.ToString(), ObjectType.ToString());
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed while fields are written directly, bypassing SetProperty, so
            // loading raises no property changes and does not mark the object dirty.
            SuppressEvent = true;
            id = (uint)reader.GetUInt32("NaturalShowID");
            SetWhereUsed(reader.GetNotNullUInt32("WhereUsedId"));
            name = reader.GetNotNullString("Name");
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentProjectID"), Project.Fetch));
            // Nullable.Value throws if SortOrder is null, so the row must carry a sort order.
            sortOrder = reader.GetInt32("SortOrder").Value;
            isAdvancedShow = reader.GetBool("IsAdvancedShow");
            doesAffectIntensity = reader.GetBool("DoesAffectIntensity");
            naturalShowTemplateID = reader.GetUInt32("SelectedNaturalShowTemplateID");
            associatedNaturalShowTemplate = NaturalShowTemplateProvider.GetNaturalShowTemplate(naturalShowTemplateID);
            // MarkOld runs before the instance is cached, so the cached object is registered as
            // already persisted rather than new.
            MarkOld();
            SuppressEvent = false;
            Cache.GetCache().Add(this);
        }
        protected override void DeleteInternal()
        {
            // Order matters: assignment parameters are hooked and layer references cleared while
            // the show is still intact, and only then does the base deletion run.
            PresetAssignment.HookPropertyChangeOfParameters(this, AssignmentCommandType.SetNaturalShowSelected, AssignmentCommandParameterType.SelectedNaturalShowId, (int)Id);
            ClearContentTemplateLayerReferencesBeforeDeletion();
            base.DeleteInternal();
        }

        private void ClearContentTemplateLayerReferencesBeforeDeletion()
        {
            // Scans every layer of every content template in the parent project. A layer that
            // points at this show by id has that id set to null, so no layer keeps referencing a
            // deleted show.
            IEnumerable<ContentTemplateLayer> layers = ((Project)BelridorParent).GetContentTemplates().SelectMany(contentTemplate => contentTemplate.GetLayers());
            IEnumerable<ContentTemplateLayer> layersMarkedWithNaturalShowId = layers.Where(layer => layer.NaturalShowObjectId == Id);
            foreach (ContentTemplateLayer layer in layersMarkedWithNaturalShowId)
            {
                layer.NaturalShowObjectId = null;
            }
        }
        protected override void DeleteDescendants()
        {
            // Called during deletion so that steps and curve guides are deleted with their show.
            ChildNaturalShowSteps.DeleteAll();
            ChildNaturalShowCurveGuides.DeleteAll();
        }

        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", Id);
            // A deleted show writes only its Id; all other properties are written only while it is
            // alive.
            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                writer.Write("ParentId", BelridorParent.Id);
                writer.Write("SortOrder", SortOrder);
                writer.Write("Name", Name);
                writer.Write("IsAdvancedShow", IsAdvancedShow);
                writer.Write("DoesAffectIntensity", DoesAffectIntensity);
                writer.Write("SelectedNaturalShowTemplateID", NaturalShowTemplateID);
            }
        }

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business rules pre-validate the new value before any field changes, so a rejection
            // leaves the object untouched. The old value is returned for every property, including
            // inherited ones handled by the base.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            object oldValue;
            switch (propertyName)
            {
                case nameof(IsAdvancedShow):
                    oldValue = isAdvancedShow;
                    if (isAdvancedShow != (bool)propertyValue)
                    {
                        isAdvancedShow = (bool)propertyValue;
                        RaisePropertyChangeAndMarkDirty(nameof(IsAdvancedShow));
                    }
                    break;
                case nameof(DoesAffectIntensity):
                    oldValue = doesAffectIntensity;
                    if (doesAffectIntensity != (bool)propertyValue)
                    {
                        doesAffectIntensity = (bool)propertyValue;
                        RaisePropertyChangeAndMarkDirty(nameof(DoesAffectIntensity));
                        // Curve guides are notified after the field is updated and the change is
                        // raised, so each guide reads the new intensity flag.
                        ChildNaturalShowCurveGuides.ForEach(curveGuide => curveGuide.OnParentDoesAffectIntensityChanged());
                    }
                    break;
                default:
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;

            }
            return oldValue;
        }

        internal NaturalShowCurveGuide AddNewNaturalShowCurveGuideInternal(AssignableObjectBase assignableObject)
        {
            return ChildNaturalShowCurveGuides.AddNew(assignableObject);
        }

        internal NaturalShowStep AddNewNaturalShowStepInternal(byte stepNumber)
        {
            // The step number is cast to the enum to look up default CCT, intensity and step-time
            // scales, so the defaults follow the step's role.
            NaturalShowStep addedStep = ChildNaturalShowSteps.AddNew(stepNumber); ;
            var enumValue = (BasicNaturalShowStepNumber)stepNumber;
            addedStep.CCTScale = NaturalShowDefaultValueProvider.GetBasicNaturalShowStepCCTScale(enumValue);
            addedStep.IntensityScale = NaturalShowDefaultValueProvider.GetBasicNaturalShowStepIntensityScale(enumValue);
            addedStep.StepTimeScale = NaturalShowDefaultValueProvider.GetBasicNaturalShowStepTimeScale(enumValue);
            return addedStep;
        }

        internal void SetDayTimeStepTimePropertiesInternal(int timeOffSet, BelridorTime timeSettings)
        {
            // The calculator is asked for day values (true) and returns offsets and time settings
            // for the start, middle (RampUpMidStepNumber) and stop steps.
            var (rampUpStartOffSet, rampUpMiddleOffSet, rampUpStopOffSet, startTimeSettings, middleTimeSettings, stopTimeSettings)
                                    = DayNightModeTimeCalculator.CalculateDayOrNightStepTimes(timeOffSet, timeSettings, true);

            BelridorTime currentRampUpStopTimeSettings = RampUpStopStep.TimeSettings;
            int currentRampUpStopTimeOffset = RampUpStopStep.TimeOffset;

            // Compares the stored ramp-up stop time with the requested time, both reduced to a
            // single fixed time. Both branches write the same three pairs and differ only in write
            // order: moving earlier writes the start step first, moving later writes the stop step
            // first. Equal times write nothing.
            int currentRampUpStopFixedTime = TimeCalculator.CalculateFixedTime(currentRampUpStopTimeSettings, currentRampUpStopTimeOffset);
            int currentRampUpStopTime = TimeCalculator.CalculateFixedTime(timeSettings, timeOffSet);

            if (currentRampUpStopFixedTime > currentRampUpStopTime)
            {
                RampUpStartStep.SetTimeProperties(rampUpStopOffSet, stopTimeSettings);
                // First throws if no RampUp middle step exists.
                ObservableNaturalShowSteps.First(step => step.StepNumber == (byte)BasicNaturalShowStepNumber.RampUpMidStepNumber).SetTimeProperties(rampUpMiddleOffSet, middleTimeSettings);
                RampUpStopStep.SetTimeProperties(rampUpStartOffSet, startTimeSettings);
            }
            else if (currentRampUpStopTime > currentRampUpStopFixedTime)
            {
                RampUpStopStep.SetTimeProperties(rampUpStartOffSet, startTimeSettings);
                ObservableNaturalShowSteps.First(step => step.StepNumber == (byte)BasicNaturalShowStepNumber.RampUpMidStepNumber).SetTimeProperties(rampUpMiddleOffSet, middleTimeSettings);
                RampUpStartStep.SetTimeProperties(rampUpStopOffSet, stopTimeSettings);

            }
        }

        internal void SetNightTimeStepTimePropertiesInternal(int timeOffSet, BelridorTime timeSettings)
        {
            // The night counterpart of the day method, passing false to the calculator and working
            // on the ramp-down start, middle (RampDownMidStepNumber) and stop steps with the same ordering
            // rule.
            var (rampDownStartOffSet, rampDownMiddleOffSet, rampDownStopOffSet, startTimeSettings, middleTimeSettings, stopTimeSettings)
                        = DayNightModeTimeCalculator.CalculateDayOrNightStepTimes(timeOffSet, timeSettings, false);

            BelridorTime currentRampDownStopTimeSettings = RampDownStopStep.TimeSettings;
            int currentRampDownStopTimeOffset = RampDownStopStep.TimeOffset;

            int currentRampDownStopFixedTime = TimeCalculator.CalculateFixedTime(currentRampDownStopTimeSettings, currentRampDownStopTimeOffset);
            int currentRampDownStopTime = TimeCalculator.CalculateFixedTime(timeSettings, timeOffSet);

            // Stored stop time later than requested: the start step is written first. Requested
            // later: the stop step is written first. Equal: nothing changes.
            if (currentRampDownStopFixedTime > currentRampDownStopTime)
            {
                RampDownStartStep.SetTimeProperties(rampDownStopOffSet, stopTimeSettings);
                ObservableNaturalShowSteps.First(step => step.StepNumber == (byte)BasicNaturalShowStepNumber.RampDownMidStepNumber).SetTimeProperties(rampDownMiddleOffSet, middleTimeSettings);
                RampDownStopStep.SetTimeProperties(rampDownStartOffSet, startTimeSettings);
            }
            else if (currentRampDownStopTime > currentRampDownStopFixedTime)
            {
                RampDownStopStep.SetTimeProperties(rampDownStartOffSet, startTimeSettings);
                ObservableNaturalShowSteps.First(step => step.StepNumber == (byte)BasicNaturalShowStepNumber.RampDownMidStepNumber).SetTimeProperties(rampDownMiddleOffSet, middleTimeSettings);
                RampDownStartStep.SetTimeProperties(rampDownStopOffSet, stopTimeSettings);
            }
        }

        public NaturalShowStep AddNewNaturalShowStep(byte stepNumber)
        {
            // The command returns the show itself, and the new step is taken as the last list
            // entry. This assumes AddNew appends at the end.
            ICommand command = new AddNewNaturalShowStepCommand(this, stepNumber);
            NaturalShow result = (NaturalShow)command.Execute();
            return result.ChildNaturalShowSteps[result.ChildNaturalShowSteps.Count - 1];
        }

        public NaturalShowCurveGuide AddNewNaturalShowCurveGuide(AssignableObjectBase assignableObject)
        {
            // Same pattern as AddNewNaturalShowStep: the new curve guide is read back as the last
            // entry of the list.
            ICommand command = new AddNewNaturalShowCurveGuideCommand(this, assignableObject);
            NaturalShow result = (NaturalShow)command.Execute();
            return result.ChildNaturalShowCurveGuides[result.ChildNaturalShowCurveGuides.Count - 1];
        }

        /// <summary>
        /// The allowable offset and settings are passed only to the command; this method does not
        /// use them itself.
        /// </summary>
        public void SetNaturalShowStepDayTimeProperties(int timeOffSet, BelridorTime timeSettings, int allowableTimeOffSet, BelridorTime allowableTimeSettings)
        {
            var command = new SetDayTimeStepTimePropertiesCommand(this, timeOffSet, timeSettings, allowableTimeOffSet, allowableTimeSettings);
            command.Execute();
        }

        public void SetNaturalShowStepNightTimeProperties(int timeOffSet, BelridorTime timeSettings, int allowableTimeOffSet, BelridorTime allowableTimeSettings)
        {
            var command = new SetNightTimeStepTimePropertiesCommand(this, timeOffSet, timeSettings, allowableTimeOffSet, allowableTimeSettings);
            command.Execute();
        }

        /// <summary>
        /// Keeps the middle ramp step between its start and stop steps after either of them changes
        /// time. The middle step is recalculated only when start and stop share an astronomic event
        /// type, since mixed references give no common axis. Single throws unless exactly one step
        /// has the changed number.
        /// </summary>
        internal void OnChildStepTimePropertiesChange(BasicNaturalShowStepNumber stepNumber)
        {
            BelridorTime stepNumberTimeSettings = ChildNaturalShowSteps.Single(x => x.StepNumber == ((byte)stepNumber)).TimeSettings;
            if (AreStepsTimeSettingOfSameType(stepNumber))
            {
                NaturalShowStep rampUpOrRampDownStep = null;
                int startStepUnsignedOffSet = 0, stopStepUnsignedOffSet = 0;
                switch (stepNumber)
                {
                    case BasicNaturalShowStepNumber.RampUpStartStepNumber:
                    case BasicNaturalShowStepNumber.RampUpStopStepNumber:
                        rampUpOrRampDownStep = ChildNaturalShowSteps.Single(x => x.StepNumber == (byte)BasicNaturalShowStepNumber.RampUpMidStepNumber);
                        // An offset is stored unsigned with before/after carried by the time
                        // setting, so a before-event offset is negated to put both ends on one
                        // signed axis. For example, 30 before sunrise becomes -30 and 60 after
                        // sunrise stays 60.
                        startStepUnsignedOffSet = RampUpStartStep.TimeSettings.IsBeforeEvent() ? -RampUpStartStep.TimeOffset : RampUpStartStep.TimeOffset;
                        stopStepUnsignedOffSet = RampUpStopStep.TimeSettings.IsBeforeEvent() ? -RampUpStopStep.TimeOffset : RampUpStopStep.TimeOffset;
                        break;
                    case BasicNaturalShowStepNumber.RampDownStartStepNumber:
                    case BasicNaturalShowStepNumber.RampDownStopStepNumber:
                        rampUpOrRampDownStep = ChildNaturalShowSteps.Single(x => x.StepNumber == (byte)BasicNaturalShowStepNumber.RampDownMidStepNumber);
                        startStepUnsignedOffSet = RampDownStartStep.TimeSettings.IsBeforeEvent() ? -RampDownStartStep.TimeOffset : RampDownStartStep.TimeOffset;
                        stopStepUnsignedOffSet = RampDownStopStep.TimeSettings.IsBeforeEvent() ? -RampDownStopStep.TimeOffset : RampDownStopStep.TimeOffset;
                        break;
                }
                // Step numbers other than the four ramp ends leave this null, so nothing is
                // recalculated.
                if (rampUpOrRampDownStep != null)
                {
                    // The mid-step time, scaled by the middle step's StepTimeScale, is rounded to
                    // an int. Its magnitude becomes the stored offset and its sign chooses the
                    // setting: a rounded -12 on a sunrise reference is stored as 12 BeforeSunrise.
                    int rampUpOrRampDownStepTimeOffSet = (int)Math.Round(DomainObjectUtilities.GetNaturalShowMidStepTime(startStepUnsignedOffSet, stopStepUnsignedOffSet, rampUpOrRampDownStep.StepTimeScale.Value));
                    rampUpOrRampDownStep.SetTimeProperties(Math.Abs(rampUpOrRampDownStepTimeOffSet), GetCalculatedTimeSettings(stepNumberTimeSettings, rampUpOrRampDownStepTimeOffSet));
                }
            }
        }

        /// <summary>
        /// A step number that is neither ramp-up nor ramp-down leaves both settings as FixedTime,
        /// so the method returns true for it.
        /// </summary>
        private bool AreStepsTimeSettingOfSameType(BasicNaturalShowStepNumber stepNumber)
        {
            BelridorTime startTimeSetting = BelridorTime.FixedTime, stopTimeSetting = BelridorTime.FixedTime;
            if (stepNumber.IsRampDown())
            {
                startTimeSetting = RampDownStartStep.TimeSettings;
                stopTimeSetting = RampDownStopStep.TimeSettings;
            }
            else if (stepNumber.IsRampUp())
            {
                startTimeSetting = RampUpStartStep.TimeSettings;
                stopTimeSetting = RampUpStopStep.TimeSettings;
            }
            return startTimeSetting.AstronomicEventType == stopTimeSetting.AstronomicEventType;
        }

        /// <summary>
        /// Keeps the event family (sunrise or sunset) of the current setting and picks Before, At
        /// or After from the sign of the offset. For example, offset 0 on any sunset setting gives
        /// AtSunset. Fixed or unrecognized ids give FixedTime.
        /// </summary>
        private static BelridorTime GetCalculatedTimeSettings(BelridorTime currentBelridorTime, int offset)
        {
            BelridorTime result = BelridorTime.FixedTime;
            switch ((uint)currentBelridorTime.Id)
            {
                case (uint)BelridorTimeId.FixedTime:
                    result = BelridorTime.FixedTime;
                    break;

                case (uint)BelridorTimeId.AfterSunriseTime:
                case (uint)BelridorTimeId.AtSunriseTime:
                case (uint)BelridorTimeId.BeforeSunriseTime:
                    result = offset > 0 ? BelridorTime.AfterSunrise : offset == 0 ? BelridorTime.AtSunrise : BelridorTime.BeforeSunrise;
                    break;

                case (uint)BelridorTimeId.AfterSunsetTime:
                case (uint)BelridorTimeId.AtSunsetTime:
                case (uint)BelridorTimeId.BeforeSunsetTime:
                    result = offset > 0 ? BelridorTime.AfterSunset : offset == 0 ? BelridorTime.AtSunset : BelridorTime.BeforeSunset;
                    break;
            }

            return result;
        }
        #endregion
    }
}
