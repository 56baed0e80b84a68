/*
 * Links a group of switch legs to one FixtureGroup and keeps the two sides in step. Each switch
 * leg is reached through a child SwitchLegGroupSwitchLegAssociation, and the association list is
 * loaded lazily. Rows are read through InitializeFromDatabase into the shared cache and written
 * back through WriteProperties. Public methods wrap work in commands (assign, merge, delete), and
 * the rules registered in the static constructor are tied to those commands. The matching Internal
 * methods then rebuild switch legs, zones, fixture assignments, floor-plan graphics and link
 * colours. Many methods work across "associated switch leg groups": every group that shares at
 * least one switch leg with this one, this group included.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    // Represents a group of SwitchLegs that are assigned to a FixtureGroup
    public class SwitchLegGroup : ProjectDomainObjectBase, IAssociationObject<SwitchLegGroup, FixtureGroup>, IConnectionOwner, IConnectableOwner, IObjectActivationState
    {
        #region Static Constructor
        /// <summary>
        /// Registers the validation rules once for the type, before any instance exists or a static
        /// member is used. Each rule is tied to this type and a command type (fixture-group
        /// assignment, merge, or delete-with-switch-legs). The activation-state rule is tied to the
        /// ObjectActivationState property name instead. The wattage rule is attached to all three
        /// commands; the delete registration passes no message key.
        /// </summary>
        static SwitchLegGroup()
        {
            // Names of switch leg groups must be unique; a clash is reported with the
            // circuit-group-name-in-use message.
            UniqueName.Create(typeof(SwitchLegGroup), DDGeneratedConstants.PropertyName.Name, StringResourceKeys.IDS_CIRCUITGROUP_NAME_IN_USE);
            SwitchLegAssignedToCompatibleSwitchLegController.Create(typeof(SwitchLegGroup), typeof(AssignFixtureGroupCommand), StringResourceKeys.IDS_LOAD_VALIDATEMESSAGE_MODULECONTROL);
            LoadTypeIsCompatibleWithEmergencyAndNightLightMode.Create(typeof(SwitchLegGroup), typeof(AssignFixtureGroupCommand), StringResourceKeys.IDS_LOAD_VALIDATEMESSAGE_MODULEBALLASTNIGHTLIGHTCONFIG);
            SWLwithDaliEmergencyUnitLoadCannotBeZoned.Create(typeof(AssignFixtureGroupCommand), typeof(SwitchLegGroup), StringResourceKeys.LOAD_VALIDATE_DALI_EMERGENCY_MIXED);
            MaxNumOfLoadsPerLinkRule.Create(typeof(AssignFixtureGroupCommand), typeof(SwitchLegGroup), StringResourceKeys.IDS_LOAD_VALIDATEMESSAGE_MODULEMAX10LOADS);
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(SwitchLegGroup), typeof(AssignFixtureGroupCommand));
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(SwitchLegGroup), typeof(AssignFixtureGroupCommand), StringResourceKeys.IDS_LOAD_VALIDATEMESSAGE_MODULEPOWERAREACONVFAIL);
            ZoneAssignedToCompatibleRemoteZoneControlUI.Create(typeof(SwitchLegGroup), typeof(AssignFixtureGroupCommand), StringResourceKeys.IDS_LOAD_VALIDATEMESSAGE_MODULECONTROL);
            FixtureAssignedToFixtureAssignmentIsCompatible.Create(typeof(SwitchLegGroup), typeof(AssignFixtureGroupCommand), StringResourceKeys.IDS_ASSIGNSWITCHLEG_VALIDATE_CONTROL_TYPE);
            // Keyed on the property name, so it applies when ObjectActivationState is changed
            // through SetProperty, whose path calls PreValidate.
            ValidateObjectActivationState.Create(typeof(SwitchLegGroup), ObjectActivationStatePropertyName, StringResourceKeys.IDS_LOAD_VALIDATEMESSAGE_CIRCUITGROUP_OBJECTACTIVATIONSTATE);
            OnlySameWiringControlTypesCanBeMergedInLoad.Create(typeof(SwitchLegGroup), typeof(MergeSwitchLegGroupCommand), StringResourceKeys.IDS_LOAD_VALIDATE_WIRINGCTRLTYPE);
            FixtureVoltageShouldBeSameWithinLoad.Create(typeof(SwitchLegGroup), typeof(MergeSwitchLegGroupCommand), StringResourceKeys.IDS_LOAD_VALIDATE_VOLTAGE);
            FixturesWithSamePropertiesCanBeMergedInLoad.Create(typeof(SwitchLegGroup), typeof(MergeSwitchLegGroupCommand), "validation.mergeLoads.failureMessage");
            MaxNumFixturesPerLoad.Create(typeof(SwitchLegGroup), typeof(MergeSwitchLegGroupCommand), StringResourceKeys.IDS_LOAD_VALIDATE_MAXNUMLOAD);
            VerifyThatAllFixtureAssignmentsResideInSameArea.Create(typeof(MergeSwitchLegGroupCommand), typeof(SwitchLegGroup), StringResourceKeys.IDS_LOAD_VALIDATE_PROJLOCATION);
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(SwitchLegGroup), typeof(MergeSwitchLegGroupCommand), StringResourceKeys.IDS_LOAD_VALIDATEMESSAGE_MODULEPOWER);
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(SwitchLegGroup), typeof(DeleteSwitchLegGroupAndAssociatedSwitchLegsCommand));
            BallastAndFixtureCountWithinRangeForPFCLoads.Create(typeof(SwitchLegGroup), typeof(MergeSwitchLegGroupCommand), StringResourceKeys.IDS_LOAD_VALIDATE_TRIMDIM_PFC_BALLAST);
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(SwitchLegGroup), typeof(MergeSwitchLegGroupCommand), StringResourceKeys.IDS_LOAD_VALIDATEMESSAGE_MODULEPOWER);
            MaximumPowerLimitForEnclosure.Create(typeof(SwitchLegGroup), typeof(MergeSwitchLegGroupCommand), StringResourceKeys.IDS_LOAD_VALIDATE_MAX_ENCLOSURE_POWER);
            LUTELICompatibleDeviceRule.Create(typeof(SwitchLegGroup), typeof(MergeSwitchLegGroupCommand), "error.message.invalidMakeSingleEcoModel");
            NonEcoDeviceHasLoadsWithSameEmergencyStatus.Create(typeof(SwitchLegGroup), typeof(MergeSwitchLegGroupCommand), "error.message.invalidMakeSingleEcoModel");
        }

        #endregion

        #region Private Members
        /// <summary>
        /// Stays null until the ChildSwitchLegGroupSwitchLegAssociations property first reads it.
        /// Always go through that property so the list is created and fetched before use.
        /// </summary>
        private SwitchLegGroupSwitchLegAssociationList childSwitchLegGroupSwitchLegAssociations;
        /// <summary>
        /// Lazy reference to the fixture group. It is null for a fresh group until a fixture group
        /// is set. After a database load it holds only the id until first read, when
        /// FixtureGroup.Fetch resolves it.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, FixtureGroup> assignedFixtureGroup;
        #endregion

        #region Constructor

        /// <summary>
        /// Used only by FetchInternal, which fills the new instance from a row. The object type is
        /// set here because the parameterless base constructor is given none.
        /// </summary>
        protected SwitchLegGroup() : base()
        {
            ObjectType = ObjectType.SwitchLegGroup;
        }

        /// <summary>
        /// Used by Create to build a new group under an Area; the base constructor receives the
        /// object type, name and parent.
        /// </summary>
        protected SwitchLegGroup(string name, Area belridorParent) : base(ObjectType.SwitchLegGroup, name, belridorParent)
        {
        }

        private SwitchLegGroupSwitchLegAssociationList ChildSwitchLegGroupSwitchLegAssociations
        {
            get
            {
                // The first access both builds the list and calls Fetch on it, so the children are
                // loaded at most once per instance.
                if (childSwitchLegGroupSwitchLegAssociations == null)
                {
                    childSwitchLegGroupSwitchLegAssociations = new SwitchLegGroupSwitchLegAssociationList(this, DDGeneratedConstants.PropertyName.ChildSwitchLegGroupSwitchLegAssociations);
                    childSwitchLegGroupSwitchLegAssociations.Fetch();
                }
                return childSwitchLegGroupSwitchLegAssociations;
            }
        }

        #endregion

        #region Public Members

        #region Associations

        public FixtureGroup AssociatedFixtureGroup
        {
            get
            {
                return assignedFixtureGroup != null ? assignedFixtureGroup.Value : null;
            }
            // Private, so it changes only through SetAssociatedFixtureGroup or
            // LoadAssociatedFixtureGroup. An existing lazy wrapper is reused and given the new
            // value; otherwise a wrapper is built around the value.
            private set
            {
                if (assignedFixtureGroup != null)
                {
                    assignedFixtureGroup.Value = value;
                }
                else
                {
                    assignedFixtureGroup = new ReferenceLazyLoad<uint, ObjectType, FixtureGroup>(value);
                }
            }
        }

        private const string ObjectActivationStatePropertyName = DDGeneratedConstants.PropertyName.ObjectActivationState;

        /// <summary>
        /// The getter never reads this group's own setting. It scans the graphical objects of every
        /// group sharing a switch leg with this one and returns the first one flagged as default,
        /// or null when none is flagged.
        /// </summary>
        public override GraphicalDomainObjectBase DefaultAssignedGraphicalObject
        {
            get
            {
                return GetAssociatedSwitchLegGroups()
                        .Select(swlg => swlg.GetAssignedGraphicalObject())
                        .FirstOrDefault(gSWLG => gSWLG != null && gSWLG.IsDefaultGraphicalObject);
            }
            set
            {
                base.DefaultAssignedGraphicalObject = value;
            }
        }

        /// <summary>
        /// Uses the sheet holding this group's own first graphical object and falls back to the
        /// base default floor only when the group has no graphical object.
        /// </summary>
        public override GraphicalSheet DefaultParentFloor
        {
            get
            {
                GraphicalSheet graphicalSheet = null;
                var graphicalObject = GetAssignedGraphicalObject();
                if (graphicalObject != null)
                {
                    graphicalSheet = GetGraphicalSheet(graphicalObject);
                }
                else
                {
                    graphicalSheet = base.DefaultParentFloor;
                }
                return graphicalSheet;
            }
        }

        /// <summary>
        /// Backing field. InitializeFromDatabase and SetPropertyInternal write it directly; the
        /// public setter goes through SetProperty so validation and dirty marking apply.
        /// </summary>
        private ObjectActivationState objectActivationState;

        public ObjectActivationState ObjectActivationState
        {
            get
            {
                return objectActivationState;
            }
            set
            {
                SetProperty(ObjectActivationStatePropertyName, value);
            }
        }

        #endregion

        #region Create/Fetch

        /// <summary>
        /// Plain factory over the protected constructor; nothing is read from the database or
        /// looked up in the cache here.
        /// </summary>
        internal static SwitchLegGroup Create(string name, Area belridorParent)
        {
            return new SwitchLegGroup(name, belridorParent);
        }

        /// <summary>
        /// Takes the id from the current row. If that id is already cached, the cached object is
        /// returned and the row is ignored.
        /// </summary>
        internal static SwitchLegGroup CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            uint id = GetSwitchLegGroupIdFromReader(reader);
            return FetchInternal(id, reader);

        }

        private static uint GetSwitchLegGroupIdFromReader(IBelridorDataReader reader)
        {
            // The id column is required: its Value is taken without a null check.
            return reader.GetUInt32(SwitchLegGroupDAS.DbColumns.SwitchlegGroupId).Value;
        }

        public static SwitchLegGroup Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// The checks run in a fixed order. Ids queued for deletion return null, so a deleted group
        /// is never rebuilt. A cached instance wins next. Only then is a new instance filled, from
        /// the given row or, when reader is null, by its own query. When DBFetch finds no row, the
        /// empty instance is still passed to ValidateAndReturn.
        /// </summary>
        private static SwitchLegGroup FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.SwitchLegGroup, id))
                return null;

            SwitchLegGroup switchLegGroup = (SwitchLegGroup)Cache.GetCache().Get(ObjectType.SwitchLegGroup, id);
            if (switchLegGroup == null)
            {
                switchLegGroup = new SwitchLegGroup();

                if (reader == null)
                {
                    switchLegGroup.DBFetch(id);
                }
                else
                {
                    switchLegGroup.InitializeFromDatabase(reader);
                }
            }

            return DomainObjectBase.ValidateAndReturn(switchLegGroup);
        }

        /// <summary>
        /// Runs the single-row select stored procedure for the id and reads only the first row.
        /// With no row the object is left unfilled and uncached.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_SwitchlegGroup"))
            {
                dbProvider.Add("@InpSwitchlegGroupId", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();

                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// A null reader fails fast with an invalid-argument exception. Otherwise every row of
        /// every result set is loaded; the do/while reads the first result set before NextResult is
        /// asked for more.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
                throw new BelridorInvalidArgumentException(StringResourceKeys.IDS_SET_VALUE_INVALID, "reader");

            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }

        /// <summary>
        /// Id is always written. Every other column is written only while the group is not deleted,
        /// so a deleted group's write carries the id alone.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write(DDGeneratedConstants.PropertyName.Id, Id);

            if (!IsDeleted)
            {
                writer.Write(DDGeneratedConstants.PropertyName.WhereUsedId, GetWhereUsedId());
                // Must run before TemplateID is written, because it derives that value from the
                // parent.
                SetTemplateIDBasedOnParent();
                writer.Write(DDGeneratedConstants.PropertyName.TemplateID, TemplateID);
                writer.Write(DDGeneratedConstants.PropertyName.TemplateUsedID, TemplateUsedID);
                writer.Write(DDGeneratedConstants.PropertyName.TemplateReferenceID, TemplateReferenceID);
                writer.Write(DDGeneratedConstants.PropertyName.TemplateInstanceNumber, TemplateInstanceNumber);
                writer.Write(DDGeneratedConstants.PropertyName.ObjectType, (ushort)ObjectType);
                writer.Write(DDGeneratedConstants.PropertyName.ParentId, BelridorParent.Id);
                writer.Write(DDGeneratedConstants.PropertyName.ParentType, (ushort)BelridorParent.ObjectType);
                // The newest design version for the object type is written, not a value read from
                // this row.
                ushort designRevision = DesignObjectVersionInfo.GetInstance().GetNewestDesignVersionForObject(ObjectType);
                writer.Write(DDGeneratedConstants.PropertyName.DesignRevision, designRevision);
                writer.Write(DDGeneratedConstants.PropertyName.DatabaseRevision, DatabaseRevision);
                writer.Write(DDGeneratedConstants.PropertyName.SortOrder, SortOrder);
                writer.Write(DDGeneratedConstants.PropertyName.Name, Name);
                // A group that is not deleted must have a fixture group here, since its Id is read
                // without a null check.
                writer.Write(DDGeneratedConstants.PropertyName.AssociatedFixtureGroupId, AssociatedFixtureGroup.Id);
                writer.Write(ObjectActivationStatePropertyName, (byte)ObjectActivationState);
            }
        }

        /// <summary>
        /// Runs with change events suppressed so that filling fields does not mark the object dirty
        /// or notify listeners. Events are turned on only around Cache.Add, after MarkOld, and
        /// suppressed again while the fixture-group reference is restored. The parent and the
        /// fixture group are both stored as lazy references by id, so neither is fetched during the
        /// load.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            SuppressEvent = true;
            id = reader.GetUInt32(SwitchLegGroupDAS.DbColumns.SwitchlegGroupId).Value;
            uint whereUsedID = reader.GetNotNullUInt32(SwitchLegGroupDAS.DbColumns.WhereUsedId);
            templateID = reader.GetUInt32(SwitchLegGroupDAS.DbColumns.TemplateID);
            templateUsedID = reader.GetUInt32(SwitchLegGroupDAS.DbColumns.TemplateUsedID);
            templateReferenceID = reader.GetUInt32(SwitchLegGroupDAS.DbColumns.TemplateReferenceID);
            templateInstanceNumber = reader.GetUInt32(SwitchLegGroupDAS.DbColumns.TemplateInstanceNumber);

            SetWhereUsed(whereUsedID);
            //design revision is not stored in domainobjectbase but is a part of the db row
            name = reader.GetNotNullString(SwitchLegGroupDAS.DbColumns.Name);
            sortOrder = reader.GetNotNullInt32(SwitchLegGroupDAS.DbColumns.SortOrder);
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32(SwitchLegGroupDAS.DbColumns.ParentId), Area.Fetch));
            // The column is looked up by the property name and read as a byte cast to the enum;
            // the byte written by WriteProperties is read back the same way.
            objectActivationState = (ObjectActivationState)reader.GetByte(ObjectActivationStatePropertyName);
            MarkOld();
            SuppressEvent = false;
            Cache.GetCache().Add(this);
            SuppressEvent = true;
            //Restore Associations
            //  Restore AssociatedFixtureGroup (FixtureGroup)
            assignedFixtureGroup = new ReferenceLazyLoad<uint, ObjectType, FixtureGroup>(reader.GetNotNullUInt32(SwitchLegGroupDAS.DbColumns.AssociatedFixtureGroupId), FixtureGroup.Fetch);
            SuppressEvent = false;
        }

        #endregion

        #region Delete

        /// <summary>
        /// Deletes every association child, which detaches this group from all its switch legs
        /// without deleting the legs.
        /// </summary>
        protected override void DeleteDescendants()
        {
            ChildSwitchLegGroupSwitchLegAssociations.DeleteAll();
        }

        /// <summary>
        /// Several steps are done in a fixed order. First it records the links whose colour must be
        /// refreshed. Next it adjusts counts and hands on the default graphic. Then comes the base
        /// delete, after that the graphical object and the fixture group reference are cleared, and
        /// last the links are refreshed. The data gathered first would be gone after the base
        /// delete.
        /// </summary>
        protected override void DeleteInternal()
        {
            GraphicalSwitchLegGroup assignedGraphicalSwitchLegGroup = (GraphicalSwitchLegGroup)GetAssignedGraphicalObject();
            var linksToRefreshAfterDelete = new Dictionary<SwitchLeg, Link>();
            GraphicalSheet parentGraphicalSheet = null;
            if (assignedGraphicalSwitchLegGroup != null)
            {
                parentGraphicalSheet = assignedGraphicalSwitchLegGroup.DefaultParentFloor;

                foreach (var switchLeg in GetAssociatedSwitchLegs())
                {
                    var linkColorAssociation = switchLeg.AssociatedGraphicalLinkColorAssociation;
                    if (linkColorAssociation != null)
                    {
                        var link = (Link)linkColorAssociation.BelridorParent;
                        // A link is recorded only when every graphical object of every switch leg
                        // on it is this group's graphic, or there are none. Example: a link whose
                        // legs show only this group's graphic is recorded; one that also shows a
                        // second group's graphic is not.
                        if (!link.GetAssignedSwitchLegsOnLink(true).SelectMany(assignedSwl => assignedSwl.GetAssignedGraphicalObjects()).Distinct().ToList().Any(gDO => gDO != assignedGraphicalSwitchLegGroup))
                        {
                            linksToRefreshAfterDelete.Add(switchLeg, link);
                        }
                    }
                }
            }

            // The fixture group's count is lowered here, once. The later
            // SetAssociatedFixtureGroup(null) runs after the base delete, when IsDeleted is true,
            // so it does not lower the count again.
            if (AssociatedFixtureGroup != null)
            {
                AssociatedFixtureGroup.UpdateSwitchLegGroupCountCountBy(this, -1);
            }

            //Delete Default Graphical Object
            if (assignedGraphicalSwitchLegGroup != null && assignedGraphicalSwitchLegGroup.IsDefaultGraphicalObject == true)
            {
                // When this group's graphic is the default, another graphical group among the
                // associated groups is promoted first, so the shared switch legs keep a default
                // graphic.
                var otherGSWLG = assignedGraphicalSwitchLegGroup.GetAssociatedGraphicalSwitchLegGroups().FirstOrDefault(gSWLG => gSWLG != assignedGraphicalSwitchLegGroup);
                if (otherGSWLG != null)
                {
                    otherGSWLG.SetSwitchLegGroupAsDefault();
                    otherGSWLG.UpdateDefaultSwitchLegGroupData();
                }
            }

            base.DeleteInternal();
            // The base delete may already have removed the graphic, so it is deleted here only if
            // still alive.
            if (assignedGraphicalSwitchLegGroup != null && !assignedGraphicalSwitchLegGroup.IsDeleted)
            {
                assignedGraphicalSwitchLegGroup.Delete();
            }

            // setting it null is important, otherwise child will remain in deleted/asigned state. This happens because of lazy loading.
            if (AssociatedFixtureGroup != null)
            {
                SetAssociatedFixtureGroup(null);
            }

            // Links are recolored only if the group had a graphic on a sheet; otherwise nothing
            // was recorded above.
            if (parentGraphicalSheet != null)
            {
                foreach (var link in linksToRefreshAfterDelete)
                {
                    link.Value.UpdateGraphicalLinkColorAssociation(link.Key, true);
                }
            }
        }

        /// <summary>
        /// Deletes this group and adjusts its fixture assignments, through the command so the
        /// delete rules run.
        /// </summary>
        public void DeleteSwitchLegGroupAndAssociatedSwitchLegs()
        {
            var sswgAndSwitchLegDeleteCmd = new DeleteSwitchLegGroupAndAssociatedSwitchLegsCommand(this, false);
            sswgAndSwitchLegDeleteCmd.Execute();
        }

        /// <summary>
        /// Same command with the flag set, so every group sharing a switch leg with this one is
        /// deleted along with all their switch legs.
        /// </summary>
        public void DeleteSwitchLegGroupAndAllAssociatedSwitchLegGroups()
        {
            var sswgAndSwitchLegDeleteCmd = new DeleteSwitchLegGroupAndAssociatedSwitchLegsCommand(this, true);
            sswgAndSwitchLegDeleteCmd.Execute();
        }

        /// <summary>
        /// Auto-save is disabled for the whole block and turned back on when the using block
        /// disposes, so no intermediate state is saved.
        /// </summary>
        internal void DeleteSwitchLegGroupAndAssociatedSwitchLegsInternal(bool isDeleteAssociatedSwitchLegGroups)
        {
            using (AutoSaveManager.Instance.DisableBlock())
            {
                if (isDeleteAssociatedSwitchLegGroups)
                {
                    // Everything is collected into lists before anything is deleted. Associations
                    // go first, then switch legs, then groups, so nothing is deleted while another
                    // object still refers to it through an association.
                    var assignedSwitchLegGroups = GetAssociatedSwitchLegGroups().ToList();
                    var switchLegs = assignedSwitchLegGroups.SelectMany(swlg => swlg.GetAssociatedSwitchLegs()).Distinct().ToList();
                    assignedSwitchLegGroups.SelectMany(swlg => swlg.GetSwitchLegGroupSwitchLegAssociations()).Distinct().ToList().ForEach(swlcAssociation => swlcAssociation.Delete());
                    switchLegs.ForEach(swlc => swlc.Delete());
                    assignedSwitchLegGroups.ForEach(swlg => swlg.Delete());
                }
                else
                {
                    // The fixture assignments must be captured before Delete, because afterwards
                    // this group no longer reaches its switch legs.
                    var fixtureAssignments = GetAssociatedFixtureAssignments().ToList();
                    Delete();
                    foreach (var fixtureAssignment in fixtureAssignments)
                    {
                        if (!fixtureAssignment.IsDeleted)
                        {
                            // A single-fixture or smart-load assignment is deleted outright; any
                            // other has its count lowered by one, e.g. NumberOfFixtures 3 becomes
                            // 2. Assignments already removed by the group delete are skipped.
                            if (fixtureAssignment.NumberOfFixtures == 1 || fixtureAssignment.AssignedFixture.IsSmartLoadFixture)
                            {
                                fixtureAssignment.Delete();
                            }
                            else
                            {
                                fixtureAssignment.SetProperty(DDGeneratedConstants.PropertyName.NumberOfFixtures, fixtureAssignment.NumberOfFixtures - 1);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Property Management
        /// <summary>
        /// PreValidate runs first, so a rule that rejects the value can stop the change before any
        /// field is touched.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            object result;
            // For the activation state the old value is returned. The field is changed, and the
            // object marked dirty, only when the new value differs; setting the same value has no
            // effect. Every other property is handled by the base class.
            if (propertyName == ObjectActivationStatePropertyName)
            {
                result = ObjectActivationState;
                ObjectActivationState objectState = (ObjectActivationState)propertyValue;
                if (ObjectActivationState != objectState)
                {
                    objectActivationState = objectState;
                    RaisePropertyChangeAndMarkDirty(ObjectActivationStatePropertyName);
                }
            }
            else
            {
                result = base.SetPropertyInternal(propertyName, propertyValue);
            }
            return result;
        }

        #endregion

        #region Clone

        /// <summary>
        /// Copies only into an Area; for any other parent, null is returned and nothing is created.
        /// The source-to-clone pair goes into the clipboard cache at once, so later steps can look
        /// up the clone.
        /// </summary>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            SwitchLegGroup switchLegGroup = null;

            if (parent is Area)
            {
                var parentArea = (Area)parent;
                switchLegGroup = parentArea.AddNewSwitchLegGroup();
                ClipboardContext.Instance.Cache.Add(this, switchLegGroup);

                // Switch legs are copied only when whole groups or mixed children are being
                // pasted. A leg not yet copied is pasted into the area. For a leg already copied,
                // its new copy gains one fixture assignment for each of the leg's assignments that
                // is not yet copied and whose fixture belongs to this group's fixture group.
                if (PasteTypes.SwitchLegGroup.IsInProgress() || PasteTypes.MixedChildObjects.IsInProgress())
                {
                    foreach (var switchLeg in GetAssociatedSwitchLegs().ToList())
                    {
                        if (!ClipboardContext.Instance.Cache.ContainsKey(switchLeg))
                        {
                            switchLeg.PasteIn(parentArea);
                        }
                        else
                        {
                            // This group must have a fixture group, since it is dereferenced
                            // without a null check.
                            foreach (var fixA in switchLeg.ChildFixtureAssignments.Where(fx => !ClipboardContext.Instance.Cache.ContainsKey(fx) && AssociatedFixtureGroup.GetAssignedFixtures().Contains(fx.AssignedFixture)))
                            {
                                var newSwitchLeg = (SwitchLeg)ClipboardContext.Instance.Cache[switchLeg];
                                var newFixtureAssignment = newSwitchLeg.AddNewFixtureAssignmentInternal(); //Assign Fixture after switchleg properties copied. Reason - Initials etc.
                                ClipboardContext.Instance.Cache.Add(fixA, newFixtureAssignment);
                                fixA.CopySingleChildProperty(newFixtureAssignment);
                            }
                        }
                    }
                }
                // The association children are pasted after the group's own properties are copied.
                this.CopySingleChildPropertyInternal(switchLegGroup);
                ChildSwitchLegGroupSwitchLegAssociations.PasteAllIn(switchLegGroup);
            }
            return switchLegGroup;
        }

        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            // The cast throws InvalidCastException when the target is not a SwitchLegGroup; no
            // property is copied.
            var newSwitchLegGroup = (SwitchLegGroup)target;
        }

        /// <summary>
        /// Runs on the source group. It looks up the clone stored for it in the clipboard cache,
        /// which the local variable names oldSwitchLegGroup. The clone is assigned to the same
        /// fixture group unless it already is. For group or mixed pastes, the switch legs'
        /// associations are cloned and the clone's fixture assignments are then cleaned.
        /// </summary>
        internal override void CloneAssociations()
        {
            if (ClipboardContext.Instance.Cache.ContainsKey(this))
            {
                var oldSwitchLegGroup = (SwitchLegGroup)ClipboardContext.Instance.Cache[this];
                if (AssociatedFixtureGroup != null && !AssociatedFixtureGroup.GetAssignedSwitchLegGroups().Contains(oldSwitchLegGroup))
                {
                    AssociatedFixtureGroup.AssignSwitchLegGroup(oldSwitchLegGroup);
                }

                if (PasteTypes.SwitchLegGroup.IsInProgress() || PasteTypes.MixedChildObjects.IsInProgress())
                {
                    GetAssociatedSwitchLegs().ToList().ForEach(swl => swl.CloneAssociations());
                    CleanFixtureAssignmentsAfterClone(oldSwitchLegGroup);
                }
            }
        }

        /// <summary>
        /// Any SwitchLegGroup counts as a clone; any other type makes the cast throw.
        /// </summary>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            var cloneObject = (SwitchLegGroup)cloneDomainObject;
            return true;
        }

        #endregion

        #region Child object handling

        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType)
        {
            // Association objects are the only child type. Any other type throws
            // NotSupportedException with a localized message naming both types.
            if (childObjectType == ObjectType.SwitchLegGroupSwitchLegAssociation)
                return ChildSwitchLegGroupSwitchLegAssociations.AddNew();

            throw new NotSupportedException(stringManager.GetExceptionString(StringResourceKeys.IDS_ADD_CHILD_INVALID, childObjectType.ToString(), ObjectType.ToString()));
        }

        /// <summary>
        /// The name is passed to the new association; only the association child type is accepted.
        /// </summary>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name)
        {
            if (childObjectType == ObjectType.SwitchLegGroupSwitchLegAssociation)
                return ChildSwitchLegGroupSwitchLegAssociations.AddNew(name);

            throw new NotSupportedException(stringManager.GetExceptionString(StringResourceKeys.IDS_ADD_CHILD_INVALID, childObjectType.ToString(), ObjectType.ToString()));
        }

        /// <summary>
        /// Inserts the new association at index instead of appending it.
        /// </summary>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index)
        {
            if (childObjectType == ObjectType.SwitchLegGroupSwitchLegAssociation)
                return ChildSwitchLegGroupSwitchLegAssociations.InsertNew(index);

            throw new NotSupportedException(stringManager.GetExceptionString(StringResourceKeys.IDS_ADD_CHILD_INVALID, childObjectType.ToString(), ObjectType.ToString()));
        }

        /// <summary>
        /// Inserts a named association at index; any other child type throws.
        /// </summary>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index, string name)
        {
            if (childObjectType == ObjectType.SwitchLegGroupSwitchLegAssociation)
                return ChildSwitchLegGroupSwitchLegAssociations.InsertNew(index, name);

            throw new NotSupportedException(stringManager.GetExceptionString(StringResourceKeys.IDS_ADD_CHILD_INVALID, childObjectType.ToString(), ObjectType.ToString()));
        }

        /// <summary>
        /// Reparents an existing association under this group; any other type is rejected.
        /// </summary>
        internal override void MoveChildInternal(DomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.SwitchLegGroupSwitchLegAssociation)
                ChildSwitchLegGroupSwitchLegAssociations.Add((SwitchLegGroupSwitchLegAssociation)child);
            else
                throw new NotSupportedException(stringManager.GetExceptionString(StringResourceKeys.IDS_ADD_CHILD_INVALID, child.ObjectType.ToString(), ObjectType.ToString()));
        }

        /// <summary>
        /// Same as the single-argument move, but the association is inserted at index.
        /// </summary>
        internal override void MoveChildInternal(DomainObjectBase child, int index)
        {
            if (child.ObjectType == ObjectType.SwitchLegGroupSwitchLegAssociation)
                ChildSwitchLegGroupSwitchLegAssociations.Insert(index, (SwitchLegGroupSwitchLegAssociation)child);
            else
                throw new NotSupportedException(stringManager.GetExceptionString(StringResourceKeys.IDS_ADD_CHILD_INVALID, child.ObjectType.ToString(), ObjectType.ToString()));
        }

        /// <summary>
        /// Loads an association read from storage. Unlike the add and move paths, a wrong type
        /// raises the invalid-argument exception.
        /// </summary>
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.SwitchLegGroupSwitchLegAssociation)
                ChildSwitchLegGroupSwitchLegAssociations.LoadItem((SwitchLegGroupSwitchLegAssociation)child);
            else
                throw new BelridorInvalidArgumentException(StringResourceKeys.IDS_LOAD_CHILD_ERROR, typeof(SwitchLegGroup).ToString());
        }

        /// <summary>
        /// A graphic is added only in a warehouse area, or when the area's default graphical object
        /// differs from this group's default floor. The parent is assumed to be an Area.
        /// </summary>
        internal override void AddGraphicalItem()
        {
           var area = BelridorParent as Area;
            if (area.IsWarehouseArea || (area.DefaultAssignedGraphicalObject != null && area.DefaultAssignedGraphicalObject != DefaultParentFloor))
            {
                area.AddGraphicalSwitchLegGroup((SwitchLegGroup)this);
            }
        }

        #endregion

        #region Transfer to Processor

        /// <summary>
        /// Adds the object to a list of objects be sent to the processor.
        /// This is used to setup any special processor objects that don't have a 1-1 representation in the data base
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            // Queues only this group's id for transfer to the processor.
            ObjectToProcessorMap.Add(Id);
        }

        #endregion

        #region Switchleg Assignment
        public SwitchLegGroupSwitchLegAssociation AddNewSwitchLegGroupAssociation()
        {
            // The command's result is cast back to a SwitchLegGroup, and the new association is
            // taken as the last child. The index overloads read it at the given index instead.
            var newSwitchLegGroup = (SwitchLegGroup)new AddNewChildCommand(this, ObjectType.SwitchLegGroupSwitchLegAssociation).Execute();
            return newSwitchLegGroup.ChildSwitchLegGroupSwitchLegAssociations[newSwitchLegGroup.ChildSwitchLegGroupSwitchLegAssociations.Count - 1];
        }

        public SwitchLegGroupSwitchLegAssociation AddNewSwitchLegGroupAssociation(string name)
        {
            var newSwitchLegGroup = (SwitchLegGroup)new AddNewChildCommand(this, ObjectType.SwitchLegGroupSwitchLegAssociation, name).Execute();
            return newSwitchLegGroup.ChildSwitchLegGroupSwitchLegAssociations[newSwitchLegGroup.ChildSwitchLegGroupSwitchLegAssociations.Count - 1];
        }

        public SwitchLegGroupSwitchLegAssociation AddNewSwitchLegGroupAssociation(int index)
        {
            var newSwitchLegGroup = (SwitchLegGroup)new AddNewChildCommand(this, ObjectType.SwitchLegGroupSwitchLegAssociation, index).Execute();
            return newSwitchLegGroup.ChildSwitchLegGroupSwitchLegAssociations[index];
        }

        public SwitchLegGroupSwitchLegAssociation AddNewSwitchLegGroupAssociation(int index, string name)
        {
            // The command takes the name before the index, the reverse of this method's
            // parameters.
            var newSwitchLegGroup = (SwitchLegGroup)new AddNewChildCommand(this, ObjectType.SwitchLegGroupSwitchLegAssociation, name, index).Execute();
            return newSwitchLegGroup.ChildSwitchLegGroupSwitchLegAssociations[index];
        }

        public ReadOnlyCollection<SwitchLegGroupSwitchLegAssociation> GetSwitchLegGroupSwitchLegAssociations()
        {
            // Reading through the property triggers the one-time lazy fetch.
            return ChildSwitchLegGroupSwitchLegAssociations.GetContents();
        }

        public BelridorObservableReadOnlyCollection<SwitchLegGroupSwitchLegAssociation> ObservableSwitchLegGroupSwitchLegAssociations
        {
            get
            {
                return ChildSwitchLegGroupSwitchLegAssociations.GetObservableContents();
            }
        }

        public ReadOnlyCollection<SwitchLeg> GetAssociatedSwitchLegs()
        {
            // Associations with no switch leg are skipped. A new list is built on each call, so
            // callers may change associations while iterating the result.
            return GetSwitchLegGroupSwitchLegAssociations()
                .Where(swlgA => swlgA.AssociatedSwitchLeg != null)
                .Select(swlgA => swlgA.AssociatedSwitchLeg).ToList().AsReadOnly();
        }

        public ReadOnlyCollection<SwitchLeg> GetAssociatedNonWhiteTuneSwitchLegs()
        {
            // Drops switch legs whose control type is Tuneable; the merge and emergency checks use
            // this set.
            return GetAssociatedSwitchLegs()
                .Where(swl => swl.ControlType != ControlType.Tuneable).ToList().AsReadOnly();
        }

        internal void AssignSwitchLeg(ProjectDomainObjectBase child)
        {
            // Goes through AssignItemCommand, which leads to AssignItemInternal below.
            new AssignItemCommand(this, child).Execute();
        }

        internal override void AssignItemInternal(ProjectDomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.SwitchLeg:
                    // A new association is appended, and the switch leg is attached to it.
                    SwitchLegGroupSwitchLegAssociation switchLegGroupSwitchLegAssociation = AddNewSwitchLegGroupAssociation();
                    ((SwitchLeg)child).AssignSwitchLegGroupSwitchLegAssociation(switchLegGroupSwitchLegAssociation);

                    GraphicalDomainObjectBase gDO = GetAssignedGraphicalObject();
                    if (gDO != null)
                    {
                        // The graphic stays default only while this is the sole group sharing
                        // these switch legs. Example: a leg also used by one other group gives a
                        // count of 2, so the flag is cleared.
                        if (GetAssociatedSwitchLegGroups().Count() > 1)
                        {
                            gDO.IsDefaultGraphicalObject = false;
                        }
                        else
                        {
                            gDO.IsDefaultGraphicalObject = true;
                        }
                    }
                    break;

                case ObjectType.GraphicalSwitchLegGroup:
                    // Adding a graphical group also marks it as emergency when any switch leg
                    // carries a DALI emergency load type.
                    AssignedGraphicalObjects.AddItem((GraphicalDomainObjectBase)child);
                    if (GetAssociatedSwitchLegs().Any((swl => swl.LoadType.IsDALIEmergency())))
                    {
                        ((GraphicalSwitchLegGroup)child).IsSetAsEmergency = true;
                    }
                    break;

                default:
                    // Only switch legs and graphical switch leg groups can be assigned; anything
                    // else throws.
                    throw new BelridorInvalidArgumentException(StringResourceKeys.IDS_DDC_ASSIGN_SET_VALUE_INVALID, typeof(SwitchLegGroup).ToString());
            }
        }

        #endregion

        #region FixtureGroup Assignment

        public void AssignFixtureGroup(ProjectDomainObjectBase child)
        {
            // Runs through the command so the assignment rules registered above apply.
            new AssignFixtureGroupCommand(this, child).Execute(); ;
        }

        internal void AssignFixtureGroup(ProjectDomainObjectBase child, FixtureAssignment fixtureAssignment)
        {
            new AssignFixtureGroupCommand(this, child, fixtureAssignment).Execute();
        }

        public void UnassignFixtureGroup()
        {
            // The child is null because UnassignItemInternal does not use it.
            var unassignFixtureGroupCommand = new UnassignItemCommand(this, null);
            unassignFixtureGroupCommand.Execute();
        }

        internal void AssignFixtureGroupInternal(ProjectDomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                // When the fixture group differs from the current one, the fixture group assigns
                // this group. The switch legs are rebuilt in every case, so reassigning the same
                // group still re-syncs them to its fixtures.
                case ObjectType.FixtureGroup:
                    var fixtureGroup = (FixtureGroup)child;
                    if (fixtureGroup != AssociatedFixtureGroup)
                    {
                        fixtureGroup.AssignSwitchLegGroup(this);
                    }
                    AddRemoveSwitchlegsForFixtureGroup();
                    break;

                case ObjectType.Dimmer:
                case ObjectType.Firstpartydimmer:
                case ObjectType.LuminaireDimmer:
                case ObjectType.LinecontrolledBallastDimmer:
                case ObjectType.LoadcontrolledBallastDimmer:
                case ObjectType.Secondarydimmer:
                case ObjectType.LuminaireSwitch:
                    // A single fixture replaces the whole group. It reuses the switch leg that
                    // already carries the fixture, or else the first non-Tuneable leg; First
                    // throws when no such leg exists. All other legs are then deleted.
                    Fixture fixtureToBeAssigned = (Fixture)child;
                    var switchLegToUse = GetAssociatedSwitchLegs().FirstOrDefault(swl => swl.AssignedFixture.Contains(fixtureToBeAssigned));
                    if (switchLegToUse == null)
                    {
                        switchLegToUse = GetAssociatedSwitchLegs().First(swl => LoadTypeReference.Instance.GetControlTypeForGivenLoadType(swl.LoadType) != Belridor.Gulliver.Infrastructure.DomainObjectFramework.ControlType.Tuneable);
                    }

                    GraphicalSwitchLegGroup gSwitchLegGroup = GetAssignedGraphicalObject() as GraphicalSwitchLegGroup;
                    // The leg's link colour association and the group's sheet are read before any
                    // leg is removed, so they can be restored below.
                    GraphicalLinkColorAssociation glca = switchLegToUse.AssociatedGraphicalLinkColorAssociation;
                    GraphicalSheet parentFloor = gSwitchLegGroup != null ? gSwitchLegGroup.DefaultParentFloor : null;

                    // The order of the steps differs. For a stairwell fixture, the other legs are
                    // deleted before the fixture is set. Otherwise, the chosen leg is first
                    // detached from its first group association, then given the fixture, and only
                    // then are the other legs deleted.
                    if (fixtureToBeAssigned.IsStairwellFixture)
                    {
                        GetAssociatedSwitchLegs().Where(swl => !swl.Equals(switchLegToUse)).ToList().ForEach(swl => swl.Delete());
                        switchLegToUse.GetFixtureAssignments()[0].SetProperty(DDGeneratedConstants.PropertyName.AssignedFixture, fixtureToBeAssigned);
                    }
                    else
                    {
                        switchLegToUse.UnassignSwitchLegGroupSwitchLegAssociation(switchLegToUse.GetAssignedSwitchLegGroupSwitchLegAssociations()[0]);
                        switchLegToUse.GetFixtureAssignments()[0].SetProperty(DDGeneratedConstants.PropertyName.AssignedFixture, fixtureToBeAssigned);
                        GetAssociatedSwitchLegs().Where(swl => !swl.Equals(switchLegToUse)).ToList().ForEach(swl => swl.Delete());
                    }

                    if (gSwitchLegGroup != null)
                    {
                        Area area = (Area)BelridorParent;
                        GraphicalFixtureAssignment graphicalFixtureAssignment = switchLegToUse.GetFixtureAssignments()[0].DefaultAssignedGraphicalObject as GraphicalFixtureAssignment;

                        // If the fixture assignment has no graphic, one is created only when the
                        // area's default graphical object is not this group's floor.
                        if (graphicalFixtureAssignment == null && (area.DefaultAssignedGraphicalObject != DefaultParentFloor))
                        {
                            ((Area)BelridorParent).AddGraphicalFixtureAssignment(switchLegToUse.GetFixtureAssignments()[0]);
                            graphicalFixtureAssignment = switchLegToUse.GetFixtureAssignments()[0].DefaultAssignedGraphicalObject as GraphicalFixtureAssignment;
                        }
                        // A graphic on a different sheet is moved to the group's sheet, and the
                        // fixture's assignment counts are recalculated for each of the leg's
                        // assignments.
                        if (graphicalFixtureAssignment != null && !parentFloor.Equals(graphicalFixtureAssignment.DefaultParentFloor))
                        {
                            parentFloor.MoveChildInternal(graphicalFixtureAssignment);

                            // Update the FixtureAssignemnt counts on move.
                            foreach (var assignment in switchLegToUse.GetFixtureAssignments())
                            {
                                fixtureToBeAssigned.RecalculateFixtureAssignmentCount(assignment);
                            }
                        }
                        // The fixture assignment's graphic takes the group's drawing data. The
                        // link colour is restored, and the reference text is refreshed. Linked
                        // legs also get their graphics redrawn.
                        if (graphicalFixtureAssignment != null)
                        {
                            graphicalFixtureAssignment.DrawingData = gSwitchLegGroup.DrawingData;
                        }
                        switchLegToUse.RetainLinkColorAssociationOnLinkUpdate(glca);
                        if (gSwitchLegGroup.IsDefaultSWLGForELCD)
                        {
                            switchLegToUse.UpdateDefaultGraphicalObjectELCD();
                        }
                        if (graphicalFixtureAssignment != null)
                        {
                            graphicalFixtureAssignment.UpdateReferenceTextDrawingData();
                        }
                        if (graphicalFixtureAssignment != null && switchLegToUse.IsAssignedToLink)
                        {
                            graphicalFixtureAssignment.UpdateGraphicalData(true);
                        }
                    }
                    break;

                default:
                    throw new BelridorInvalidArgumentException(StringResourceKeys.IDS_DDC_ASSIGN_SET_VALUE_INVALID, typeof(SwitchLegGroup).ToString());
            }
        }

        internal void AssignFixtureGroupInternal(ProjectDomainObjectBase child, FixtureAssignment fixtureAssignment)
        {
            // A null fixtureAssignment throws. Otherwise the fixture group assigns this group
            // first. If the association is then set, the full single-argument path runs; otherwise
            // only the switch legs are rebuilt.
            if (fixtureAssignment != null)
            {
                var fixtureGroup = (FixtureGroup)child;
                fixtureGroup.AssignSwitchLegGroup(this);

                // Handle Old case i.e. when Fixture group exists
                if (AssociatedFixtureGroup != null)
                {
                    AssignFixtureGroupInternal(fixtureGroup);
                    return;
                }
                AddRemoveSwitchlegsForFixtureGroup();
                return;
            }
            throw new BelridorInvalidArgumentException(StringResourceKeys.IDS_DDC_ASSIGN_SET_VALUE_INVALID, typeof(SwitchLegGroup).ToString());
        }

        /// <summary>
        /// Same as the FixtureGroup path, but the caller supplies zone choices per control type.
        /// That dictionary is shared, not copied: control types that get a zone during the rebuild
        /// are added to it, so the caller sees them.
        /// </summary>
        internal void AssignFixtureGroupInternal(FixtureGroup fixtureGroup, Dictionary<ControlType, Zone> compatibleZones)
        {
            if (fixtureGroup != AssociatedFixtureGroup)
            {
                fixtureGroup.AssignSwitchLegGroup(this);
            }
            AddRemoveSwitchlegsForFixtureGroup(compatibleZones);
        }

        private void AddRemoveSwitchlegsForFixtureGroup(Dictionary<ControlType, Zone> compatibleZones = null)
        {
            // The switch legs are rebuilt first, then the group's graphic refreshes its reference
            // note, which depends on them.
            AssignFixturesToSwitchLegs(compatibleZones);
            var graphicalSwitchLegGroup = GetAssignedGraphicalObject();
            if (graphicalSwitchLegGroup != null)
            {
                // Add reference text based on controller count for ELK lighting
                graphicalSwitchLegGroup.AddOrRemoveReferenceNote();
            }
        }

        private void AssignFixturesToSwitchLegs(Dictionary<ControlType, Zone> compatibleZones = null)
        {
            // A null dictionary is replaced by an empty one, so zones are then picked per fixture.
            compatibleZones = compatibleZones ?? new Dictionary<ControlType, Zone>();
            // The mapping gives each fixture an existing switch leg, or null where a new one is
            // needed. The removal step then deletes unused legs and detaches the kept ones, so
            // every association is recreated in fixture order.
            var fixtureToSwlMapping = GetCompatibleSwitchsLegMappingForFixtureGroup(AssociatedFixtureGroup);
            RemoveNonNeededSwitchLegs(fixtureToSwlMapping);
            foreach (var map in fixtureToSwlMapping)
            {
                SwitchLeg switchLeg = map.Value;
                Fixture fixture = map.Key;
                // The fixture's index in the fixture group becomes its association's index.
                // Example: a fixture list [A, B, C] produces associations at 0, 1 and 2 in that
                // order.
                int position = AssociatedFixtureGroup.GetAssignedFixtures().IndexOf(fixture);
                ControlType controlType = LoadTypeReference.Instance.GetControlTypeForGivenLoadType(fixture.LoadType);
                Zone newZone;
                if (switchLeg != null)
                {
                    // A reused leg leaves its zone when a different zone was already chosen for
                    // its control type, so it can join that zone below.
                    if (switchLeg.AssociatedZone != null && compatibleZones.ContainsKey(controlType) && compatibleZones[controlType] != switchLeg.AssociatedZone)
                    {
                        switchLeg.AssociatedZone.UnassignZonable(switchLeg);
                    }
                }
                else
                {
                    // A missing leg is created in a compatible zone and placed in that zone's
                    // area.
                    Zone zone = GetCompatibleZoneForFixture(fixture, compatibleZones);
                    switchLeg = ((Area)zone.BelridorParent).AddNewSwitchLegAndAssign(zone, fixture.LoadType);
                }
                switchLeg.AssignSwitchLegGroupSwitchLegAssociation(AddNewSwitchLegGroupAssociation(position));
                // When the leg has no zone, one is found. The first zone seen for a control type
                // is remembered, so later fixtures of that type join the same zone.
                newZone = switchLeg.AssociatedZone ?? GetCompatibleZoneForFixture(fixture, compatibleZones);
                // The fixture is set on the leg's first fixture assignment only.
                switchLeg.ChildFixtureAssignments[0].SetProperty(DDGeneratedConstants.PropertyName.AssignedFixture, fixture);
                if (!compatibleZones.ContainsKey(controlType))
                {
                    compatibleZones.Add(controlType, newZone);
                }
                if (switchLeg.AssociatedZone != newZone)
                {
                    newZone.AssignZonable(switchLeg);
                }
            }
            // Controllers are added only after every leg has its fixture assignment.
            AddAutoAssociatedControllerIfRequired();
        }

        internal void AddAutoAssociatedControllerIfRequired()
        {
            // This is required only for ELKs
            if (AssociatedFixtureGroup.HasIntegratedController)
            {
                // For each SwitchLegFixtureAssignment without an auto-associated controller, one
                // is added automatically; assignments that already have one are left as they are.
                GetAssociatedFixtureAssignments()
                    .OfType<SwitchLegFixtureAssignment>()
                    .ForEach(fa =>
                    {
                        if (fa.AutoAssociatedController == null)
                        {
                            fa.AutoAddDeviceAndAssignLoad();
                        }
                    });
            }
        }

        /// <summary>
        ///  Returns the zone already chosen for the fixture's control type, otherwise searches a compatible zone for the fixture.
        /// </summary>
        private Zone GetCompatibleZoneForFixture(Fixture fixture, Dictionary<ControlType, Zone> compatibleZones)
        {
            // A zone already chosen for the fixture's control type wins; otherwise the zone is
            // searched for in the parent area.
            if (compatibleZones.ContainsKey(LoadTypeReference.Instance.GetControlTypeForGivenLoadType(fixture.LoadType)))
            {
                return compatibleZones[LoadTypeReference.Instance.GetControlTypeForGivenLoadType(fixture.LoadType)];
            }
            return GetCompatibleZoneForFixture(fixture);
        }

        /// <summary>
        /// Existing legs are matched to fixtures by control type. Non-Tuneable fixtures are served
        /// first, because OrderBy puts false before true and keeps the list order otherwise. A
        /// fixture takes the next leg of its own control type, else a spare leg of any type, else
        /// null. Example: fixtures [F0 dim, F1 tuneable, F2 dim] with legs dim [L1] and switch [L2]
        /// give F0→L1, F2→L2 and F1→null.
        /// </summary>
        internal Dictionary<Fixture, SwitchLeg> GetCompatibleSwitchsLegMappingForFixtureGroup(FixtureGroup fixtureGroup)
        {
            var controlTypeToSwlMapping = GetControlTypeToSwlMapping();

            // Find Switch Legs That can be deleted
            List<SwitchLeg> extraSwitchLegs = GetExtraSwitchLegs(fixtureGroup, controlTypeToSwlMapping);

            // Results are stored by the fixture's index, so the dictionary is built in the fixture
            // group's order. A fixture listed twice would leave a slot at its default, and its
            // null key makes ToDictionary throw.
            KeyValuePair<Fixture, SwitchLeg>[] fixtureToSwlMapping = new KeyValuePair<Fixture, SwitchLeg>[fixtureGroup.GetAssignedFixtures().Count];

            foreach (var fixture in fixtureGroup.GetAssignedFixtures().OrderBy(f => LoadTypeReference.Instance.GetControlTypeForGivenLoadType(f.LoadType) == ControlType.Tuneable))
            {
                SwitchLeg switchLegToUse = null;
                ControlType fixtureControlType = LoadTypeReference.Instance.GetControlTypeForGivenLoadType(fixture.LoadType);
                if (controlTypeToSwlMapping.ContainsKey(fixtureControlType))
                {
                    if (controlTypeToSwlMapping[fixtureControlType].Count > 0)
                    {
                        switchLegToUse = controlTypeToSwlMapping[fixtureControlType][0];
                        controlTypeToSwlMapping[fixtureControlType].Remove(switchLegToUse);
                    }
                    else if (extraSwitchLegs.Count > 0)
                    {
                        switchLegToUse = extraSwitchLegs[0];
                        extraSwitchLegs.Remove(switchLegToUse);
                    }
                }
                else if (extraSwitchLegs.Count > 0)
                {
                    switchLegToUse = extraSwitchLegs[0];
                    extraSwitchLegs.Remove(switchLegToUse);
                }
                fixtureToSwlMapping[fixtureGroup.GetAssignedFixtures().IndexOf(fixture)] = new KeyValuePair<Fixture, SwitchLeg>(fixture, switchLegToUse);
            }
            return fixtureToSwlMapping.ToDictionary(map => map.Key, map => map.Value);
        }

        /// <summary>
        /// Spare legs are those beyond the number of fixtures of the same control type, plus every
        /// leg whose control type has no fixture. Example: 3 dim legs and 1 dim fixture give 2
        /// spare legs.
        /// </summary>
        private static List<SwitchLeg> GetExtraSwitchLegs(FixtureGroup fixtureGroup, Dictionary<ControlType, List<SwitchLeg>> swlGroupByControlTypes)
        {
            Dictionary<ControlType, List<Fixture>> fixtureGroupByControlType = GetControlTypeToFixtureMapping(fixtureGroup);
            List<SwitchLeg> extraSwitchLegs = new List<SwitchLeg>();
            foreach (var swlGroup in swlGroupByControlTypes)
            {
                if (fixtureGroupByControlType.Keys.Contains(swlGroup.Key))
                {
                    extraSwitchLegs.AddRange(swlGroup.Value.Skip(fixtureGroupByControlType[swlGroup.Key].Count()));
                }
                else
                {
                    extraSwitchLegs.AddRange(swlGroup.Value);
                }
            }
            return extraSwitchLegs;
        }

        internal static Dictionary<ControlType, List<Fixture>> GetControlTypeToFixtureMapping(FixtureGroup fixtureGroup)
        {
            // Fixtures are grouped by the control type of their load type, with the original order
            // kept inside each group.
            return fixtureGroup.GetAssignedFixtures()
                               .GroupBy(f => LoadTypeReference.Instance.GetControlTypeForGivenLoadType(f.LoadType))
                               .ToDictionary(f => f.Key, f => f.ToList());
        }

        private Dictionary<ControlType, List<SwitchLeg>> GetControlTypeToSwlMapping()
        {
            // Legs are grouped by control type in association order, so the first leg of a type is
            // the one reused first.
            return GetAssociatedSwitchLegs()
                                          .GroupBy(swl => LoadTypeReference.Instance.GetControlTypeForGivenLoadType(swl.LoadType))
                                          .ToDictionary(swl => swl.Key, swl => swl.ToList());
        }

        internal Zone GetCompatibleZoneForFixture(Fixture fixture)
        {
            // Starts from the zone in the parent area that already holds the same fixture, which
            // may be null.
            var zoneWithSameFixture = ((Area)BelridorParent).GetZoneWithSameFixture(fixture);
            return GetCompatibleZoneForSwitchLeg(fixture, zoneWithSameFixture);
        }

        internal SwitchLeg AddSwitchLegToNewSwitchLegGroupAssociation(Fixture fixture, Zone zone)
        {
            // The new leg is created in the zone's area and then assigned through the command,
            // which appends its association.
            SwitchLeg switchLeg = ((Area)zone.BelridorParent).AddNewSwitchLegAndAssign(zone, fixture.LoadType);
            AssignSwitchLeg(switchLeg);
            return switchLeg;
        }

        internal SwitchLeg AddSwitchLegToExistingSwitchLegGroupAssociation(int fixtureIndex)
        {
            // Returns the leg at that association index. It is taken out of its zone only when the
            // zone holds other legs too, so a zone containing just this leg is left untouched.
            SwitchLeg switchLeg = ChildSwitchLegGroupSwitchLegAssociations[fixtureIndex].AssociatedSwitchLeg;
            if (switchLeg.AssociatedZone != null && switchLeg.AssociatedZone.GetAssignedSwitchLegs().Count() > 1)
            {
                switchLeg.AssociatedZone.UnassignZonable(switchLeg);
            }
            return switchLeg;
        }

        internal Zone GetCompatibleZoneForSwitchLeg(Fixture fixture, Zone zone)
        {
            // The choice is made in order. First comes the zone of the leg that another group on
            // the same fixture group uses for this fixture. Next comes the given zone, if its
            // control type fits. Failing both, including a null zone, a new zone is added to the
            // parent area on every call.
            if (zone != null && fixture.AssociatedFixtureGroup != null)
            {
                var switchLegGroup = zone.GetAssignedSwitchLegGroups().FirstOrDefault(swlg => swlg != this && swlg.AssociatedFixtureGroup == fixture.AssociatedFixtureGroup);
                if (switchLegGroup != null)
                {
                    var switchLeg = switchLegGroup.GetAssociatedSwitchLegs().FirstOrDefault(swl => swl.AssignedFixture.Contains(fixture));
                    if (switchLeg != null)
                    {
                        return switchLeg.AssociatedZone;
                    }
                }
                if (LoadIsCompatibleWithZone(zone, fixture.LoadType))
                {
                    return zone;
                }
            }
            return ((Area)BelridorParent).AddNewZone();
        }

        /// <summary>
        /// Legs absent from the mapping are deleted together with all their associations. Then this
        /// group's association to each mapped leg is deleted so it can be re-added in order. A null
        /// entry deletes the first association that has no leg, if there is one.
        /// </summary>
        private void RemoveNonNeededSwitchLegs(Dictionary<Fixture, SwitchLeg> fixtureToSwlMapping)
        {
            var swlToRemove = GetAssociatedSwitchLegs().Where(sw => !fixtureToSwlMapping.Values.Contains(sw)).ToList();
            foreach (var swl in swlToRemove)
            {
                swl.GetAssignedSwitchLegGroupSwitchLegAssociations().ToList().ForEach(association => association.Delete());
                swl.Delete();
            }
            foreach (var map in fixtureToSwlMapping.Select(map => map.Value))
            {
                var assoc = GetSwitchLegGroupSwitchLegAssociations()
                    .FirstOrDefault(swlAsso => swlAsso.AssociatedSwitchLeg == map);
                if (assoc != null)
                    assoc.Delete();
            }
        }

        private bool LoadIsCompatibleWithZone(Zone zone, LoadType loadType)
        {
            // A null zone counts as compatible; otherwise the zone's control type must equal the
            // load type's control type.
            if (zone != null)
            {
                if (zone.ControlType != LoadTypeReference.Instance.GetControlTypeForGivenLoadType(loadType))
                {
                    return false;
                }
            }
            return true;
        }

        private void CleanFixtureAssignmentsAfterClone(SwitchLegGroup newSwitchLegGroup)
        {
            // Fixtures from every associated group that was copied to the clipboard. The query is
            // lazy and runs again on each Count below; a fixture appears once for each copied
            // group whose fixture group holds it.
            IEnumerable<Fixture> cloneFixturesInClipboard = GetAssociatedSwitchLegGroups()
                .Where(swlg => ClipboardContext.Instance.Cache.ContainsKey(swlg))
                .SelectMany(swlg => swlg.AssociatedFixtureGroup.GetAssignedFixtures());


            if (AssociatedFixtureGroup.FixtureGroupType != FixtureGroupType.Qcomp) // skipped in case of REFs
            {
                foreach (var switchLeg in ((Area)newSwitchLegGroup.BelridorParent).GetSwitchLegs().Where(swl => swl.GetAssociatedSwitchLegGroups().Contains(newSwitchLegGroup)))
                {
                    // A fixture that allows multiple fixtures gets its count set to how many
                    // copied groups carry it. Example: a fixture in two copied groups gives
                    // NumberOfFixtures 2; with none, the count is left unchanged.
                    foreach (var fixtureAssignment in switchLeg.GetFixtureAssignments().ToList())
                    {
                        if (fixtureAssignment.AssignedFixture.CanAllowMultipleFixtures)
                        {
                            int cloneFixturesCount = cloneFixturesInClipboard.Count(fixture => fixtureAssignment.AssignedFixture == fixture);
                            if (cloneFixturesCount > 0)
                            {
                                fixtureAssignment.SetProperty(DDGeneratedConstants.PropertyName.NumberOfFixtures, cloneFixturesCount);
                            }
                        }

                        //Delete any unnecessary Fixture Assignment
                        if (fixtureAssignment.AssignedFixture.AssociatedFixtureGroup == null ||
                            fixtureAssignment.AssignedFixture.AssociatedFixtureGroup != newSwitchLegGroup.AssociatedFixtureGroup)
                        {
                            // An assignment whose fixture is not in the clone's fixture group is
                            // deleted, unless one of its groups is a clone in the clipboard. Its
                            // clipboard entry is also removed, so later paste steps do not reach a
                            // deleted object.
                            if (!fixtureAssignment.AssociatedSwitchLegGroups.Any(swlg => ClipboardContext.Instance.Cache.Values.Contains(swlg)))
                            {
                                fixtureAssignment.Delete();
                                var oldKey = ClipboardContext.Instance.Cache.FirstOrDefault(v => v.Value == fixtureAssignment).Key;
                                if (oldKey != null)
                                {
                                    ClipboardContext.Instance.Cache.Remove(oldKey);
                                }
                            }
                        }
                    }
                }
            }
        }

        internal override void UnassignItemInternal(ProjectDomainObjectBase child)
        {
            // Unassigning also deletes the group unless the unassign already deleted it.
            UnassignFixtureGroupInternal();
            if (!IsDeleted)
                Delete();
        }

        private void UnassignFixtureGroupInternal()
        {
            // Works on a copy of the association list, because each step unassigns an association
            // from it.
            foreach (var switchLegGroupSwitchLegAssociation in GetSwitchLegGroupSwitchLegAssociations().ToList())
            {
                var switchLeg = switchLegGroupSwitchLegAssociation.AssociatedSwitchLeg;
                // Keeps only assignments whose fixture belongs to this fixture group. The filter
                // is lazy and re-runs in each loop below, so each loop sees the state the previous
                // one left.
                IEnumerable<FixtureAssignment> fixtureAssignments = switchLeg.GetFixtureAssignments().Where(fixtureAssignment => AssociatedFixtureGroup.GetAssignedFixtures().Contains(fixtureAssignment.AssignedFixture));

                //Move Fixture Assignments to parent Floor so as to avoid cascaded deletion of graphical object.
                foreach (var fixtureAssignment in fixtureAssignments)
                {
                    ((Area)switchLeg.BelridorParent).AddGraphicalItemIfRequired(fixtureAssignment);
                }

                // The controller's communications device is read before the unassign, so its
                // reference note can still be refreshed after the link is gone.
                var assignedSwlNode = switchLeg.ZonableControllerAssignedTo;
                var deviceToRefreshReferenceNote = assignedSwlNode != null ? assignedSwlNode.CommunicationsMasterDevice : null;

                // Unassign Switch Leg
                switchLeg.UnassignSwitchLegGroupSwitchLegAssociation(switchLegGroupSwitchLegAssociation);

                //Manual refresh 
                foreach (var fa in fixtureAssignments)
                {
                    if (fa.DefaultAssignedGraphicalObject != null)
                    {
                        fa.DefaultAssignedGraphicalObject.AddOrRemoveReferenceNote();
                    }
                }
                if (deviceToRefreshReferenceNote != null)
                {
                    var parent = deviceToRefreshReferenceNote.BelridorParent as ProjectDomainObjectBase;
                    if (parent.DefaultAssignedGraphicalObject != null)
                    {
                        parent.DefaultAssignedGraphicalObject.AddOrRemoveReferenceNote();
                    }
                }

                //Remove Fixture assignments
                foreach (var fa in fixtureAssignments)
                {
                    // The fixture count is lowered by one when it is above 1, e.g. 2 becomes 1; an
                    // assignment with a single fixture loses its fixture instead.
                    if (fa.NumberOfFixtures > 1)
                    {
                        fa.SetProperty(DDGeneratedConstants.PropertyName.NumberOfFixtures, fa.NumberOfFixtures - 1);
                    }
                    else
                    {
                        fa.SetProperty(DDGeneratedConstants.PropertyName.AssignedFixture, null);
                    }
                }
            }
        }
        #endregion

        #endregion

        #region Unexposed members

        //FixtureGroup
        private FixtureGroup GetAssociatedFixtureGroup()
        {
            // Getter handed to the association callback.
            return AssociatedFixtureGroup;
        }

        /// <summary>
        /// Setter handed to the association callback. Nothing happens unless the fixture group
        /// actually changes, though the reference text is refreshed on every call.
        /// </summary>
        private void SetAssociatedFixtureGroup(FixtureGroup newFixtureGroup)
        {
            FixtureGroup oldFixtureGroup = AssociatedFixtureGroup;
            if (oldFixtureGroup != newFixtureGroup)
            {
                AssociatedFixtureGroup = newFixtureGroup;
                RaisePropertyChangeAndMarkDirty(DDGeneratedConstants.PropertyName.AssociatedFixtureGroup);
                // Manage Graphical Object
                if (newFixtureGroup != null)
                {
                    // A graphic is created only when the group has none. If the switch legs'
                    // fixture assignments already have graphics, a group graphic replaces them.
                    // Without such graphics, one is added for warehouse areas or when the area's
                    // default graphic is on another floor.
                    if (GetAssignedGraphicalObject() == null)
                    {
                        Area area = (Area)BelridorParent;
                        // Check if assigned loads and assigned fixtures have assigned graphical object. If no assigned graphical object
                        // is found, create a new default graphical object for this switch leg group.
                        // Reason - Presently, the fixture group has no graphical object.
                        var assignedGraphicalObjects = GetAssociatedSwitchLegs()
                                                            .SelectMany(swl => swl.GetFixtureAssignments().SelectMany(fa => fa.AssignedGraphicalObjectReadOnlyCollection))
                                                            .ToList();
                        if (assignedGraphicalObjects.Count > 0)
                        {
                            //If default graphical object is already set on same floor don't recreate the graphical objects for this switch leg group.
                            //Reason - In this case, Layout is already taken care of and creating new graphical object will only be redundant.
                            if (area.DefaultAssignedGraphicalObject != DefaultParentFloor)
                            {
                                area.AddGraphicalSwitchLegGroup(this);
                                foreach (var graphicalObject in assignedGraphicalObjects)
                                {
                                    graphicalObject.Delete();
                                }
                                // If any removed graphic was the default for ELCD, the switch legs
                                // with ELCD model info pick a new default.
                                if (assignedGraphicalObjects.Any(gfa => gfa.IsDefaultGraphicalObjectForELCD()))
                                {
                                    GetAssociatedSwitchLegs().Where(swl => swl.ELCDModelInfo != null).ForEach(swl => swl.UpdateDefaultGraphicalObjectELCD());
                                }
                            }
                        }
                        else if (area.IsWarehouseArea || (area.DefaultAssignedGraphicalObject != null && area.DefaultAssignedGraphicalObject != DefaultParentFloor))
                        {
                            ((Area)BelridorParent).AddGraphicalSwitchLegGroup(this);
                        }
                    }
                }

                // Counts change only while the group is not deleted. When an old group exists,
                // only that one is decremented. The new group is incremented only when there was
                // no old group.
                if (!IsDeleted)
                {
                    if (oldFixtureGroup != null)
                    {
                        oldFixtureGroup.UpdateSwitchLegGroupCountCountBy(this, -1);
                    }
                    else if (newFixtureGroup != null)
                    {
                        newFixtureGroup.UpdateSwitchLegGroupCountCountBy(this, 1);
                    }
                }

                // Redraws the graphic so it reflects the new fixture group.
                if (newFixtureGroup != null && GetAssignedGraphicalObject() != null)
                {
                    GetAssignedGraphicalObject().UpdateGraphicalData(true);
                }
            }
            UpdateReferenceText();
        }

        private void UpdateReferenceText()
        {
            var assignedGraphicalObject = GetAssignedGraphicalObject();
            if (assignedGraphicalObject != null)
            {
                // This will update reference controller text if required
                bool isZonableAssignedToSWLG = GetAssociatedSwitchLegs().Any(swl => swl.ZonableControllerAssignedTo != null);
                // The note is refreshed only when some switch leg is assigned to a zonable
                // controller.
                if (isZonableAssignedToSWLG)
                {
                    assignedGraphicalObject.AddOrRemoveReferenceNote();
                }
            }
        }

        private void LoadAssociatedFixtureGroup(FixtureGroup fixtureGroup)
        {
            // Sets the reference during loading without marking dirty, raising events or touching
            // graphics or counts.
            AssociatedFixtureGroup = fixtureGroup;
        }
        #endregion

        #region AssociationCallback

        public void SetAssociationCallback(AssociationCallbackMethods<SwitchLegGroup, FixtureGroup> callbackMethods)
        {
            // Supplies the getter, setter and loader. The unassign delegate is bound to the
            // fixture group current at this call, or the null delegate when there is none.
            callbackMethods.SetCallbackMethods(GetAssociatedFixtureGroup,
                                               SetAssociatedFixtureGroup,
                                               AssociatedFixtureGroup != null ? AssociatedFixtureGroup.UnassignSwitchLegGroup : callbackMethods.NullUnassignDelegate,
                                               LoadAssociatedFixtureGroup);
        }

        #endregion

        #region Support methods

        internal void MakeFixtureChangeCompatible(Fixture fixture)
        {
            foreach (FixtureAssignment fixtureAssignment in GetAssociatedSwitchLegs().SelectMany(swl => swl.GetFixtureAssignments()))
            {
                // Assignments whose load type already matches are skipped. Example: assignments
                // [T1, T2 matching, T3] change T1 and T3.
                if (fixtureAssignment.AssignedFixture.LoadType == fixture.LoadType) continue;
                fixtureAssignment.MakeFixtureChangeCompatible(fixture);
            }
        }

        public override IEnumerable<Link> GetLinksAssignedTo()
        {
            // Links of all switch legs, each listed once.
            return GetAssociatedSwitchLegs().SelectMany(switchLeg => switchLeg.GetLinksAssignedTo()).Distinct();
        }

        public List<Zone> GetAssociatedZones()
        {
            // Zones of the switch legs, dropping legs with no zone and repeats.
            return GetAssociatedSwitchLegs().Select(swl => swl.AssociatedZone).OfType<Zone>().Distinct().ToList();
        }

        public ConnectionResult GetConnections(ConnectionType connectionType)
        {
            return GetConnectionsInternal(fa => fa.GetConnections(connectionType));
        }

        public ConnectionResult GetAllConnections(ConnectionType connectionType)
        {
            return GetConnectionsInternal(fa => fa.GetAllConnections(connectionType));
        }

        private ConnectionResult GetConnectionsInternal(Func<FixtureAssignment, ConnectionResult> getConnectionDelegate)
        {
            // Connections from all the switch legs' fixture assignments are merged. The first
            // result replaces Unknown; after that, a result replaces the code only when its code
            // compares lower. Example: codes 3 then 1 give 1. With no assignments, the result is
            // an empty set with Unknown.
            var lstConnections = new List<IConnection>();
            var errorCode = ConnectionErrorCode.Unknown;
            foreach (var fa in GetAssociatedSwitchLegs().SelectMany(swl => swl.ObservableFixtureAssignments))
            {
                var result = getConnectionDelegate(fa);
                lstConnections.AddRange(result.Connections);
                if (errorCode == ConnectionErrorCode.Unknown || errorCode > result.ConnectionErrorCode)
                {
                    errorCode = result.ConnectionErrorCode;
                }
            }
            return new ConnectionResult(lstConnections.Distinct(), errorCode);
        }

        public IEnumerable<IConnectable> GetConnectedObjects()
        {
            // Objects are collected from every fixture assignment without removing repeats.
            List<IConnectable> lstConnectedObjs = new List<IConnectable>();
            lstConnectedObjs.AddRange(GetAssociatedSwitchLegs().SelectMany(swl => swl.ObservableFixtureAssignments).SelectMany(fa => fa.GetConnectedObjects()));
            return lstConnectedObjs;
        }

        public GraphicalDomainObjectBase GetAssignedGraphicalObject()
        {
            // The first assigned graphical object, or null when there is none.
            return AssignedGraphicalObjectReadOnlyCollection.FirstOrDefault();
        }

        public IEnumerable<IConnectable> GetConnectables()
        {
            // Connectables of every fixture assignment, filtered to IConnectable.
            return GetAssociatedSwitchLegs()
                .SelectMany(fa => fa.ObservableFixtureAssignments.SelectMany(fixtureAssignment => fixtureAssignment.GetConnectables())).OfType<IConnectable>();
        }

        public IEnumerable<FixtureAssignment> GetAssociatedFixtureAssignments()
        {
            // Lazy. Keeps only assignments whose fixture is in this group's fixture group, which
            // must not be null once there are switch legs.
            return GetAssociatedSwitchLegs()
                .SelectMany(swl => swl.GetFixtureAssignments().Where(fA => AssociatedFixtureGroup.GetAssignedFixtures().Contains(fA.AssignedFixture)));
        }

        public IEnumerable<SwitchLegGroup> GetAssociatedSwitchLegGroups()
        {
            // Includes this group itself whenever it has switch legs; with none, the result is
            // empty.
            return GetAssociatedSwitchLegs().SelectMany(swl => swl.GetAssociatedSwitchLegGroups()).Distinct();
        }

        internal GraphicalDomainObjectBase GetDefaultGraphicalObject()
        {
            // The first default graphic among groups sharing switch legs with this one.
            return GetAssociatedSwitchLegGroups()
                .Select(swlg => swlg.GetAssignedGraphicalObject()).FirstOrDefault(gdo => gdo != null && gdo.IsDefaultGraphicalObject);
        }
        #endregion

        #region Merge SwitchLeg Group
        public void MergeSwitchLegGroup(SwitchLegGroup source)
        {
            // Runs through the command so the merge rules registered above validate the source
            // first.
            var mergeSwitLegGroup = new MergeSwitchLegGroupCommand(this, source);
            mergeSwitLegGroup.Execute();
        }

        internal void MergeSwitchLegGroupInternal(SwitchLegGroup sourceSWLG)
        {
            // Groups sharing legs with the source are captured before anything changes, since the
            // loop moves their associations.
            var assignedSWLGFromSource = sourceSWLG.GetAssociatedSwitchLegGroups().ToList();
            var sourceGraphicalObject = sourceSWLG.DefaultAssignedGraphicalObject as GraphicalSwitchLegGroup;

            // Legs are paired by index between target and source, so the target needs at least as
            // many legs as the source. Each replaced association is re-added at the same index, so
            // both lists keep their length and order and the index keeps pairing the same legs.
            for (int index = 0; index < sourceSWLG.GetAssociatedSwitchLegs().Count(); index++)
            {
                var targetSwitchLeg = GetAssociatedSwitchLegs()[index];
                var sourceSwitchLeg = sourceSWLG.GetAssociatedSwitchLegs()[index];

                // Merge Fixture Assignment 
                if (!targetSwitchLeg.CanAllowSingleFixtureOnly && !sourceSwitchLeg.CanAllowSingleFixtureOnly)
                {
                    // Each group on the source's legs has its association at this index swapped
                    // for one pointing at the target leg, so after the merge those groups use the
                    // target leg.
                    foreach(var switchLegGroup in assignedSWLGFromSource)
                    {
                        //Delete Existing Association
                        switchLegGroup.GetSwitchLegGroupSwitchLegAssociations()[index].Delete();

                        // Add One SWLG Association
                        targetSwitchLeg.AssignSwitchLegGroupSwitchLegAssociation(switchLegGroup.AddNewSwitchLegGroupAssociation(index));
                    }

                    //Move Fixture Assignment of Switch Legs
                    MergeFixtureAssignmentOfSwitchLegs(targetSwitchLeg, sourceSwitchLeg);


                    //Delete Switch Leg and associations
                    if (!sourceSwitchLeg.IsDeleted)
                    {
                        sourceSwitchLeg.Delete();
                    }
                }
            }

            //Turn off Circuit Default
            if (sourceGraphicalObject != null)
            {
                // The source graphic stops being the default, and its drawing data is recorded as
                // first connection info before the layout is refreshed.
                sourceGraphicalObject.IsDefaultGraphicalObject = false;
                Singleton<GraphicalDeviceConnectionDataManager>.Instance.SetOrAddFirstConnectionInfoData((SinglePointData)sourceGraphicalObject.DrawingData);
            }

            //RefreshGraphical Layout
            GetAssociatedSwitchLegGroups()
                .ForEach(swlg =>
                {
                    // Every group now sharing legs with this one redraws its graphic. It refreshes
                    // the ELCD defaults against that graphic, updates its reference note and
                    // rebuilds its connections.
                    var gSWLG = swlg.GetAssignedGraphicalObject() as GraphicalSwitchLegGroup;
                    if (gSWLG != null)
                    {
                        gSWLG.AssociatedDomainObject.GetAssociatedSwitchLegs().ForEach(swl => swl.UpdateDefaultGraphicalObjectELCD(new List<GraphicalDomainObjectBase> { gSWLG }));
                        gSWLG.UpdateGraphicalData(true);
                        gSWLG.AddOrRemoveReferenceNote();
                        gSWLG.RecreateConnections();
                    }
                });
        }

        private void MergeFixtureAssignmentOfSwitchLegs(SwitchLeg targetSwl, SwitchLeg sourceSwl)
        {
            var targetFixtureAssignments = targetSwl.GetFixtureAssignments();
            // A source assignment for a fixture the target already has is folded into the target's
            // assignment; any other is moved to the target leg. Only SwitchLegFixtureAssignment
            // entries are handled.
            sourceSwl.GetFixtureAssignments().OfType<SwitchLegFixtureAssignment>().ToList().ForEach(fa =>
            {
                var targetFixtureAssignment = targetFixtureAssignments.FirstOrDefault(tfa => tfa.AssignedFixture.Equals(fa.AssignedFixture)) as SwitchLegFixtureAssignment;
                if (targetFixtureAssignment != null)
                {
                    targetFixtureAssignment.UpdateFixtureAssignmetOnMerge(fa);
                }
                else
                {
                    targetSwl.MoveFixtureAssignment(fa);
                }
            });
        }

        public bool IsEmergencyModeSupported()
        {
            // Tuneable legs are ignored; any other leg whose load type supports emergency mode is
            // enough.
            return GetAssociatedNonWhiteTuneSwitchLegs().Any(swl => swl.LoadType.SupportsEmergencyMode());
        }

        public override bool SupportsMultipleGraphicalObjects()
        {
            // True when at least one leg is not a smart load; a group with no legs returns false.
            return GetAssociatedSwitchLegs().Any(swl => !swl.IsSmartLoad);
        }
        #endregion
    }
}
