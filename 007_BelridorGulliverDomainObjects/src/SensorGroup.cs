/*
 * Represents a sensor group whose member sensors are built from the group's model info and loaded
 * from the project database the first time they are accessed. Most capability flags combine the
 * members' answers: All is used for sensor-type flags and Any for daylight-related ones. Mounting
 * and colour options come from the first member. Loading goes through FetchInternal, which skips
 * deleted ids, reuses a cached instance, and otherwise reads either from a supplied reader or
 * through a stored procedure. Cloning records pairs of original and cloned sensors in the
 * clipboard cache so that later association copying can match old members to new ones.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public class SensorGroup : SensorBase
    {
        /// <summary>
        /// Backing field for ChildSensors. It stays null until first access, when the list is
        /// created and fetched.
        /// </summary>
        private SensorList childSensors;
        /// <summary>
        /// Created on demand by RuntimeDomainObject and reused after that.
        /// </summary>
        private SensorGroupRuntimeDomainObject runtimeSensorGroup;

        public override ColorInfo ColorInfo
        {
            // Prefers the colour stored on the associated template. It falls back to the first
            // member's colour when there is no template or the template holds no colour.
            get
            {
                ColorInfo colorInfo = null;
                DeviceTemplateReadOnly deviceTemplateReadOnly = AssociatedTemplate;
                if (deviceTemplateReadOnly != null)
                {
                    colorInfo = deviceTemplateReadOnly.GetProperty<ColorInfo>(Parameter.ColorInfo);
                }

                if (colorInfo == null)
                {
                    colorInfo = ChildSensors[0].ColorInfo;
                }

                return colorInfo;
            }

            set
            {
                // SetPropertyInternal below has a "ColorInfo" branch that updates the template and
                // every member.
                SetProperty("ColorInfo", value);
            }
        }

        private SensorList ChildSensors
        {
            get
            {
                // The list is created once, owned by this group under "ChildSensors", and fetched
                // at that point. Later calls return the same list, so members added through
                // LoadChildInternal or SetModelInfo end up in this instance.
                if (childSensors == null)
                {
                    childSensors = new SensorList(this, "ChildSensors");
                    childSensors.Fetch();
                }

                return childSensors;
            }
        }

        public override string DisplayName
        {
            get { return Name; }
        }

        public override SensorTypes SensorTypes
        {
            get
            {
                // Taken from the group's model info rather than combined from the members. The
                // bitwise checks in the connection counters below rely on this value.
                return ModelInfo.SensorGroupInfo.SensorTypes;
            }
        }

        #region Override Sensor Properties
        public bool AllSensorsAssignedOnSameDevice
        {
            get
            {
                return ModelInfo.SensorGroupInfo.AllSensorsAssignedOnSameDevice;
            }
        }

        public override bool IsRelay
        {
            get
            {
                // True only when every member is a relay; an empty member list also gives true
                // under LINQ All.
                return ChildSensors.All(sensor => sensor.SensorInfo.IsRelay);
            }
        }

        public bool AreAllSensorsAssigned
        {
            get
            {
                // The result is true when assignment is uniform: either no member has a sensor
                // connection or every member has one. Example: with three members, two assigned
                // gives false, while zero or three assigned gives true.
                bool isAllNoSensorsAssigned = ChildSensors.All(sensor => sensor.SensorConnectionAssignedTo == null);
                bool isAllSensorsAssigned = ChildSensors.All(sensor => sensor.SensorConnectionAssignedTo != null);
                return (isAllNoSensorsAssigned || isAllSensorsAssigned);
            }
            // The assigned value is ignored. Setting this only raises change notification and
            // marks the object dirty, so bindings re-read the computed getter.
            internal set 
            {
                RaisePropertyChangeAndMarkDirty("AreAllSensorsAssigned");
            }
        }
        #endregion

        public override IRuntimeDomainObject RuntimeDomainObject
        {
            get
            {
                if (runtimeSensorGroup == null)
                {
                    runtimeSensorGroup = new SensorGroupRuntimeDomainObject(this);
                }

                return runtimeSensorGroup;
            }
        }

        public override bool UseRecessedMountingBracket
        {
            get
            {
                // The first member is treated as representative of the whole group for mounting
                // and colour options.
                return ChildSensors[0].UseRecessedMountingBracket;
            }
        }

        public override bool UseLensMaskingKit
        {
            get
            {
                return ChildSensors[0].UseLensMaskingKit;
            }
        }

        public override ReadOnlyCollection<ColorGroupInfo> AvailableColorGroups
        {
            get
            {
                return ChildSensors[0].AvailableColorGroups;
            }
        }

        public override ReadOnlyCollection<ColorInfo> AvailableColors
        {
            get
            {
                return ChildSensors[0].AvailableColors;
            }
        }

        public override bool IsDaylightSensorNotParticipatingInDaylighting
        {
            get
            {
                // True if at least one member is a daylight sensor that does not take part in
                // daylighting.
                return ChildSensors.Any(x => x.IsDaylightSensorNotParticipatingInDaylighting);
            }
        }

        static SensorGroup()
        {
            // Registers the business rules for this type once: the name must be unique among
            // sensors at the same level, and the group is checked for an assigned shade group.
            SensorNameUniqueAtSameLevel.Create(typeof(SensorGroup), "Name", CoreDomainObjectLocalizableString.Name);
            SensorShouldHaveShadeGroupAssigned.Create(typeof(SensorGroup));
        }

        /// <summary>
        /// Used by FetchInternal before the object is filled from the database. The base
        /// constructor gets no object type here, so it is set explicitly.
        /// </summary>
        private SensorGroup()
            : base()
        {
            ObjectType = ObjectType.SensorGroup;
        }

        /// <summary>
        /// Used by Create for new groups. The object type, name, parent area and model info are all
        /// passed to the base.
        /// </summary>
        protected SensorGroup(string name, ModelInfo modelInfo, Area belridorParent)
            : base(ObjectType.SensorGroup, name, belridorParent, modelInfo)
        {
        }

        #region FETCH
        protected void DBFetch(uint id)
        {
            // Calls the "sel_SensorGroup" procedure with the id. Only the first row is used, and
            // if there is no row the object is left uninitialised. The using block disposes the
            // provider.
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_SensorGroup"))
            {
                dbProvider.Add("@InpSensorGroupID", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            // The base clone produces the copy. Each cloned member is then paired with the first
            // original member of the same sensor types that is not already a cache key. This pairs
            // same-type members one to one, in order. Example: if two original occupancy members
            // exist, the first clone pairs with the first original, and the second clone pairs
            // with the second because the first is already taken.
            SensorGroup clonedSensorGroup = base.CloneInternal(parent) as SensorGroup;
            foreach (Sensor clonedSensor in clonedSensorGroup.ChildSensors)
            {
                Sensor matchingSensor = ChildSensors.First(s => !ClipboardContext.Instance.Cache.ContainsKey(s) && s.SensorInfo.SensorTypes == clonedSensor.SensorInfo.SensorTypes);
                ClipboardContext.Instance.Cache.Add(matchingSensor, clonedSensor);
            }
            return clonedSensorGroup;
        }

        /// <summary>
        /// Returns existing object from the cache if its object type and id equals that supplied else creates a new one
        /// </summary>
        /// <param name="id">The id of the sensorgroup</param>
        /// <param name="reader">The reader that has the data</param>
        /// <returns>The fetched sensorgroup</returns>
        private static SensorGroup FetchInternal(uint id, IBelridorDataReader reader)
        {
            // A deleted id returns null without checking the cache or the database.
            if (DeleteManager.IsContained(ObjectType.SensorGroup, id))
            {
                return null;
            }
            
            // A cached instance is returned as it is, with no re-read from the database.
            SensorGroup sensorGroup = Cache.GetCache().Get(ObjectType.SensorGroup, id) as SensorGroup;
            if (sensorGroup == null)
            {
                sensorGroup = new SensorGroup();
                // A null reader means the call came from Fetch(id), so the procedure is run.
                // Otherwise the reader is already on the row to load, as supplied by
                // LoadAllObjectsFromDB.
                if (reader == null)
                {
                    sensorGroup.DBFetch(id);
                }
                else
                {
                    sensorGroup.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn<SensorGroup>(sensorGroup);
        }

        #endregion FETCH

        internal override void CloneAssociations()
        {
            base.CloneAssociations();
            // Runs only when this group was cloned in the current clipboard operation. Members are
            // paired by index, which relies on the clone having the same member order and count.
            if (ClipboardContext.Instance.Cache.ContainsKey(this))
            {
                SensorGroup newSensorGroup = (SensorGroup)ClipboardContext.Instance.Cache[this];
                for (int i = 0; i < ChildSensors.Count(); i++)
                {
                    Sensor childSensor = ChildSensors[i];
                    Sensor newChildSensor = newSensorGroup.ChildSensors[i];
                    childSensor.CloneDeviceSensorAssociationsForNewSensor(newChildSensor);
                }

                // The shade group association is copied to the new group after the device
                // associations.
                CloneShadeGroupSensorAssociation(newSensorGroup);
            }
        }

        #region COPY

        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            base.CopySingleChildPropertyInternal(target);
            SensorGroup copySensorGroup = (SensorGroup)target;
            // Member properties are copied by index, so the target must have at least as many
            // members as this group. SortOrder is copied after the members.
            for (int i = 0; i < ChildSensors.Count(); i++)
            {
                ChildSensors[i].CopySingleChildProperty(copySensorGroup.ChildSensors[i]);
            }
            copySensorGroup.SortOrder = SortOrder;
        }

        #endregion COPY

        #region FACTORYMETHODS

        /// <summary>
        /// Creates a new SensorGroup object.
        /// </summary>
        /// <param name="name">The name of the SensorGroup.</param>
        /// <param name="modelInfo">The model info of the SensorGroup.</param>
        /// <param name="belridorParent">The area that this object belongs to.</param>
        /// <returns>The SensorGroup object that was just created.</returns>
        internal static SensorGroup Create(string name, ModelInfo modelInfo, Area belridorParent)
        {
            return new SensorGroup(name, modelInfo, belridorParent);
        }

        /// <summary>
        /// If the SensorGroup is in the cache, returns a reference to it else
        /// creates a new SensorGroup object with values populated from the reader.
        /// </summary>
        /// <param name="reader">The reader from which to populate the values to SensorGroup object</param>
        /// <returns>The newly created SensorGroup object or a reference to what is in the cache.</returns>
        internal static SensorGroup CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // Reads the id from the "SensorGroupID" column, so the reader must already be on a
            // row.
            return FetchInternal(GetSensorIdFromReader(reader), reader);
        }

        #endregion FACTORYMETHODS

        protected override void DeleteDescendants()
        {
            // Members are deleted before the base deletes the remaining descendants.
            ChildSensors.DeleteAll();
            base.DeleteDescendants();
        }

        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            // Only an Area parent is accepted. The parent is wrapped in a lazy reference that
            // Area.Fetch resolves when needed. Any other parent type throws with an area-required
            // message.
            if (parentObjectType == ObjectType.Area)
            {
                SetParent(
                    new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Area.Fetch));
            }
            else
            {
                throw new BelridorInvalidArgumentException(CoreDomainObjectLocalizableString.AreaRequired, parentObjectType,
                                                         BelridorI18NReader.GetReader().GetInstance().GetString(CoreDomainObjectLocalizableString.Area));

            }
        }

        protected override void InitializeSpecificPropertiesFromDatabase(IBelridorDataReader reader)
        {
            // The id comes from the same column as GetSensorIdFromReader. WhereUsedId is read with
            // the not-null reader, while the template fields use the plain reader.
            id = GetSensorIdFromReader(reader);
            uint whereUsedID = reader.GetNotNullUInt32("WhereUsedId");
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            SetWhereUsed(whereUsedID);
        }

        protected override void ValidateModelInfo(ModelInfo modelInfo)
        {
            // A null model is allowed. A non-null model must carry SensorGroupInfo.
            if (modelInfo != null && modelInfo.SensorGroupInfo == null)
            {
                throw new BelridorInvalidArgumentException(ModelInfoLocalizableString.ModelInfoNoSensorGroup, modelInfo.BelridorModelNumberBase);
            }
        }

        public override IEnumerable<Link> GetLinksAssignedTo()
        {
            // Combines every member's links and removes duplicates, so a link shared by two
            // members appears once.
            return ChildSensors.SelectMany(sensor => sensor.GetLinksAssignedTo()).Distinct();
        }

        public bool HasSecondarySensor
        {
            get
            {
                // Based on the model's member definitions, not on the loaded members.
                return modelInfo.SensorGroupInfo.SensorGroupMemberInfos.Any(sensorInfo => !sensorInfo.IsPrimarySensor);
            }
        }

        public bool IsPrimarySensorAssigned
        {
            get
            {
                // True when some primary member definition has a loaded member with an equal
                // SensorInfo that is assigned to a sensor connection.
                return modelInfo.SensorGroupInfo.SensorGroupMemberInfos.Any
                    (sensorInfo => sensorInfo.IsPrimarySensor && ChildSensors.Any(sensor => sensor.SensorInfo.Equals(sensorInfo.SensorInfo) && sensor.SensorConnectionAssignedTo != null));
            }
        }

        public ReadOnlyCollection<Sensor> GetChildSensors()
        {
            return ChildSensors.GetContents();
        }

        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(CoreDomainObjectLocalizableString.NullOrEmpty, "reader");
            }

            // Reads every row of every result set. Each row gives a group through the
            // cache-or-create path.
            do
            {
                while (reader.Read())
                {
                    SensorGroup sensorGroup = CreateNewIfNotInCacheElseReturnCachedVersion(reader);

                    if (sensorGroup != null && Cache.GetCache().LoadRuntimeDomainObjects)
                    {
                        // The property is read only to force the runtime object to be created and
                        // cached.
                        var dummy = sensorGroup.RuntimeDomainObject;
                    } 
                }
            }
            while (reader.NextResult());
        }

        public static SensorGroup Fetch(uint id)
        {
            // A null reader makes FetchInternal use the procedure when the group is not cached.
            return FetchInternal(id, null);
        }

        public override bool IsShadowSensorAssignedOnQSLink
        {
            get
            {
                return ChildSensors.All(sensor => sensor.IsShadowSensorAssignedOnQSLink);
            }
        }

        public override bool IsShadowSensor
        {
            get
            {
                return ChildSensors.All(sensor => sensor.IsShadowSensor);
            }
        }

        public override bool IsDaylightSensor
        {
            get
            {
                return ChildSensors.Any(sensor => sensor.IsDaylightSensor);
            }
        }

        public override bool IsSupplyAirTemperatureSensor
        {
            get
            {
                // Always false for groups, whatever their members are.
                return false;
            }
        }

        public override bool IsOccVacSensor
        {
            get
            {
                return ChildSensors.All(sensor => sensor.IsOccVacSensor);
            }
        }

        public override bool IsOccupancySensor
        {
            get
            {
                return ChildSensors.All(sensor => sensor.IsOccupancySensor);
            }
        }

        public override bool IsVacancySensor
        {
            get
            {
                return ChildSensors.All(sensor => sensor.IsVacancySensor);
            }
        }

        public override bool IsOutdoorPhotoCellSensor
        {
            get
            {
                return ChildSensors.All(sensor => sensor.IsOutdoorPhotoCellSensor);
            }
        }

        public override bool IsThirdPartyOccSensor
        {
            get
            {
                return ChildSensors.All(sensor => sensor.IsThirdPartyOccSensor);
            }
        }

        public bool IsSecondarySensor(Sensor sensor)
        {
            // Matches the sensor's SensorInfo against the non-primary member definitions of this
            // group's model.
            return ModelInfo.SensorGroupInfo.SensorGroupMemberInfos.Any(currentSensor => !currentSensor.IsPrimarySensor && currentSensor.SensorInfo.Equals(sensor.SensorInfo));
        }

        public override bool IsQSInfraredEyeSensor
        {
            get
            {
                return ChildSensors.All(sensor => sensor.IsQSInfraredEyeSensor);
            }
        }

        public int GetAvailableDeviceSensorAssociationCount(DomainDeviceBase targetDevice)
        {
            int count = 0;
            // Counts free associations whose sensor types share at least one bit with the group's
            // SensorTypes, and stops once the count reaches the member count. Example: a group of
            // two on a device with four free matching associations returns 2.
            foreach (DeviceSensorAssociation dsa in targetDevice.GetDeviceSensorAssociations())
            {
                if (dsa.AssociatedSensor == null && (dsa.DeviceSensorAssociationInfo.SensorTypes & SensorTypes) > 0)
                {
                    count++;
                    if (count >= GetChildSensors().Count)
                    {
                        break;
                    }
                }
            }
            return count;
        }

        public int GetAvailableSensorConnectionsCount(DomainDeviceBase targetDevice)
        {
            int count = 0;
            // Same limit as above, applied to sensor connections that have no assigned sensors.
            foreach (SensorConnection sensorConnection in targetDevice.ChildSensorConnections)
            {
                if (sensorConnection.GetAssignedSensors().Count == 0 && (sensorConnection.SensorConnectionDetailInfo.SensorTypes & SensorTypes) > 0)
                {
                    count++;
                    if (count >= GetChildSensors().Count)
                    {
                        break;
                    }
                }
            }
            return count;
        }

        public override ReadOnlyCollection<DaylightingRegion> DaylightingRegionsAssignedTo
        {
            get
            {
                // Flattens the regions of all members without removing duplicates, unlike
                // GetLinksAssignedTo.
                return ChildSensors.SelectMany(sensor => sensor.DaylightingRegionsAssignedTo).ToList().AsReadOnly();
            }
        }

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Pre-validation runs for every property name before any change is made.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            object prevValue;
            if (propertyName == "ColorInfo")
            {
                // The previous value comes from the getter, so it may be the first member's colour
                // when the template has none.
                prevValue = ColorInfo;
                if (AssociatedTemplate != null && AssociatedTemplate.GetProperty<ColorInfo>(Parameter.ColorInfo) != propertyValue)
                {
                    // The template is updated only when its colour differs from the new value by
                    // the != comparison.
                    AssignUpdatedTemplate(this, Parameter.ColorInfo, propertyValue);
                }
                if (prevValue != propertyValue)
                {
                    // The new colour is pushed to each member, and a single change notification is
                    // then raised for the group.
                    foreach (Sensor sensor in ChildSensors)
                    {
                        sensor.ColorInfo = (ColorInfo)propertyValue;
                    }
                    RaisePropertyChangeAndMarkDirty("ColorInfo");
                }
            }
            else
            {
                // Other properties go to the base, and the base's previous value is returned.
                prevValue = base.SetPropertyInternal(propertyName, propertyValue);
            }

            return prevValue;
        }

        internal override void LoadChildInternal(DomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                // Both Sensor and MicroHBTInfraRedEye children are cast to Sensor and stored as
                // members. Any other child type goes to the base.
                case ObjectType.Sensor:
                case ObjectType.MicroHBTInfraRedEye:
                    ChildSensors.LoadItem((Sensor)child);
                    break;

                default:
                    base.LoadChildInternal(child);
                    break;
            }
        }

        internal override void AssignBACNetidToSensorBase()
        {
            // Assigns an id only when the group has none, so an existing id is kept.
            if (!HasBACNetId)
            {
                base.AssignBACNetidToSensorBase();
            }
        }

        public override void CompileProcessorsToTransferTo()
        {
            // Adds one map entry per member. When a member has target processors and the
            // IsRadioRaProduct check is false, the group is mapped to those ids and the first id
            // is passed separately. Otherwise only the group's Id is added.
            foreach (Sensor sensor in ChildSensors)
            {
                ReadOnlyCollection<uint> processorsToTransferToIds = sensor.ProcessorsToTransferToIds;
                if ((processorsToTransferToIds.Count > 0) && !GulliverConfiguration.Instance.ProductType.IsRadioRaProduct())
                {
                    ObjectToProcessorMap.Add(this, processorsToTransferToIds, processorsToTransferToIds[0]);
                }
                else
                {
                    ObjectToProcessorMap.Add(Id);
                }
            }
        }

        protected override void SetModelInfo(ModelInfo modelInfo)
        {
            // Validation runs before anything changes. Members of a previous model are deleted
            // before the base stores the new one.
            ValidateModelInfo(modelInfo);
            if (ModelInfo != null)
            {
                ChildSensors.DeleteAll();
            }

            base.SetModelInfo(modelInfo);

            if (ModelInfo != null)
            {
                // Each member definition adds Quantity sensors built from its own model. The
                // sensor number is read from that model's SensorInfoList at the definition's
                // position. Example: definitions A (Quantity 2) and B (Quantity 1) give two
                // sensors using SensorInfoList[0] of A's model and one using SensorInfoList[1] of
                // B's model. A null model leaves the group with no members.
                int index = 0;
                foreach (SensorGroupMemberInfo sensorGroupMemberInfo in modelInfo.SensorGroupInfo.SensorGroupMemberInfos)
                {
                    for (int i = 1; i <= sensorGroupMemberInfo.Quantity; i++)
                    {
                        ModelInfo modelInfoForSensor = ((ModelInfoComponentObjectBase)sensorGroupMemberInfo.SensorInfo).ModelInfo;
                        ChildSensors.AddNew(modelInfoForSensor, modelInfoForSensor.SensorInfoList[index].SensorNumber);
                    }
                    index++;
                }
            }
        }

        public static uint GetSensorIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetUInt32("SensorGroupID").Value;
        }

        public override IEnumerable<IConnectable> GetConnectables()
        {
            // Returns only the members that implement IConnectable.
            return ChildSensors.OfType<IConnectable>();
        }

        public override IEnumerable<IConnectable> GetConnectedObjects()
        {
            // Concatenates each member's connected objects and keeps duplicates.
            var connectedObjects = new List<IConnectable>();
            foreach (var sensor in GetChildSensors())
            {
                connectedObjects.AddRange(sensor.GetConnectedObjects());
            }
            
            return connectedObjects;
        }
    }
}
