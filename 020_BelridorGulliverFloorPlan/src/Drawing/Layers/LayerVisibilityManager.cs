/*
 * Tracks whether a project holds certain kinds of links, device templates and fixtures, and raises
 * PropertyChanged when one of these answers may have changed. Several answers are backed by
 * nullable counters that stay null until their property is first read. From then on, the
 * collection and fixture handlers adjust the cached number instead of recounting. The private
 * constructor subscribes to the project's links, fixtures and device templates collections and to
 * each existing fixture's change events, and OnCleanUp removes those subscriptions. A fixture's
 * retyping is counted in two steps: PropertyChanging takes the old load type out of the counts and
 * PropertyChanged adds the new one.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.Infrastructure.Configuration;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Collections;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.FloorPlan.Drawing.Layers
{
    /// <summary>
    /// The project is read once, when the instance is built, so every count and every subscription
    /// below belongs to that one project.
    /// </summary>
    public class LayerVisibilityManager : Singleton<LayerVisibilityManager>, INotifyPropertyChanged
    {
        /// <summary>
        /// Field initialisers run before the constructor body, so this project is already set when
        /// the constructor subscribes to its collections.
        /// </summary>
        private Project project = Project.Fetch();
        /// <summary>
        /// Each counter here is null until its property is first read, and null means "not counted
        /// yet". The handlers only adjust a counter that is already non-null, so incremental
        /// tracking for a category starts at its first read.
        /// </summary>
        private int? numberOfQuantumLinkInProject = null;
        private int? numberOfMyRoomLinkInProject = null;
        private int? numberOfETPLinkInProject = null;
        private int? numberOfStandaloneQsLinkInProject = null;
        private int? numberOfSmartFixtureInProject = null;
        private int? numberOfNonSmartFixtureInProject = null;
        private int? numberOfDeviceWhichHasAutoAddedLoadInProject = null;
        public bool IsMyRoomLinkExistInProject 
        {
            get 
            {
                if (numberOfMyRoomLinkInProject == null)
                {
                    // Only the first read counts the links. For example, two MyRoom links cache 2,
                    // one added link makes the count 3, and removing all three makes it 0, so the
                    // property returns false.
                    numberOfMyRoomLinkInProject = project.GetRootAreaParent().ObservableLinks.Count(link => link.LinkInfo.LinkType.IsMyRoomLink());
                }
                return numberOfMyRoomLinkInProject > 0; 
            } 
        }

        public bool IsStandaloneLinkExistInProject
        {
            get
            {
                
                if (numberOfStandaloneQsLinkInProject== null)
                {
                    // Only links whose type is exactly QsStandalone are counted here.
                    numberOfStandaloneQsLinkInProject = project.GetRootAreaParent().ObservableLinks.Count(link => link.LinkInfo.LinkType == LinkType.QsStandalone);

                }
                return numberOfStandaloneQsLinkInProject > 0;
            }
        }

        public bool IsQuantumLinkExistInProject 
        {
            get 
            {
                if (numberOfQuantumLinkInProject == null)
                {
                    // Processor QS link types and QuantumDLink links share one count, so one of
                    // each gives 2.
                    numberOfQuantumLinkInProject = project.GetRootAreaParent().ObservableLinks.Count(link => link.LinkInfo.LinkType.IsProcessorQSLinkType() || link.LinkInfo.LinkType == LinkType.QuantumDLink);
                }
                return numberOfQuantumLinkInProject > 0;
            }
        }

        public bool IsETPLinkExistInProject 
        {
            get 
            {
                if (numberOfETPLinkInProject == null)
                {
                    numberOfETPLinkInProject = project.GetRootAreaParent().ObservableLinks.Count(link => link.LinkInfo.LinkType == LinkType.Monet);
                }
                return numberOfETPLinkInProject > 0;
            }
        }

        public bool IsLimelightLinkExistInProject
        {

            // This property is not cached: every read scans the device templates and stops at the
            // first Limelight gateway. The three properties that follow work the same way.
            get { return project.ObservableDeviceTemplates.Any(dt => dt.ModelInfo.IsLimelightGateway()); }
        }

        public bool IsOblaniaLinkExistInProject 
        { 
            get { return project.ObservableDeviceTemplates.Any(dt => dt.ModelInfo.IsOblaniaHub()); }
        }

        public bool IsClearConnectTypeXLinkExistInProject
        {
            get { return project.ObservableDeviceTemplates.Any(dt => dt.ModelInfo.IsClearConnectTypeXHub()); }
        }

        public bool IsPoEConnectionExistInProject
        {
            // Any device template whose model supports Power over Ethernet makes this true.
            get { return project.ObservableDeviceTemplates.Any(dt => dt.ModelInfo.IsPowerOverEthernetSupported()); }
        }

        public bool DoesSupportsPowerAssignment
        {
            // This is recomputed on every read from the root area parent's links, with no counter
            // behind it.
            get { return project.GetRootAreaParent().ObservableLinks.Any(l => l.LinkInfo.LinkType.SupportsPowerAssignment()); }
        }

        public bool IsSmartFixtureExistInProject
        {
            get
            {
                // This is recomputed on every read. It is true when a fixture, or a switch leg
                // anywhere under the root area, has a smart load type.
                if (project.ObservableFixtures.Any(fixture => fixture.LoadType.IsSmartLoadType())
                        || project.GetRootArea().GetAllSwitchLegs().Any(swl => swl.LoadType.IsSmartLoadType())) return true;
                return false;

            }
        }

        public bool IsNonSmartFixtureExistInProject
        {
            get
            {
                if (numberOfNonSmartFixtureInProject == null)
                {
                    // The non-smart count leaves out shades, because the predicate excludes both
                    // smart and shade load types.
                    numberOfNonSmartFixtureInProject = project.ObservableFixtures.Count(fixture => fixture.LoadType.IsNonSmartAndNonShadeLoadType());
                }
                return numberOfNonSmartFixtureInProject>0;
            }
        }
        public bool IsLoadOwnerDeviceExistInProject
        {
            get
            {
                if (numberOfDeviceWhichHasAutoAddedLoadInProject == null)
                {
                    // IsLoadOwnerDevice decides which templates count. A template with no
                    // ModelInfo filter match is counted as a load owner.
                    numberOfDeviceWhichHasAutoAddedLoadInProject = project.ObservableDeviceTemplates .Count(device => IsLoadOwnerDevice(device.ModelInfo));
                }
                return numberOfDeviceWhichHasAutoAddedLoadInProject > 0;
            }
        }

        public bool IsOblaniaNodeExistInProject 
        {
            get 
            {
                // A Oblania node can appear either as a device template or as a fixture whose load
                // type is OblaniaNode, so both collections are checked. Nothing is cached.
                if (project.ObservableDeviceTemplates.Any(dt => dt.ModelInfo.IsOblaniaNode())
                    || project.ObservableFixtures.Any(fix => fix.LoadType == LoadType.OblaniaNode))
                {
                    return true;
                }
                return false;
               
            }
        }

        /// <summary>
        /// This reads the project again through Project.Fetch() on each call, instead of using the
        /// stored field.
        /// </summary>
        public bool IsOblaniaLinearFixturePresent { get { return Project.Fetch().ObservableFixtures.Any(fix => fix.LoadType.IsOblaniaLinear()); } }
        public bool IsLimelightDevicesPresent { get { return project.ObservableFixtures.Any(fix => fix is LimelightFixture); } }
        /// <summary>
        /// The answer comes from the project itself, so this class only raises change notifications
        /// for it.
        /// </summary>
        public bool DoesCCXDeviceExistInProject {  get { return project.DoesCCXDeviceExistInProject; } }

        #region Constructor
        /// <summary>
        /// The constructor is private, so the Singleton base is the only place that creates the
        /// instance.
        /// </summary>
        private LayerVisibilityManager()
        {
            // The link subscription is on the root area parent's collection, which is the same
            // collection the link getters count.
            project.GetRootAreaParent().ObservableLinks.CollectionChanged += ObservableLinks_CollectionChanged;
            project.ObservableFixtures.CollectionChanged += ObservableFixtures_CollectionChanged;
            project.ObservableDeviceTemplates.CollectionChanged += ObservableDeviceTemplates_CollectionChanged;
                                  
            // Fixtures that already exist are hooked here. Fixtures added later are hooked in
            // ObservableFixtures_CollectionChanged, and removed ones are unhooked there.
            foreach (Fixture fixture in project.ObservableFixtures)
            {
                fixture.PropertyChanging += Fixture_PropertyChanging;
                fixture.PropertyChanged += Fixture_PropertyChanged;
            }
        }
        #endregion
        #region Events
        /// <summary>
        /// Only Add and Remove change the count or raise notifications here. For any other action
        /// the devices list stays empty, so nothing is raised.
        /// </summary>
        private void ObservableDeviceTemplates_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // This list gathers the added or removed templates, so the category checks below can
            // run once for either action.
            List<DeviceTemplateReadOnly> devices = new();
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems != null)
                {
                    IEnumerable<DeviceTemplateReadOnly> newDevices= e.NewItems.OfType<DeviceTemplateReadOnly>();
                    // The count is adjusted only if it was already cached. For example, a cached 4
                    // plus a batch with two load-owner templates becomes 6.
                    if (numberOfDeviceWhichHasAutoAddedLoadInProject != null)
                    {
                        numberOfDeviceWhichHasAutoAddedLoadInProject =  numberOfDeviceWhichHasAutoAddedLoadInProject + newDevices.Count(device => IsLoadOwnerDevice(device.ModelInfo));
                        OnPropertyChanged(nameof(IsLoadOwnerDeviceExistInProject));
                    }
                    devices.AddRange(newDevices);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                if (e.OldItems != null)
                {
                    IEnumerable<DeviceTemplateReadOnly> oldDevices = e.OldItems.OfType<DeviceTemplateReadOnly>();
                    if (numberOfDeviceWhichHasAutoAddedLoadInProject != null)
                    {
                        // Removed templates are tested with the same predicate used when they were
                        // added, so their contribution is taken back out.
                        numberOfDeviceWhichHasAutoAddedLoadInProject = numberOfDeviceWhichHasAutoAddedLoadInProject - oldDevices.Count(device => IsLoadOwnerDevice(device.ModelInfo));
                        OnPropertyChanged(nameof(IsLoadOwnerDeviceExistInProject));
                    }
                    devices.AddRange(oldDevices);
                }

            }
            // Every check runs. For example, a batch that holds both a Oblania node and a Oblania
            // hub raises both IsOblaniaNodeExistInProject and IsOblaniaLinkExistInProject.
            if (devices.Exists(dt => dt.ModelInfo.IsOblaniaNode()))
            {
                OnPropertyChanged(nameof(IsOblaniaNodeExistInProject));
            }
            if (devices.Exists(dt => dt.ModelInfo.IsOblaniaHub()))
            {
                OnPropertyChanged(nameof(IsOblaniaLinkExistInProject));
            }
            if (devices.Exists(dt => dt.ModelInfo.IsLimelightGateway()))
            {
                OnPropertyChanged(nameof(IsLimelightLinkExistInProject));
            }
            if(devices.Exists(dt => dt.ModelInfo.IsClearConnectTypeXHub()))
            {
                OnPropertyChanged(nameof(IsClearConnectTypeXLinkExistInProject));
            }
            if (devices.Exists(dt => dt.ModelInfo.IsPowerOverEthernetSupported()))
            {
                OnPropertyChanged(nameof(IsPoEConnectionExistInProject));
            }

            if (devices.Exists(dt => dt.ModelInfo.IsClearConnectTypeXDevice()))
            {
                OnPropertyChanged(nameof(DoesCCXDeviceExistInProject));
                
            }
        }

        /// <summary>
        /// Link additions and removals update each cached link counter and notify its property.
        /// Counters that are still null are skipped, because their first read will count all links
        /// anyway.
        /// </summary>
        private void ObservableLinks_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems != null)
                {
                    // OfType skips any item that is not a Link, so mixed or unexpected items do
                    // not break the counts.
                    IEnumerable<Link> newLinks = e.NewItems.OfType<Link>();
                    if (numberOfMyRoomLinkInProject != null)
                    {
                        // Adding to a non-null int? keeps the result non-null. For example, 1 plus
                        // two new MyRoom links gives 3.
                        numberOfMyRoomLinkInProject+= newLinks.Count(link => link.LinkInfo.LinkType.IsMyRoomLink());
                        OnPropertyChanged("IsMyRoomLinkExistInProject");
                    }

                    if (numberOfQuantumLinkInProject != null)
                    {
                        numberOfQuantumLinkInProject += newLinks.Count(link => link.LinkInfo.LinkType.IsProcessorQSLinkType() || link.LinkInfo.LinkType == LinkType.QuantumDLink);
                        OnPropertyChanged("IsQuantumLinkExistInProject");
                    }

                    if (numberOfStandaloneQsLinkInProject != null)
                    {
                        numberOfStandaloneQsLinkInProject += newLinks.Count(link => link.LinkInfo.LinkType == LinkType.QsStandalone);
                        OnPropertyChanged("IsStandaloneLinkExistInProject");
                    }

                    if (numberOfETPLinkInProject != null)
                    {
                        numberOfETPLinkInProject += newLinks.Count(link => link.LinkInfo.LinkType == LinkType.Monet);
                        OnPropertyChanged("IsETPLinkExistInProject");
                    }

                    // Power assignment has no counter. Any added link that supports it is enough
                    // to raise the notification so the property is re-read.
                    if (newLinks.Any(link => link.LinkInfo.LinkType.SupportsPowerAssignment()))
                    {
                        OnPropertyChanged("DoesSupportsPowerAssignment");
                        return;
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                if (e.OldItems != null)
                {
                    IEnumerable<Link> oldLinks = e.OldItems.OfType<Link>();
                    if (numberOfMyRoomLinkInProject != null)
                    {
                        // Removal applies the same predicates as counting, so a removed link
                        // lowers only the counters it raised.
                        numberOfMyRoomLinkInProject -= oldLinks.Count(link => link.LinkInfo.LinkType.IsMyRoomLink());
                        OnPropertyChanged("IsMyRoomLinkExistInProject");
                    }

                    if (numberOfQuantumLinkInProject != null)
                    {
                        numberOfQuantumLinkInProject -= oldLinks.Count(link => link.LinkInfo.LinkType.IsProcessorQSLinkType() || link.LinkInfo.LinkType == LinkType.QuantumDLink);
                        OnPropertyChanged("IsQuantumLinkExistInProject");
                    }

                    if (numberOfStandaloneQsLinkInProject != null)
                    {
                        numberOfStandaloneQsLinkInProject -= oldLinks.Count(link => link.LinkInfo.LinkType == LinkType.QsStandalone);
                        OnPropertyChanged("IsStandaloneLinkExistInProject");
                    }

                    if (numberOfETPLinkInProject != null)
                    {
                        numberOfETPLinkInProject -= oldLinks.Count(link => link.LinkInfo.LinkType == LinkType.Monet);
                        OnPropertyChanged("IsETPLinkExistInProject");
                    }

                    // The notification is raised if any removed link supported power assignment.
                    // The getter then rescans the links that remain.
                    if (oldLinks.Any(link => link.LinkInfo.LinkType.SupportsPowerAssignment()))
                    {
                        OnPropertyChanged("DoesSupportsPowerAssignment");
                    }
                }
            }
        }
        #endregion

        #region Fixture Events
        /// <summary>
        /// Added fixtures get the retyping handlers and removed fixtures lose them, so only
        /// fixtures in the collection are tracked. Cached counts move by the number of matching
        /// fixtures in the batch.
        /// </summary>
        private void ObservableFixtures_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            List<Fixture> fixtures = new List<Fixture>();
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems != null)
                {
                    // After this line, the same list holds the added or removed fixtures, and the
                    // notification checks at the end of the method use it.
                    fixtures.AddRange(e.NewItems.OfType<Fixture>());
                    fixtures.ForEach(fixture =>
                    {
                        // Without these subscriptions, a later change to a new fixture's LoadType
                        // would not update the counts.
                        fixture.PropertyChanging += Fixture_PropertyChanging;
                        fixture.PropertyChanged += Fixture_PropertyChanged;
                    });
                    if (numberOfSmartFixtureInProject != null)
                    {
                        numberOfSmartFixtureInProject += fixtures.Count(fixture => fixture.LoadType.IsSmartLoadType());
                        OnPropertyChanged("IsSmartFixtureExistInProject");
                    }
                    if (numberOfNonSmartFixtureInProject != null)
                    {
                        numberOfNonSmartFixtureInProject += fixtures.Count(fixture => fixture.LoadType.IsNonSmartAndNonShadeLoadType());
                        OnPropertyChanged("IsNonSmartFixtureExistInProject");
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                if (e.OldItems != null)
                {
                    fixtures.AddRange(e.OldItems.OfType<Fixture>());
                    fixtures.ForEach(fixture =>
                    {
                        // Unhooking removed fixtures stops their later LoadType changes from
                        // moving counts they no longer belong to.
                        fixture.PropertyChanging -= Fixture_PropertyChanging;
                        fixture.PropertyChanged -= Fixture_PropertyChanged;
                    });
                    if (numberOfSmartFixtureInProject != null)
                    {
                        numberOfSmartFixtureInProject -= fixtures.Count(fixture => fixture.LoadType.IsSmartLoadType());
                        OnPropertyChanged("IsSmartFixtureExistInProject");
                    }
                    if (numberOfNonSmartFixtureInProject != null)
                    {
                        numberOfNonSmartFixtureInProject -= fixtures.Count(fixture => fixture.LoadType.IsNonSmartAndNonShadeLoadType());
                        OnPropertyChanged("IsNonSmartFixtureExistInProject");
                    }
                }
            }
            // These checks run for both Add and Remove, because either one can turn a presence
            // answer on or off.
            if(fixtures.Any(fix => fix is ShadeFixture))
            {
                OnPropertyChanged("IsShadeExistInProject");

            }
            if(fixtures.Any(fix => fix is LimelightFixture))
            {
                OnPropertyChanged("IsLimelightDevicesPresent");
            }

            // This condition is true when the fixture is a smart-load fixture, or when its
            // controller model is a Clear Connect Type X device. For example, a non-smart fixture
            // with a null controller model gives false.
            if (fixtures.Any(fix => ((!fix.IsBelridorSmartLoadFixture && fix.FixtureControllerModelInfo?.IsClearConnectTypeXDevice() == true)
            || fix.IsBelridorSmartLoadFixture)))
            {
                OnPropertyChanged("DoesCCXDeviceExistInProject");
            }

            if (fixtures.Any(fix => fix.LoadType.IsLegacyKNET()))
            {
                OnPropertyChanged("IsOblaniaNodeExistInProject");
            }
            if (fixtures.Any(fix => fix.LoadType.IsOblaniaLinear()))
            {
                OnPropertyChanged("IsOblaniaLinearFixturePresent");
            }
        }

        /// <summary>
        /// This runs before LoadType changes, so fixture.LoadType here is still the old type. The
        /// old category loses one.
        /// </summary>
        private void Fixture_PropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            // The cast assumes the sender is a Fixture. Only Fixture instances are subscribed to
            // this handler.
            Fixture fixture= (Fixture)sender;
            if (e.PropertyName.Equals("LoadType"))
            {

                // For example, when a smart fixture becomes non-smart and the smart count is 3,
                // this step lowers it to 2, and Fixture_PropertyChanged then raises the non-smart
                // count.
                if (numberOfSmartFixtureInProject != null && fixture.LoadType.IsSmartLoadType())
                {

                    numberOfSmartFixtureInProject = numberOfSmartFixtureInProject - 1;
                    OnPropertyChanged("IsSmartFixtureExistInProject");
                }
                if (numberOfNonSmartFixtureInProject != null && fixture.LoadType.IsNonSmartAndNonShadeLoadType())
                {

                    numberOfNonSmartFixtureInProject = numberOfNonSmartFixtureInProject - 1;
                    OnPropertyChanged("IsNonSmartFixtureExistInProject");
                }
            }
        }
        /// <summary>
        /// This runs after the change, so fixture.LoadType is the new type. The new category gains
        /// one, which balances the decrement made in Fixture_PropertyChanging.
        /// </summary>
        private void Fixture_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("LoadType"))
            {
                Fixture fixture= (Fixture)sender;
                // Continuing the example, a non-smart count of 1 becomes 2 here. The smart branch
                // does not fire, because the new type is not smart.
                if (numberOfSmartFixtureInProject != null && fixture.LoadType.IsSmartLoadType())
                {
                    numberOfSmartFixtureInProject = numberOfSmartFixtureInProject + 1;
                    OnPropertyChanged("IsSmartFixtureExistInProject");
                }
                if (numberOfNonSmartFixtureInProject != null && fixture.LoadType.IsNonSmartAndNonShadeLoadType())
                {
                    numberOfNonSmartFixtureInProject = numberOfNonSmartFixtureInProject + 1;
                    OnPropertyChanged("IsNonSmartFixtureExistInProject");
                }
                // These load-type notifications are raised whether or not any count is cached. The
                // getters behind them are recomputed on read.
                if (fixture.LoadType.SupportsSmartLamp())
                {
                    OnPropertyChanged(nameof(DoesCCXDeviceExistInProject));
                }
                if (fixture.LoadType.IsLegacyOblania())
                {
                    // A legacy Oblania load type can affect both the Oblania node answer and the Oblania
                    // linear answer, so both are raised.
                    OnPropertyChanged(nameof(IsOblaniaNodeExistInProject));
                    OnPropertyChanged(nameof(IsOblaniaLinearFixturePresent));
                }
            }
            else if(e.PropertyName.Equals("FixtureControllerModelInfo"))
            {
                // A change of controller model can turn a fixture into a Clear Connect Type X
                // device, or stop it from being one.
                OnPropertyChanged(nameof(DoesCCXDeviceExistInProject));
            }
        }
        #endregion
        #region INotfiyPropertyChanged Implementation
        //INotifyPropertyChaned interface implementatio
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The event is raised only when there is at least one subscriber.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        /// <summary>
        /// Cleanup first drops every PropertyChanged subscriber. It then unhooks the fixture
        /// handlers and the three collection subscriptions that the constructor and the fixtures
        /// handler added.
        /// </summary>
        protected override void OnCleanUp()
        {
            base.OnCleanUp();

            if (PropertyChanged != null)
            {
                // GetInvocationList returns an array, so subscribers can be removed from the event
                // while this loop runs.
                foreach (PropertyChangedEventHandler del in PropertyChanged.GetInvocationList())
                {
                    PropertyChanged -= del;
                }
            }
            // Only fixtures that are still in the collection are unhooked here. Removed fixtures
            // were already unhooked by the collection handler.
            foreach (Fixture fixture in project.ObservableFixtures)
            {
                fixture.PropertyChanging -= Fixture_PropertyChanging;
                fixture.PropertyChanged -= Fixture_PropertyChanged;
            }
            project.ObservableFixtures.CollectionChanged -= ObservableFixtures_CollectionChanged;

            // The link handler is detached unless the code is in test mode and the product type
            // does not support advanced canvas features.
            if (!UtilityFunctions.IsInTestMode || GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures())
            {
                project.GetRootAreaParent().ObservableLinks.CollectionChanged -= ObservableLinks_CollectionChanged;
            }

            project.ObservableDeviceTemplates.CollectionChanged -= ObservableDeviceTemplates_CollectionChanged;

        }
        /// <summary>
        /// A template counts as a load owner unless its model is a third-party thermostat or a
        /// receptacle load device, or its enclosure type is RGRDining.
        /// </summary>
        private bool IsLoadOwnerDevice(ModelInfo modelInfo)
        {
            bool isLoadOwner = false;
            // When EnclosureInfo is null, the comparison is null against RGRDining, which is not
            // equal. Such a model can therefore still count as a load owner.
            if(!modelInfo.IsThirdPartyThermostat && !modelInfo.IsReceptacleLoadDevice && modelInfo.EnclosureInfo?.EnclosureType != EnclosureType.RGRDining)
            {
                isLoadOwner= true;
            }
            return isLoadOwner;
        }
    }
}
