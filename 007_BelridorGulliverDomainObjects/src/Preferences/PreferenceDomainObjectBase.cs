using System;
using System.Collections.ObjectModel;
using System.Text;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects.Preferences
{
    /// <summary>
    /// Base implementation of any domain object preference. They can be directly accessed via 
    /// DataModelController.GetSystem().GetChild(ObjectType.SystemPrefsHolder).HasChild(PreferenceIDs) and child can then
    /// be accessed using child.GetChild(PreferenceIDs)
    /// In case you intend to make a bulk set operation, you should avoid using direct SetProperty and instead use 
    /// PreferenceLoader.SetPreferenceValues. This will not only lock the DatabaseMutex the ensure that the same
    /// operation is not performed by other threads but also reduce the number of calls to database
    /// </summary>
    /// <remarks> 
    /// Each preference has a different domain object created on its own.
    /// PreferenceDomainObject for each preference loaded on the application start will added to cache
    /// and will be served quickly. for tone-flag files, preferences are only initialized when they call the
    /// Datamodel get and not added in cache. This helps to keep the memory foot print small at startup
    /// </remarks>
    public abstract class PreferenceDomainObjectBase : DomainObjectBase
    {
        static PreferenceDomainObjectBase()
        {
            ReadOnlySetPropertyRule.Create(typeof(PreferenceDomainObjectBase), "Name", I18NStringKey.I18NReadOnlyPropertyError);
            ValidatePreferenceValueRule.Create(typeof(PreferenceDomainObjectBase), "PreferenceValue", I18NStringKey.I18NValidationFailed);
        }

        protected PreferenceDomainObjectBase()
            : base()
        {
        }

        protected PreferenceDomainObjectBase(ObjectType objectType, PreferenceInfo prefInfo, object preferenceValue)
            : base(objectType, prefInfo.PreferenceName, null)
        {
            this.group = prefInfo.PreferenceGroup;
            this.preferenceValue = PreferenceUtilities.ParsePreferenceValue(Convert.ToString(preferenceValue, I18NManager.InvariantCulture), prefInfo.PreferenceValueType,
                prefInfo.FullEnumerationTypeString, false);
            this.preferenceInfo = prefInfo;
            this.Id = GenerateId();
            AddInCache();
            return;
        }

        protected string group;
        protected object preferenceValue;
        protected PreferenceInfo preferenceInfo;
        private uint idForProcessor;

        protected abstract void DBFetch(PreferenceInfo prefInfo);

        /// <summary>
        /// Get method for Group
        /// </summary>
        public string Group
        {
            get
            {
                return this.group;
            }
            protected set
            {
                this.group = value;
            }
        }

        /// <summary>
        /// Get/Set method for PreferenceValue
        /// The value is validated by the business rules registered for this property, on the basis of
        /// the data type and the min/max constraints recorded in its PreferenceInfo
        /// </summary>
        public object PreferenceValue
        {
            get
            {
                return this.preferenceValue;
            }
            set
            {
                this.SetProperty("PreferenceValue", value);
            }
        }

        /// <summary>
        /// PreferenceInfo defines the nature of a preference and the MetaData around a preference
        /// 
        /// </summary>
        public PreferenceInfo PreferenceInfo
        {
            get
            {
                return this.preferenceInfo;
            }
        }

        /// <summary>
        /// A preference defined inside preferenceList contains an id, which is used to build
        /// a preference domain object. This id is unique for the entire system. There may 
        /// be instances when the processor wants a unique id within itself. For those cases 
        /// this id is used.
        /// </summary>
        public uint IdForProcessor
        {
            get
            {
                if (0 == idForProcessor)
                {
                    if (this.ObjectType == ObjectType.PresetFadeHoldTime || this.ObjectType == ObjectType.PresetTintTime)
                    {
                        idForProcessor = IdFetcherWrapper.NextId();
                    }
                }
                return idForProcessor;
            }
        }

        public override int SortOrder
        {
            get
            {
                if (this.preferenceInfo is not null)
                    return this.preferenceInfo.SortOrder;

                return 0;
            }
        }

        public string GetPreferenceValueAsString()
        {
            object value = this.PreferenceValue;
            return value is null ? string.Empty : value.ToString()!;
        }

        protected virtual void InitializeFromDatabase(IBelridorDataReader reader, PreferenceInfo prefInfo)
        {
            this.SuppressEvent = true;
            string value = reader.GetNotNullString("PreferenceValue");
            this.preferenceValue = PreferenceUtilities.ParsePreferenceValue(value, prefInfo.PreferenceValueType,
                prefInfo.FullEnumerationTypeString, false);
            this.InitializeFromDatabase(reader);

            this.preferenceInfo = prefInfo;
            this.MarkOld();
            this.SuppressEvent = false;
            this.AddInCache();
            return;
        }

        /// <summary>
        /// in case of tone/flag files, preferences are not added to cache. This method is overrided and made
        /// public by a subclass of PreferenceDomain since domain object framework has only sunset preference at the 
        /// top of the tree, rest all are accessed through it.
        /// </summary>
        protected virtual void AddInCache()
        {
            Cache.GetCache().Add(this);
        }

        protected virtual uint GenerateId()
        {
            return PreferenceInfo.Id;
        }

        public static bool IsValidValue(object prefValue, PreferenceInfo prefInfo)
        {
            if ((prefValue is null) && (!prefInfo.PreferenceValueType.IsNullable()))
            {
                return false;
            }

            bool valueIsValid = false;
            switch (prefInfo.PreferenceValueType)
            {
                case PreferenceValueTypes.Decimal: // Only float is supported for now
                    valueIsValid = prefValue is float &&
                        (!prefInfo.MinValue.HasValue || (float)prefValue >= prefInfo.MinValue.Value) &&
                        (!prefInfo.MaxValue.HasValue || (float)prefValue <= prefInfo.MaxValue.Value);
                    break;
                case PreferenceValueTypes.Flag:
                    {
                        Type type = Type.GetType(prefInfo.FullEnumerationTypeString)!;
                        valueIsValid = IsValidCombinationValue(type, prefValue);
                    }
                    break;
                case PreferenceValueTypes.Enumeration:
                    {
                        Type type = Type.GetType(prefInfo.FullEnumerationTypeString)!;
                        valueIsValid = prefValue.GetType() == type && Enum.IsDefined(type, prefValue);
                        break;
                    }
                case PreferenceValueTypes.String:
                    valueIsValid = (prefValue is string);
                    break;
                case PreferenceValueTypes.Int32:

                    //varied min max values are required for this presets control preferences. So individually validating them.
                    if ((prefInfo.Id > 144U) ||    // Tune+ preferences are numeric. This related to Sunset bugs
                         prefInfo.Id == 132U ||    //PresetTints
                         prefInfo.Id == 709U ||    //PresetFadeHoldTime
                         prefInfo.Id == 710U ||    //PresetTintTime
                         prefInfo.Id == 134U)      //PresetBlinkTimeSeconds
                    {
                        valueIsValid = prefValue is int &&
                        (!prefInfo.MinValue.HasValue || (int)prefValue >= prefInfo.MinValue.Value) &&
                        (!prefInfo.MaxValue.HasValue || (int)prefValue <= prefInfo.MaxValue.Value);
                    }
                    else
                    {
                        valueIsValid = prefValue is int;
                    }

                    break;
                case PreferenceValueTypes.UInt64:
                    valueIsValid = prefValue is ulong &&
                     (!prefInfo.MinValue.HasValue || (float)(ulong)prefValue >= prefInfo.MinValue.Value) &&
                     (!prefInfo.MaxValue.HasValue || (float)(ulong)prefValue <= prefInfo.MaxValue.Value);
                    break;
                case PreferenceValueTypes.Bool:
                    valueIsValid = (prefValue is bool);
                    break;
                case PreferenceValueTypes.BoolNullable:
                    valueIsValid = (prefValue is null || prefValue is bool);
                    break;
                case PreferenceValueTypes.DateTimeNullable:
                    valueIsValid = (prefValue is null || prefValue is DateTime);
                    break;
            }

            return valueIsValid;
        }

        private static bool IsValidCombinationValue(Type enumType, object prefValue)
        {
            if (prefValue.GetType() != enumType)
            {
                return false;
            }

            ulong enumValue2UInt64;

            ulong prefValueUInt64 = 0;
            Array values = Enum.GetValues(enumType);
            ulong prefValue2UInt64 = Convert.ToUInt64(prefValue);
            foreach (var val in values)
            {
                enumValue2UInt64 = Convert.ToUInt64(val);
                if ((prefValue2UInt64 & enumValue2UInt64) == enumValue2UInt64)
                {
                    prefValueUInt64 |= enumValue2UInt64;
                }
            }

            return (prefValueUInt64 == prefValue2UInt64);
        }

        /// <summary>
        /// PreferenceDomainObject initializes itself using this method from the PreferenceDataSet. initialize from
        /// database only calls base version, since preferences dont contain any column in their table
        /// </summary>
        /// <param name="reader"></param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.id = reader.GetNotNullUInt32("PreferenceID");
            string prefName = reader.GetString("PreferenceName")!;
            if (!string.IsNullOrEmpty(prefName))
            {
                this.name = prefName;
            }

            string prefgroup = reader.GetString("PreferenceGroup")!;
            if (!string.IsNullOrEmpty(prefgroup))
            {
                this.group = prefgroup;
            }
            return;
        }

        /// <summary>
        /// Used in case of setting 'PreferenceValue'.
        /// Based on PreferenceInfo, it records the changes in its property.
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        /// <returns></returns>
        public override object? SetPropertyInternal(string propertyName, object propertyValue)
        {
            //RuleManager is responsibel for calling preset rules for this property
            BusinessRuleManager.GetInstance().PreValidate(typeof(PreferenceDomainObjectBase), this, propertyName, propertyValue);

            if (propertyName == "PreferenceValue")
            {
                object oldValue = this.PreferenceValue;
                if (!(Equals(this.preferenceValue, propertyValue)))
                {
                    this.preferenceValue = PreferenceUtilities.ParsePreferenceValue(Convert.ToString(propertyValue, I18NManager.InvariantCulture),
                        this.PreferenceInfo.PreferenceValueType, this.PreferenceInfo.FullEnumerationTypeString, true);
                    this.RaisePropertyChangeAndMarkDirty("PreferenceValue");
                }
                return oldValue;
            }
            else
            {
                return base.SetPropertyInternal(propertyName, propertyValue);
            }
        }

        protected override void DeleteDescendants()
        { }

        /// <summary>
        /// Used by clone/writeproperties etc system function to copy the properties of this object on another object
        /// </summary>
        /// <param name="visitor">The visitor to handle the writes</param>
        internal override void WriteProperties(IWriter visitor)
        {
            //These nodes are required in all cases when we actually write the entire object to the processor or to the disk.
            visitor.Write("Id", Id);

            //No need to write properties of cloned dirty object
            if (IsDeleted)
            {
                return;
            }

            visitor.Write("ObjectType", (ushort)ObjectType);
            visitor.Write("IdForProcessor", IdForProcessor);
            visitor.Write("Group", Group);
            visitor.Write("Name", Name);
            visitor.Write("PreferenceValue", Convert.ToString(PreferenceValue, I18NManager.InvariantCulture));
            return;
        }

        #region Methods not used in PreferenceDomainObjectBase

        public override void CompileProcessorsToTransferTo()
        {
            throw new BelridorException(I18NStringKey.I18NPREFPROCESSORCOMPILERERROR, ObjectType.ToString());
        }

        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType)
        {
            throw new BelridorException(I18NStringKey.I18NPrefCreationErrorNewChild);
        }

        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index)
        {
            throw new BelridorException(I18NStringKey.I18NPrefCreationErrorNewChild);
        }

        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index, string name)
        {
            throw new BelridorException(I18NStringKey.I18NPrefCreationErrorNewChild);
        }

        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name)
        {
            throw new BelridorException(I18NStringKey.I18NPrefCreationErrorNewChild);
        }

        internal override void MoveChildInternal(DomainObjectBase child)
        {
            throw new BelridorException(I18NStringKey.I18NPrefCreationErrorMoveToIndex);
        }

        internal override void MoveChildInternal(DomainObjectBase child, int index)
        {
            throw new BelridorException(I18NStringKey.I18NPrefCreationErrorMoveToIndex);

        }

        internal override void OnBelridorListChanged<C>(ReadOnlyCollection<C> sender, string listName, BelridorListChangedType belridorListChangedType, int index, IDomainObject objectAffected)
        {
            throw new BelridorException(I18NStringKey.I18NPrefCreationErrorListChanged);
        }

        protected override void DeleteInternal()
        {
            throw new BelridorException(I18NStringKey.I18NPrefCreationErrorDelete);
        }

        public override bool CanBeDeletedExternally()
        {
            return false;
        }

        internal override void DeleteChild()
        {
            throw new BelridorException(I18NStringKey.I18NPrefCreationErrorDelete);
        }

        public override void SetParent(ReferenceLazyLoad<uint, ObjectType, DomainObjectBase> belridorParent)
        {
            throw new BelridorException(I18NStringKey.I18NPrefCreationErrorSetParentUsingRef);
        }

        /// <summary>
        /// All preferences lie inside tree of SystemPrefsHolder, hence their directly assignment is restricted.
        /// They need to be added explicity to PreferenceHolder using AddChild method. This way they are not added to 
        /// global cache of preferences, which is reserved for preferences within SystemPrefsHolder tree.
        /// checkout TonePlusSettingsDomainObject's AddChild method for example.
        /// </summary>
        public override DomainObjectBase BelridorParent
        {
            internal set
            {
                throw new BelridorException(I18NStringKey.I18NPrefCreationErrorSetParent);
            }
        }

        /// <summary>
        /// See docs on BelridorParent, everything there applies to this as well
        /// </summary>
        public override Belridor.Gulliver.Infrastructure.DomainObjectFramework.IDomainObjectList ParentList
        {
            get
            {
                throw new BelridorException(I18NStringKey.I18NPrefCreationErrorSetParent);
            }
            internal set
            {
                throw new BelridorException(I18NStringKey.I18NPrefCreationErrorSetParent);
            }
        }
        #endregion
    }
}
