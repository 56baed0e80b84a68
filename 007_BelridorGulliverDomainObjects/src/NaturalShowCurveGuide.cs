/*
 * Holds one curve guide of a natural show, which is the allowed intensity, colour-temperature and
 * vibrancy range for one assigned area or zone. A guide is either built new from the parent show's
 * template defaults or rebuilt from a database row, and then kept in the shared cache so later
 * fetches of the same id return the same instance. Property setters go through
 * SetPropertyInternal, where the rules registered in the static constructor are checked before a
 * field changes. The guide listens to its assigned object and deletes itself when that object is
 * deleted or when a zone stops supporting natural show programming.
 */
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.ComponentModel;

namespace Belridor.Gulliver.DomainObjects
{
    public class NaturalShowCurveGuide : ProjectDomainObjectBase
    {
        #region Private Variables
        /// <summary>
        /// Null when the parent show does not affect intensity; SetDefaultIntensity always sets or
        /// clears both intensity bounds together.
        /// </summary>
        uint? minIntensity;
        uint? maxIntensity;
        uint minCCT;
        uint maxCCT;
        bool autoVibrancy;
        /// <summary>
        /// Null while auto vibrancy is on; a fixed value is kept only when AutoVibrancy is false.
        /// </summary>
        uint? vibrancy;
        /// <summary>
        /// Built from a stored id and object type on load, where InitializeFromDatabase picks
        /// Area.Fetch or Zone.Fetch as the loader, or built around the object passed to the private
        /// setter.
        /// </summary>
        ReferenceLazyLoad<uint, ObjectType, AssignableObjectBase> assignableObject;
        #endregion

        #region RangeValidation Constructor
        /// <summary>
        /// Registers validation rules once per type. Intensity must stay within 1–100, CCT within
        /// 1400–10000 kelvin and Vibrancy within 0–100. The four min/max properties also get a
        /// high/low rule with their own localized message key, but Vibrancy does not. These
        /// property names must match the strings passed to SetProperty and the case labels in
        /// SetPropertyInternal.
        /// </summary>
        static NaturalShowCurveGuide()
        {
            RangeValidationRules<uint>.Create(typeof(NaturalShowCurveGuide), "MinIntensity", 1, 100);
            RangeValidationRules<uint>.Create(typeof(NaturalShowCurveGuide), "MaxIntensity", 1, 100);
            RangeValidationRules<uint>.Create(typeof(NaturalShowCurveGuide), "MinCCT", 1400, 10000);
            RangeValidationRules<uint>.Create(typeof(NaturalShowCurveGuide), "MaxCCT", 1400, 10000);
            RangeValidationRules<uint>.Create(typeof(NaturalShowCurveGuide), "Vibrancy", 0, 100);
            NaturalShowCurveGuideHighLowValidationRule.Create(typeof(NaturalShowCurveGuide), "MinIntensity", I18NStringKey.NaturalShowCurveGuideMinIntensity);
            NaturalShowCurveGuideHighLowValidationRule.Create(typeof(NaturalShowCurveGuide), "MaxIntensity", I18NStringKey.NaturalShowCurveGuideMaxIntensity);
            NaturalShowCurveGuideHighLowValidationRule.Create(typeof(NaturalShowCurveGuide), "MinCCT", I18NStringKey.NaturalShowCurveGuideMinCCT);
            NaturalShowCurveGuideHighLowValidationRule.Create(typeof(NaturalShowCurveGuide), "MaxCCT", I18NStringKey.NaturalShowCurveGuideMaxCCT);
        }
        #endregion

        #region Public Properties
        public uint? MinIntensity
        {
            get { return minIntensity; }
            set { SetProperty("MinIntensity", value); }
        }

        public uint? MaxIntensity
        {
            get { return maxIntensity; }
            set { SetProperty("MaxIntensity", value); }
        }

        public uint MinCCT
        {
            get { return minCCT; }
            set { SetProperty("MinCCT", value); }
        }

        public uint MaxCCT
        {
            get { return maxCCT; }
            set { SetProperty("MaxCCT", value); }
        }

        public bool AutoVibrancy
        {
            get { return autoVibrancy; }
            set 
            {
                if (autoVibrancy != value)
                {
                    SetProperty("AutoVibrancy", value);
                }
            }
        }

        public uint? Vibrancy
        {
            get { return vibrancy; }
            set { SetProperty("Vibrancy", value); }
        }

        public AssignableObjectBase AssignableObject
        {
            get
            {
                // The value comes from the reference set up either in the setter below or in
                // InitializeFromDatabase.
                return assignableObject.Value;
            }
            private set
            {
                // The first assignment wraps the object in a new reference. Later assignments
                // replace the value and mark the guide dirty only when the object differs, so
                // assigning the same object again raises no change.
                if (assignableObject == null)
                {
                    assignableObject = new ReferenceLazyLoad<uint, ObjectType, AssignableObjectBase>(value);
                    RaisePropertyChangeAndMarkDirty("AssignableObject");
                }
                else if (assignableObject.Value != value)
                {
                    assignableObject.Value = value;
                    RaisePropertyChangeAndMarkDirty("AssignableObject");
                }

                // Runs on every assignment, even one that changes nothing; the hook removes the
                // handler before adding it, so it is never attached twice.
                HookAssignableObjectPropertyChange();
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Used only by FetchInternal, which fills the empty object from the database.
        /// </summary>
        private NaturalShowCurveGuide() :
            base()
        {
            ObjectType = ObjectType.NaturalShowCurveGuide;
        }

        /// <summary>
        /// AssignableObject is set first so that the change handler is hooked. Defaults are then
        /// copied from the parent show's template, and SetDefaultIntensity reads BelridorParent as
        /// the NaturalShow handed to the base constructor.
        /// </summary>
        private NaturalShowCurveGuide(string name, NaturalShow belridorParent, AssignableObjectBase assignableObject) :
            base(ObjectType.NaturalShowCurveGuide, name, belridorParent)
        {
            AssignableObject = assignableObject;
            SetDefaultParameters(belridorParent.AssociatedNaturalShowTemplate);
        }
        #endregion

        #region Factory Methods
        internal static NaturalShowCurveGuide Create(string name, NaturalShow belridorParent, AssignableObjectBase assignableObject)
        {
            // Only the assigned object is checked; a null name or parent is passed on unchanged.
            if (assignableObject == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidParameterCedBase, new object[] { typeof(NaturalShowCurveGuide).ToString() });
            }

            NaturalShowCurveGuide naturalShowCurveGuide = new NaturalShowCurveGuide(name, belridorParent, assignableObject);
                        
            return naturalShowCurveGuide;
        }

        internal static NaturalShowCurveGuide CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The id column must be non-null, because .Value is read directly.
            return FetchInternal(reader.GetUInt32("NaturalShowCurveGuideID").Value, reader);
        }

        static NaturalShowCurveGuide FetchInternal(uint id, IBelridorDataReader reader)
        {
            // An id queued for deletion yields null instead of an object, so callers skip null
            // results.
            if (DeleteManager.IsContained(ObjectType.NaturalShowCurveGuide, id))
            {
                return null;
            }

            // A cache hit is returned as it is, without reading the row again.
            NaturalShowCurveGuide naturalShowCurveGuide = Cache.GetCache().Get(ObjectType.NaturalShowCurveGuide, id) as NaturalShowCurveGuide;

            if (naturalShowCurveGuide == null)
            {
                naturalShowCurveGuide = new NaturalShowCurveGuide();
                // With no reader, the row is queried by id; otherwise the reader's current row is
                // used.
                if (reader == null)
                {
                    naturalShowCurveGuide.DBFetch(id);
                }
                else
                {
                    naturalShowCurveGuide.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(naturalShowCurveGuide);
        }

        internal static NaturalShowCurveGuide Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// If the query returns no row, InitializeFromDatabase does not run, so the object is
        /// neither filled nor added to the cache.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_NaturalShowCurveGuide"))
            {
                dbProvider.Add("@InpNaturalShowCurveGuideID", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.CedBaseInvalidDBDataReader, new object[] { "reader" });
            }
            // Walks every result set of the reader and turns each row into a cached guide.
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }

        internal static void LoadNaturalShowCurveGuides(IAssignableObject assignableObject)
        {
            // The argument must be a DomainObjectBase, because IsNew and Id are read from the cast
            // result.
            DomainObjectBase assignableDomainObject = assignableObject as DomainObjectBase;
            // Skipped for a new owner, which has no stored rows, and skipped once every guide is
            // already loaded into the cache.
            if (!assignableDomainObject.IsNew && !Cache.GetCache().AreAllObjectsLoaded(ObjectType.NaturalShowCurveGuide))
            {
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_NaturalShowCurveGuideForAssignableObject"))
                {
                    dbProvider.Add("@InpAssignableObjectID", assignableDomainObject.Id);
                    IBelridorDataReader reader = dbProvider.ExecuteReader();
                    while (reader.Read())
                    {
                        NaturalShowCurveGuide selectedNaturalShowCurveGuide = NaturalShowCurveGuide.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        if (selectedNaturalShowCurveGuide != null)
                        {
                            // Reading the property resolves each guide's assignable-object
                            // reference as the loop runs.
                            var associatedAssignableObject = selectedNaturalShowCurveGuide.AssignableObject;
                        }
                    }
                }
            }
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay suppressed while fields are written directly, which bypasses the setters
            // and their range rules. They are turned back on only after MarkOld.
            SuppressEvent = true;
            id = reader.GetUInt32("NaturalShowCurveGuideID").Value;
            SetWhereUsed(reader.GetNotNullUInt32("WhereUsedId"));
            name = reader.GetNotNullString("Name");
            sortOrder = reader.GetNotNullInt32("SortOrder");
            // The parent show is resolved through NaturalShow.Fetch from the stored id.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentNaturalShowID").Value, NaturalShow.Fetch));
            minIntensity = reader.GetUInt32("MinIntensity");
            maxIntensity = reader.GetUInt32("MaxIntensity");
            minCCT = reader.GetNotNullUInt32("MinCCT");
            maxCCT = reader.GetNotNullUInt32("MaxCCT");
            autoVibrancy = reader.GetBool("AutoVibrancy");
            vibrancy = reader.GetUInt32("Vibrancy");

            // ZoneTypeSpace rows load through Area.Fetch and Zone rows through Zone.Fetch; any
            // other type leaves assignableObject unset. In both cases
            // HookAssignableObjectPropertyChange is handed to the reference as a callback.
            switch ((ObjectType)reader.GetUInt16("AssignableObjectType").Value)
            {
                case ObjectType.ZoneTypeSpace:
                    assignableObject = new ReferenceLazyLoad<uint, ObjectType, AssignableObjectBase>(reader.GetUInt32("AssignableObjectID").Value, Area.Fetch, HookAssignableObjectPropertyChange);
                    break;
                case ObjectType.Zone:
                    assignableObject = new ReferenceLazyLoad<uint, ObjectType, AssignableObjectBase>(reader.GetUInt32("AssignableObjectID").Value, Zone.Fetch, HookAssignableObjectPropertyChange);
                    break;
            }

            MarkOld();
            SuppressEvent = false;

            // The cache entry is added last, so FetchInternal finds this instance on the next
            // lookup of the same id.
            Cache.GetCache().Add(this);
        }

        /// <summary>
        /// A curve guide has no descendants to delete.
        /// </summary>
        protected override void DeleteDescendants()
        {
        }

        protected override void DeleteInternal()
        {
            // The handler is removed before the base delete so that the deleted guide stops
            // reacting to its assigned object.
            if (AssignableObject != null)
            {
                AssignableObject.PropertyChanged -= AssignableObject_PropertyChanged;
            }
            base.DeleteInternal();
        }
        #endregion

        #region Persistence
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", Id);
            // A deleted guide writes only its Id.
            if (IsDeleted == false)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                writer.Write("ParentId", BelridorParent.Id);
                writer.Write("Name", Name);
                writer.Write("SortOrder", SortOrder);
                writer.Write("MinIntensity", MinIntensity);
                writer.Write("MaxIntensity", MaxIntensity);
                writer.Write("MinCCT", MinCCT);
                writer.Write("MaxCCT", MaxCCT);
                writer.Write("AutoVibrancy", AutoVibrancy);
                writer.Write("Vibrancy", Vibrancy);
                writer.Write("AssignableObjectID", AssignableObject.Id);
                // The type is written as a ushort, which matches the GetUInt16 read in
                // InitializeFromDatabase.
                writer.Write("AssignableObjectType", (ushort)AssignableObject.ObjectType);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Runs the pre-validation rules for the property first. A field is then updated only when
        /// the value differs, and the update raises a change and marks the object dirty. Every case
        /// returns the previous value, whether or not it changed. Property names not listed here go
        /// to the base implementation.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            switch (propertyName)
            {
                case "MinIntensity":
                    var oldMinIntensity = minIntensity;
                    if (minIntensity != (uint?)propertyValue)
                    {
                        minIntensity = (uint?)propertyValue;
                        RaisePropertyChangeAndMarkDirty("MinIntensity");
                    }
                    return oldMinIntensity;
                case "MaxIntensity":
                    var oldMaxIntensity = maxIntensity;
                    if (maxIntensity != (uint?)propertyValue)
                    {
                        maxIntensity = (uint?)propertyValue;
                        RaisePropertyChangeAndMarkDirty("MaxIntensity");
                    }
                    return oldMaxIntensity;
                case "MinCCT":
                    var oldMinCCT = minCCT;
                    // MinCCT and MaxCCT unbox to a non-nullable uint, so they need a uint value
                    // and cannot take null.
                    if (minCCT != (uint)propertyValue)
                    {
                        minCCT = (uint)propertyValue;
                        RaisePropertyChangeAndMarkDirty("MinCCT");
                    }
                    return oldMinCCT;
                case "MaxCCT":
                    var oldMaxCCT = maxCCT;
                    if (maxCCT != (uint)propertyValue)
                    {
                        maxCCT = (uint)propertyValue;
                        RaisePropertyChangeAndMarkDirty("MaxCCT");
                    }
                    return oldMaxCCT;
                case "Vibrancy":
                    var oldVibrancy = vibrancy;
                    if (vibrancy != (uint?)propertyValue)
                    {
                        vibrancy = (uint?)propertyValue;
                        RaisePropertyChangeAndMarkDirty("Vibrancy");
                    }
                    return oldVibrancy;
                case "AutoVibrancy":
                    var oldAutoVibrancy = autoVibrancy;
                    var newAutoVibrancy = (bool)propertyValue;
                    if (autoVibrancy != newAutoVibrancy)
                    {
                        autoVibrancy = newAutoVibrancy;
                        // Switching auto vibrancy off sets Vibrancy to 25 through its property, so
                        // the range rule runs and a Vibrancy change is raised. Switching it on
                        // clears Vibrancy to null. Example: going from false to true leaves
                        // Vibrancy null, and going back from true to false gives 25.
                        Vibrancy = (autoVibrancy == false) ? (uint?)25 : null;
                        RaisePropertyChangeAndMarkDirty("AutoVibrancy");
                    }
                    return oldAutoVibrancy;
                default:
                    return base.SetPropertyInternal(propertyName, propertyValue);
            }
        }

        /// <summary>
        /// After the parent show's DoesAffectIntensity changes, resets both intensity bounds from
        /// the template or to null, and raises change events for both.
        /// </summary>
        internal void OnParentDoesAffectIntensityChanged()
        {
            SetDefaultIntensity(raisePropertyChange: true);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Writes fields directly without events, because it runs during construction. Vibrancy is
        /// copied only when the template has auto vibrancy off; otherwise it keeps its default of
        /// null.
        /// </summary>
        private void SetDefaultParameters(BasicNaturalShowTemplate template)
        {
            SetDefaultIntensity(raisePropertyChange: false);
            minCCT = template.MinCCT;
            maxCCT = template.MaxCCT;
            autoVibrancy = template.AutoVibrancy;
            if (autoVibrancy == false)
            {
                vibrancy = template.Vibrancy;
            }
        }

        /// <summary>
        /// Example: when the show's DoesAffectIntensity is true, the template's MinIntensity and
        /// MaxIntensity are copied; when it is false, both become null. Events are raised only when
        /// the caller asks for them.
        /// </summary>
        private void SetDefaultIntensity(bool raisePropertyChange)
        {
            var naturalShow = BelridorParent as NaturalShow;
            if (naturalShow.DoesAffectIntensity)
            {
                minIntensity = naturalShow.AssociatedNaturalShowTemplate.MinIntensity;
                maxIntensity = naturalShow.AssociatedNaturalShowTemplate.MaxIntensity;
            }
            else
            {
                minIntensity = null;
                maxIntensity = null;
            }

            if (raisePropertyChange)
            {
                RaisePropertyChangeAndMarkDirty("MinIntensity");
                RaisePropertyChangeAndMarkDirty("MaxIntensity");
            }
        }

        private void HookAssignableObjectPropertyChange()
        {
            if (AssignableObject != null)
            {
                // Removing first makes repeated calls harmless, because removing a handler that is
                // not attached does nothing.
                AssignableObject.PropertyChanged -= AssignableObject_PropertyChanged;
                AssignableObject.PropertyChanged += AssignableObject_PropertyChanged;
            }
        }

        private void AssignableObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsDeleted":
                    Delete();
                    break;
                case "DoesSupportNaturalShowProgramming":
                    // The cast yields null for an area, and null == false is false, so only a zone
                    // that reports false deletes the guide.
                    if ((AssignableObject as Zone)?.DoesSupportNaturalShowProgramming == false)
                    {
                        Delete();
                    }
                    break;
            }
        }
        #endregion       

    }
}
