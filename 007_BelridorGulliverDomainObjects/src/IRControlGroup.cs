/*
 * Loads, caches, saves and edits infrared control groups, each of which holds a list of sensors.
 * Instances come from FetchInternal, which checks the delete list first, then the cache, and only
 * then reads the database through a stored procedure or an open reader. InitializeFromDatabase
 * fills the fields with events suppressed, puts the object in the cache and then builds the sensor
 * list, which FetchGroupMembers fills from the database. Sensors are assigned and unassigned
 * through command objects. WriteProperties writes the saved columns, and SetParent resolves the
 * parent lazily from its stored type and id.
 */
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Interfaces;
using System.Collections;
using System.Linq;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using System;

namespace Belridor.Gulliver.DomainObjects
{
    public class IRControlGroup : DomainObjectGroupBase<Sensor, IRControlGroup>
    {
        private IRControlGroup()
        {
            ObjectType = ObjectType.IRControlGroup;
        }

        private IRControlGroup(string name, ProjectDomainObjectBase belridorParent)
            : base(ObjectType.IRControlGroup, name, belridorParent)
        {
        }

        #region Members

        /// <summary>
        /// Built by CreateAssociatedIRSensorsList, either after a database load or on first access
        /// through Members.
        /// </summary>
        private AssociationList<Sensor, IRControlGroup> members;
        internal override AssociationList<Sensor, IRControlGroup> Members
        {
            get
            {
                // Groups made with Create never run InitializeFromDatabase, so their list is built
                // here on first access.
                if (members == null)
                {
                    CreateAssociatedIRSensorsList();
                }

                return members;
            }
        }
        #endregion
        #region Fetch, Create Methods

        private const string DefaultName = "IRControlGroup";

        private static IRControlGroup FetchInternal(uint id, IBelridorDataReader reader)
        {
            // An id on the delete list yields null even when the object is still cached.
            if (DeleteManager.IsContained(ObjectType.IRControlGroup, id))
            {
                return null;
            }

            IRControlGroup irControlGroup = Cache.GetCache().Get(ObjectType.IRControlGroup, id) as IRControlGroup;
            if (irControlGroup == null)
            {
                irControlGroup = new IRControlGroup();
                // With no reader the row is selected by id; otherwise the reader's current row is
                // used.
                if (reader == null)
                {
                    irControlGroup.DBFetch(id);
                }
                else
                {
                    irControlGroup.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(irControlGroup);
        }

        internal static IRControlGroup Create(string name, ProjectDomainObjectBase belridorParent)
        {
            return new IRControlGroup(name, belridorParent);
        }

        /// <summary>
        /// Reads the id from the current row, so a row that is already cached returns the cached
        /// instance without being read again.
        /// </summary>
        internal static IRControlGroup CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetIRControlGroupIdFromReader(reader), reader);
        }

        public static IRControlGroup Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        #endregion

        #region Misc Methods

        public static uint GetIRControlGroupIdFromReader(IBelridorDataReader reader)
        {
            // A null IRControlGroupID column makes .Value throw.
            return reader.GetUInt32("IRControlGroupID").Value;
        }

        #endregion
        #region DataBase Interaction Methods
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_IRControlGroup"))
            {
                provider.Add("@InpIRControlGroupID", id);
                IBelridorDataReader reader = provider.ExecuteReader();

                // When no row matches, the object keeps its default fields and is not cached,
                // because caching happens only in InitializeFromDatabase.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Fields are set with events suppressed, so a load does not raise change
            // notifications.
            SuppressEvent = true;
            {
                id = GetIRControlGroupIdFromReader(reader);

                uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
                templateID = reader.GetUInt32("TemplateID");
                templateUsedID = reader.GetUInt32("TemplateUsedID");
                templateReferenceID = reader.GetUInt32("TemplateReferenceID");
                templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
                // Called only after the template fields are read.
                SetWhereUsed(whereUsedId);
                name = reader.GetNotNullString("Name");
                databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
                sortOrder = reader.GetNotNullInt32("SortOrder");

                ObjectType parentType = (ObjectType)reader.GetByte("ParentType");
                uint? parentId = reader.GetNotNullUInt32("ParentID");
                SetParent(parentType, parentId);

                // MarkOld runs after every column has been read.
                MarkOld();

            };
            SuppressEvent = false;
            // The object is cached before its member list is built, so any later Fetch for the
            // same id returns this instance.
            Cache.GetCache().Add(this);
            CreateAssociatedIRSensorsList();
        }

        protected override void DeleteDescendants()
        {

        }

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business rules check the new value before the base class applies it.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);

            object setValue = base.SetPropertyInternal(propertyName, propertyValue);

            return setValue;
        }

        #endregion
        public override void CompileProcessorsToTransferTo()
        {
            // Records only this group's own Id in the processor map.
            Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(Id);
        }

        #region Associated sensors
        private void CreateAssociatedIRSensorsList()
        {
            // Hands the list this group's clear handler and member loader, which AssociationList
            // invokes.
            members = new AssociationList<Sensor, IRControlGroup>(this, "AssociatedIRSensors",
                (OnAssociatedIRSensorsClear), FetchGroupMembers);
        }

        protected override void FetchGroupMembers()
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_IRSensorsInIRControlGroup"))
            {
                provider.Add("@IRControlGroupID", Id);

                IBelridorDataReader reader = provider.ExecuteReader();
                Sensor sensor = null;
                uint sensorId = 0;

                while (reader.Read())
                {
                    sensorId = reader.GetNotNullUInt32("SensorId");
                    // Sensors for which Sensor.Fetch returns null are skipped.
                    sensor = Sensor.Fetch(sensorId);
                    if (sensor != null)
                    {
                        LoadItemInternal(sensor);
                    }
                }
            }
        }

        /// <summary>
        /// Clearing the association deletes the whole group: with calledExternally set to false when
        /// the sensor involved is already deleted, and with the default Delete otherwise.
        /// </summary>
        private void OnAssociatedIRSensorsClear(Sensor sensor)
        {
            if (sensor.IsDeleted)
            {
                Delete(calledExternally: false);
            }
            else
            {
                Delete();
            }
        }
        #endregion

        #region Command Methods
        public void AssignSensor(Sensor sensor)
        {
            // Assignment goes through a command object rather than editing Members directly.
            AssignItemCommand cmd = new AssignItemCommand(this, sensor);
            cmd.Execute();
        }

        public void UnassignSensor(Sensor sensor)
        {
            UnassignItemCommand unassignCommand = new UnassignItemCommand(this, sensor);
            unassignCommand.Execute();
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<Sensor> GetAssignedSensors()
        {
            return Members.GetContents();
        }
        #endregion

        #region Save
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", Id);

            // A deleted group writes only its Id.
            if (IsDeleted)
            {
                return;
            }

            writer.Write("WhereUsedId", GetWhereUsedId());
            // Refreshes TemplateID from the current parent before the template columns are
            // written.
            SetTemplateIDBasedOnParent();
            writer.Write("TemplateID", TemplateID);
            writer.Write("TemplateUsedID", TemplateUsedID);
            writer.Write("TemplateReferenceID", TemplateReferenceID);
            writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
            writer.Write("Name", Name);
            writer.Write("ObjectType", (ushort)ObjectType);
            writer.Write("ParentID", BelridorParent.Id);
            writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
            // DesignRevision is always written as 1.
            ushort designRevision = 1;
            writer.Write("DesignRevision", designRevision);
            writer.Write("DatabaseRevision", DatabaseRevision);
            writer.Write("SortOrder", SortOrder);
        }
        #endregion

        #region Transfer to Database

        private static void SwitchLegsForTransfer(ArrayList switchLegIDsToTransfer, ButtonGroup bg)
        {
            if (bg.ButtonGroupTemplate != null)
            {
                ArrayList switchlegsInAssignedLoop = bg.ButtonGroupTemplate.GetSwitchLegsInCSDAssignedLoop();
                if (bg.ButtonGroupTemplate is AreaSceneButtonGroupTemplate)
                {
                    foreach (TemplateAssignment templateAssignment in bg.ButtonGroupTemplate.GetChildTemplateAssignments())
                    {
                        foreach (SwitchLeg switchLeg in ((Area)templateAssignment.AssignableObject).GetSwitchLegs())
                        {
                            if (switchlegsInAssignedLoop.Contains(switchLeg) && !switchLegIDsToTransfer.Contains(switchLeg.Id))
                            {
                                switchLegIDsToTransfer.Add(switchLeg.Id);
                            }
                        }
                    }
                }
                else if (bg.ButtonGroupTemplate is ZoneButtonGroupTemplate)
                {
                    foreach (TemplateAssignment templateAssignment in bg.ButtonGroupTemplate.GetChildTemplateAssignments())
                    {
                        foreach (SwitchLeg switchLeg in ((Zone)templateAssignment.AssignableObject).GetAssignedSwitchLegs())
                        {
                            if (switchlegsInAssignedLoop.Contains(switchLeg) && !switchLegIDsToTransfer.Contains(switchLeg.Id))
                            {
                                switchLegIDsToTransfer.Add(switchLeg.Id);
                            }
                        }
                    }
                }
            }
        }

        #endregion
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new Infrastructure.ExceptionFramework.BelridorInvalidArgumentException(I18NStringKey.Parse(DomainObjectErrorKeys.ArgumentIsNull), new object[] { "reader" });
            }
            // Reads every row of every result set. Each row finds or creates a cached group, and
            // the returned object is not kept here.
            do
            {
                while (reader.Read())
                {
                    IRControlGroup.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }
        internal override void LoadItemInternal(DomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                // Both object types are cast to Sensor before being loaded into Members.
                case ObjectType.Sensor:
                case ObjectType.MessageButton:
                {
                    Members.LoadItem((Sensor)child);
                    break;
                }
                default:
                {
                    throw new Infrastructure.ExceptionFramework.BelridorInvalidArgumentException(I18NStringKey.Parse(DomainObjectErrorKeys.ObjectIsError), new object[] { typeof(Domain).ToString() });
                }
            }
        }

        protected override void SetParent(ObjectType parentType, uint? parentId)
        {
            // Only Project and Panel parents are resolved, each fetched lazily by parentId; any
            // other type sets no parent here.
            switch (parentType)
            {
                case ObjectType.Project:
                {
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentId, Domain.Fetch));
                    break;
                }
                case ObjectType.Panel:
                {
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentId, ProcessorSystem.Fetch));
                    break;
                }
            }
        }
    }
}
