/*
 * Keeps a shade load's own settings in private fields, while the shade type, fabric, draw side,
 * communication type and top treatment live on the assigned shade fixtures and are read back
 * through the first fixture assignment. Every property change passes through SetPropertyInternal,
 * which applies the value, marks the object dirty and, for some properties, pushes the value onto
 * the fixtures. OnPropertyChanged then starts a shade validation for any property that carries the
 * Validate attribute. Validation results come back later through callbacks and are dropped if the
 * shade was deleted or can no longer be validated. Window widths, draw side and operator side are
 * kept consistent through ResetShadeOperatorSide.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Belridor.Common.DTO;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Services;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Engraving;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Most members assume at least one child fixture assignment whose fixture is a ShadeFixture.
    /// Index 0 and First() are read without checks, so a leg without such a fixture throws on those
    /// paths.
    /// </summary>
    public partial class ShadeSwitchLeg : SwitchLeg, IConnectableOwner, IAssociationObject<ShadeSwitchLeg, Facade>
    {
        public const double MinWindowWidth = 13;
        public const double MaxWindowWidth = 240;
        /// <summary>
        /// Cached copy of the fixture's shade type, filled from storage or by RecalculateShadeType.
        /// The ShadeType setter writes to the fixtures and leaves this field alone.
        /// </summary>
        private ShadeType currentShadeType;
        private FabricType currentFabricType;
        /// <summary>
        /// Null means not yet computed. The FabricModelNumber getter fills it on first read, and
        /// RecalculateFabricModelNumber replaces it.
        /// </summary>
        private string currentFabricModelNumber;
        private ushort windowCount;
        /// <summary>
        /// The three limits start at -1 until they are set or loaded. They are saved both as plain
        /// doubles and scaled for the _PROCESSOR columns.
        /// </summary>
        private double closeLimit = -1;
        private double calibrationPoint = -1;
        private double openLimit = -1;
        private double windowHeight;
        private OperatorSideType operatorSideType;
        private string mountType = string.Empty;
        private ShadeOperatorType shadeOperator;
        private ShadeFullness fullness;
        private SideChannelTypes sideChannels;
        /// <summary>
        /// Starts with a single zero width, so FirstOrDefault() yields 0. Every drawn-state check
        /// (first width &gt; 0) therefore reports the shade as not drawn until a positive first
        /// width is set.
        /// </summary>
        private List<double> windowWidths = new List<double>() { 0 };
        private string otherShadeDetails = string.Empty;
        /// <summary>
        /// Restored from storage or replaced by validation callbacks. ResetShadeValidationDetail
        /// swaps in an empty result rather than null.
        /// </summary>
        private ShadeValidationResultDetail shadeValidationResult;
        private ShadeValidationState shadeValidationState;
        /// <summary>
        /// Set when a validation result is accepted and cleared by ResetShadeValidationDetail. It
        /// is copied to clones only when no validation is running.
        /// </summary>
        private DateTime? lastValidatedTime;
        /// <summary>
        /// Null until a facade is assigned or a stored FacadeID is read. It is read through
        /// LazyLoadedFacadeAssignedTo, which returns null in that case.
        /// </summary>
        protected ReferenceLazyLoad<uint, ObjectType, Facade> facadeAssignedTo;
        /// <summary>
        /// Scale used by CalculateDistanceForProcessor when writing the _PROCESSOR limit columns.
        /// </summary>
        private const int DISTANCE_FACTOR_FOR_PROC = 10000;

        /// <summary>
        /// Static, so one subscription hears every shade leg. RaiseValidationRulesChangeEvent
        /// raises it with a null sender during revalidate-all.
        /// </summary>
        public static event EventHandler ValidationRulesChangeEventHandler;

        /// <summary>
        /// Only sets the object type. No fixture defaults, operator or enclosure are set up here.
        /// </summary>
        internal ShadeSwitchLeg(ObjectType objectType)
        {
            this.ObjectType = objectType;
        }

        protected ShadeSwitchLeg(ObjectType objectType, String name, Area parentArea)
            : base(objectType, name, parentArea)
        {
        }

        /// <summary>
        /// Order matters: the shade type goes onto the fixture first, because the operator-side
        /// reset, the communication-type list and the operator types all read it. The base
        /// constructor must leave a first fixture assignment holding a ShadeFixture, otherwise the
        /// cast throws.
        /// </summary>
        protected ShadeSwitchLeg(ObjectType objectType, String name, Area parentArea, ShadeType shadeType)
            : this(objectType, name, parentArea)
        {
            ShadeFixture shadeFixture = (ShadeFixture)this.ChildFixtureAssignments[0].AssignedFixture;
            shadeFixture.ShadeType = shadeType;
            this.ResetShadeOperatorSide();
            // The remembered session communication type is applied only when the fixture offers it
            // and it differs from the current one. An unsupported remembered value is ignored.
            PreferenceDomainObjectBase communicationTypePreference = PreferenceManager.Instance.GetPreference(
                PreferenceInfoType.AssociatedShadeCommunicationType,
                PreferenceTypes.Session);
            if(communicationTypePreference != null)
            {
                ShadeCommunicationType shadeCommunicationType = (ShadeCommunicationType)communicationTypePreference.PreferenceValue;
                if (shadeFixture.ShadeCommunicationTypes.Contains(shadeCommunicationType) &&
                    shadeFixture.ShadeCommunicationType != shadeCommunicationType)
                {
                    shadeFixture.ShadeCommunicationType = shadeCommunicationType;
                }
            }

            // If an operator preference exists but isn't among this type's compatible operators,
            // shadeOperator keeps its default value. Without the preference, the first compatible
            // operator is taken, or the enum default if the list is empty. The field is set
            // directly, so no notification or preference write happens.
            List<ShadeOperatorType> operatorTypes = this.GetOperatorTypes();
            if(PreferenceManager.Instance.DoesPreferenceExist(PreferenceInfoType.AssociatedShadeOperatorType))
            {
                ShadeOperatorType shadeOperatorType = (ShadeOperatorType)PreferenceManager.Instance.GetPreferenceValue(
                    PreferenceInfoType.AssociatedShadeOperatorType,
                    PreferenceTypes.Session);
                if(operatorTypes.Contains(shadeOperatorType))
                    this.shadeOperator = shadeOperatorType;
            }
            else
            {
                this.shadeOperator = operatorTypes.FirstOrDefault();
            }

            // Fabric is reset to the group default after the type is settled; the five-argument
            // constructor later overwrites it.
            shadeFixture.Fabric = ShadeGroup.DefaultFabricType;
            // The enclosure is created last, once type, communication type and operator are in
            // place.
            CreateEnclosureForSwitchLegs();
        }

        /// <summary>
        /// Runs the full four-argument constructor first, then replaces its default fabric on the
        /// first fixture only.
        /// </summary>
        private ShadeSwitchLeg(ObjectType objectType, String name, Area parentArea, ShadeType shadeType, FabricType fabric)
            : this(objectType, name, parentArea, shadeType)
        {
            ((ShadeFixture)this.ChildFixtureAssignments[0].AssignedFixture).Fabric = fabric;
        }

        /// <summary>
        /// Carries the Validate attribute, so a ShadeType notification, such as the ones
        /// RecalculateShadeType and UpdateSwitchlegs raise, triggers ValidateShade.
        /// </summary>
        [Validate]
        public ShadeType ShadeType
        {
            get { return currentShadeType; }
            // Writes to every child fixture. currentShadeType, and so the getter, changes only
            // once RecalculateShadeType runs.
            internal set
            {
                foreach (FixtureAssignment fixtureAssignment in this.ChildFixtureAssignments)
                {
                    (fixtureAssignment.AssignedFixture as ShadeFixture).ShadeType = value;
                }
            }
        }

        [Validate]
        public string FabricModelNumber
        {
            // Computed lazily and cached. An empty string is cached as well, so only
            // RecalculateFabricModelNumber refreshes it.
            get
            {
                if(currentFabricModelNumber == null)
                    currentFabricModelNumber = RecalculateFabricModelNumberPrivate();
                return currentFabricModelNumber;
            }
        }

        [Validate]
        public ShadeDrawSide DrawSide
        {
            // Read from the first fixture only. With no setter here, its Validate attribute acts
            // only when a DrawSide notification reaches OnPropertyChanged.
            get
            {
                return ((ShadeFixture)this.ChildFixtureAssignments[0].AssignedFixture).DrawSide;
            }
        }

        public FabricType Fabric
        {
            get { return currentFabricType; }
            // Like ShadeType, this writes every fixture. currentFabricType follows only after
            // RecalculateFabricType runs.
            internal set
            {
                foreach (FixtureAssignment fixtureAssignment in this.ChildFixtureAssignments)
                {
                    ((ShadeFixture)fixtureAssignment.AssignedFixture).Fabric = value;
                }
            }
        }

        public double CloseLimit
        {
            get { return closeLimit; }
            // SetPropertyInternal holds the case for this name. It compares before storing, so
            // setting an equal value raises no notification.
            set
            {
                this.SetProperty("CloseLimit", value);
            }
        }

        public double CalibrationPoint
        {
            get { return calibrationPoint; }
            set
            {
                this.SetProperty("CalibrationPoint", value);
            }
        }

        public double OpenLimit
        {
            get { return openLimit; }
            set
            {
                this.SetProperty("OpenLimit", value);
            }
        }

        /// <summary>
        /// The static constructor limits this value to 0–9999 and to the decimal pattern built
        /// there. A change notification for it triggers ValidateShade.
        /// </summary>
        [Validate]
        public double WindowHeight
        {
            get { return windowHeight; }
            set
            {
                this.SetProperty("WindowHeight", value);
            }
        }

        [Validate]
        public OperatorSideType OperatorSideType
        {
            get { return operatorSideType; }
            // A fixed Left or Right draw side allows only the matching value. SetPropertyInternal
            // throws otherwise.
            set
            {
                this.SetProperty("OperatorSideType", value);
            }
        }

        [Validate]
        public ShadeOperatorType ShadeOperator
        {
            get
            {
                return this.shadeOperator;
            }
            // Setting any operator other than None also stores it as the session preference. New
            // shades and RecalculateShadeType read that preference.
            set
            {
                this.SetProperty("ShadeOperator", value);
            }
        }

        public ReadOnlyCollection<ShadeFullness> FullnessOptions
        {
            // Built anew on each read from the current ShadeType; see GetFullnessOptions.
            get
            {
                return this.GetFullnessOptions().AsReadOnly();
            }
        }

        [Validate]
        public ShadeFullness Fullness
        {
            get
            {
                return this.fullness;
            }
            // No check against FullnessOptions is made on set. RecalculateShadeType refits the
            // value when the type changes.
            set
            {
                this.SetProperty("Fullness", value);
            }
        }

        public ShadeCommunicationType ShadeCommunicationType
        {
            // The getter reads the first fixture. The setter writes all fixtures and notifies
            // directly, without going through SetProperty or SetPropertyInternal, so no
            // pre-validation rule runs for it here.
            get
            {
                return (this.ChildFixtureAssignments[0].AssignedFixture as ShadeFixture).ShadeCommunicationType;
            }
            set
            {
                foreach (FixtureAssignment fixtureAssignment in this.ChildFixtureAssignments)
                {
                    (fixtureAssignment.AssignedFixture as ShadeFixture).ShadeCommunicationType = value;
                }
                OnPropertyChanged("ShadeCommunicationType");
            }
        }

        [Validate]
        public List<double> WindowWidths
        {
            // The getter returns the live list, so changes made to it directly skip
            // SetPropertyInternal and its notifications.
            get { return this.windowWidths; }
            set
            {
                this.SetProperty("WindowWidths", value);
            }
        }

        [Validate]
        public TopTreatment TopTreatment
        {
            // Returns the shared top treatment when all fixtures agree. If any fixture differs,
            // the value (TopTreatment)(-1) marks the mix; for example, fixtures holding A, A and B
            // return -1.
            get
            {
                TopTreatment? topTreatment = ((ShadeFixture)ChildFixtureAssignments.First().AssignedFixture).TopTreatment;
                foreach (FixtureAssignment fixtureAssignment in ChildFixtureAssignments)
                {
                    if (((ShadeFixture)fixtureAssignment.AssignedFixture).TopTreatment != topTreatment)
                    {
                        topTreatment = (TopTreatment)(-1);
                        break;
                    }
                }
                return topTreatment.Value;
            }
            set
            {
                foreach (FixtureAssignment fixtureAssignment in ChildFixtureAssignments)
                {
                    ((ShadeFixture)fixtureAssignment.AssignedFixture).TopTreatment = value;
                }
                OnPropertyChanged("TopTreatment");
            }
        }

        public SideChannelTypes SideChannels
        {
            get
            {
                return sideChannels;
            }
            set
            {
                this.SetProperty("SideChannels", value);
            }
        }

        public string MountType
        {
            get
            {
                return mountType;
            }
            set
            {
                this.SetProperty("MountType", value);
            }
        }

        public ushort WindowCount
        {
            // SetPropertyInternal converts the value with Convert.ToUInt16 and also pushes it to
            // fixtures that aren't user-defined.
            get { return windowCount; }
            set
            {
                this.SetProperty("WindowCount", value);
            }
        }
        public string OtherShadeDetails
        {
            get
            {
                return otherShadeDetails;
            }
            set
            {
                this.SetProperty("OtherShadeDetails", value);
            }
        }

        public bool IsShadeDrawn
        {
            // True only when there is at least one fixture, the first fixture is drawable and the
            // first window width is positive. For example, widths [0, 40] count as not drawn.
            get
            {
                if (AssignedFixture.Count > 0 &&
                    (AssignedFixture[0] as ShadeFixture).IsShadeDrawable &&
                    WindowWidths.FirstOrDefault() > 0)
                {
                    return true;
                }
                return false;
            }
        }

        public bool IsManualShade
        {
            // False when there are no fixtures; otherwise the first fixture's communication type
            // decides.
            get
            {
                return AssignedFixture.Count > 0 && ((ShadeFixture)AssignedFixture[0]).ShadeCommunicationType.IsManualShade();
            }
        }

        public bool IsOperatorSideEditable
        {
            // Editable only when the shade is drawn and its draw side isn't fixed to Left or
            // Right. A fixed side forces the operator side to match.
            get
            {
                ShadeFixture shadeFixture = AssignedFixture[0] as ShadeFixture;
                return IsShadeDrawn &&
                        (shadeFixture.DrawSide != ShadeDrawSide.Left &&
                            shadeFixture.DrawSide != ShadeDrawSide.Right);
            }
        }

        /// <summary>
        /// Named by 047's shade shape handler (only an editable leg that is not a ring function takes its operator side
        /// from the drawn shape), written here: no file says when a shade is a ring function, so no leg is one yet and
        /// every editable leg takes its operator side from the shape.
        /// </summary>
        public bool IsRingFunction => false;

        public ShadeValidationResultDetail ShadeValidationResult
        {
            get
            {
                return this.shadeValidationResult;
            }
            // The private setters raise a notification only when the value actually differs.
            private set
            {
                if (this.shadeValidationResult != value)
                {
                    this.shadeValidationResult = value;
                    OnPropertyChanged("ShadeValidationResult");
                }
            }
        }

        public ShadeValidationState ShadeValidationState
        {
            get
            {
                return this.shadeValidationState;
            }
            private set
            {
                if (this.shadeValidationState != value)
                {
                    this.shadeValidationState = value;
                    OnPropertyChanged("ShadeValidationState");
                }
            }
        }

        public bool IsFullnessSupported
        {
            // True only for the drapery shade types accepted by the extension method. These are
            // the types for which GetFullnessOptions offers real choices.
            get
            {
                return this.ShadeType.IsAlenaDraperyShade();
            }
        }

        public Facade FacadeAssignedTo
        {
            get
            {
                return this.LazyLoadedFacadeAssignedTo;
            }
        }

        protected Facade LazyLoadedFacadeAssignedTo
        {
            // The getter returns null when no lazy wrapper exists. The setter reuses an existing
            // wrapper and creates one only on first assignment, so a wrapper built from a stored
            // id is updated in place.
            get
            {
                return this.facadeAssignedTo != null ? this.facadeAssignedTo.Value : null;
            }
            set
            {
                if (this.facadeAssignedTo != null)
                {
                    this.facadeAssignedTo.Value = value;
                }
                else
                {
                    this.facadeAssignedTo = new ReferenceLazyLoad<uint, ObjectType, Facade>(value);
                }
            }
        }

        /// <summary>
        /// Refreshes every assigned graphical object and has each one rebuild its connections.
        /// </summary>
        internal override void UpdateAssociatedGraphicalObject(bool recreateConnections)
        {
            foreach (GraphicalDomainObjectBase gDO in this.AssignedGraphicalObjects)
            {
                gDO.UpdateGraphicalData(true);
                gDO.RecreateConnections();
            }
        }

        /// <summary>
        /// Returns a copy, so callers can iterate while graphical objects are added or removed.
        /// </summary>
        public override List<GraphicalDomainObjectBase> GetAssignedGraphicalObjects()
        {
            return this.AssignedGraphicalObjectReadOnlyCollection.ToList();
        }
        #region Methods

        /// <summary>
        /// Update Window widths
        /// </summary>
        public void UpdateWindowWidths(int windowWidthIdentifier, double windowWidthValue)
        {
            // The drawn state is sampled before and after the command. Only a flip between drawn
            // and not drawn resets the operator side; for example, raising the first width from 0
            // to 36 on a drawable fixture sets it to Left.
            UpdateWindowWidthCommand command = new UpdateWindowWidthCommand(this, windowWidthIdentifier, windowWidthValue);
            bool shadeDrawSet = WindowWidths.FirstOrDefault() > 0 && ((ShadeFixture)AssignedFixture[0]).IsShadeDrawable;
            command.Execute();
            bool isShadeDrawn = WindowWidths.FirstOrDefault() > 0 && ((ShadeFixture)AssignedFixture[0]).IsShadeDrawable;
            if (shadeDrawSet != isShadeDrawn)
                ResetShadeOperatorSide();
        }

        internal ReadOnlyCollection<PowerType> GetPowerTypes()
        {
            // Empty when no ShadeTypeInfo exists for the current type. Otherwise the list is
            // filtered by the first fixture's communication type and the current operator.
            List<PowerType> powerTypes = new List<PowerType>();
            ShadeTypeInfo shadeTypeInfo = ShadeTypeInfo.Fetch((uint)this.ShadeType);
            if (shadeTypeInfo != null)
            {
                powerTypes.AddRange(shadeTypeInfo.GetPowerTypes(
                    ((ShadeFixture)this.AssignedFixture.First()).ShadeCommunicationType, this.ShadeOperator));
            }
            return powerTypes.AsReadOnly(); ;
        }

        internal List<ShadeOperatorType> GetOperatorTypes()
        {
            // Returns a fresh list, empty for an unknown shade type. Callers then fall back to
            // FirstOrDefault, which gives the enum default.
            List<ShadeOperatorType> operatorTypes = new List<ShadeOperatorType>();
            ShadeTypeInfo shadeTypeInfo = ShadeTypeInfo.Fetch((uint)this.ShadeType);
            if (shadeTypeInfo != null)
            {
                operatorTypes.AddRange(shadeTypeInfo.GetCompatibleOperatorTypes());
            }
            return operatorTypes;
        }

        private List<ShadeFullness> GetFullnessOptions()
        {
            // Only two drapery types have real options; every other type gets the single
            // NotApplicable entry. The list is therefore never empty, so First() in
            // RecalculateShadeType always succeeds.
            List<ShadeFullness> fullnessOptions;
            switch (this.ShadeType)
            {
                case ShadeType.AlenaDraperyAquaLuxe:
                    fullnessOptions = new List<ShadeFullness> { ShadeFullness.DoubleFullWithAcousticDampener, ShadeFullness.DoubleFullNoAcousticDampener, ShadeFullness.TripleFull };
                    break;
                case ShadeType.AlenaDrapery2xEverydayFull:
                    fullnessOptions = new List<ShadeFullness> { ShadeFullness.HalfFull, ShadeFullness.SingleFull, ShadeFullness.DoubleFull };
                    break;
                default:
                    fullnessOptions = new List<ShadeFullness> { ShadeFullness.NotApplicable };
                    break;
            }
            return fullnessOptions;
        }

        protected override bool CanChangeObjectType(ObjectType newObjectType)
        {
            // Allows switching only between the plain and power switch-leg object types.
            // RecalculateShadeType moves between exactly these two.
            switch (newObjectType)
            {
                case ObjectType.ShadeSwitchLeg:
                case ObjectType.VenetianBlindSwitchLeg:
                    return true;
                default:
                    return false;
            }
        }

        internal void RecalculateShadeType()
        {
            // Derives the type from a single child fixture with the expected load-type properties.
            // Zero or several assignments, or any other fixture, give Unknown. Venetian and soft
            // sheer shades make this a power switch leg, and the zone becomes VenetianBlindZone or
            // SoftSheerZone respectively; every other type makes it a plain switch leg.
            ShadeType newShadeType = ShadeType.Unknown;
            ShadeType oldShadeType = currentShadeType;
            if (ChildFixtureAssignments.Count == 1)
            {
                var shadeFixture = ChildFixtureAssignments[0].AssignedFixture as ShadeFixture;
                if (shadeFixture != null && shadeFixture.CurrentLoadTypeProperties is QSShadeLoadTypeProperties)
                {
                    newShadeType = shadeFixture.ShadeType;
                    var shadeZone = AssociatedZone as ShadeZone;
                    if(newShadeType == ShadeType.VenetianBlinds)
                    {
                        if(ObjectType != ObjectType.VenetianBlindSwitchLeg)
                            this.ChangeObjectType(ObjectType.VenetianBlindSwitchLeg);
                        if(shadeZone != null && shadeZone.ObjectType != ObjectType.VenetianBlindZone)
                            shadeZone.ChangeObjectType(ObjectType.VenetianBlindZone);
                    }
                    else if(newShadeType.IsSoftSheerShade())
                    {
                        if(ObjectType != ObjectType.VenetianBlindSwitchLeg)
                            this.ChangeObjectType(ObjectType.VenetianBlindSwitchLeg);
                        if(shadeZone != null && shadeZone.ObjectType != ObjectType.SoftSheerZone)
                            shadeZone.ChangeObjectType(ObjectType.SoftSheerZone);
                    }
                    else
                    {
                        // The zone is set back to ShadeZone only when this leg itself changes
                        // type. If the leg was already plain, the zone is left as it is.
                        if(ObjectType != ObjectType.ShadeSwitchLeg)
                        {
                            this.ChangeObjectType(ObjectType.ShadeSwitchLeg);
                            shadeZone?.ChangeObjectType(ObjectType.ShadeZone);
                        }
                    }
                }
            }
            // The follow-up runs only on an actual type change. The shade group recomputes its own
            // type, the operator and fullness are refitted, and the project-level item types are
            // rechecked.
            if (newShadeType != oldShadeType)
            {
                currentShadeType = newShadeType;
                RaisePropertyChangeAndMarkDirty("ShadeType");
                ShadeZone shadeZone = this.AssociatedZone as ShadeZone;
                if (shadeZone != null && shadeZone.ShadeGroupAssignedTo != null)
                {
                    shadeZone.ShadeGroupAssignedTo.RecalculateShadeType();
                }
                List<ShadeOperatorType> operatorTypes = this.GetOperatorTypes();
                // Unlike the constructor, this leaves the operator untouched when no preference
                // exists. With a preference, an incompatible stored operator falls back to the
                // first compatible one, or to the enum default if none exists.
                if (PreferenceManager.Instance.DoesPreferenceExist(PreferenceInfoType.AssociatedShadeOperatorType))
                {
                    ShadeOperatorType shadeOperatorType = (ShadeOperatorType)PreferenceManager.Instance.GetPreferenceValue(
                        PreferenceInfoType.AssociatedShadeOperatorType,
                        PreferenceTypes.Session);
                    if (operatorTypes.Contains(shadeOperatorType))
                        this.ShadeOperator = shadeOperatorType;
                    else
                        this.ShadeOperator = operatorTypes.FirstOrDefault();
                }
                ReadOnlyCollection<ShadeFullness> fullnessOptions = this.FullnessOptions;
                // Fullness is reset when the new type doesn't offer the current value. For
                // example, a switch from a drapery type holding DoubleFull to a type without
                // fullness options leaves only NotApplicable, so Fullness becomes NotApplicable.
                if (!fullnessOptions.Contains(this.Fullness))
                    this.Fullness = fullnessOptions.First();
                var slNewShadeGroupType = newShadeType.GetShadeGroupTypeForShadeType();
                // Project item flags are rechecked whenever the drapery group is entered or left.
                // A missing project-summary ancestor skips the check through the null-conditional
                // call.
                if (oldShadeType.GetShadeGroupTypeForShadeType() == ShadeGroupType.AlenaDrapery ||
                    slNewShadeGroupType == ShadeGroupType.AlenaDrapery)
                {
                    Area projectArea = (Area)this.GetAncestorObject(ObjectType.Area);
                    projectArea?.ValidateAreaItemType((this.ShadeCommunicationType.IsMotorizedShade()),
                        AreaItemType.Shades);
                    projectArea?.ValidateAreaItemType((slNewShadeGroupType == ShadeGroupType.AlenaDrapery),
                        AreaItemType.AlenaDrapery);
                }
                // NLO support is rechecked only when it flips between the old and new type.
                if (oldShadeType.IsNLOProgrammingSupported() != newShadeType.IsNLOProgrammingSupported())
                {
                    ((Area)this.GetAncestorObject(ObjectType.Area))?.ValidateAreaItemType(newShadeType.IsNLOProgrammingSupported(), AreaItemType.NLOShade);
                }
            }
        }

        internal void RecalculateFabricType()
        {
            // Uses the same single-fixture rule as the shade type, so any other count gives
            // Unknown. A change notifies and makes the shade group recompute its fabric.
            FabricType newFabricType = FabricType.Unknown;
            if (ChildFixtureAssignments.Count == 1)
            {
                ShadeFixture shadeFixture = (ShadeFixture)ChildFixtureAssignments[0].AssignedFixture;
                if (shadeFixture != null)
                {
                    newFabricType = shadeFixture.Fabric;
                }
            }
            if (newFabricType != currentFabricType)
            {
                currentFabricType = newFabricType;
                RaisePropertyChangeAndMarkDirty("Fabric");
                ShadeZone shadeZone = this.AssociatedZone as ShadeZone;
                if (shadeZone != null && shadeZone.ShadeGroupAssignedTo != null)
                {
                    shadeZone.ShadeGroupAssignedTo.RecalculateFabricType();
                }
            }
        }

        internal void RecalculateFabricModelNumber()
        {
            // Notifies without marking dirty. The model number is derived and is not written by
            // WriteSwitchLegSpecificProperties.
            string newFabricModelNumber = RecalculateFabricModelNumberPrivate();

            if (newFabricModelNumber != currentFabricModelNumber)
            {
                currentFabricModelNumber = newFabricModelNumber;
                OnPropertyChanged("FabricModelNumber");
            }
        }

        private string RecalculateFabricModelNumberPrivate()
        {
            // Stays an empty string unless exactly one fixture assignment exists.
            string currentFabricModelNumberLocal = string.Empty;
            if (ChildFixtureAssignments.Count == 1)
            {
                ShadeFixture shadeFixture = (ShadeFixture)ChildFixtureAssignments[0].AssignedFixture;
                if(shadeFixture != null)
                {
                    currentFabricModelNumberLocal = shadeFixture.FabricInfo.FabricModelNumber;
                }
            }
            return currentFabricModelNumberLocal;
        }

        internal void RecalculateIsOperatorSideEditable()
        {
            // The property is computed and has no field, so this notification is the only way
            // listeners learn that it changed.
            OnPropertyChanged("IsOperatorSideEditable");
        }
        #endregion //Methods

        #region Static constructors

        /// <summary>
        /// Registers this type's business rules once, before any instance is used. The rules are
        /// keyed by type and property name, so these names must match the ones passed to
        /// SetProperty.
        /// </summary>
        static ShadeSwitchLeg()
        {
            // The doubled braces in the format string produce literal braces, giving
            // ^[0-9]*(\.[0-9]{1,6})?$. This accepts digits with an optional point and one to six
            // decimals: "12.5" and ".5" pass, while "12." and "1.1234567" fail.
            string windowHeightRegularExpression = @"^["
                + @"0-9"
                + @"]*(\.[0-9]" + string.Format("{{{0},{1}}}", 1, 6) + @")?$";

            Max99FixturesPerSwitchLeg.Create(typeof(ShadeSwitchLeg), false, I18NStringKey.NumberOfFixturesOnDevice);
            HighEndsWithinRange.Create(typeof(ShadeSwitchLeg), "HighEnd", I18NStringKey.NumberOfFixturesOnDevice);
            LowEndsWithinRange.Create(typeof(ShadeSwitchLeg), "LowEnd", I18NStringKey.NumberOfFixturesOnDevice);
            ProgrammedOffLevelWithinRange.Create(typeof(ShadeSwitchLeg), "ProgrammedOffLevel", I18NStringKey.LoadsetMinimumLevel);
            EmergencyModeIsCompatibleWithLoadType.Create(
                 typeof(ShadeSwitchLeg),
                 "EmergencyModeType",
                 I18NStringKey.SwitchLegModeIsCompatible);

            LoadNameUniqueAtSameLevel.Create(
                typeof(ShadeSwitchLeg),
                "Name",
                I18NStringKey.UniqueNameRequired);

            AbsoluteMinimumLevelWithInRange.Create(typeof(ShadeSwitchLeg), "AbsoluteMinimumLevel", I18NStringKey.LoadsetAbsoluteMimimumLevel);
            // Both free-text fields are limited to 50 characters.
            StringValidationRules.Create(typeof(ShadeSwitchLeg), "MountType", I18NStringKey.ShadeTextTooLong, "^.{0,50}$");
            StringValidationRules.Create(typeof(ShadeSwitchLeg), "OtherShadeDetails", I18NStringKey.ShadeTextTooLong, "^.{0,50}$");
            RangeValidationRules<double>.Create(typeof(ShadeSwitchLeg), "WindowHeight", 0, 9999);
            StringValidationRules.Create(typeof(ShadeSwitchLeg), "WindowHeight", I18NStringKey.InvalidNumberShadesHB, windowHeightRegularExpression);

            // The same compatibility rule is attached to both AssignedFixture and ShadeOperator,
            // so a change to either is checked.
            CannotAssignDeviceToIncompatiblePowerSupplyDevice.Create(
                typeof(ShadeSwitchLeg),
                "AssignedFixture",
                I18NStringKey.SwitchLegDeviceIsCompatible,
                BelridorI18NReader.GetReader().GetInstance().GetString(
                    I18NStringKey.DraperyShadePart));

            CannotAssignDeviceToIncompatiblePowerSupplyDevice.Create(
                typeof(ShadeSwitchLeg),
                "ShadeOperator",
                I18NStringKey.SwitchLegDeviceIsCompatible,
                BelridorI18NReader.GetReader().GetInstance().GetString(
                    I18NStringKey.DraperyShadePart));

            CannotAssignManualShades.Create(
                typeof(ShadeSwitchLeg),
                "AssignedFixture",
                I18NStringKey.SwitchLegDeviceIsCompatibleManualShade);

            CannotAssignManualShades.Create(
                typeof(ShadeSwitchLeg),
                "ShadeCommunicationType",
                I18NStringKey.SwitchLegDeviceIsCompatibleManualShade);

            // This rule is keyed to UpdateWindowWidthCommand rather than to a property name.
            MaxNumFixturesPerLoad.Create(
                typeof(ShadeSwitchLeg),
                typeof(UpdateWindowWidthCommand),
                I18NStringKey.MaxNumOfFixturesPerLoad);
        }
        #endregion //Static Constructors

        #region Instance Creation

        internal static ShadeSwitchLeg Create(ObjectType objectType, String name, Area parent)
        {
            return new ShadeSwitchLeg(objectType, name, parent);
        }

        internal static ShadeSwitchLeg Create(String name, Area parent, ShadeType shadeType)
        {
            // Types the extension method counts as the same as Venetian start as power switch
            // legs; all others start as plain switch legs.
            if (shadeType.IsShadeSameAsVenetian())
                return new ShadeSwitchLeg(ObjectType.VenetianBlindSwitchLeg, name, parent, shadeType);
            else
                return new ShadeSwitchLeg(ObjectType.ShadeSwitchLeg, name, parent, shadeType);
        }

        internal static ShadeSwitchLeg Create(String name, Area parent, ShadeType shadeType, FabricType fabric)
        {
            if (shadeType.IsShadeSameAsVenetian())
                return new ShadeSwitchLeg(ObjectType.VenetianBlindSwitchLeg, name, parent, shadeType, fabric);
            else
                return new ShadeSwitchLeg(ObjectType.ShadeSwitchLeg, name, parent, shadeType, fabric);
        }

        #endregion //Instance Creation

        #region Save / Restore methods

        protected override void InitializeSpecificProperties(IBelridorDataReader reader)
        {
            // Fields are assigned directly, bypassing SetPropertyInternal, so nothing is validated
            // or pushed to fixtures during loading. MarkOld runs before SuppressEvent is cleared.
            // Nullable columns that are null leave the field defaults in place.
            SuppressEvent = true;

            this.currentShadeType = (ShadeType)reader.GetByte("ShadeType");
            if (reader.GetUInt16("Fabric") != null)
                this.currentFabricType = (FabricType)reader.GetUInt16("Fabric").Value;
            // Only the id is kept here; the facade itself is fetched through Facade.Fetch on first
            // access.
            uint? facadeId = reader.GetUInt32("FacadeID");
            if (facadeId != null)
            {
                this.facadeAssignedTo = new ReferenceLazyLoad<uint, ObjectType, Facade>(facadeId.Value, Facade.Fetch);
            }
            this.closeLimit = reader.GetDouble("CloseLimit");
            this.calibrationPoint = reader.GetDouble("CalibrationPoint");
            this.openLimit = reader.GetDouble("OpenLimit");

            if (!reader.IsNull("WindowHeight"))
            {
                this.windowHeight = reader.GetDouble("WindowHeight");
            }
            if (!reader.IsNull("OperatorSideType"))
            {
                this.operatorSideType = (OperatorSideType)reader.GetByte("OperatorSideType");
            }
            if (!reader.IsNull("ShadeOperator"))
            {
                this.shadeOperator = (ShadeOperatorType)reader.GetByte("ShadeOperator");
            }

            if (!reader.IsNull("WindowWidths"))
            {
                // Widths are stored comma-separated and parsed with the invariant culture. For
                // example, "12.5,30" becomes [12.5, 30].
                this.windowWidths = reader.GetString("WindowWidths").Split(',').Select(str => double.Parse(str, CultureInfo.InvariantCulture)).ToList();
            }
            if (!reader.IsNull("WindowCount"))
            {
                this.windowCount = reader.GetUInt16("WindowCount").Value;
            }
            if (!reader.IsNull("MountType"))
            {
                this.mountType = reader.GetString("MountType");
            }
            if (!reader.IsNull("SideChannels"))
            {
                this.sideChannels = (SideChannelTypes)reader.GetByte("SideChannels");
            }
            if (!reader.IsNull("OtherShadeDetails"))
            {
                this.otherShadeDetails = reader.GetString("OtherShadeDetails");
            }
            // An empty or missing result string gives an empty result detail rather than null.
            if (!string.IsNullOrEmpty(reader.GetString("ShadeValidationResult")))
            {
                shadeValidationResult = Belridor.Gulliver.Infrastructure.Services.ShadeValidationResultDetail.Parse(reader.GetString("ShadeValidationResult"));
            }
            else
            {
                shadeValidationResult = new Belridor.Gulliver.Infrastructure.Services.ShadeValidationResultDetail(new Belridor.Common.DTO.ShadeValidationResult());
            }
            if(!reader.IsNull("LastValidatedTime"))
                this.lastValidatedTime = reader.GetDateTime("LastValidatedTime");
            // Read without a null check, unlike the optional columns above.
            this.fullness = (ShadeFullness)reader.GetByte("Fullness");

            this.MarkOld();
            this.SuppressEvent = false;
        }

        protected override void WriteSwitchLegSpecificProperties(IWriter writer)
        {
            // Type, fabric and each limit are written twice: once as stored and once in the
            // _PROCESSOR form. The limits are scaled by CalculateDistanceForProcessor.
            writer.Write("ShadeType", (byte)this.currentShadeType);
            writer.Write("Fabric", (byte)this.currentFabricType);
            writer.Write("ShadeType_PROCESSOR", (byte)currentShadeType);
            writer.Write("Fabric_PROCESSOR", (byte)currentFabricType);
            writer.WriteDouble("CloseLimit", closeLimit);
            writer.Write("CloseLimit_PROCESSOR", CalculateDistanceForProcessor(closeLimit));
            writer.WriteDouble("CalibrationPoint", calibrationPoint);
            writer.Write("CalibrationPoint_PROCESSOR", CalculateDistanceForProcessor(calibrationPoint));
            writer.WriteDouble("OpenLimit", openLimit);
            writer.Write("OpenLimit_PROCESSOR", CalculateDistanceForProcessor(openLimit));
            writer.WriteDouble("WindowHeight", windowHeight);
            // Joined with commas to match the split in InitializeSpecificProperties.
            string windowWidthsString = string.Join(",", this.windowWidths.Select(width => width.ToString(CultureInfo.InvariantCulture)));
            writer.Write("WindowWidths", windowWidthsString);
            writer.Write("WindowCount", windowCount);
            writer.Write("MountType", mountType);
            writer.Write("SideChannels", (byte)sideChannels);
            writer.Write("OtherShadeDetails", otherShadeDetails);
            writer.Write("OperatorSideType", (byte)operatorSideType);
            writer.Write("ShadeOperator", (byte)this.shadeOperator);
            // A null result is written as an empty string, which loading turns back into an empty
            // result detail.
            writer.Write("ShadeValidationResult", this.shadeValidationResult != null ? shadeValidationResult.ToString() : string.Empty);
            writer.Write("LastValidatedTime", this.lastValidatedTime);
            writer.Write("Fullness", (byte)this.Fullness);

            // A missing facade is written as a null id, which loading leaves as no facade.
            if(this.FacadeAssignedTo != null)
                writer.Write("FacadeID", this.FacadeAssignedTo.Id);
            else
                writer.Write("FacadeID", (uint?)null);
        }

        internal static int CalculateDistanceForProcessor(double distance)
        {
            // Scales by 10000 and truncates toward zero. For example, 1.25 gives 12500, the unset
            // -1 gives -10000, and 0.00004 gives 0.
            return (int)(distance * DISTANCE_FACTOR_FOR_PROC);
        }
        #endregion Save / Restore methods
        #region Automatic Copy Methods

        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            // Validation is suspended for the whole base clone, so the property sets made during
            // copying don't each start a validation. The zonable controller's parent and
            // grandparent are entered in the clipboard cache against their counterparts on the
            // clone. Both legs need an assigned zonable controller.
            using (ShadeValidationServiceManager.Instance.SuspendValidationsBlock())
            {
                SwitchLeg clone = (SwitchLeg)base.CloneInternal(parent);
                //adding objects corresponding to zc and its parent to the clipboard cache
                ClipboardContext.Instance.Cache.Add(this.ZonableControllerAssignedTo.BelridorParent,
                    clone.ZonableControllerAssignedTo.BelridorParent);
                ClipboardContext.Instance.Cache.Add(this.ZonableControllerAssignedTo.BelridorParent.BelridorParent,
                    clone.ZonableControllerAssignedTo.BelridorParent.BelridorParent);

                return clone;
            }

        }
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            // ShadeType and Fabric write to the target's fixtures. The operator side and operator
            // go straight into fields, skipping the draw-side check, width reversal and preference
            // write that SetPropertyInternal would do.
            base.CopySingleChildPropertyInternal(target);

            ShadeSwitchLeg shdlg = (ShadeSwitchLeg)target;
            shdlg.ShadeType = ShadeType;
            shdlg.Fabric = Fabric;
            shdlg.WindowHeight = WindowHeight;
            // A new list, so the original and the clone don't share widths.
            shdlg.WindowWidths = new List<double>(WindowWidths);
            shdlg.WindowCount = WindowCount;
            shdlg.MountType = MountType;
            shdlg.SideChannels = SideChannels;
            shdlg.OtherShadeDetails = OtherShadeDetails;
            shdlg.operatorSideType = OperatorSideType;
            shdlg.shadeOperator = ShadeOperator;

            if(FacadeAssignedTo != null)
            {
                // The original's facade also takes the clone, so both shades end up on the same
                // facade.
                this.FacadeAssignedTo.AssignShadeSwitchLeg(shdlg);
            }
            // A finished validation is copied along with a cloned result. If validation is still
            // running there is no result to copy yet, so the clone is validated now, forced on
            // even though the surrounding clone suspends validation.
            if(this.ShadeValidationState != ShadeValidationState.ValidationOngoing)
            {
                shdlg.ShadeValidationState = this.ShadeValidationState;
                if(this.ShadeValidationResult != null)
                    shdlg.ShadeValidationResult = this.ShadeValidationResult.Clone();
                shdlg.lastValidatedTime = lastValidatedTime;
            }
            else
            {
                using(ShadeValidationServiceManager.Instance.ForceValidationsBlock())
                {
                    shdlg.ValidateShade(false);
                }
            }

            // Fullness is set last, after the type-dependent copying above.
            shdlg.Fullness = Fullness;
        }

        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            ShadeSwitchLeg clone = (ShadeSwitchLeg)cloneDomainObject;

            // Besides the base checks, a clone must share both fabric and shade type.
            if (base.IsCloneOfInternal(cloneDomainObject) == false ||
                (Fabric != clone.Fabric || ShadeType != clone.ShadeType))
                return false;

            return true;
        }
        #endregion

        //Besides setting the value, the method will do the house keeping work as well.
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Pre-validation runs first and may throw, leaving nothing changed. Each case returns
            // the previous value and skips the notification when the new value equals the current
            // one.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);

            object oldValue;
            switch (propertyName)
            {
                case "CloseLimit":
                {
                        oldValue = CloseLimit;
                        if (this.closeLimit != Convert.ToDouble(propertyValue))
                        {
                            this.closeLimit = Convert.ToDouble(propertyValue);
                            RaisePropertyChangeAndMarkDirty("CloseLimit");
                            
                        }
                        break;
                }
                case "CalibrationPoint":
                {
                        oldValue = CalibrationPoint;
                        if (this.calibrationPoint != Convert.ToDouble(propertyValue))
                        {
                            this.calibrationPoint = Convert.ToDouble(propertyValue);
                            RaisePropertyChangeAndMarkDirty("CalibrationPoint");
                        }
                        break;
                }
                case "OpenLimit":
                {
                        oldValue = OpenLimit;
                        if (this.openLimit != Convert.ToDouble(propertyValue))
                        {
                            this.openLimit = Convert.ToDouble(propertyValue);
                            RaisePropertyChangeAndMarkDirty("OpenLimit");

                        }
                        break;
                }
                case "AssignedFixture":
                    {
                        // Replaces the fixture on every assignment. The operator side is then
                        // reset if it is editable but still NotApplicable, or if it is no longer
                        // editable; an editable side that already holds a real choice is kept.
                        oldValue = AssignedFixture[0];
                        if (oldValue != propertyValue as Fixture)
                        {
                            foreach (FixtureAssignment assignment in GetFixtureAssignments())
                            {
                                assignment.SetProperty("AssignedFixture", propertyValue as Fixture);
                            }
                        }
                        var osw = (this.IsOperatorSideEditable && this.OperatorSideType == OperatorSideType.NotApplicable);
                        if (osw || !this.IsOperatorSideEditable)
                            this.ResetShadeOperatorSide();
                        break;
                    }
                case "WindowHeight":
                    {
                        // A changed height is also pushed to fixtures that aren't user-defined and
                        // stored as the project's shade window height. This needs a
                        // project-summary ancestor that is an Area.
                        oldValue = WindowHeight;
                        if (this.windowHeight != Convert.ToDouble(propertyValue))
                        {
                            this.windowHeight = Convert.ToDouble(propertyValue);
                            RaisePropertyChangeAndMarkDirty("WindowHeight");
                            SetPropertyForAssigedFixtureIfRequired(propertyName, propertyValue);
                            Area projectArea = this.GetAncestorObject(ObjectType.Area) as Area;
                            projectArea.ShadeWindowHeight = this.WindowHeight;
                        }
                        break;
                    }
                case "WindowWidths":
                    {
                        // Widths are applied through UpdateWindowWidthCommand. The operator side
                        // is reset only when the drawn state flips.
                        oldValue = WindowWidths;
                        bool isShadeDrawn = this.WindowWidths.FirstOrDefault() > 0 && ((ShadeFixture)this.AssignedFixture[0]).IsShadeDrawable;
                        UpdateWindowWidthCommand updateWindowWidthCommand = new UpdateWindowWidthCommand(
                            this,
                            propertyValue as List<double>);
                        updateWindowWidthCommand.Execute();
                        bool newShadeDrawn = this.WindowWidths.FirstOrDefault() > 0 && ((ShadeFixture)this.AssignedFixture[0]).IsShadeDrawable;
                        if (isShadeDrawn != newShadeDrawn)
                            this.ResetShadeOperatorSide();
                        break;
                    }
                case "WindowCount":
                    {
                        oldValue = WindowCount;
                        if(this.windowCount != Convert.ToUInt16(propertyValue))
                        {
                            this.windowCount = Convert.ToUInt16(propertyValue);
                            RaisePropertyChangeAndMarkDirty("WindowCount");
                            SetPropertyForAssigedFixtureIfRequired(propertyName, propertyValue);
                        }
                        break;
                    }
                // A direct cast, so the value passed must be a SideChannelTypes.
                case "SideChannels":
                    {
                        oldValue = SideChannels;
                        if (this.sideChannels != (SideChannelTypes)propertyValue)
                        {
                            this.sideChannels = (SideChannelTypes)propertyValue;
                            RaisePropertyChangeAndMarkDirty("SideChannels");
                            SetPropertyForAssigedFixtureIfRequired(propertyName, propertyValue);
                        }
                        break;
                    }
                case "MountType":
                    {
                        oldValue = MountType;
                        if (this.mountType != Convert.ToString(propertyValue))
                        {
                            this.mountType = Convert.ToString(propertyValue);
                            RaisePropertyChangeAndMarkDirty("MountType");
                            SetPropertyForAssigedFixtureIfRequired(propertyName, propertyValue);
                        }
                        break;
                    }
                case "OtherShadeDetails":
                    {
                        oldValue = OtherShadeDetails;
                        if (this.otherShadeDetails != Convert.ToString(propertyValue))
                        {
                            this.otherShadeDetails = Convert.ToString(propertyValue);
                            RaisePropertyChangeAndMarkDirty("OtherShadeDetails");
                            SetPropertyForAssigedFixtureIfRequired(propertyName, propertyValue);
                        }
                        break;
                    }
                case "OperatorSideType":
                    {
                        oldValue = OperatorSideType;
                        // A fixed draw side allows only the matching operator side; anything else
                        // throws PreValidationException before any change. Widths are reversed
                        // when moving to or from Right: Left to Right and Right to NotApplicable
                        // reverse them, while Left to NotApplicable does not.
                        if (operatorSideType != (OperatorSideType)propertyValue)
                        {
                            OperatorSideType oldOperatorSideType = (OperatorSideType)oldValue;
                            OperatorSideType newOperatorSideType = (OperatorSideType)propertyValue;
                            ShadeFixture shadeFixture = AssignedFixture[0] as ShadeFixture;
                            if ((shadeFixture.DrawSide == ShadeDrawSide.Left && newOperatorSideType != OperatorSideType.Left) || (shadeFixture.DrawSide == ShadeDrawSide.Right && newOperatorSideType != OperatorSideType.Right))
                                throw new PreValidationException(I18NStringKey.SwitchLegDrawSideValidation);
                            this.operatorSideType = newOperatorSideType;
                            RaisePropertyChangeAndMarkDirty("OperatorSideType");
                            if (operatorSideType == OperatorSideType.Right || oldOperatorSideType == OperatorSideType.Right)
                                RevereseWindowWidths();
                        }
                        break;
                    }
                case "ShadeOperator":
                    {
                        oldValue = ShadeOperator;
                        if(this.shadeOperator != (ShadeOperatorType)propertyValue)
                        {
                            this.shadeOperator = (ShadeOperatorType)propertyValue;
                            RaisePropertyChangeAndMarkDirty("ShadeOperator");

                            // None isn't remembered, so clearing the operator leaves the last real
                            // choice as the session default.
                            if (this.shadeOperator != ShadeOperatorType.None)
                                PreferenceManager.Instance.SetPreferenceValue(PreferenceInfoType.AssociatedShadeOperatorType, PreferenceTypes.Session, this.shadeOperator);
                        }
                    }
                    break;
                case "Name":
                    {
                        // The base applies the name, then the associated zone, if any, is renamed
                        // to match.
                        oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                        if (null != this.AssociatedZone)
                        {
                            this.AssociatedZone.Name = propertyValue.ToString();
                        }
                    }
                    break;
                case "Fullness":
                    {
                        oldValue = this.fullness;
                        ShadeFullness newFullness = (ShadeFullness)propertyValue;
                        if(this.fullness != newFullness)
                        {
                            this.fullness = newFullness;
                            this.RaisePropertyChangeAndMarkDirty("Fullness");
                        }
                        break;

                    }
                // Every other property name is handled by the base switch leg.
                default:
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return oldValue;
        }
        /// <summary>
        /// Fixtures marked user-defined keep their own values; all other fixtures receive the
        /// property.
        /// </summary>
        private void SetPropertyForAssigedFixtureIfRequired(string propertyName, object propertyValue)
        { 
            foreach(Fixture fixture in AssignedFixture)
            {
                if (!fixture.IsUserDefined)
                {
                    fixture.SetProperty(propertyName, propertyValue);
                }
            }        
        }

        internal void CopyPropertiesFromFixture(ShadeFixture shadeFixture)
        {
            // Copies fields straight from the fixture, with no notifications or dirty marking. The
            // window count is narrowed to ushort.
            windowHeight = shadeFixture.WindowHeight;
            windowCount = (ushort)shadeFixture.WindowCount;
            sideChannels = shadeFixture.SideChannels;
            mountType = shadeFixture.MountType;
            otherShadeDetails = shadeFixture.OtherShadeDetails;
        }

        internal static ShadeSwitchLeg Fetch(uint id)
        {
            ShadeSwitchLeg shadeSwitchLeg;
            // Returns null when the id belongs to a switch leg of another kind.
            shadeSwitchLeg = SwitchLeg.Fetch(id) as ShadeSwitchLeg;
            return shadeSwitchLeg;
        }

        #region Shade Validation
        /// <summary>
        /// The normal and revalidate-all callbacks differ only in the flag they pass on.
        /// </summary>
        private void UpdateShadeValidationResult(ShadeValidationResultDetail shadeValidationResult)
        {
            UpdateShadeValidationResultInternal(shadeValidationResult, false);
        }

        private void ShadeReValidateAllCallback(ShadeValidationResultDetail shadeValidationResult)
        {
            UpdateShadeValidationResultInternal(shadeValidationResult, true);
        }

        private void UpdateShadeValidationResultInternal(ShadeValidationResultDetail shadeValidationResult, bool isRevalidateAll)
        {
            // Results are ignored for deleted shades and for shades whose current settings can't
            // be validated, so a late answer can't overwrite a state that has since been reset.
            // During revalidate-all, the change event fires when the stored result is
            // UnderRevalidation and the new one is WaitingForRevalidation.
            if (!IsDeleted && CanShadeBeValidated())
            {
                if(isRevalidateAll  && this.ShadeValidationResult.ValidationState == ShadeValidationState.UnderRevalidation &&
                    shadeValidationResult.ValidationState == ShadeValidationState.WaitingForRevalidation)
                {
                    this.RaiseValidationRulesChangeEvent();
                }
                // During revalidate-all with the service not connected, the stored result is kept
                // and only the state is synced from it.
                if (isRevalidateAll && ShadeValidationServiceManager.Instance.Status != ServiceStatus.Connected)
                {
                    ShadeValidationState = ShadeValidationResult.ValidationState;
                }
                else
                {

                    // On the normal path the result is stored, its state is taken over and the
                    // time is stamped.
                    ShadeValidationResult = shadeValidationResult;
                    ShadeValidationState = ShadeValidationResult.ValidationState;
                    lastValidatedTime = DateTime.Now;
                }
            }
        }

        private void ResetShadeValidationDetail()
        {
            // Leaves ShadeValidationState unchanged; callers set it afterwards.
            ShadeValidationResult = new ShadeValidationResultDetail(new ShadeValidationResult());
            lastValidatedTime = null;
        }

        internal override void AssignItemInternal(ProjectDomainObjectBase child)
        {
            // Graphical shade legs are tracked in this object's graphical list; all other children
            // go to the base.
            if (child.ObjectType == ObjectType.GraphicalShadeSwitchLeg)
            {
                this.AssignedGraphicalObjects.AddItem((GraphicalShadeSwitchLeg)child);
            }
            else
            {
                base.AssignItemInternal(child);
            }
        }

        internal override void UnassignItemInternal(ProjectDomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.GraphicalShadeSwitchLeg)
            {
                this.AssignedGraphicalObjects.RemoveItem((GraphicalShadeSwitchLeg)child);
            }
            else
            {
                base.UnassignItemInternal(child);
            }
        }

        protected override void DeleteInternal()
        {
            // The graphical objects are copied before the base delete runs. Each one not already
            // deleted is then deleted as well, so any removed during the base delete aren't
            // deleted twice.
            List<GraphicalDomainObjectBase> copyOfAssignedGraphicalObjects = this.AssignedGraphicalObjectReadOnlyCollection.ToList();
            base.DeleteInternal();
            copyOfAssignedGraphicalObjects.ForEach(gDO =>
            {
                if (!gDO.IsDeleted)
                {
                    gDO.Delete();
                }
            });
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            // Validation runs after the notification only when it isn't suspended and the named
            // property carries ValidateAttribute. The property is looked up by name on the runtime
            // type, so a name with no matching property does nothing.
            if (!ShadeValidationServiceManager.Instance.IsValidationSuspended)
            {
                var propInfo = this.GetType().GetProperty(propertyName);
                if (propInfo != null && Attribute.IsDefined(propInfo, typeof(ValidateAttribute)))
                {
                    ValidateShade(false);
                }
            }
        }

        public void ValidateShade(bool isRevalidateAll)
        {
            // Three gates come first. An unsupported type gives NotValidated, an undrawn shade
            // gives NotSet, and a type that needs a fabric model number without one gives
            // ValidationSkipped; each gate clears the stored detail.
            if (!this.ShadeType.IsShadeValidationSupported())
            {
                // No validation is supported for this shade type
                this.ResetShadeValidationDetail();
                this.ShadeValidationState = ShadeValidationState.NotValidated;
                return;
            }
            else if(!IsShadeDrawn)
            {
                // Shade is not drawn
                this.ResetShadeValidationDetail();
                this.ShadeValidationState = ShadeValidationState.NotSet ;
                return;
            }
            else if (this.ShadeType.IsFabricModelNumberSupported() && string.IsNullOrEmpty(this.FabricModelNumber))
            {
                // fabric model number is not specified but the shade type requires the fabric model number
                this.ResetShadeValidationDetail();
                this.ShadeValidationState = ShadeValidationState.ValidationSkipped;
                return;
            }

            // Otherwise the state becomes ValidationOngoing and a request keyed by Id is sent.
            // Revalidate-all keeps the previous result until its callback decides, while a normal
            // validation clears the result first.
            ShadeValidationState = ShadeValidationState.ValidationOngoing;
            if (isRevalidateAll)
            {
                ShadeValidationServiceManager.Instance.Validate(this.Id, ShadeValidationInputProviderFactory.Instance.GetShadeValidationProvider(this.ShadeType).GetShadeValidationInput(this), ShadeReValidateAllCallback);
            }
            else
            {
                this.ResetShadeValidationDetail();
                ShadeValidationServiceManager.Instance.Validate(this.Id, ShadeValidationInputProviderFactory.Instance.GetShadeValidationProvider(this.ShadeType).GetShadeValidationInput(this), UpdateShadeValidationResult);
            }
        }

        private bool CanShadeBeValidated()
        {
            // Mirrors the three gates in ValidateShade and is used to drop results that no longer
            // apply.
            return IsShadeDrawn && ShadeType.IsShadeValidationSupported() &&
                (!ShadeType.IsFabricModelNumberSupported() || !string.IsNullOrEmpty(FabricModelNumber));
        }
        #endregion //Shade Validation

        internal void UpdateSwitchlegs()
        {
            
            // Rebuilds this leg's enclosure while keeping its link position. The power supply
            // output, link order and serial number are captured from the old enclosure before
            // deletion and reapplied to the new one. An assigned zonable controller is required,
            // because the serial number is read first.
            PowerSupplyOutput oldPSO = null;
            var link = this.GetLinksAssignedTo().FirstOrDefault();
            ShadeCommunicationType oldShadeCommunication = default(ShadeCommunicationType);
            uint serialNumber = ((DomainDeviceBase)this.ZonableControllerAssignedTo.BelridorParent).SerialNumber;
            int? linkOrder = null;
            if (link != null)
            {
                oldShadeCommunication = (this.ChildFixtureAssignments[0].AssignedFixture as ShadeFixture).ShadeCommunicationType;
                DomainDeviceBase enclosureDevice = this.ZonableControllerAssignedTo.BelridorParent as DomainDeviceBase;
                linkOrder = enclosureDevice.GetLinkOrder();
                oldPSO = enclosureDevice.PowerSupplyOutputAssignedTo;
            }
            // The delete must come before the create, and newLink must be read afterwards so that
            // it refers to the new enclosure.
            this.DeleteAssociatedEnclosure();
            this.CreateEnclosureForSwitchLegs();
            DomainDeviceBase newLink = (DomainDeviceBase)this.ZonableControllerAssignedTo.BelridorParent;
            if (link != null)
            {
                // The old power supply output is reused only when the new enclosure has none and
                // both the old and new communication types are Dry.
                if (oldPSO != null && newLink.PowerSupplyOutputAssignedTo == null && oldShadeCommunication == ShadeCommunicationType.Dry && ((ShadeFixture)this.ChildFixtureAssignments[0].AssignedFixture).ShadeCommunicationType == ShadeCommunicationType.Dry)
                {
                    AssignAndReArrangeDevicesOnPowerSupplyOutput command =
                        new AssignAndReArrangeDevicesOnPowerSupplyOutput(oldPSO, newLink, linkOrder);
                    command.Execute();
                }
                // The link node is reassigned only when the new enclosure isn't already linked.
                if (newLink.LinkToCommunicationsMasterDevice == null)
                {
                    link.AssignLinkNode(newLink.LinkNodeToCommunicationsMasterDevice);
                }
                newLink.SerialNumber = serialNumber;
                // The ShadeType notification, through its Validate attribute, starts a validation
                // for the rebuilt shade.
                OnPropertyChanged("ShadeType");
            }
        }

        private void RevereseWindowWidths()
        {
            // Reverses, in place, only the first NumberOfFixtures widths of the first assignment.
            // For example, [30, 40, 50] with three fixtures becomes [50, 40, 30].
            WindowWidths.Reverse(0, (int)ChildFixtureAssignments[0].NumberOfFixtures);
            RaisePropertyChangeAndMarkDirty("WindowWidths");
        }

        public void ResetShadeOperatorSide()
        {
            // Assigns through the property, so SetPropertyInternal applies the value; because the
            // value always matches a fixed draw side, the draw-side check never rejects it. With a
            // free draw side, a first width of 0 gives NotApplicable, and a positive width on a
            // drawable fixture gives Left.
            ShadeFixture shadeFixture = this.AssignedFixture[0] as ShadeFixture;
            if (shadeFixture.DrawSide == ShadeDrawSide.Left)
                OperatorSideType = OperatorSideType.Left;
            else if (shadeFixture.DrawSide == ShadeDrawSide.Right)
                OperatorSideType = OperatorSideType.Right;
            else
            {
                if (this.WindowWidths.FirstOrDefault() > 0 && shadeFixture.IsShadeDrawable)
                    OperatorSideType = OperatorSideType.Left;
                else
                    OperatorSideType = OperatorSideType.NotApplicable;
            }
        }

        /// <summary>
        /// Requires the project-summary ancestor to be an Area.
        /// </summary>
        internal override void AddGraphicalItem()
        {
            ((Area)GetAncestorObject(ObjectType.Area)).AddGraphicalShadeSwitchLeg(this);
        }

        /// <summary>
        /// Gets the MaxNumOfFixtures on a particular ShadeSwitchLeg
        /// </summary>
        /// <returns>Returns the MaxNumOfFixtures on a ShadeSwitchLeg</returns>
        public override int GetMaxNumOfFixtures()
        {
            // The maximum comes from the first fixture's panel count.
            return (this.AssignedFixture.First() as ShadeFixture).GetMaxNumberOfPanelsInShade();
        }
        #region Association methods
        protected void RaiseValidationRulesChangeEvent()
        {
            // Raised with a null sender, since the event is static.
            if(ValidationRulesChangeEventHandler != null)
            {
                ValidationRulesChangeEventHandler(null, EventArgs.Empty);
            }
        }

        protected Facade GetAssociatedFacade()
        {
            // The getter, setter and loader below are the callbacks that SetAssociationCallback
            // hands to the association framework.
            return this.LazyLoadedFacadeAssignedTo;
        }

        protected void SetAssociatedFacade(Facade newFacadeAssignedTo)
        {
            // A change marks the object dirty; an unchanged reference is ignored.
            if (this.LazyLoadedFacadeAssignedTo != newFacadeAssignedTo)
            {
                this.LazyLoadedFacadeAssignedTo = newFacadeAssignedTo;
                this.RaisePropertyChangeAndMarkDirty("FacadeAssignedTo");
            }
        }

        protected void LoadAssociatedFacade(Facade newFacade)
        {
            // Sets the same reference without notifying or marking dirty, for use while loading.
            if (this.LazyLoadedFacadeAssignedTo != newFacade)
            {
                this.LazyLoadedFacadeAssignedTo = newFacade;
            }
        }

        public void SetAssociationCallback(AssociationCallbackMethods<ShadeSwitchLeg, Facade> callbackMethods)
        {
            // The unassign delegate is chosen at the time of this call: the null delegate when
            // there is no facade, otherwise the current facade's UnassignShadeSwitchLeg, which
            // stays bound to that facade.
            callbackMethods.SetCallbackMethods(GetAssociatedFacade, SetAssociatedFacade,
                LazyLoadedFacadeAssignedTo == null ? callbackMethods.NullUnassignDelegate : LazyLoadedFacadeAssignedTo.UnassignShadeSwitchLeg, LoadAssociatedFacade);
        }
        #endregion //Associations

        public IEnumerable<IConnectable> GetConnectables()
        {
            // Returns at most one item: the enclosure, when it draws power from the link or is a
            // wireless shade device. The list is empty when there is no zonable controller.
            List<IConnectable> qLinks = new List<IConnectable>();
            if (this.ZonableControllerAssignedTo != null)
            {
                EnclosureDevice enclosureDevice = (EnclosureDevice)this.ZonableControllerAssignedTo.BelridorParent;

                if (enclosureDevice.PowerDrawFromLink > 0 || enclosureDevice.IsWirelessShadeDevice())
                {
                    qLinks.Add(enclosureDevice);
                }
            }
            return qLinks;
        }
    }
}
