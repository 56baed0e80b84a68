/*
 * Models the speaker of a control station device and its volume setting. A Speaker is either
 * created with its parent device, taking its default setting from the speaker preferences, or
 * loaded by FetchInternal. FetchInternal skips ids pending deletion, reuses cached instances, and
 * otherwise reads a sel_Speaker row. The SpeakerSetting and SpeakerInfo setters go through
 * SetProperty, and SetPropertyInternal runs business-rule prevalidation before storing a value and
 * marking the object dirty. WriteProperties saves the row with the component number taken from
 * SpeakerInfo, and CompileProcessorsToTransferTo maps the speaker to its parent's processors.
 * SpeakerSingleChild loads or creates the single speaker of a control station.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This class wraps a part of the Speaker table, which keeps track of the 
    /// object property related to the Speaker.
    /// </summary>
    public class Speaker : ConditionDomainObjectBase
    {
        #region private constructor methods

        static Speaker()
        {
        }

        /// <summary>
        /// Used by FetchInternal; the fields are filled from the database afterwards.
        /// </summary>
        protected Speaker()
        {
            this.ObjectType = ObjectType.Speaker;
        }

        private Speaker(string name, ModelInfo modelInfo, ProjectDomainObjectBase belridorParent)
            : base(ObjectType.Speaker, name, belridorParent)
        {
        }

        /// <summary>
        /// The parent must be a ControlStationDevice, because InitializeDefaultValuesFromPreference
        /// casts it to one. speakerInfo stays null here and is later taken from the parent's model
        /// by the SpeakerInfo getter.
        /// </summary>
        private Speaker(string name, ModelInfo modelInfo, DomainDeviceBase belridorParent)
            : base(ObjectType.Speaker, name, belridorParent)
        {
            this.name = name;

            this.InitializeDefaultValuesFromPreference();
        }

        /// <summary>
        /// Throws for a null speakerInfo; otherwise it stores the info and then reads the default
        /// volume, which also needs a ControlStationDevice parent.
        /// </summary>
        protected Speaker(string name, SpeakerInfo speakerInfo, DomainDeviceBase belridorParent)
            : base(ObjectType.Speaker, name, belridorParent)
        {
            if (speakerInfo == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.KeypadDeviceBase_Constructor_BelridorPolygon_MustNotBeNull);
            }

            this.speakerInfo = speakerInfo;

            this.InitializeDefaultValuesFromPreference();
        }

        /// <summary>
        /// Sets neither speaker info nor a default setting, so SpeakerInfo falls back to the parent
        /// device's model and the setting keeps its default enum value.
        /// </summary>
        protected Speaker(string name, ProjectDomainObjectBase belridorParent)
            : base(ObjectType.Speaker, name, belridorParent)
        {
        }

        #endregion

        #region Variables

        /// <summary>
        /// Null until it is set, or until SpeakerInfo is first read under a DomainDeviceBase
        /// parent.
        /// </summary>
        Belridor.Gulliver.InfoObjects.ModelInfo.SpeakerInfo speakerInfo;
        /// <summary>
        /// The volume setting, saved to and loaded from the database as a byte.
        /// </summary>
        Belridor.Gulliver.InfoObjects.ReferenceInfo.LevelValuesForSpeakerSettings speakerSetting;

        private const int i18nComponentNumberDisplay = 8881;

        protected uint? speakerInfoId;

        #endregion

        #region Public Properties and Property Setters

        /// <summary>
        /// Reads the field directly; writes go through SetProperty so they pass prevalidation and
        /// raise a change.
        /// </summary>
        public Belridor.Gulliver.InfoObjects.ReferenceInfo.LevelValuesForSpeakerSettings SpeakerSetting
        {
            get
            {
                return this.speakerSetting;
            }
            set
            {
                SetProperty("SpeakerSetting", value);
            }
        }

        /// <summary>
        /// On the first read with no info set and a DomainDeviceBase parent, the parent model's
        /// SpeakerInfo is copied into the field and kept. Later reads return that stored value
        /// without consulting the parent again.
        /// </summary>
        public Belridor.Gulliver.InfoObjects.ModelInfo.SpeakerInfo SpeakerInfo
        {
            get
            {
                if ((this.speakerInfo == null) && (this.BelridorParent is DomainDeviceBase))
                {
                    this.speakerInfo = ((DomainDeviceBase)this.BelridorParent).ModelInfo.SpeakerInfo;
                }
                return this.speakerInfo;
            }
            set
            {
                SetProperty("SpeakerInfo", value);
            }
        }

        /// <summary>
        /// Needs SpeakerInfo to be non-null, and the component number is narrowed to ushort.
        /// </summary>
        public virtual ushort ComponentNumber
        {
            get
            {
                return (ushort)this.SpeakerInfo.ComponentNumber;
            }
        }

        //Added to display Name along with Component Number in ClearConnect,use it only for Display purpose
        internal string DisplayNameWithComponentNumber
        {
            get
            {
                return BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)Speaker.i18nComponentNumberDisplay, this.ComponentNumber);
            }
        }

        #endregion
        #region Private Static Methods

        /// <summary>
        /// Follows the same order as the other loaders: deleted ids give null, cached instances are
        /// reused, and otherwise a new Speaker is filled from the reader row or by a query on the
        /// id.
        /// </summary>
        private static Speaker FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.Speaker, id))
            {
                return null;
            }
            Speaker speakerToReturn = Cache.GetCache().Get(ObjectType.Speaker, id) as Speaker;
            if (speakerToReturn == null)
            {
                speakerToReturn = new Speaker();
                if (reader == null)
                {
                    speakerToReturn.DBFetch(id);
                }
                else
                {
                    speakerToReturn.InitializeFromDatabase(reader);
                }
            }
            return Speaker.ValidateAndReturn(speakerToReturn);
        }
        #endregion
        #region Internal Methods

        internal static Speaker Create(string name, SpeakerInfo speakerInfo, DomainDeviceBase belridorParent)
        {
            return new Speaker(name, speakerInfo, belridorParent);
        }

        /// <summary>
        /// This overload uses the constructor that leaves SpeakerInfo to come from the parent's
        /// model.
        /// </summary>
        internal static Speaker Create(string name, ModelInfo modelInfo, DomainDeviceBase belridorParent)
        {
            return new Speaker(name, modelInfo, belridorParent);
        }
        internal static Speaker CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(Speaker.GetSpeakerIdFromReader(reader), reader);
        }
        public static Speaker Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        public static uint GetSpeakerIdFromReader(IBelridorDataReader reader)
        {
            return (uint)reader.GetUInt32("SPEAKERID");
        }

        /// <summary>
        /// With no matching row, the new object stays unfilled and is not cached.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider databaseProvider = DataAccessManager.NewProjectProvider("sel_Speaker"))
            {
                databaseProvider.Add("@InpSpeakerID", id);

                IBelridorDataReader reader = databaseProvider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Fills the object from the current row with events suppressed. The name is built from the
        /// id, so id 37 gives Default_37. The parent type must be ControlStationDevice, or
        /// SetParent throws before the setting is read. The object is cached last, after MarkOld.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.SuppressEvent = true;
            this.id = Speaker.GetSpeakerIdFromReader(reader);

            uint parentID = reader.GetNotNullUInt32("WhereUsedId");
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            this.SetWhereUsed(parentID);

            this.name = "Default_" + this.id.ToString();

            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");

            ObjectType parentType = (ObjectType)reader.GetUInt16("ParentDeviceType");
            this.SetParent(parentType, reader.GetUInt32("ParentDeviceID"));

            // The stored byte is cast directly to the setting enum.
            this.speakerSetting = (Belridor.Gulliver.InfoObjects.ReferenceInfo.LevelValuesForSpeakerSettings)reader.GetByte("SpeakerSetting");

            this.MarkOld();

            Cache.GetCache().Add(this);
            this.SuppressEvent = false;
        }

        /// <summary>
        /// Copies only the setting, and does so through the property, so the target runs its own
        /// prevalidation and change event. A target that is not a Speaker is left untouched.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            if (target is Speaker)
            {
                ((Speaker)target).SpeakerSetting = this.SpeakerSetting;
            }
        }

        protected override void DeleteDescendants()
        {
        }

        /// <summary>
        /// The target must be a Speaker because it is cast without a check. Only SpeakerSetting is
        /// compared.
        /// </summary>
        protected override bool IsCloneOfInternal(DomainObjectBase targetDomainObject)
        {
            if (((Speaker)targetDomainObject).SpeakerSetting != SpeakerSetting)
            {
                return false;
            }
            return true;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Prevalidation runs first for every property name, including names handed to the base.
        /// Each case returns the value held before the call, whether or not it changed, and raises
        /// a change only when the new value differs. Unknown names go to the base class, whose
        /// return value is passed back.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            object oldValue;
            switch (propertyName)
            {
                case "SpeakerSetting":
                    {
                        oldValue = this.SpeakerSetting;
                        if (this.speakerSetting != (Belridor.Gulliver.InfoObjects.ReferenceInfo.LevelValuesForSpeakerSettings)propertyValue)
                        {
                            this.speakerSetting = (Belridor.Gulliver.InfoObjects.ReferenceInfo.LevelValuesForSpeakerSettings)propertyValue;
                            this.RaisePropertyChangeAndMarkDirty("SpeakerSetting");
                        }
                        break;
                    }
                case "SpeakerInfo":
                    {
                        // Reading the property rather than the field can first fill speakerInfo
                        // from the parent's model, so the comparison is against the value in
                        // effect.
                        oldValue = this.SpeakerInfo;
                        if (this.SpeakerInfo != (Belridor.Gulliver.InfoObjects.ModelInfo.SpeakerInfo)propertyValue)
                        {
                            this.speakerInfo = (Belridor.Gulliver.InfoObjects.ModelInfo.SpeakerInfo)propertyValue;
                            this.RaisePropertyChangeAndMarkDirty("SpeakerInfo");
                        }
                        break;
                    }
                default:
                    {
                        oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                        break;
                    }
            }
            return oldValue;
        }

        /// <summary>
        /// Needs the parent to be a DomainDeviceBase.
        /// </summary>
        public virtual DomainDeviceBase CommunicationsMasterDevice
        {
            get
            {
                return ((DomainDeviceBase)this.BelridorParent).CommunicationsMasterDevice;
            }
        }

        public override bool CanBeDeletedExternally()
        {
            return false;
        }

        /// <summary>
        /// Sealed, so subclasses cannot change the saved row. A deleted speaker writes only its Id.
        /// Unlike the load path, Name is written. The same ComponentNumber from SpeakerInfo goes
        /// into three columns, and CommunicationsMasterDeviceID is written as null when the parent
        /// has no communications master.
        /// </summary>
        internal sealed override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", this.Id);

            if (!this.IsDeleted)
            {
                writer.Write("WhereUsedId", this.GetWhereUsedId());
                this.SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", this.TemplateID);
                writer.Write("TemplateUsedID", this.TemplateUsedID);
                writer.Write("TemplateReferenceID", this.TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);

                writer.Write("Name", this.Name);
                writer.Write("ObjectType", (ushort)this.ObjectType);

                writer.Write("ParentDeviceID", this.BelridorParent.Id);
                writer.Write("ParentDeviceType", (ushort)this.BelridorParent.ObjectType);

                ushort designRevision = 1;
                writer.Write("DesignRevision", designRevision);

                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("SortOrder", this.SortOrder);

                writer.Write("ComponentNumberForProcessor", this.ComponentNumber);

                writer.Write("ComponentNumberInCommunicationsMaster", this.ComponentNumber);
                DomainDeviceBase cdevice = this.CommunicationsMasterDevice;
                if (cdevice != null) { writer.Write("CommunicationsMasterDeviceID", cdevice.Id); }
                else { writer.Write("CommunicationsMasterDeviceID", (int?)null); }

                //Knobs not applicable to Speakers
                writer.Write("ComponentNumber", this.ComponentNumber);
                writer.Write("SpeakerSetting", (byte)this.SpeakerSetting);
            }
        }

        /// <summary>
        /// Rejects a null reader, then caches every row of every result set; the returned objects
        /// are dropped.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.KeypadDeviceBase_Called_with_parameter_to_set_to_null, new object[] { "reader" });
            }
            do
            {
                while (reader.Read())
                {
                    Speaker.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }

        /// <summary>
        /// Only a ControlStationDevice parent is accepted, held as a lazy reference resolved
        /// through ControlStationDevice.Fetch. Any other parent type throws, passing that type and
        /// this object's type as message arguments.
        /// </summary>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            if (parentObjectType == ObjectType.ControlStationDevice)
            {
                SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ControlStationDevice.Fetch));
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ObjectHasInvalidParent, new object[] { parentObjectType, this.ObjectType });
            }
        }

        /// <summary>
        /// The parent's model chooses the preference set: the SpeakerPreference_MQTKeypad set when
        /// IsGrafikTHybridKeypad is true, the general SpeakerPreference set otherwise. The value
        /// goes straight into the field and raises no change. When no preference is found, the
        /// setting stays as it was.
        /// </summary>
        internal void InitializeDefaultValuesFromPreference()
        {
            PreferenceDomainObjectBase tempObj;
            if (((ControlStationDevice)BelridorParent).ModelInfo.IsGrafikTHybridKeypad())
            {
                tempObj = Singleton<PreferenceManager>.Instance
                                                      .GetPreference(PreferenceInfoType.SpeakerPreference_MQTKeypad,
                                                      PreferenceTypes.DefaultVolume);
            }
            else
            {
                tempObj = Singleton<PreferenceManager>.Instance
                                                      .GetPreference(PreferenceInfoType.SpeakerPreference,
                                                      PreferenceTypes.DefaultVolume);
            }

            if (tempObj != null)
            {
                this.speakerSetting = (Belridor.Gulliver.InfoObjects.ReferenceInfo.LevelValuesForSpeakerSettings)tempObj.PreferenceValue;
            }
        }

        #endregion

        #region Methods to determine where to compile it to.

        /// <summary>
        /// Drops repeated processor ids while keeping first-seen order, then registers the speaker
        /// against them with the first as main; with none, only the id is registered. For example,
        /// parent ids {3, 5, 3} give [3, 5] with 3 as main.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            //check for duplicate IDs
            System.Collections.ObjectModel.Collection<uint> idCol = new System.Collections.ObjectModel.Collection<uint>();
            foreach (uint i in ((ProjectDomainObjectBase)this.BelridorParent).ProcessorsToTransferToIds)
            {
                if (!idCol.Contains(i))
                {
                    idCol.Add(i);
                }
            }

            if (idCol.Count > 0)
            {
                ObjectToProcessorMap.Add(this, idCol, idCol[0]);
            }
            else
            {
                ObjectToProcessorMap.Add(this.Id);
            }
        }
        #endregion
    }
    /// <summary>
    /// Holds the single speaker of a ControlStationDevice.
    /// </summary>
    internal class SpeakerSingleChild : DomainObjectSingleChildBase<Speaker, ControlStationDevice>
    {
        #region Constructor
        public SpeakerSingleChild(ControlStationDevice parent, string defaultName)
            : base(parent, defaultName)
        {
        }

        #endregion

        /// <summary>
        /// Skips an owner that is still new, and uses only the first row returned for the device.
        /// Any exception while reading is caught and ignored, so Fetch does not throw for a failed
        /// load.
        /// </summary>
        public override void Fetch()
        {
            if (!this.Owner.IsNew)
            {
                using (IDBProvider databaseProvider = DataAccessManager.NewProjectProvider("sel_SpeakerInDevice"))
                {
                    databaseProvider.Add("@InpParentID", this.Owner.Id);

                    try
                    {
                        IBelridorDataReader reader = databaseProvider.ExecuteReader();
                        this.Owner.SuppressListChangedEvent = true;
                        if (reader.Read())
                        {
                            Speaker item = Speaker.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                            this.Set(item);
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        this.Owner.SuppressListChangedEvent = false;
                    }
                }
            }
        }


        /// <summary>
        /// Creates the speaker under the owner with the default name and stores it as the child
        /// through Set.
        /// </summary>
        public Speaker SetNew(Belridor.Gulliver.InfoObjects.ModelInfo.SpeakerInfo speakerInfo)
        {
            Speaker newItemToReturn = Speaker.Create(DefaultName, speakerInfo, this.Owner);
            this.Set(newItemToReturn);
            return newItemToReturn;
        }

        /// <summary>
        /// Hides the base ReplaceNew. It builds the speaker the same way as SetNew but stores it
        /// through Replace.
        /// </summary>
        public new Speaker ReplaceNew(Belridor.Gulliver.InfoObjects.ModelInfo.SpeakerInfo speakerInfo)
        {
            Speaker newItemToReturn = Speaker.Create(DefaultName, speakerInfo, this.Owner);
            this.Replace(newItemToReturn);
            return newItemToReturn;
        }
    }
}
