/*
 * Holds one fixture type's power-on state as a project domain object: intensity, a ColorModel
 * carrying either a CCT or a CIE 1931 x/y point, a warm-dim curve ID, and vibrancy with an auto
 * flag. Setters hand values to SetProperty by name, and SetPropertyInternal switches on those
 * names. That switch keeps the warm-dim curve and a fixed colour mutually exclusive, recomputes
 * vibrancy when auto vibrancy is on, and raises change notifications, including for the derived
 * PowerOnStateLevel string. Instances come from the shared cache or the database through
 * FetchInternal, are written by WriteProperties, and are copied and compared by
 * CopySingleChildPropertyInternal and IsCloneOfInternal. Throughout, int.MinValue marks an unset
 * CCT, curve or colour value.
 */
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.ComponentModel;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Class to describe the properties of PowerOnState objects
    /// </summary>
    public class PowerOnState : ProjectDomainObjectBase
    {
        /// <summary>
        /// These fields are assigned directly only during database load and inside
        /// SetPropertyInternal, whose switch uses the same property-name strings as the setters, so
        /// renaming a property means changing both.
        /// </summary>
        private uint intensity;
        private int warmDimCurveID;
        private int vibrancy;
        private bool isAutoVibrancy;
        private ColorModel colorModel;
        /// <summary>
        /// Sentinel vibrancy assigned by the three range-limited default helpers; IsDaliCCTLoad is
        /// true exactly when Vibrancy equals it.
        /// </summary>
        internal const int InvalidVibrancy = 255;

        /// <summary>
        /// Returns the CIE1931 Color X Value
        /// </summary>
        public int CIE1931X
        {
            get
            {
                // Converts the stored double coordinate into the integer form that WriteProperties
                // persists and IsCloneOfInternal compares; ColorModel must be set before these
                // getters are read.
                return ColorModel.CIE1931Color.CIE1931X.GetCIE1931DatabaseFriendlyValue();
            }
        }

        /// <summary>
        /// Returns the CIE1931 Color Y Value
        /// </summary>
        public int CIE1931Y
        {
            get
            {
                return ColorModel.CIE1931Color.CIE1931Y.GetCIE1931DatabaseFriendlyValue();
            }
        }

        /// <summary>
        /// Returns the CCT Value
        /// </summary>
        public int CCT
        {
            get
            {
                // int.MinValue here means no CCT is set, which GetProcessorValueForChromaZone
                // turns into null.
                return ColorModel.CCTColor;
            }
        }

        /// <summary>
        /// WarmDimCurveID of the Power On State
        /// </summary>
        public int WarmDimCurveID
        {
            get { return warmDimCurveID; }
            // int.MinValue means no warm-dim curve, and UseWarmDimCurve reads that as false;
            // setting a real ID clears the colour and turns auto vibrancy on (see
            // SetPropertyInternal).
            set { SetProperty("WarmDimCurveID", value); }
        }

        /// <summary>
        /// Vibrancy value of the Power On State
        /// </summary>
        public int Vibrancy
        {
            get { return vibrancy; }
            // With IsAutoVibrancy on, this value is overwritten by CalculateAutoVibrancyValue
            // whenever the curve ID changes or auto vibrancy is switched on, so a manual value
            // only lasts until then.
            set { SetProperty("Vibrancy", value); }
        }

        /// <summary>
        /// Flag to indicate whether Vibrancy is calculated automatically. If yes, we execute Optimal Vibrancy logic.
        /// </summary>
        public bool IsAutoVibrancy
        {
            get { return isAutoVibrancy; }
            set { SetProperty("IsAutoVibrancy", value); }
        }

        /// <summary>
        /// Intensity of the Power On State
        /// </summary>
        public uint Intensity
        {
            get { return intensity; }
            // The static constructor registers a range rule on this property, and
            // SetPropertyInternal runs business-rule pre-validation before the field changes.
            set { SetProperty("Intensity", value); }
        }

        private bool IsWhiteTuning
        {
            get
            {
                return ColorModel.IsWhiteTuning;
            }
        }

        public ColorModel ColorModel
        {
            get { return colorModel; }
            // Private, so a new model is only installed by database load, copying or the default
            // helpers. The PropertyChanged subscription moves from the old model to the new one,
            // so edits made inside the model come back through ColorModel_PropertyChanged.
            private set
            {
                if (colorModel != value)
                {
                    if (colorModel != null)
                    {
                        colorModel.PropertyChanged -= ColorModel_PropertyChanged;
                    }

                    colorModel = value;

                    if (colorModel != null)
                    {
                        colorModel.PropertyChanged += ColorModel_PropertyChanged;
                    }

                    // A model with a CCT, or with both x and y set, is a fixed colour, so any
                    // warm-dim curve is dropped. Example: a row loaded with CCT 3000 and curve 1
                    // ends with WarmDimCurveID set to int.MinValue. A model with neither value
                    // leaves the curve unchanged.
                    if ((this.CCT != int.MinValue) || (this.ColorModel.CIE1931Color.CIE1931X != double.MinValue && this.ColorModel.CIE1931Color.CIE1931Y != double.MinValue))
                    {
                        this.WarmDimCurveID = int.MinValue;
                    }

                    OnPropertyChanged("Intensity");
                    OnPropertyChanged("ColorModel");
                    OnPropertyChanged("UseWarmDimCurve");
                }
            }
        }

        /// <summary>
        /// Boolean view of the curve ID: true selects curve 1 and false clears it to int.MinValue.
        /// Both go through WarmDimCurveID, so the colour and vibrancy side effects in
        /// SetPropertyInternal apply.
        /// </summary>
        public bool UseWarmDimCurve
        {
            get { return this.WarmDimCurveID != int.MinValue; }
            set
            {
                if (value)
                {
                    this.WarmDimCurveID = 1;
                }
                else
                {
                    this.WarmDimCurveID = int.MinValue;
                }

                OnPropertyChanged("UseWarmDimCurve");
            }
        }


        /// <summary>
        /// Auto vibrancy is passed as on only when the colour model is not white tuning.
        /// Convert.ToInt32 throws OverflowException if Intensity exceeds int.MaxValue.
        /// </summary>
        public string PowerOnStateLevel
        {
            get
            {
                return ChromaZoneDisplayStringCalculator.GetDisplayString(Convert.ToInt32(Intensity), CCT, CIE1931X, CIE1931Y, WarmDimCurveID, Vibrancy, int.MinValue, (IsAutoVibrancy && !IsWhiteTuning), int.MinValue, int.MinValue, true);
            }
        }

        internal bool IsDaliCCTLoad
        {
            get
            {
                return Vibrancy == InvalidVibrancy;
            }
        }

        /// <summary>
        /// Runs once per type, before any instance exists, so the intensity range rule is in place
        /// for every PowerOnState.
        /// </summary>
        static PowerOnState()
        {
            RangeValidationOfEmergencyIntensityLevel.Create(typeof(PowerOnState), "Intensity", I18NStringKey.TELNERIA_EMERGENCY_INTENSITY_IS_INVALID);
        }

        /// <summary>
        /// Used only by FetchInternal before filling the object from the database; ObjectType is
        /// set here because this constructor does not pass it to the base constructor.
        /// </summary>
        private PowerOnState()
        {
            ObjectType = ObjectType.PowerOnState;
        }

        private PowerOnState(string name, ProjectDomainObjectBase belridorParent) :
            base(ObjectType.PowerOnState, name, belridorParent)
        {
        }

        internal static PowerOnState Create(string name, ProjectDomainObjectBase belridorParent)
        {
            return new PowerOnState(name, belridorParent);
        }

        /// <summary>
        /// GetUInt32 yields a nullable, so .Value throws if the row's PowerOnStateID is null. When
        /// the ID is already cached, the cached instance is returned and the rest of the row is
        /// ignored.
        /// </summary>
        internal static PowerOnState CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            var id = reader.GetUInt32("PowerOnStateID");
            return FetchInternal(id.Value, reader);
        }

        /// <summary>
        /// Returns null for an ID held by DeleteManager, so callers must check for null. Otherwise
        /// it reuses the cached object or builds a new one, either from the given reader row or,
        /// with no reader, by querying through DBFetch; both paths end in ValidateAndReturn.
        /// </summary>
        private static PowerOnState FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.PowerOnState, id))
            {
                return null;
            }

            PowerOnState powerOnState = Cache.GetCache().Get(ObjectType.PowerOnState, id) as PowerOnState;
            if (powerOnState == null)
            {
                powerOnState = new PowerOnState();
                if (reader == null)
                {
                    powerOnState.DBFetch(id);
                }
                else
                {
                    powerOnState.InitializeFromDatabase(reader);
                }
            }
            return ValidateAndReturn(powerOnState);
        }

        internal static PowerOnState Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// If the stored procedure returns no row, the object stays unfilled and is not cached,
        /// because only InitializeFromDatabase adds it to the cache.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider sql = DataAccessManager.NewProjectProvider("sel_PowerOnState"))
            {
                sql.Add("@InpPowerOnStateID", id);
                IBelridorDataReader reader = sql.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Walks every row of every result set and creates or reuses a cached object for each; the
        /// objects are not returned, so the effect is filling the cache.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.TELNERIA_CANT_CREATE_DOMAINOBJECT_FROM_NULL_ARGUMENT, "reader");
            }

            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {

            // SuppressEvent stays true while the fields and colour model are set and is cleared
            // just before the object enters the cache.
            SuppressEvent = true;
            id = reader.GetUInt32("PowerOnStateID").Value;
            SetWhereUsed(reader.GetNotNullUInt32("WhereUsedId"));
            name = reader.GetNotNullString("Name");
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), Project.Fetch));
            sortOrder = reader.GetInt32("SortOrder").Value;
            intensity = reader.GetNotNullUInt32("Intensity");
            // Coordinates are stored as integers and converted back to CIE doubles; they and the
            // CCT are kept in locals until the colour model is built from them.
            double CIE1931X = reader.GetNotNullInt32("CIE1931X").ConvertFromAssignmentCommandParameterValueToCIE();
            double CIE1931Y = reader.GetNotNullInt32("CIE1931Y").ConvertFromAssignmentCommandParameterValueToCIE();
            int CCT = reader.GetNotNullInt32("CCT");
            warmDimCurveID = reader.GetNotNullInt32("WarmDimCurveID");
            vibrancy = reader.GetNotNullInt32("Vibrancy");
            isAutoVibrancy = reader.GetBool("IsAutoVibrancy");
            // MarkOld comes before the ColorModel assignment, and that setter can still change
            // WarmDimCurveID afterwards when the loaded colour is fixed.
            MarkOld();
            this.ColorModel = ColorModel.Create(CCT, CIE1931X, CIE1931Y);
            xid = reader.GetString("Xid");
            // Rows without an Xid get one generated during load.
            if (xid == null)
            {
                this.generateXID(true);
            }
            SuppressEvent = false;
            // Caching happens last, so FetchInternal never finds a half-loaded object.
            Cache.GetCache().Add(this);
        }

        internal override void WriteProperties(IWriter visitor)
        {
            // A deleted object writes only its Id. Otherwise, colour is written as the integer CIE
            // values and CCT from the public getters, matching the columns InitializeFromDatabase
            // reads back.
            visitor.Write("Id", Id);
            if (!IsDeleted)
            {
                visitor.Write("WhereUsedId", GetWhereUsedId());
                visitor.Write("ParentID", BelridorParent.Id);
                visitor.Write("SortOrder", SortOrder);
                visitor.Write("Name", Name);
                visitor.Write("Intensity", Intensity);
                visitor.Write("CIE1931X", CIE1931X);
                visitor.Write("CIE1931Y", CIE1931Y);
                visitor.Write("CCT", CCT);
                visitor.Write("WarmDimCurveID", WarmDimCurveID);
                visitor.Write("Vibrancy", Vibrancy);
                visitor.Write("IsAutoVibrancy", IsAutoVibrancy);
                visitor.Write("Xid", Xid);
            }
        }

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            // Every branch returns the prior value even when nothing changed; names not handled
            // here go to the base class.
            object oldValue;
            switch (propertyName)
            {
                case "Intensity":
                    oldValue = this.intensity;
                    // The unboxing cast needs exactly a boxed uint; a boxed int throws
                    // InvalidCastException.
                    uint newIntensity = (uint)propertyValue;
                    if (this.intensity != newIntensity)
                    {
                        this.intensity = newIntensity;
                        RaisePropertyChangeAndMarkDirty("Intensity");
                        OnPropertyChanged("PowerOnStateLevel");
                    }

                    break;
                case "WarmDimCurveID":
                    oldValue = this.warmDimCurveID;
                    int newWarmDimCurveID = (int)propertyValue;
                    if (this.warmDimCurveID != newWarmDimCurveID)
                    {
                        this.warmDimCurveID = newWarmDimCurveID;

                        // A real curve clears both the CCT and the x/y point and forces auto
                        // vibrancy on. Clearing the curve restores ColorModel.DefaultCCTValue when
                        // no valid colour remains, so the state is never left with neither.
                        // Setting CCTColor to int.MinValue fires ColorModel_PropertyChanged, but
                        // its CCT branch leaves the curve alone for that value.
                        if (this.warmDimCurveID != int.MinValue)
                        {
                            this.ColorModel.CCTColor = int.MinValue;
                            this.ColorModel.CIE1931Color.UpdateCIE1931XY(double.MinValue, double.MinValue);
                            this.IsAutoVibrancy = true;
                        }
                        else
                        {
                            if (!this.ColorModel.IsValidColor)
                            {
                                this.ColorModel.CCTColor = ColorModel.DefaultCCTValue;
                            }
                        }

                        // Runs on both branches, so switching the curve on or off recomputes
                        // vibrancy from the new curve and colour whenever auto vibrancy is on.
                        CalculateAutoVibrancyValue();
                        RaisePropertyChangeAndMarkDirty("WarmDimCurveID");
                        OnPropertyChanged("UseWarmDimCurve");
                        OnPropertyChanged("ColorModel");
                        OnPropertyChanged("PowerOnStateLevel");
                    }

                    break;
                case "Vibrancy":
                    oldValue = this.vibrancy;
                    int newVibrancy = (int)propertyValue;
                    if (this.vibrancy != newVibrancy)
                    {
                        this.vibrancy = newVibrancy;
                        RaisePropertyChangeAndMarkDirty("Vibrancy");
                        OnPropertyChanged("PowerOnStateLevel");
                    }

                    break;
                case "IsAutoVibrancy":
                    oldValue = this.isAutoVibrancy;
                    bool newAutoVibrancy = (bool)propertyValue;
                    if (this.isAutoVibrancy != newAutoVibrancy)
                    {
                        this.isAutoVibrancy = newAutoVibrancy;
                        // Switching auto vibrancy on recomputes vibrancy at once; switching it off
                        // keeps the last computed value.
                        CalculateAutoVibrancyValue();
                        RaisePropertyChangeAndMarkDirty("IsAutoVibrancy");
                        OnPropertyChanged("PowerOnStateLevel");
                    }

                    break;
                default:
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }


            return oldValue;
        }

        /// <summary>
        /// Each of four control types goes to its own helper; any other control type leaves the
        /// state unchanged. highEnd and lowEnd are the CCT limits given to the colour model, and
        /// the first branch does not use them.
        /// </summary>
        public void SetDefaultPowerOnStateValues(ControlType controlType, int highEnd, int lowEnd)
        {
            if (controlType == ControlType.Oblania)
            {
                SetDefaultPowerOnStateValuesForOblania();
            }
            else if (controlType == ControlType.DstCCT)
            {
                SetDefaultPowerOnStateValuesForDaliCCT(highEnd, lowEnd);
            }
            else if (controlType == ControlType.Lumaris)
            {
                SetDefaultPowerOnStateValuesForLumaris(highEnd, lowEnd);
            }
            else if (controlType == ControlType.LumarisRGBTW)
            {
                SetDefaultPowerOnStateValuesForLumarisRGBTW(highEnd, lowEnd);
            }
        }

        /// <summary>
        /// On delete, the owned colour model is unhooked and then disposed.
        /// </summary>
        protected override void DeleteDescendants()
        {
            if (this.colorModel != null)
            {
                this.colorModel.PropertyChanged -= ColorModel_PropertyChanged;
                colorModel.Dispose();
            }
        }

        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            // The copy gets a new ColorModel built from this state's CCT and x/y instead of
            // sharing the instance. The colour is assigned before the curve: installing a fixed
            // colour clears the target's curve, and the curve copied next restores the source's
            // value. Example: a source with curve 1 has no CCT or x/y, so the colour assignment
            // leaves the curve alone and curve 1 is then copied.
            PowerOnState powerOnState = (PowerOnState)target;
            powerOnState.Intensity = this.intensity;
            powerOnState.ColorModel = ColorModel.Create(this.CCT, this.ColorModel.CIE1931Color.CIE1931X, this.ColorModel.CIE1931Color.CIE1931Y);
            powerOnState.WarmDimCurveID = this.WarmDimCurveID;
            powerOnState.Vibrancy = this.Vibrancy;
            powerOnState.IsAutoVibrancy = this.IsAutoVibrancy;
        }

        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            PowerOnState other = (PowerOnState)cloneDomainObject;
            // Any two states with intensity 0 count as clones whatever else differs. Example:
            // intensity 0 with CCT 2700 and intensity 0 with CCT 4000 match. Otherwise every value
            // must be equal, with colour compared in its integer database form.
            return (other.Intensity == 0 && this.Intensity == 0) || ((other.Intensity == this.Intensity) && (other.CIE1931X == this.CIE1931X) && (other.CIE1931Y == this.CIE1931Y) && (other.CCT == this.CCT) && (other.WarmDimCurveID == this.WarmDimCurveID) && (other.Vibrancy == this.Vibrancy) && (other.IsAutoVibrancy == this.IsAutoVibrancy));
        }

        private void SetDefaultPowerOnStateValuesForDaliCCT(int highEnd, int lowEnd)
        {
            //If PowerOnIntensityPreference exists, set the default value from the same else set 100% as Default Power On Intensity.
            PreferenceDomainObjectBase powerOnIntensityPreference = PreferenceDomainObjectBase.GetProjectPreference(PreferenceInfoType.PowerOnIntensityPreference);
            // The preference is parsed as a uint from its string form, so a non-numeric value
            // throws FormatException and a negative one throws OverflowException.
            if (powerOnIntensityPreference != null)
            {
                this.Intensity = uint.Parse(powerOnIntensityPreference.PreferenceValue.ToString());
            }
            else
            {
                this.Intensity = 100;
            }

            this.ColorModel = new ColorModel(ControlType.DstCCT, highEnd, lowEnd);
            // Keeps ColorModel.DefaultCCTValue if IsValidCCTValue accepts it for lowEnd..highEnd;
            // otherwise it starts at lowEnd. Example: for a range of 1800 to 2200 that excludes
            // the default, the CCT becomes 1800.
            if (ColorModel.IsValidCCTValue(ColorModel.DefaultCCTValue, lowEnd, highEnd))
            {
                this.ColorModel.CCTColor = ColorModel.DefaultCCTValue;
            }
            else
            {
                this.ColorModel.CCTColor = lowEnd;
            }

            // Marks the state so IsDaliCCTLoad reports true.
            this.Vibrancy = InvalidVibrancy;
        }

        /// <summary>
        /// Same steps as the DstCCT defaults; only the control type given to the colour model
        /// differs.
        /// </summary>
        private void SetDefaultPowerOnStateValuesForLumaris(int highEnd, int lowEnd)
        {
            //If PowerOnIntensityPreference exists, set the default value from the same else set 100% as Default Power On Intensity.
            PreferenceDomainObjectBase powerOnIntensityPreference = PreferenceDomainObjectBase.GetProjectPreference(PreferenceInfoType.PowerOnIntensityPreference);
            if (powerOnIntensityPreference != null)
            {
                this.Intensity = uint.Parse(powerOnIntensityPreference.PreferenceValue.ToString());
            }
            else
            {
                this.Intensity = 100;
            }

            this.ColorModel = new ColorModel(ControlType.Lumaris, highEnd, lowEnd);
            if (ColorModel.IsValidCCTValue(ColorModel.DefaultCCTValue, lowEnd, highEnd))
            {
                this.ColorModel.CCTColor = ColorModel.DefaultCCTValue;
            }
            else
            {
                this.ColorModel.CCTColor = lowEnd;
            }

            this.Vibrancy = InvalidVibrancy;
        }

        private void SetDefaultPowerOnStateValuesForLumarisRGBTW(int highEnd, int lowEnd)
        {
            // Unlike the other two range-limited helpers, this ignores the intensity preference
            // and always starts at 100.
            this.Intensity = 100;
            this.ColorModel = new ColorModel(ControlType.LumarisRGBTW, highEnd, lowEnd);
            if (ColorModel.IsValidCCTValue(ColorModel.DefaultCCTValue, lowEnd, highEnd))
            {
                this.ColorModel.CCTColor = ColorModel.DefaultCCTValue;
            }
            else
            {
                this.ColorModel.CCTColor = lowEnd;
            }

            this.Vibrancy = InvalidVibrancy;
        }

        /// <summary>
        /// Returns the CCT, or null when none is set, as happens while a warm-dim curve or an x/y
        /// point is in use.
        /// </summary>
        internal int? GetProcessorValueForChromaZone()
        {
            int? processorValue = null;
            if (CCT != int.MinValue)
            {
                processorValue = this.CCT;
            }

            return processorValue;
        }

        /// <summary>
        /// Builds a colour model from the default CCT with no range limits. Vibrancy is assigned
        /// after auto vibrancy is switched on, so VibrancyValueForDefaultColor replaces whatever
        /// the auto calculation produced.
        /// </summary>
        private void SetDefaultPowerOnStateValuesForOblania()
        {
            this.Intensity = 100;
            this.ColorModel = new ColorModel(ColorModel.DefaultCCTValue);
            this.IsAutoVibrancy = true;
            this.Vibrancy = ColorModel.VibrancyValueForDefaultColor;
        }

        /// <summary>
        /// Maps the int.MinValue sentinel to null and passes every other value through.
        /// </summary>
        internal static int? GetProcessorValue(int value)
        {
            int? processorValue = null;
            if (value != int.MinValue)
            {
                processorValue = value;
            }

            return processorValue;
        }

        /// <summary>
        /// Handles edits made inside the colour model. A valid x/y point or a set CCT drops any
        /// warm-dim curve, and the change is re-raised on this object (a CCTColor edit as CCT) so
        /// the state is marked dirty and the display string refreshes. Property names not listed
        /// are ignored.
        /// </summary>
        private void ColorModel_PropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            switch (eventArgs.PropertyName)
            {
                case "CIE1931X":
                case "CIE1931Y":
                    if (this.ColorModel.CIE1931Color.IsValidColor)
                    {
                        this.WarmDimCurveID = int.MinValue;
                    }

                    RaisePropertyChangeAndMarkDirty(eventArgs.PropertyName);
                    OnPropertyChanged("ColorModel");
                    OnPropertyChanged("PowerOnStateLevel");
                    break;
                case "CCTColor":
                    if (this.ColorModel.CCTColor != int.MinValue)
                    {
                        this.WarmDimCurveID = int.MinValue;
                    }

                    RaisePropertyChangeAndMarkDirty("CCT");
                    OnPropertyChanged("ColorModel");
                    OnPropertyChanged("PowerOnStateLevel");
                    break;
            }
        }

        /// <summary>
        /// Does nothing while auto vibrancy is off. The optimal value is computed from the curve
        /// ID, CCT and x/y, any of which may be int.MinValue, and is assigned through the Vibrancy
        /// setter, so change events fire.
        /// </summary>
        private void CalculateAutoVibrancyValue()
        {
            if (this.isAutoVibrancy)
            {
                this.Vibrancy = ColorConversion.GetOptimalVibrancy(this.WarmDimCurveID, CCT, this.ColorModel.CIE1931Color.CIE1931X, this.ColorModel.CIE1931Color.CIE1931Y);
            }
        }
    }
}
