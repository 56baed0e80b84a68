/*
 * Wraps a shade fixture for WPF binding, passing most properties straight through to the fixture
 * and adding a cached shade-detail lookup and a fabric list sorted with the not-applicable entry
 * first. DomainObject_PropertyChanged is the hub: when the fixture reports a change, it clears
 * caches, raises notices for the view-model properties that depend on it, and forwards sizing,
 * drive, mount, power and communication changes to every shade group reached through the fixture's
 * assignments. On initialization, a fixture that isn't user-defined pushes its model info to the
 * enclosure above its assigned switch-leg controller.
 */
using Unity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Belridor.Common.DTO;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Most setters write to the fixture without raising anything themselves; notifications come
    /// from DomainObject_PropertyChanged when the fixture reports the change.
    /// </summary>
    public class ShadeFixtureModelView : FixtureModelView
    {
        #region Members
        /// <summary>
        /// Lazily filled by the ShadeDetailInfo getter and reset to null when the fixture's
        /// ShadeType changes, so the next read looks it up again.
        /// </summary>
        ShadeDetailInfo shadeDetailInfo = null;
        Fabric selectedPopularFabric;
        /// <summary>
        /// Built on first read of SortedFabricTypes and rebuilt whenever the fixture reports a
        /// FabricTypes change.
        /// </summary>
        private List<KeyValuePair<FabricType, String>> sortedFabricTypes;
        #endregion

        #region Properties
        /// <summary>
        /// A direct cast, so this throws InvalidCastException if the wrapped domain object is not a
        /// ShadeFixture.
        /// </summary>
        internal ShadeFixture ShadeFixture
        {
            get
            {
                return (ShadeFixture)DomainObject;
            }
        }

        public ShadeCommunicationType ShadeCommunicationType
        {
            get { return ShadeFixture.ShadeCommunicationType; }
            set { ShadeFixture.ShadeCommunicationType = value; }
        }

        public ShadeDetailInfo ShadeDetailInfo
        {
            get
            {
                if (shadeDetailInfo == null)
                {
                    // Matches on the shade name string; when nothing matches, the result is null,
                    // the cache stays empty and the search runs again on every read.
                    shadeDetailInfo = ProjectModelView.ShadeTypesCollectionView.OfType<ShadeDetailInfo>().Where(shade => shade.ShadeTypeString == ShadeType.GetShadeName()).FirstOrDefault();
                }

                return shadeDetailInfo;
            }
            set
            {
                this.shadeDetailInfo = value;
                OnPropertyChanged("ShadeDetailInfo");
            }
        }

        public int WindowCount
        {
            get { return ShadeFixture.WindowCount; }
            set { ShadeFixture.WindowCount = value; }
        }

        public double WindowWidth
        {
            get { return ShadeFixture.WindowWidth; }
            set { ShadeFixture.WindowWidth = value; }
        }

        public double WindowHeight
        {
            get { return ShadeFixture.WindowHeight; }
            set { ShadeFixture.WindowHeight = value; }
        }

        public String MountType
        {
            get { return ShadeFixture.MountType; }
            set { ShadeFixture.MountType = value; }
        }

        public String OtherShadeDetails
        {
            get { return ShadeFixture.OtherShadeDetails; }
            set { ShadeFixture.OtherShadeDetails = value; }
        }

        public TopTreatment TopTreatment
        {
            get { return ShadeFixture.TopTreatment; }
            set { this.ShadeFixture.TopTreatment = value; }
        }

         public SideChannelTypes SideChannels
        {
            get { return this.ShadeFixture.SideChannels; }
            set { this.ShadeFixture.SideChannels = value; }
        }

        public DriveType DriveType
        {
            get { return ShadeFixture.DriveType; }
            set { ShadeFixture.DriveType = value; }
        }

        public FabricType Fabric
        {
            get { return ShadeFixture.Fabric; }
            set { ShadeFixture.Fabric = value; }
        }

        public String FabricModelNumber
        {
            // Reads from FabricInfo while the setter writes ShadeFixture.FabricModelNumber; the
            // two derived notices below are raised because validation and description both come
            // from FabricInfo.
            get { return ShadeFixture.FabricInfo.FabricModelNumber; }
            set
            {
                ShadeFixture.FabricModelNumber = value;
                OnPropertyChanged("FabricModelNumber");
                OnPropertyChanged("FabricNeedsValidation");
                OnPropertyChanged("FabricDescription");
            }
        }

        public bool FabricNeedsValidation
        {
            // True when FabricFamily is null or empty, meaning the current model number has not
            // resolved to a fabric family.
            get { return String.IsNullOrEmpty(ShadeFixture.FabricInfo.FabricFamily); }
        }

        public String FabricDescription
        {
            get { return this.ShadeFixture.FabricInfo.FabricDescription; }
        }

        public Fabric SelectedPopularFabric
        {
            get { return this.selectedPopularFabric; }
            set
            {
                this.selectedPopularFabric = value;

                // Setting null stores null but leaves the model number untouched and raises no
                // notice.
                if (this.selectedPopularFabric != null)
                {
                    // Goes through the FabricModelNumber setter so its three change notices fire
                    // as well.
                    this.FabricModelNumber = this.selectedPopularFabric.Id;
                    OnPropertyChanged("SelectedPopularFabric");
                }
            }
        }
        public ReadOnlyCollection<FabricType> FabricTypes
        {
            get { return ShadeFixture.FabricTypes; }
        }

        public ReadOnlyCollection<KeyValuePair<FabricType, String>> SortedFabricTypes
        {
            get
            {
                if (this.sortedFabricTypes == null)
                {
                    UpdateSortedFabrics();    
                }
                // AsReadOnly wraps the current list, and a rebuild replaces the list, so a wrapper
                // obtained earlier keeps showing the old entries.
                return this.sortedFabricTypes.AsReadOnly();
            }
        }
        public ReadOnlyCollection<ShadeDrawSide> DrawSides 
        {
            get { return ShadeFixture.DrawSides; }
        }

        public ReadOnlyCollection<ShadeClosureType> ClosureTypes
        {
            get { return ShadeFixture.ClosureTypes; }
        }

        public ReadOnlyCollection<TopTreatment> TopTreatments
        {
            get { return ShadeFixture.TopTreatments; }
        }

        public ReadOnlyCollection<ShadeCommunicationType> ShadeCommunicationTypes
        {
            get
            {
                // Built fresh on each read from the shade-type calculator; when it returns
                // nothing, the current value is added so the list is never empty and still holds
                // the selected value.
                var shadeCommunicationTypes = Singleton<ShadeTypeCalculator>.Instance.GetShadeCommunicationTypes(ShadeType.GetShadeName()).ToList();
                if (!shadeCommunicationTypes.Any())
                {
                    shadeCommunicationTypes.Add(ShadeCommunicationType);
                }
                return shadeCommunicationTypes.AsReadOnly();
            }
        }

        public ReadOnlyCollection<ShadeGroupType> ShadeGroupTypes
        {
            get
            {
                // Depends on both the shade name and ShadeCommunicationType, which is why a
                // communication change raises ShadeGroupType in DomainObject_PropertyChanged.
                var shadeGroupTypes = Singleton<ShadeTypeCalculator>.Instance.GetShadeTechnologies(ShadeType.GetShadeName(), ShadeCommunicationType).ToList();
                if (!shadeGroupTypes.Any())
                {
                    shadeGroupTypes.Add(ShadeGroupType);
                }
                return shadeGroupTypes.AsReadOnly();
            }
        }

        public ReadOnlyCollection<PowerType> PowerTypes
        {
            get { return ShadeFixture.PowerTypes; }
        }

        public PowerType PowerType
        {
            get { return ShadeFixture.PowerType; }
            set { ShadeFixture.PowerType = value; }
        }

        public ReadOnlyCollection<DriveType> DriveTypes
        {
            get { return ShadeFixture.DriveTypes; }
        }

        public ShadeType ShadeType
        {
            get { return ShadeFixture.ShadeType; }
            set
            {    
                ShadeFixture.ShadeType = value;
                // Only IsRollerShadeSelected is raised here; the other properties that depend on
                // the shade type are raised when the fixture reports the ShadeType change.
                OnPropertyChanged("IsRollerShadeSelected");
            }
        }

        public ShadeGroupType ShadeGroupType
        {
            get { return ShadeFixture.ShadeGroupType; }
            set
            {
                // intentionally does nothing
            }
        }

        public bool IsRollerShadeSelected
        {
            get
            {
                return ShadeFixture.ShadeType.IsRollerShade();
            }
        }

        public bool IsShadeDrawable
        {
            get
            {
                return ShadeFixture.IsShadeDrawable;
            }
        }

        public bool IsShadeCouplerSupported
        {
            get
            {
                return ShadeFixture.IsShadeCouplerSupported;
            }
        }

        public ShadeDrawSide DrawSide
        {
            get
            {
                return ShadeFixture.DrawSide;
            }
            set
            {
                ShadeFixture.DrawSide = value;
            }
        }
    
        public ShadeClosureType ClosureType
        {
            get
            {
                return ShadeFixture.ClosureType;
            }
            set
            {
                ShadeFixture.ClosureType = value;
            }
        }

        public bool IsDrawSideSupported
        {
            // False for an empty list or one that holds only NotApplicable; refreshed when the
            // fixture reports DrawSides.
            get  => DrawSides.Any(side => side != ShadeDrawSide.NotApplicable);
        }

        public bool IsClosureTypeSupported
        {
            // Same rule as IsDrawSideSupported, applied to closure types and refreshed on a
            // ClosureTypes change.
            get => ClosureTypes.Any(closureType => closureType != ShadeClosureType.NotApplicable);
        }
        public bool IsGodwitShade
        {
            get { return ShadeFixture.IsGodwitShade; }
        }
        #endregion

        #region Public methods
        protected override void InitializeMyself( DomainObjectBase domainObject )
        {
            // The base call must come first, because SwitchToCompatibleEnclosure reads
            // ShadeFixture and the switch-leg assignment that the base initialization sets up.
            base.InitializeMyself(domainObject);
            SwitchToCompatibleEnclosure();
        }

        public void ValidateAndSetFabricModelNumber()
        {
            // Changes no value; it only makes bindings re-read FabricModelNumber.
            OnPropertyChanged("FabricModelNumber");
        }

        #endregion
        #region Private methods
        private void UpdateSortedFabrics()
        {
            // Rebuilt from scratch each time, pairing every fabric type with its display string.
            this.sortedFabricTypes = new List<KeyValuePair<FabricType, String>>();
            foreach (FabricType currentFabricType in this.FabricTypes)
            {
                this.sortedFabricTypes.Add( new KeyValuePair<FabricType,string>( currentFabricType, currentFabricType.GetValueString() ) );
            }

            // Sorts by display string, except that the entry whose string equals that of
            // FabricType 0 always sorts first. For example, [Sheer, that entry, Blackout] becomes
            // [that entry, Blackout, Sheer]; equal strings compare as 0, and the other strings use
            // string.CompareTo, which follows the current culture.
            this.sortedFabricTypes.Sort( (currentFabricType, nextFabricType) =>
            {
                return ( currentFabricType.Value == nextFabricType.Value ) ? 0 : //Making Equal as 0
                        ( currentFabricType.Value == ( (FabricType)0 ).GetValueString() ) ? -1 : //Making Not Applicable value come first
                            ( nextFabricType.Value == ( (FabricType)0 ).GetValueString() ) ? 1 : //Keeping Not Applicable value first
                                currentFabricType.Value.CompareTo( nextFabricType.Value );     //Comparing string values for sorting
            } );
        }

        private void SwitchToCompatibleEnclosure()
        {
            // Skipped for user-defined fixtures and for fixtures whose switch leg has no
            // controller.
            if( !IsUserDefined && AssignedSwitchLegModelView.SwitchLegControllerAssignedTo != null)
            {
                // Walks up from the controller to its enclosure ancestor; the "as" cast yields
                // null when there is none or when it is not an EnclosureDeviceModelView, and then
                // nothing changes.
                var parentEnclosureMV = AssignedSwitchLegModelView.SwitchLegControllerAssignedTo.GetAncestorObject(ObjectType.Enclosure) as EnclosureDeviceModelView;
                if (parentEnclosureMV != null)
                {
                    parentEnclosureMV.ChangeModelInfo(ShadeFixture.GetModelInfo());
                }
            }
        }
  
        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Base handling runs first, and the checks below are separate ifs, so one property
            // name can trigger several blocks; ShadeCommunicationType, for example, hits both its
            // own block and the forwarding list.
            base.DomainObject_PropertyChanged(sender, e);

            if (e.PropertyName == "ShadeType")
            {
                //Updates the ShadeCommunicationTypes, ShadeGroupType and if needed the PowerType
                RaisePropertyChangedEventAsync("ShadeCommunicationTypes");
                RaisePropertyChangedEventAsync("ShadeCommunicationType");
                RaisePropertyChangedEventAsync("ShadeGroupTypes");
                RaisePropertyChangedEventAsync("PowerType");
                
                RaisePropertyChangedEvent("IsRollerShadeSelected");

                //To update ShadeDetailInfo
                shadeDetailInfo = null;
                RaisePropertyChangedEventAsync("ShadeDetailInfo");

                RaisePropertyChangedEventAsync("ShadeGroupType");
                RaisePropertyChangedEventAsync("TopTreatments");
            }
            if (e.PropertyName == "ShadeCommunicationType")
            {
                RaisePropertyChangedEvent("IsRollerShadeSelected");

                //Updates the ShadeGroupType
                RaisePropertyChangedEventAsync("ShadeGroupType");
            }
            if (e.PropertyName == "FabricTypes")
            {
                // The list is rebuilt before the notice so that bindings read the new order.
                UpdateSortedFabrics();
                RaisePropertyChangedEventAsync("SortedFabricTypes");
            }
            // These properties are forwarded because a shade group's own displayed values depend
            // on them.
            if (
                        e.PropertyName == "DriveType"
                        || e.PropertyName == "WindowHeight"
                        || e.PropertyName == "WindowWidth"
                        || e.PropertyName == "TopTreatment"
                        || e.PropertyName == "SideChannels"
                        || e.PropertyName == "MountType"
                        || e.PropertyName == "OtherShadeDetails"
                        || e.PropertyName == "PowerType"
                        || e.PropertyName == "ShadeCommunicationType"
                    )
            {
                foreach (FixtureAssignmentModelView currentFixtureAssignmentModelView in this.AllFixtureAssignments)
                {
                    // Assignments whose zone is not a ShadeZoneModelView, or whose shade zone has
                    // no group, are skipped.
                    ShadeZoneModelView associatedShadeGroup = currentFixtureAssignmentModelView.AssociatedZone as ShadeZoneModelView;
                    if (associatedShadeGroup != null && associatedShadeGroup.ShadeGroupAssignedTo != null)
                    {
                        // Raises the same property name on the shade group, so its bindings
                        // re-evaluate from the changed fixture.
                        associatedShadeGroup.ShadeGroupAssignedTo.OnPropertyChanged(e.PropertyName);
                    }
                }

            }
            if( e.PropertyName == "FabricModelNumber" )
            {
                // Re-raises the set that the FabricModelNumber setter raises, so the view also
                // updates when the fixture itself changes the number.
                OnPropertyChanged("FabricModelNumber");
                OnPropertyChanged("FabricNeedsValidation");
                OnPropertyChanged("FabricDescription");
            }
            if (e.PropertyName == "DrawSides")
            {
                OnPropertyChanged("IsDrawSideSupported");
            }
            if (e.PropertyName == "ClosureTypes")
            {
                OnPropertyChanged("IsClosureTypeSupported");
            }
        }
        #endregion
    }
}
