/*
 * Represents one step of a natural show: a step number, optional time, CCT and intensity scales,
 * and a start time made of a time-settings value plus an integer offset, with a lazily loaded list
 * of zone assignments. A step is built in one of two ways: by the private constructor, seeded from
 * the parent show's template, or from a database row through FetchInternal, which checks the
 * delete manager and the cache before reading. Time edits from outside the assembly are wrapped in
 * a SetTimePropertiesCommand, and the offset-range and step-order rules are registered against
 * that command once in the static constructor. SetTimePropertiesInternal sets both time fields and
 * then notifies the parent show.
 */
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public class NaturalShowStep : ProjectDomainObjectBase
    {
        /// <summary>
        /// InitializeFromDatabase writes these backing fields directly while loading; later changes
        /// go through the property setters so the object is marked dirty.
        /// </summary>
        private byte stepNumber;
        /// <summary>
        /// Null means no scale is stored; these values are read and written as nullable bytes.
        /// </summary>
        private byte? stepTimeScale;
        private byte? cctScale;
        private byte? intensityScale;
        /// <summary>
        /// Persisted as its Id and rebuilt on load with BelridorTime.FromId.
        /// </summary>
        private BelridorTime timeSettings;
        /// <summary>
        /// Held as an int but read with GetNotNullInt16 and written back cast to Int16, so the
        /// stored value is 16 bits.
        /// </summary>
        private int timeOffset;
        private NaturalShowStepAssignmentList childStepAssignments;

        //The maximum value when the step's assigned time is in Astronomic
        public const int MaxOffsetForAstronomicalTime = 720;
        //Maximum value step's assigned time is in fixed time
        public const int MaxOffsetForFixedTime = 1439;
        /// <summary>
        /// Each setter passes its property name to SetProperty, and the same name appears as a case
        /// in SetPropertyInternal; a name that matches no case falls through to the base class.
        /// </summary>
        public byte StepNumber
        {
            get { return stepNumber; }
            set { this.SetProperty("StepNumber", value); }
        }
        public byte? StepTimeScale
        {
            get { return stepTimeScale; }
            set { this.SetProperty("StepTimeScale", value); }
        }
        public byte? CCTScale
        {
            get { return cctScale; }
            set { this.SetProperty("CCTScale", value); }
        }

        public byte? IntensityScale
        {
            get { return intensityScale; }
            set { this.SetProperty("IntensityScale", value); }
        }

        /// <summary>
        /// The time setters are private, so outside code changes the offset and settings only
        /// through the constructor or SetTimePropertiesInternal.
        /// </summary>
        public BelridorTime TimeSettings
        {
            get { return timeSettings; }
            private set { SetProperty("TimeSettings", value); }
        }

        public int TimeOffset
        {
            get { return timeOffset; }
            private set { SetProperty("TimeOffset", value); }
        }

        /// <summary>
        /// Created and fetched on first access and reused afterwards; for a step that is still new,
        /// the list does not query and stays empty.
        /// </summary>
        private NaturalShowStepAssignmentList ChildStepAssignments
        {
            get
            {
                if (childStepAssignments == null)
                {
                    childStepAssignments = new NaturalShowStepAssignmentList(this, "ChildNaturalShowStepAssignments");
                    childStepAssignments.Fetch();
                }
                return childStepAssignments;
            }
        }

        //INFO: Only internaly in domainobject dll object of this type can be used directly, other have to use readonly type

        public BelridorObservableReadOnlyCollection<NaturalShowStepAssignment> ObservableNaturalShowStepAssignments
        {
            // A read-only observable view of the assignments; reading it triggers the lazy load.
            get { return ChildStepAssignments.GetObservableContents(); }
        }

        //Property use to show the step number in OutputUI to show sequence number rather than the saved step number
        public override int SortOrder
        {
            // A display position kept separate from StepNumber; OnSortOrderChanged fires only when
            // the value actually changes.
            get { return this.sortOrder; }
            internal set
            {
                if (sortOrder != value)
                {
                    this.sortOrder = value;
                    OnSortOrderChanged();
                }
            }
        }

        /// <summary>
        /// Runs once for the type and registers the offset-range rule, with the fixed-time and
        /// astronomical maxima, and the execution-order rule, both tied to
        /// SetTimePropertiesCommand.
        /// </summary>
        static NaturalShowStep()
        {
            OffsetRangeValidationRule.Create(typeof(NaturalShowStep), typeof(SetTimePropertiesCommand), MaxOffsetForFixedTime, MaxOffsetForAstronomicalTime);
            StepExecutionTimeShouldBeInOrder.Create(typeof(NaturalShowStep), typeof(SetTimePropertiesCommand), I18NStringKey.StepExecutionTimeShouldBeInOrder);
        }

        /// <summary>
        /// Used only for loading; the fields are filled afterwards by DBFetch or
        /// InitializeFromDatabase.
        /// </summary>
        private NaturalShowStep()
            : base()
        {
            ObjectType = ObjectType.NaturalShowStep;
        }

        /// <summary>
        /// The step number is cast to BasicNaturalShowStepNumber to choose which template entry
        /// supplies the default offset and time settings.
        /// </summary>
        private NaturalShowStep(string name, NaturalShow belridorParent, byte stepNumber)
            : base(ObjectType.NaturalShowStep, name, belridorParent)
        {
            this.StepNumber = stepNumber;
            //Note: Currently doing template selection is not allowed when a show is creating. this 'GetStepExecutionTime' method will be useful when that feature is designed. 
            // Until then, It will return the default time for all steps.
            this.TimeOffset = belridorParent.AssociatedNaturalShowTemplate.GetStepExecutionTime((BasicNaturalShowStepNumber)stepNumber);

            this.TimeSettings = belridorParent.AssociatedNaturalShowTemplate.GetStepTimeSettings((BasicNaturalShowStepNumber)stepNumber);
        }

        internal static NaturalShowStep Create(string name, NaturalShow belridorParent, byte stepNumber)
        {
            return new NaturalShowStep(name, belridorParent, stepNumber);
        }

        /// <summary>
        /// Reads the id from the current row and lets FetchInternal decide whether that row is used
        /// at all.
        /// </summary>
        internal static NaturalShowStep CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(reader.GetUInt32("NaturalShowStepID").Value, reader);
        }

        /// <summary>
        /// Resolution order: an id queued for deletion returns null; a cached instance is returned
        /// without reading the row; otherwise a new object is filled from the given reader, or from
        /// its own query when the reader is null. For example, if step 12 is already cached, it is
        /// returned unchanged even when the reader holds different values for id 12.
        /// </summary>
        private static NaturalShowStep FetchInternal(UInt32 id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.NaturalShowStep, id))
            {
                return null;
            }
            NaturalShowStep onObject = Cache.GetCache().Get(ObjectType.NaturalShowStep, id) as NaturalShowStep;
            if (onObject == null)
            {
                onObject = new NaturalShowStep();
                if (reader == null)
                {
                    onObject.DBFetch(id);
                }
                else
                {
                    onObject.InitializeFromDatabase(reader);
                }
            }
            return ValidateAndReturn(onObject);
        }

        internal static NaturalShowStep Fetch(UInt32 id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// If the query returns no row, the object stays uninitialized and is not cached, because
        /// only InitializeFromDatabase adds to the cache.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_NaturalShowStep"))
            {
                dbProvider.Add("@InpNaturalShowStepID", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Walks every result set, not just the first, and passes each row through the cache so
        /// steps already loaded are not rebuilt; a null reader throws before anything is read.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ConstructorInvalidArguments, "reader");
            }
            do
            {
                while (reader.Read())
                {
                    NaturalShowStep.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }

        /// <summary>
        /// Events are suppressed while fields are assigned directly, MarkOld is applied before
        /// events resume, and the object is then cached so later fetches for this id return this
        /// instance. The parent is a lazy reference resolved through NaturalShow.Fetch only when
        /// first used.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.SuppressEvent = true;
            this.id = reader.GetUInt32("NaturalShowStepID").Value;
            this.SetWhereUsed(reader.GetNotNullUInt32("WhereUsedId"));
            this.name = reader.GetNotNullString("Name");
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentNaturalShowID"), NaturalShow.Fetch));
            this.stepNumber = reader.GetByte("StepNumber");
            this.stepTimeScale = reader.GetNullableByte("StepTimeScale");
            this.cctScale = reader.GetNullableByte("CCTScale");
            this.intensityScale = reader.GetNullableByte("IntensityScale");
            this.timeOffset = reader.GetNotNullInt16("TimeOffset");
            this.timeSettings = BelridorTime.FromId(reader.GetByte("TimeSettings"));
            this.MarkOld();
            this.SuppressEvent = false;
            Cache.GetCache().Add(this);
        }

        protected override void DeleteDescendants()
        {
            // Deleting a step deletes all its assignments, which first forces the lazy list to
            // load.
            this.ChildStepAssignments.DeleteAll();
        }

        internal override void WriteProperties(IWriter writer)
        {
            // The id is always written; the other columns are written only for a step that is not
            // deleted.
            writer.Write("Id", Id);
            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                writer.Write("ParentId", BelridorParent.Id);
                writer.Write("Name", Name);
                writer.Write("StepNumber", StepNumber);
                writer.Write("StepTimeScale", StepTimeScale);
                writer.Write("CCTScale", CCTScale);
                writer.Write("IntensityScale", IntensityScale);
                writer.Write("TimeSettings", TimeSettings.Id);
                writer.Write("TimeOffset", (Int16)TimeOffset);
            }
        }

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Pre-validation runs before the switch, so a rule sees the proposed value while the
            // field still holds the old one. Each case stores the value and raises a change only
            // when the value differs, and returns the previous value.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object old;
            switch (propertyName)
            {
                case "StepNumber":
                    old = stepNumber;
                    if (stepNumber != (byte)propertyValue)
                    {
                        stepNumber = (byte)propertyValue;
                        RaisePropertyChangeAndMarkDirty("StepNumber");
                    }
                    break;
                case "StepTimeScale":
                    old = stepTimeScale;
                    if (stepTimeScale != (byte?)propertyValue)
                    {
                        stepTimeScale = (byte?)propertyValue;
                        RaisePropertyChangeAndMarkDirty("StepTimeScale");
                    }
                    break;
                case "CCTScale":
                    old = cctScale;
                    if (cctScale != (byte?)propertyValue)
                    {
                        cctScale = (byte?)propertyValue;
                        RaisePropertyChangeAndMarkDirty("CCTScale");
                    }
                    break;
                case "IntensityScale":
                    old = intensityScale;
                    if (intensityScale != (byte?)propertyValue)
                    {
                        intensityScale = (byte?)propertyValue;
                        RaisePropertyChangeAndMarkDirty("IntensityScale");
                    }
                    break;
                case "TimeOffset":
                    old = timeOffset;
                    if (timeOffset != (Int32)propertyValue)
                    {
                        timeOffset = (Int32)propertyValue;
                        RaisePropertyChangeAndMarkDirty("TimeOffset");
                    }
                    break;
                case "TimeSettings":
                    old = timeSettings;
                    // Compared by reference, so an equal but distinct BelridorTime instance still
                    // counts as a change.
                    if (!object.ReferenceEquals(timeSettings, (BelridorTime)propertyValue))
                    {
                        timeSettings = (BelridorTime)propertyValue;
                        RaisePropertyChangeAndMarkDirty("TimeSettings");
                    }
                    break;
                default:
                    old = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return old;
        }

        internal NaturalShowStepAssignment AddNewChildStepAssignmentInternal(AssignableObjectBase assignableObject, NaturalShowAssignmentCommandType naturalShowAssignmentCommandType)
        {
            return ChildStepAssignments.AddNew(assignableObject, naturalShowAssignmentCommandType);
        }

        internal void SetTimePropertiesInternal(int timeOffset, BelridorTime timeSettings)
        {
            // Settings are applied before the offset, and the parent is notified only after both
            // are set, using this step's number cast to BasicNaturalShowStepNumber.
            this.TimeSettings = timeSettings;
            this.TimeOffset = timeOffset;

            // Doing Property change inorder to get the sunrise/sunset time corresponding to the time offset
            ((NaturalShow)BelridorParent).OnChildStepTimePropertiesChange((BasicNaturalShowStepNumber)StepNumber);
        }

        public NaturalShowStepAssignment AddNewStepPresetAssignment(AssignableObjectBase assignableObject)
        {
            // Defaults the command type to NaturalShowAssignmentGoToLoadState.
            return AddNewStepPresetAssignment(assignableObject, NaturalShowAssignmentCommandType.NaturalShowAssignmentGoToLoadState);
        }

        public NaturalShowStepAssignment AddNewStepPresetAssignment(AssignableObjectBase assignableObject, NaturalShowAssignmentCommandType naturalShowAssignmentCommandType)
        {
            // The assignment is added by executing a command rather than through the list
            // directly, and the created child is read back from the command afterwards.
            AddNewChildStepAssignmentCommand command = new AddNewChildStepAssignmentCommand(this, assignableObject, naturalShowAssignmentCommandType);
            command.Execute();
            return command.Child;
        }

        //Note::SetTimePropertiesInternal method should not accessable to other assembies.
        public void SetTimeProperties(int timeOffSet, BelridorTime timeSettings)
        {
            // Public entry point for time edits; the registered offset-range and order rules are
            // keyed to this command type.
            SetTimePropertiesCommand command = new SetTimePropertiesCommand(this, timeOffSet, timeSettings);
            command.Execute();
        }
    }
}
