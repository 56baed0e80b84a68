/*
 * Holds the light-output settings of an emitter whose parent is either an enclosure device or a
 * smart lamp: two brightness trims, a minimum brightness and a power-on state. It also holds a
 * PowerOnLevel object that exists only while that state is FixedLevel. Property writes go through
 * SetProperty into SetPropertyInternal, which pre-validates, stores the value and marks the object
 * dirty. Changes inside PowerOnLevel are forwarded by an event handler, so they also mark this
 * object dirty. Instances come from Create when new, or from FetchInternal, which checks the
 * delete manager and the cache before reading a row.
 */
using System.Linq;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;

namespace Belridor.Gulliver.DomainObjects
{
    public class DeviceEmitterProperties : ProjectDomainObjectBase
    {
        private ushort highEndBrightnessTrim;
        private ushort lowEndBrightnessTrim;
        private ushort minimumBrightness;
        private PowerOnStateLevel powerOnStateType;
        /// <summary>
        /// Null unless powerOnStateType is FixedLevel. SetPowerOnStateType and
        /// InitializeFromDatabase create it and subscribe to its change event; SetPowerOnStateType
        /// and DeleteInternal unsubscribe and dispose it.
        /// </summary>
        private PowerOnLevel powerOnLevel;

        /// <summary>
        /// Used only by FetchInternal for objects that are about to be filled from a database row,
        /// so it sets the object type but applies no defaults.
        /// </summary>
        private DeviceEmitterProperties()
        {
            ObjectType = Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.DeviceEmitterProperties;
        }

        /// <summary>
        /// Reached through Create, which is how new, unsaved objects are made.
        /// </summary>
        private DeviceEmitterProperties(string name, ProjectDomainObjectBase belridorParent)
            : base(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.DeviceEmitterProperties, name, belridorParent)
        {
            // Assigned through the property so the change runs SetPropertyInternal. The setter
            // only acts when the default differs from the field's zero value; when it does and the
            // default is FixedLevel, a PowerOnLevel with default values is created.
            PowerOnStateType = DomainUtilityFunctions.GetDefaultPowerOnState();
        }

        public ushort HighEndBrightnessTrim
        {
            get { return highEndBrightnessTrim; }
            set
            {
                // Equal values skip SetProperty, so rewriting the current value raises no change
                // event and does not mark the object dirty; the next two setters work the same
                // way.
                if (value != highEndBrightnessTrim)
                {
                    SetProperty(nameof(HighEndBrightnessTrim), value);
                }
            }
        }

        public ushort LowEndBrightnessTrim
        {
            get { return lowEndBrightnessTrim; }
            set
            {
                if (value != lowEndBrightnessTrim)
                {
                    SetProperty(nameof(LowEndBrightnessTrim), value);
                }
            }
        }

        public ushort MinimumBrightness
        {
            get { return minimumBrightness; }
            set
            {
                if (value != minimumBrightness)
                {
                    SetProperty(nameof(MinimumBrightness), value);
                }
            }
        }

        public PowerOnStateLevel PowerOnStateType
        {
            get { return powerOnStateType; }
            set
            {
                if (value != this.PowerOnStateType)
                {
                    SetProperty(nameof(PowerOnStateType), value);
                }
            }
        }

        /// <summary>
        /// Read-only: a new level object appears only when PowerOnStateType changes. Callers edit
        /// its members, and those edits reach this object through the forwarded change event.
        /// </summary>
        public PowerOnLevel PowerOnLevel
        {
            get { return this.powerOnLevel; }
        }

        public override int SortOrder
        {
            get
            {
                return sortOrder;
            }

            // The internal setter raises a change notification only; unlike the other properties
            // it does not call RaisePropertyChangeAndMarkDirty.
            internal set
            {
                if (sortOrder != value)
                {
                    sortOrder = value;
                    OnPropertyChanged(nameof(SortOrder));
                }
            }
        }

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Runs before any field is assigned, so business rules see the proposed value while
            // the old value is still in place.
            Belridor.Gulliver.Infrastructure.BusinessRuleFramework.BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            object oldValue = null;

            // Each case returns the previous value; names not listed here fall through to the base
            // implementation.
            switch (propertyName)
            {
                case nameof(HighEndBrightnessTrim):
                    oldValue = this.highEndBrightnessTrim;
                    // The cast unboxes, so the value must be a boxed ushort; any other boxed type
                    // throws InvalidCastException.
                    this.highEndBrightnessTrim = (ushort)propertyValue;
                    RaisePropertyChangeAndMarkDirty(nameof(HighEndBrightnessTrim));
                    break;
                case nameof(LowEndBrightnessTrim):
                    oldValue = this.lowEndBrightnessTrim;
                    this.lowEndBrightnessTrim = (ushort)propertyValue;
                    RaisePropertyChangeAndMarkDirty(nameof(LowEndBrightnessTrim));
                    break;
                case nameof(MinimumBrightness):
                    oldValue = this.minimumBrightness;
                    this.minimumBrightness = (ushort)propertyValue;
                    RaisePropertyChangeAndMarkDirty(nameof(MinimumBrightness));
                    break;
                case nameof(PowerOnStateType):
                    oldValue = this.PowerOnStateType;
                    // Passes true, so switching to FixedLevel through a property set fills the new
                    // PowerOnLevel with defaults; the copy path passes false instead.
                    this.SetPowerOnStateType((PowerOnStateLevel)propertyValue, true);
                    break;
                default:
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return oldValue;
        }

        /// <summary>
        /// Switching to FixedLevel always builds a fresh PowerOnLevel tied to this object's
        /// control-type and CCT-range callbacks. Any other state unsubscribes, disposes and drops
        /// the current level. Both property names are raised at the end because PowerOnLevel
        /// changes whenever the state does.
        /// </summary>
        private void SetPowerOnStateType(PowerOnStateLevel newPowerOnStateType, bool setDefaultValuesForPowerOnLevel)
        {
            this.powerOnStateType = newPowerOnStateType;

            if (this.powerOnStateType == PowerOnStateLevel.FixedLevel)
            {
                // Passes method groups rather than values, so the level object can ask for the
                // control type and CCT limits at the time it needs them.
                this.powerOnLevel = new PowerOnLevel(this.GetControlTypeOfConnectedLoad, this.GetMinCCT, this.GetMaxCCT);
                if (setDefaultValuesForPowerOnLevel)
                {
                    // Defaults are applied before subscribing, so setting them does not fire the
                    // forwarding handler.
                    SetDefaultPropertiesForPowerOnLevel();
                }
                this.powerOnLevel.PropertyChanged += OblaniaLightLevel_PropertyChanged;
            }
            else if (this.powerOnLevel != null)
            {
                this.powerOnLevel.PropertyChanged -= OblaniaLightLevel_PropertyChanged;
                this.PowerOnLevel.Dispose();
                this.powerOnLevel = null;
            }

            RaisePropertyChangeAndMarkDirty(nameof(PowerOnStateType));
            RaisePropertyChangeAndMarkDirty(nameof(PowerOnLevel));
        }

        /// <summary>
        /// Only Enclosure and SmartLampBase parents are handled, each through a lazy reference
        /// built with the matching Fetch method; any other type makes no SetParent call.
        /// </summary>
        protected override void SetParent(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType parentObjectType, uint? parentID)
        {
            switch (parentObjectType)
            {
                case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Enclosure:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, EnclosureDevice.Fetch));
                    break;
                case Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.SmartLampBase:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, SmartLamp.Fetch));
                    break;
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed while the fields are filled and the earlier flag is restored
            // at the end, so loading raises no change notifications.
            bool tmpSuppressEvent = this.SuppressEvent;
            this.SuppressEvent = true;

            // .Value throws InvalidOperationException if the Id column is null.
            this.id = reader.GetUInt32("Id").Value;
            this.name = reader.GetNotNullString("Name");
            // Init parent.
            uint parentID = reader.GetNotNullUInt32("ParentID");
            Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType parentType = (Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType)reader.GetNotNullUInt32("ParentType");
            SetParent(parentType, parentID);

            // Init the properties.
            this.highEndBrightnessTrim = reader.GetNotNullUInt16("HighEndBrightnessTrim");
            this.lowEndBrightnessTrim = reader.GetNotNullUInt16("LowEndBrightnessTrim");
            this.minimumBrightness = reader.GetNotNullUInt16("MinimumBrightness");
            // Read as a nullable byte; .Value throws if the column is null.
            this.powerOnStateType = (PowerOnStateLevel)reader.GetNullableByte("PowerOnStateType").Value;

            // Assigned directly rather than through SetPowerOnStateType, so no defaults are
            // applied and the level's values come from the same row.
            if (this.powerOnStateType == PowerOnStateLevel.FixedLevel)
            {
                this.powerOnLevel = new PowerOnLevel(this.GetControlTypeOfConnectedLoad, this.GetMinCCT, this.GetMaxCCT);
                this.powerOnLevel.InitializeFromDatabase(reader);
                this.powerOnLevel.PropertyChanged += OblaniaLightLevel_PropertyChanged;
            }

            // Called only after every field is filled, so the object is treated as loaded rather
            // than new.
            this.MarkOld();

            this.xid = reader.GetString("Xid");

            // Rows without an Xid get one generated here.
            if (this.xid == null)
            {
                this.generateXID(true);
            }

            // Once cached, later FetchInternal calls for this ID return this instance instead of
            // reading the database again.
            Cache.GetCache().Add(this);
            this.SuppressEvent = tmpSuppressEvent;
        }

        internal static DeviceEmitterProperties Create(string name, ProjectDomainObjectBase belridorParent)
        {
            return new DeviceEmitterProperties(name, belridorParent);
        }

        internal override void WriteProperties(IWriter writer)
        {
            // Id is written even for deleted objects; all other columns are written only when the
            // object is not deleted.
            writer.Write("Id", this.Id);
            if (!IsDeleted)
            {
                writer.Write("Name", this.Name);
                writer.Write("ParentID", this.BelridorParent.Id);
                writer.Write("HighEndBrightnessTrim", this.highEndBrightnessTrim);
                writer.Write("LowEndBrightnessTrim", this.lowEndBrightnessTrim);
                writer.Write("MinimumBrightness", this.minimumBrightness);
                writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
                writer.Write("PowerOnStateType", (byte)this.powerOnStateType);
                // Both branches write the power-on level columns, null-valued when there is no
                // level, so every row carries the same set of columns.
                if (this.PowerOnLevel != null)
                {
                    this.powerOnLevel.WriteProperties(writer);
                }
                else
                {
                    PowerOnLevel.WriteNullProperties(writer);
                }
                writer.Write("Xid", this.Xid);
            }
        }

        /// <summary>
        /// Walks every row of every result set. Objects that are already cached are left unchanged,
        /// because FetchInternal returns the cached instance.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ParameterCannotBeNull, "reader");
            }
            do
            {
                while (reader.Read())
                {
                    DeviceEmitterProperties.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }

        internal static DeviceEmitterProperties CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(reader.GetUInt32("Id").Value, reader);
        }

        public static DeviceEmitterProperties Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Objects queued in the DeleteManager return null and a cached instance is returned as is.
        /// Otherwise a new object is filled, by querying with id when reader is null or from the
        /// reader's current row. Every non-null result passes through ValidateAndReturn.
        /// </summary>
        private static DeviceEmitterProperties FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Do not return objects that are in the DeleteManager.
            if (DeleteManager.IsContained(ObjectType.DeviceEmitterProperties, id))
            {
                return null;
            }

            DeviceEmitterProperties obj = Cache.GetCache().Get(ObjectType.DeviceEmitterProperties, id) as DeviceEmitterProperties;

            // Not in the cache.
            if (obj == null)
            {
                obj = new DeviceEmitterProperties();

                if (reader == null)
                {
                    obj.DBFetch(id);
                }
                else
                {
                    obj.InitializeFromDatabase(reader);
                }
            }
            return ValidateAndReturn(obj);
        }

        /// <summary>
        /// When the query returns no row, the object keeps the state set by the parameterless
        /// constructor.
        /// </summary>
        private void DBFetch(uint id)
        {
            using (IDBProvider dataAccess = DataAccessManager.NewProjectProvider("sel_DeviceEmitterProperties"))
            {
                dataAccess.Add("@Id", id);
                IBelridorDataReader reader = dataAccess.ExecuteReader();
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Left empty: there are no descendant objects to delete, and the power-on level is
        /// released in DeleteInternal instead.
        /// </summary>
        protected override void DeleteDescendants()
        {
        }

        protected override void DeleteInternal()
        {
            // Unsubscribes before disposing, so the disposed level can no longer mark this object
            // dirty; the base class then finishes the delete.
            if (this.PowerOnLevel != null)
            {
                this.powerOnLevel.PropertyChanged -= OblaniaLightLevel_PropertyChanged;
                this.PowerOnLevel.Dispose();
            }
            base.DeleteInternal();
        }

        /// <summary>
        /// Aligns the target's power-on state first, passing false because the copy that follows
        /// overwrites any defaults. When the state is FixedLevel, this object's level values are
        /// then copied into the target's level.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            var castTarget = ((DeviceEmitterProperties)target);

            if (castTarget.PowerOnStateType != this.PowerOnStateType)
            {
                castTarget.SetPowerOnStateType(this.PowerOnStateType, false);
            }

            if (castTarget.PowerOnStateType == PowerOnStateLevel.FixedLevel)
            {
                this.PowerOnLevel.CopySingleChildPropertyInternal(castTarget.PowerOnLevel);
            }
        }

        /// <summary>
        /// Reads the component number from the parent's model information; parents other than
        /// Enclosure or SmartLampBase throw BelridorException.
        /// </summary>
        internal uint GetComponentNumber()
        {
            switch (BelridorParent.ObjectType)
            {
                case ObjectType.Enclosure:
                    return ((DomainDeviceBase)BelridorParent).ModelInfo.EnclosureDeviceInfo.DeviceEmitterPropertiesInfo.ComponentNumber;
                case ObjectType.SmartLampBase:
                    return ((SmartLampBase)BelridorParent).SmartLampInfo.DeviceEmitterPropertiesInfo.ComponentNumber;
                default:
                    throw new BelridorException("Parent ObjectType is not valid");
            }
        }

        /// <summary>
        /// Intensity is always set to 100. CCOSsi also gets the default CCT and auto vibrancy,
        /// while CCX2, CoveCCX and Nova get the default CCT only; any other control type keeps just
        /// the intensity.
        /// </summary>
        private void SetDefaultPropertiesForPowerOnLevel()
        {

            // Set a default PowerOn Level
            this.powerOnLevel.IntensityLevel = 100;

            switch (this.GetControlTypeOfConnectedLoad())
            {
                case ControlType.CCOSsi:
                    {
                        this.powerOnLevel.ColorTemperature = Utilities.DefaultPowerOnLevelCCT;
                        this.powerOnLevel.IsAutoVibrancyOn = true;
                        break;
                    }
                case ControlType.CCX2:
                case ControlType.CoveCCX:
                case ControlType.Nova:
                    {
                        this.powerOnLevel.ColorTemperature = Utilities.DefaultPowerOnLevelCCT;
                        break;
                    }
            }
        }

        /// <summary>
        /// Starts from CCOSsi, which is what parent types other than Enclosure and SmartLampBase
        /// return. An enclosure reports the zone control type of its first assigned zonable, or
        /// Undefined when none are assigned. For example, an enclosure with no zonables yields
        /// Undefined, so SetDefaultPropertiesForPowerOnLevel sets only the intensity.
        /// </summary>
        public ControlType GetControlTypeOfConnectedLoad()
        {
            ControlType controlType = ControlType.CCOSsi;
            switch (BelridorParent.ObjectType)
            {
                case ObjectType.Enclosure:
                    {
                        EnclosureDevice parent = BelridorParent as EnclosureDevice;

                        if (parent.GetAssignedZonables().Any())
                        {
                            controlType = parent.GetAssignedZonables().Select(z => z.AssociatedZone.ControlType).First();
                        }
                        else
                        {
                            controlType = ControlType.Undefined;
                        }
                        break;
                    }
                case ObjectType.SmartLampBase:
                    controlType = (BelridorParent as SmartLamp).ControlType;
                    break;
            }
            return controlType;
        }

        /// <summary>
        /// Re-raises each property name coming from the power-on level on this object and marks it
        /// dirty, so edits to the level are saved with this object.
        /// </summary>
        private void OblaniaLightLevel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChangeAndMarkDirty(e.PropertyName);
        }

        /// <summary>
        /// The CCT range comes from the smart lamp's emitter; parents that are not a SmartLamp fall
        /// back to 1400 here and 10000 in GetMaxCCT.
        /// </summary>
        private int GetMinCCT()
        {
            var smartLamp = BelridorParent as SmartLamp;
            return smartLamp == null ? 1400 : smartLamp.Emitter.PhysicalLowEnd;
        }

        private int GetMaxCCT()
        {
            var smartLamp = BelridorParent as SmartLamp;
            return smartLamp == null ? 10000 : smartLamp.Emitter.PhysicalHighEnd;
        }
    }
}
