/*
 * Represents the ambient-light sensor on a control-station device: whether ambient-light control
 * is on, its gain and its intensity contrast, plus two intensity values derived from the contrast
 * through the IntensityContrastManagaer map. A new sensor takes its defaults from the parent
 * device's model and from unit preferences. A fetched sensor is built by FetchInternal from the
 * cache, a reader row or its own query, and is then loaded with events suppressed. Changes pass
 * through SetPropertyInternal, which keeps the derived intensities in step with the contrast, and
 * WriteProperties emits the stored columns, including component numbers and the communications
 * master taken from the parent device.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects.DatabaseIntegrity;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    public class ALDSensor : ProjectDomainObjectBase
    {
        #region Lifecycle

        static ALDSensor()
        {
            // Registers a range rule for Gain from 1 to 65535; because Gain is a UInt16, 0 is the
            // only value outside it.
            RangeValidationRules<UInt16>.Create(typeof(ALDSensor), "Gain", 1, 65535);
        }
        /// <summary>
        /// Filled lazily by the ALDSensorInfo property from the parent device's model the first
        /// time it is read.
        /// </summary>
        private ALDSensorInfo aldSensorInfo;

        private bool aldSetting = false;
        /// <summary>
        /// The gain default of 2381 stays unless the parameterized constructor or a database row
        /// overrides it. Contrast 0 and derived intensities of 0 remain only when no device parent
        /// is found.
        /// </summary>
        private UInt16 gain=2381;
        private byte intensityContrast = 0;
        private UInt16 minStatusIntensityWithDbm = 0;
        private UInt16 backlightIntensityOffsetWithDBM = 0;

        /// <summary>
        /// Used only by FetchInternal, before InitializeFromDatabase or DBFetch supplies every
        /// stored field.
        /// </summary>
        protected ALDSensor()
        {
            ObjectType = ObjectType.ALDSensor;
        }

        /// <summary>
        /// The base constructor assigns the parent first, and both
        /// InitializeDefaultValuesFromPreference and the model checks below read that parent.
        /// </summary>
        protected ALDSensor(string name, DomainDeviceBase belridorParent)
            : base(ObjectType.ALDSensor, name, belridorParent)
        {
            gain = 2381;
            InitializeDefaultValuesFromPreference();
            DomainDeviceBase device = BelridorParent as DomainDeviceBase;
            if (device != null)
            {
                // Gain is chosen by model in this order. A Palladiom international keypad or a
                // Palladiom keypad gets 1205. A GrafikT hybrid keypad gets its ambient-light-level
                // unit preference converted through GrafikTHybridAmbientLightLevel, or 1205 when
                // there is no such preference. Any other device keeps 2381.
                if (device.ModelInfo.IsPalladiomInternationalKeypad())
                {
                    gain = 1205;
                }
                else if (device.IsPalladiomKeypad)
                {
                    gain = 1205;
                }
                else if (device.ModelInfo.IsGrafikTHybridKeypad())
                {
                    PreferenceDomainObjectBase preference = Singleton<PreferenceManager>.Instance.GetPreference(PreferenceInfoType.GrafikThighrangeBelowOrAbove20ftAmbientLightLevel, PreferenceTypes.UnitPreference);
                    gain = preference != null ? (UInt16)(GrafikTHybridAmbientLightLevel)preference.PreferenceValue : (UInt16)1205;
                }

                 //to update default intensity contrast for My Room keypads 
                if (device.ModelInfo.IsMyRoomPalladiomKeypad())
                {
                    intensityContrast = (byte)2;
                }
                else
                {
                    intensityContrast = (byte)3;
                }
                             

                // Both derived intensities come from the map entry for the chosen contrast: a My
                // Room Palladiom keypad gets the entry for 2, and any other device gets the entry
                // for 3.
                backlightIntensityOffsetWithDBM = Singleton<IntensityContrastManagaer>.Instance.IntensityContrastMap[intensityContrast].BacklightIntensityOffsetWithDBM;
                minStatusIntensityWithDbm = Singleton<IntensityContrastManagaer>.Instance.IntensityContrastMap[intensityContrast].MinStatusIntensityWithDbm;
            } // if
        } // ALDSensor       

        private ALDSensorInfo ALDSensorInfo
        {
            get
            {
                if (aldSensorInfo == null)
                {
                    aldSensorInfo = Device.ModelInfo.ALDSensorInfo;
                } // if
                return aldSensorInfo;
            } // get
        } // ALDSensorInfo

        /// <summary>
        /// The component number of this ALD Sensor.
        /// </summary>
        public virtual UInt16 ComponentNumber
        {
            get
            {
                // The model's component number is narrowed to UInt16.
                return (UInt16)ALDSensorInfo.ComponentNumber;
            } // get
        }

        public virtual DomainDeviceBase CommunicationsMasterDevice
        {
            get
            {
                // Casts the parent directly, so a parent that is not a DomainDeviceBase throws
                // InvalidCastException here.
                return ((DomainDeviceBase)BelridorParent).CommunicationsMasterDevice;
            } // get
        } // CommunicationsMasterDevice

        /// <summary>
        /// Control Station Device to which this ALD Sensor belongs.
        /// </summary>
        public ControlStationDevice Device
        {
            get
            {
                // Uses as, so any parent that is not a ControlStationDevice gives null.
                return BelridorParent as ControlStationDevice;
            } // get
        } // Device      

       /// <summary>
        /// ALD Setting
        /// </summary>
        public bool ALDSetting
        {
            get
            {
                return aldSetting;
            } // get
            set
            {
                SetProperty("ALDSetting", value);
            } // set
        }//ALDSetting
     
        /// <summary>
        /// Widened from the stored UInt16. The value is set only from the contrast map or a
        /// database row, never directly.
        /// </summary>
        public Int64 MinimumStatusIntensityWithDbm
        {
            get
            {
                return minStatusIntensityWithDbm;
            } // get
        } // MinimumStatusIntensityWithDbm

        public Int64 BacklightIntensityOffsetWithDbm
        {
            get
            {
                return backlightIntensityOffsetWithDBM;
            } // get
        } // Backlight Intensity OffsetWithDbm

        /// <summary>
        /// The setter goes through SetProperty to SetPropertyInternal, where business-rule
        /// pre-validation runs before the new value is stored.
        /// </summary>
        public UInt16 Gain
        {
            get
            {
                return gain;
            } // get
            set
            {
                SetProperty("Gain", value);
            } // set
        }//Gain

        /// <summary>
        /// Setting a different contrast also replaces both derived intensities; see
        /// SetPropertyInternal.
        /// </summary>
        public byte IntensityContrast
        {
            get
            {
                return intensityContrast;
            } // get
            set
            {
                SetProperty("IntensityContrast", value);
            } // set
        }//IntensityContrast

        #endregion Lifecycle

        #region Novapro Creation and Fetch

        /// <summary>
        /// Creates an unsaved sensor with model-based defaults; it is not cached here.
        /// </summary>
        internal static ALDSensor Create(string name, DomainDeviceBase belridorParent)
        {
            return new ALDSensor(name, belridorParent);
        } // Create

        /// <summary>
        /// Reads the ID from the current row and passes the row on, so an already cached sensor is
        /// returned unchanged and is not reloaded from the row.
        /// </summary>
        internal static ALDSensor CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            UInt32 id = (UInt32)reader.GetUInt32("ALDSensorID");
            return FetchInternal(id, reader);
        } // CreateNewIfNotInCacheElseReturnCachedVersion

        public static ALDSensor Fetch(uint id)
        {
            return FetchInternal(id, null);
        } // Fetch

        /// <summary>
        /// Deleted IDs return null before the cache is consulted. On a cache miss, a new instance
        /// is built from the reader row when one is given, and through DBFetch otherwise.
        /// </summary>
        private static ALDSensor FetchInternal(UInt32 id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.ALDSensor, id))
            {
                return null;
            }

            ALDSensor cachedObject = Cache.GetCache().Get(ObjectType.ALDSensor, id) as ALDSensor;
            if (cachedObject == null)
            {
                cachedObject = new ALDSensor();

                if (reader == null) // Fetch from database.
                {
                    cachedObject.DBFetch(id);
                }
                else // Initialize from passed in reader.
                {
                    cachedObject.InitializeFromDatabase(reader);
                } // else
            } // if
            return DomainObjectBase.ValidateAndReturn(cachedObject);
        } // FetchInternal

        #endregion Novapro Creation and Fetch
        #region Novapro Database Fetch

        /// <summary>
        /// Initializes only from the first row. If the query returns no row, the instance keeps its
        /// defaults and is not added to the cache.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (var provider = DataAccessManager.NewProjectProvider("sel_ALDSensor"))
            {
                provider.Add("@InpALDSensorID", id);
                var reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        } // DBFetch

        /// <summary>
        /// Initializes default values from preferences on user device prefernce changes or on new ald sensor creation
        /// </summary>              
        internal void InitializeDefaultValuesFromPreference()
        {
            PreferenceDomainObjectBase preference = null;

            // The branches are tried in order and only one applies. Palladiom keypads copy the
            // keypad ambient-light preference, Palladiom thermostats turn the setting on only for
            // the BasedOnAmbientLight option, and GrafikT hybrid keypads get true. A missing
            // preference, or any other device, leaves aldSetting unchanged, which is false for a
            // new sensor.
            if (Device.IsPalladiomKeypad)
            {
                preference = Singleton<PreferenceManager>.Instance.GetPreference(PreferenceInfoType.Palladiom_ALD, PreferenceTypes.UnitPreference);
                if (preference != null)
                {
                    aldSetting = (bool)preference.PreferenceValue;
                } // if
            }
            else if (Device.IsPalladiomThermostat)
            {
                preference = Singleton<PreferenceManager>.Instance.GetPreference(PreferenceInfoType.PalladiomThermostat_ALD, PreferenceTypes.UnitPreference);
                if (preference != null)
                {
                    aldSetting = ((PreferenceEnumerations.PalladiomTStatAmbientLightOptions)preference.PreferenceValue) == PreferenceEnumerations.PalladiomTStatAmbientLightOptions.BasedOnAmbientLight;
                } // if
            }
            else if (Device.ModelInfo.IsGrafikTHybridKeypad())
            {
                aldSetting = true;  //ALD forced on for GrafikT Hybrid Keypad
            }

        } // InitializeDefaultValuesFromPreference

        /// <summary>
        /// Initialize Domain Object from Database
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Fields are assigned directly with events suppressed, bypassing SetPropertyInternal.
            // Loading therefore raises no changes and does not recompute the intensities, which
            // are taken from the row as saved.
            SuppressEvent = true;

            id = (UInt32)reader.GetUInt32("ALDSensorID");

            UInt32 whereUsedId = (UInt32)reader.GetNotNullUInt32("WhereUsedId");
            templateID = (UInt32)reader.GetUInt32("TemplateID");
            templateUsedID = (UInt32)reader.GetUInt32("TemplateUsedID");
            templateReferenceID = (UInt32)reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = (UInt32)reader.GetUInt32("TemplateInstanceNumber");
            SetWhereUsed(whereUsedId);

            name = reader.GetString("Name");
            sortOrder = (int)reader.GetNotNullInt32("SortOrder");

            // The parent's type is read from the row and handed to SetParent, which throws for
            // anything but a control-station device.
            ObjectType parentObjectType = (ObjectType)reader.GetUInt16("ParentDeviceType");
            SetParent(parentObjectType, reader.GetUInt32("ParentDeviceID"));

            aldSetting = (bool)reader.GetBool("ALDSetting");
            gain = (UInt16)reader.GetNotNullUInt16("Gain");
            intensityContrast = (byte)reader.GetByte("IntensityContrast");

            minStatusIntensityWithDbm = (UInt16)reader.GetNotNullUInt16("MinStatusIntensityWithDbm");
            backlightIntensityOffsetWithDBM = (UInt16)reader.GetNotNullUInt16("BacklightIntensityOffsetWithDBM");
            // The sensor is marked unchanged and cached only after every field is set; events are
            // re-enabled last.
            MarkOld();
            Cache.GetCache().Add(this);
            SuppressEvent = false;
        } // InitializeFromDatabase

        #endregion Novapro Database Fetch
        #region Novapro Domain Object Overrides

        /// <summary>
        /// Targets that are not ALDSensor are ignored. ALDSetting and IntensityContrast go through
        /// the setters, so a differing contrast also refreshes the target's derived intensities and
        /// marks it dirty. Gain also goes through its setter, so a differing gain marks the target
        /// dirty.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            var targetDomainObject = target as ALDSensor;
            if (targetDomainObject != null)
            {
                targetDomainObject.ALDSetting = ALDSetting;
                targetDomainObject.IntensityContrast = IntensityContrast;
                targetDomainObject.Gain = Gain;
            }
        }

        protected override void DeleteDescendants()
        {
        }

        /// <summary>
        /// Only ALDSetting is compared, so sensors that differ in gain or contrast still count as
        /// clones.
        /// </summary>
        protected override bool IsCloneOfInternal(DomainObjectBase targetDomainObject)
        {
            ALDSensor aldSensor = (ALDSensor)targetDomainObject;
            return (aldSensor.ALDSetting == this.ALDSetting);
        }

        /// <summary>
        /// Pre-validation runs first for every property. Each case returns the previous value and
        /// stores, notifies and marks dirty only on a real change. Values are unboxed with direct
        /// casts, so the boxed type must match exactly: an int passed for Gain or IntensityContrast
        /// throws InvalidCastException.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            Belridor.Gulliver.Infrastructure.BusinessRuleFramework.BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            object oldValue;

            switch (propertyName)
            {
                case "ALDSetting":
                    oldValue = ALDSetting;
                    if (aldSetting != (bool)propertyValue)
                    {
                        aldSetting = (bool)propertyValue;
                        RaisePropertyChangeAndMarkDirty("ALDSetting");
                    }
                    break;

                case "Gain":
                    oldValue = Gain;
                    if (gain != (UInt16)propertyValue)
                    {
                        gain = (UInt16)propertyValue;
                        RaisePropertyChangeAndMarkDirty("Gain");
                    }
                    break;

                case "IntensityContrast":
                    oldValue = IntensityContrast;
                    if (intensityContrast != (byte)propertyValue)
                    {
                        intensityContrast = (byte)propertyValue;
                        // The derived intensities are refreshed from the new contrast's map entry
                        // before the change event fires, so listeners see matching values. For
                        // example, changing contrast from 3 to 2 replaces both with the entry for
                        // 2.
                        backlightIntensityOffsetWithDBM = Singleton<IntensityContrastManagaer>.Instance.IntensityContrastMap[intensityContrast].BacklightIntensityOffsetWithDBM;
                        minStatusIntensityWithDbm = Singleton<IntensityContrastManagaer>.Instance.IntensityContrastMap[intensityContrast].MinStatusIntensityWithDbm;
                        RaisePropertyChangeAndMarkDirty("IntensityContrast");
                    }
                    break;

                default:
                    // Other property names fall through to the base class.
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return oldValue;
        }

        #endregion Novapro Domain Object Overrides
        #region Pro III Database Write

        /// <summary>
        /// Sealed, so derived types cannot change the written columns. The ID is always written;
        /// everything else is written only for an object that is not deleted.
        /// </summary>
        internal sealed override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", Id);

            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());

                // SetTemplateIDBasedOnParent runs before the four template columns are written.
                SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);

                writer.Write("ObjectType", (UInt16)ObjectType);

                writer.Write("ParentDeviceID", BelridorParent.Id);
                writer.Write("ParentDeviceType", (UInt16)(BelridorParent.ObjectType));

                writer.Write("SortOrder", SortOrder);
                writer.Write("Name", Name);

                // The same component number goes into both the processor column and the
                // communications-master column.
                writer.Write("ComponentNumberForProcessor", ComponentNumber);
                writer.Write("ComponentNumberInCommunicationsMaster", ComponentNumber);
                // A device with no communications master writes a null ID.
                if (CommunicationsMasterDevice != null)
                {
                    writer.Write("CommunicationsMasterDeviceID", CommunicationsMasterDevice.Id);
                }
                else
                {
                    writer.Write("CommunicationsMasterDeviceID", (int?)null);
                } // if-else

                writer.Write("ALDSetting", ALDSetting);
                writer.Write("Gain", Gain);
                writer.Write("IntensityContrastForGUI", IntensityContrast);
                // The derived intensities, widened to Int64 by their properties, are narrowed back
                // to uint for the writer.
                writer.Write("MinStatusIntensityWithDbm", (uint)MinimumStatusIntensityWithDbm);
                writer.Write("BacklightIntensityOffsetWithDBM", (uint)BacklightIntensityOffsetWithDbm);
            } // if
        } // WriteProperties       


        #endregion Pro III Database Write
        #region Pro III Database Fetch

        /// <summary>
        /// Given a reader read all object data for that object from the current reader and prepare object for use. Loads all objects found into memory.
        /// Returns when data has been read for all objects in read set provided.
        /// Post condition reader will have read all rows and be advanced to next view.
        /// </summary>
        /// <param name="reader">Reader that must have the view set for the object.</param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.DomainObject_FetchingFromDbFailed, new object[] { "reader" });
            }
            // Walks every remaining result set and every row in each. Each sensor not yet cached
            // is loaded and cached, and sensors already cached are left as they are.
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        } // LoadAllObjectsFromDB      

        /// <summary>
        /// Sets the parent of the ALD sensor.
        /// </summary>
        /// <param name="parentObjectType">Object type of the parent.</param>
        /// <param name="parentID">Id of the parent.</param>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            // A control-station parent is stored as a lazy reference resolved through
            // ControlStationDevice.Fetch when it is first needed. Any other parent type throws,
            // with both the parent type and this sensor's type in the error.
            if (parentObjectType == ObjectType.ControlStationDevice)
            {
                SetParent(new ReferenceLazyLoad<UInt32, Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType, DomainObjectBase>(
                    parentID, ControlStationDevice.Fetch));
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.DomainObject_InvalidParent, parentObjectType,
                    ObjectType);
            }
        }
        #endregion
        #region Object specific methods

        /// <summary>
        /// Collects the parent's processor IDs without duplicates, keeping first-seen order; for
        /// example, parent IDs 4, 7, 4 give 4, 7. When any IDs exist, the first one is passed as
        /// the third argument; with none, only this sensor's ID is recorded.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            Collection<uint> processorsToTransferUniqueList = new Collection<uint>();

            foreach (uint processorUnit in ((ProjectDomainObjectBase)BelridorParent).ProcessorsToTransferToIds)
            {
                if (!processorsToTransferUniqueList.Contains(processorUnit))
                {
                    processorsToTransferUniqueList.Add(processorUnit);
                }
            }

            if (processorsToTransferUniqueList.Count > 0)
            {
                ObjectToProcessorMap.Add(this, processorsToTransferUniqueList, processorsToTransferUniqueList[0]);
            }
            else
            {
                ObjectToProcessorMap.Add(this.Id);
            }
        }

        public override List<DatabaseIntegrityIssueDetail> CheckObjectIntegrityAndAttemptToFix()
        {
            // Association integrity checks and fixes are delegated entirely to the shared
            // resolver.
            return DomainObjectAssociationIntegrityIssueResolver.FixAssociationDatabaseIntegrity(this);
        }

        #endregion
    } // ALDSensor
} // Namespace
